using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// Each game scene carries one. On waking it publishes the scene's wind manager, board and
    /// board surface in the static fields that GameManager, BagToss, BagDetector and
    /// CustomizePanel read, before the scene-loaded event reaches GameManager.
    /// </summary>
    public class GameSceneManager : MonoBehaviour
    {
        public static WindManager windManager;
        public static GameObject board;
        public static GameObject boardSurface;

        /// <summary>
        /// Filled in the scene; a missing wind manager is looked for on this object.
        /// </summary>
        public WindManager sceneWindManager;
        public GameObject sceneBoard;
        public GameObject sceneBoardSurface;

        private void Awake()
        {
            windManager = sceneWindManager != null ? sceneWindManager : GetComponent<WindManager>();
            board = sceneBoard;
            boardSurface = sceneBoardSurface;

            Debug.Log("[ralriro] game scene: board " + board + ", wind " + windManager);
        }

        /// <summary>
        /// Clears what this scene published, unless a newer scene has already replaced it.
        /// </summary>
        private void OnDestroy()
        {
            if (board == sceneBoard)
            {
                windManager = null;
                board = null;
                boardSurface = null;
            }
        }
    }
}
