using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// The tutorial's hints: placeholders named below, children of the object tagged "Tutorial"
    /// that also holds the tutorial dialogues. Each step shows its own hint and hides the rest;
    /// the second call of a step hides its hint once the player has done what it asked.
    /// </summary>
    public class TutorialAnimator
    {
        public const string SWIPE_HINT = "Hint_Swipe";
        public const string WIND_HINT = "Hint_Wind";
        public const string TOSS_TYPE_HINT = "Hint_TossType";
        public const string BAG_SCORES_HINT = "Hint_BagScores";

        private static readonly string[] hints = { SWIPE_HINT, WIND_HINT, TOSS_TYPE_HINT, BAG_SCORES_HINT };

        public static void Swipe()
        {
            ShowOnly(SWIPE_HINT);
        }

        /// <summary>
        /// The computer's turn needs no hint.
        /// </summary>
        public static void ShowAIDialogue()
        {
            ShowOnly(null);
        }

        public static void Wind()
        {
            ShowOnly(WIND_HINT);
        }

        public static void Wind2()
        {
            SetHint(WIND_HINT, false);
        }

        public static void TossType()
        {
            ShowOnly(TOSS_TYPE_HINT);
        }

        /// <summary>
        /// Sent by the double tap that switched the toss type.
        /// </summary>
        public static void TossType2()
        {
            SetHint(TOSS_TYPE_HINT, false);
        }

        public static void BagScores()
        {
            ShowOnly(BAG_SCORES_HINT);
        }

        /// <summary>
        /// Leaves the tutorial panel with no hint for the next launch of it.
        /// </summary>
        public static void ResetAlertPanel()
        {
            ShowOnly(null);
        }

        private static void ShowOnly(string hint)
        {
            foreach (string name in hints)
            {
                SetHint(name, name == hint);
            }
        }

        /// <summary>
        /// A scene without the tutorial panel or the hint is left as it is.
        /// </summary>
        private static void SetHint(string hint, bool visible)
        {
            GameObject panel = GameObject.FindGameObjectWithTag("Tutorial");
            Transform child = panel != null ? panel.transform.Find(hint) : null;

            if (child == null)
            {
                Debug.Log("[ralriro] tutorial hint not found: " + hint);
                return;
            }
            NGUITools.SetActive(child.gameObject, visible);
        }
    }
}
