using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// Sits on the bag prefab and reads the engine's contact messages. The board is a collider
    /// tagged "Board" or the scene's board objects, the hole a trigger tagged "Hole", and any other
    /// solid that is not a bag counts as the ground. A bag that touches the ground before the
    /// board or the hole is not live and scores nothing.
    /// </summary>
    public class BagDetector : MonoBehaviour
    {
        public const string BOARD_TAG = "Board";
        public const string HOLE_TAG = "Hole";

        // seconds of simulated time
        private const float CHECK_INTERVAL = 0.1f;
        private const float MIN_FLIGHT_TIME = 0.5f;
        private const float REST_TIME = 0.5f;
        private const float MAX_WAIT_TIME = 15f;
        private const float REST_SPEED = 0.1f;

        /// <summary>
        /// Every bag in play, so the stop check can wait for knocked bags as well.
        /// </summary>
        private static readonly List<BagDetector> bags = new List<BagDetector>();

        /// <summary>
        /// Set by BagToss when this bag leaves the hand; only Reset clears it.
        /// </summary>
        public bool thrown;
        public int bagIndex;
        public PlayerNumber playerNumber;

        public GameManager GameManager { get; set; }
        public SoundManager SoundManager { get; set; }
        public AccountManager AccountManager { get; set; }
        public GameObject Bag { get; set; }

        private readonly HashSet<Collider> boardContacts = new HashSet<Collider>();
        private readonly HashSet<Collider> groundContacts = new HashSet<Collider>();
        private readonly HashSet<BagDetector> bagContacts = new HashSet<BagDetector>();

        private bool touchedBoard;
        private bool inHole;
        private bool isLive = true;
        private bool checking;

        /// <summary>
        /// Once the stop check has reported, the reported state is kept so later knocks can be
        /// told apart.
        /// </summary>
        private bool scored;
        private bool reportedHoleIn;
        private bool reportedOnBoard;

        private void Awake()
        {
            bags.Add(this);
        }

        private void OnDestroy()
        {
            bags.Remove(this);
        }

        /// <summary>
        /// Clears everything the bag learned in flight, for time attack's returned bag.
        /// </summary>
        public void Reset()
        {
            thrown = false;
            checking = false;
            scored = false;
            touchedBoard = false;
            inHole = false;
            isLive = true;
            reportedHoleIn = false;
            reportedOnBoard = false;
            boardContacts.Clear();
            groundContacts.Clear();
            bagContacts.Clear();
        }

        private void OnCollisionEnter(Collision collision)
        {
            GameObject other = collision.gameObject;
            BagDetector otherBag = other.GetComponent<BagDetector>();

            if (otherBag != null)
            {
                bagContacts.Add(otherBag);
                // Only the bag in flight plays the hit, so one knock is heard once.
                if (checking)
                {
                    PlaySound(0);
                }
            }
            else if (IsBoard(other))
            {
                boardContacts.Add(collision.collider);
                touchedBoard = true;
                PlaySound(1);
            }
            else
            {
                groundContacts.Add(collision.collider);
                if (thrown && !touchedBoard && !inHole)
                {
                    isLive = false;
                }

                // A bag scored on the board that reaches the ground has been knocked off.
                if (scored && reportedOnBoard)
                {
                    ReportStateChange(false, false);
                }
            }
        }

        private void OnCollisionExit(Collision collision)
        {
            BagDetector otherBag = collision.gameObject.GetComponent<BagDetector>();

            if (otherBag != null)
            {
                bagContacts.Remove(otherBag);
            }
            boardContacts.Remove(collision.collider);
            groundContacts.Remove(collision.collider);
        }

        /// <summary>
        /// A bag that drops into the hole stays in it, whatever the trigger reports after.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag != HOLE_TAG || inHole)
            {
                return;
            }

            inHole = true;
            if (scored && isLive && !reportedHoleIn)
            {
                ReportStateChange(true, false);
            }
        }

        private bool IsBoard(GameObject other)
        {
            return other.tag == BOARD_TAG || other == GameSceneManager.board || other == GameSceneManager.boardSurface;
        }

        /// <summary>
        /// On the board when touching it, or resting on a bag that does, and clear of the ground.
        /// </summary>
        private bool IsOnBoard()
        {
            if (groundContacts.Count > 0)
            {
                return false;
            }
            if (boardContacts.Count > 0)
            {
                return true;
            }
            foreach (BagDetector bag in bagContacts)
            {
                if (bag != null && bag.boardContacts.Count > 0 && bag.groundContacts.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool AllThrownBagsResting()
        {
            foreach (BagDetector bag in bags)
            {
                if (bag == null || !bag.thrown)
                {
                    continue;
                }

                Rigidbody body = bag.GetComponent<Rigidbody>();
                if (body.isKinematic || body.IsSleeping())
                {
                    continue;
                }
                if (body.velocity.magnitude >= REST_SPEED)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs on BagToss after a throw. Waits until every thrown bag has been still for a
        /// moment, or gives up after MAX_WAIT_TIME, then sends AllBagsStopped with this bag's
        /// score; the game fills in the player and bag index.
        /// </summary>
        public IEnumerator CheckObjectsHaveStopped()
        {
            checking = true;
            float waited = 0f;
            float resting = 0f;

            while (waited < MAX_WAIT_TIME && resting < REST_TIME)
            {
                yield return new WaitForSeconds(CHECK_INTERVAL);

                // The bag goes with its inning, or was returned by time attack.
                if (this == null || !thrown)
                {
                    yield break;
                }

                waited += CHECK_INTERVAL;
                resting = (waited >= MIN_FLIGHT_TIME && AllThrownBagsResting()) ? resting + CHECK_INTERVAL : 0f;
            }

            checking = false;
            scored = true;
            reportedHoleIn = isLive && inHole;
            reportedOnBoard = isLive && !inHole && IsOnBoard();

            Debug.Log("[ralriro] bag stopped: " + name + " hole " + reportedHoleIn + ", board " + reportedOnBoard + ", live " + isLive);

            if (GameManager != null && GameManager.CurrentGame != null)
            {
                GameManager.SetGameState(GameState.AllBagsStopped, new GameStateScoreParams(reportedHoleIn, isLive, reportedOnBoard));
            }
        }

        private void ReportStateChange(bool holeIn, bool onBoard)
        {
            reportedHoleIn = holeIn;
            reportedOnBoard = onBoard;

            Debug.Log("[ralriro] bag state change: " + name + " hole " + holeIn + ", board " + onBoard);

            if (GameManager != null && GameManager.CurrentGame != null)
            {
                GameManager.SetGameState(GameState.BagStateChange, new GameStateScoreParams(holeIn, isLive, onBoard, playerNumber, bagIndex));
            }
        }

        /// <summary>
        /// Bags that were never handed a SoundManager, such as the other player's online bags,
        /// look for the scene's one.
        /// </summary>
        private void PlaySound(int soundId)
        {
            if (SoundManager == null)
            {
                SoundManager = FindObjectOfType<SoundManager>();
            }
            if (SoundManager != null)
            {
                SoundManager.playSound(soundId, 1f);
            }
        }
    }
}
