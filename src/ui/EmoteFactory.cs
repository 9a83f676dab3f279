/*
 * Loads the emote prefab from Resources and adds a new instance as a child of the given menu
 * object, returning it.
 */
using lanvarex.utilities;
using UnityEngine;

namespace lanvarex.ui
{
    public class EmoteFactory
    {
        public EmoteFactory()
        {
        }

        public static GameObject CreateEmote(int emote, GameObject menu)
        {
            GameObject emotePrefab = Resources.Load("Emote_Prefab") as GameObject;
            GameObject newEmote = NGUITools.AddChild(menu, emotePrefab);

            return newEmote;
        }
    }
}
