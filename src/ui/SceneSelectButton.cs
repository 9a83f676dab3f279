/*
 * A scene button whose lock state depends on a progress number. In normal modes that number is
 * compared with WinsToUnlock, and in time-attack mode with ScoreToUnlock. A locked button is
 * disabled and shows what is still needed; an unlocked one shows the shared gameplay description.
 * Awake logs any missing label or UIButton reference, and UpdateSceneLock then skips those that
 * are null.
 */
using lanvarex.player;
using lanvarex.utilities;
using UnityEngine;

namespace lanvarex.ui
{
    public class SceneSelectButton : MenuButton
    {
        /// <summary>
        /// Editor-set thresholds: wins needed in normal modes and score needed in time attack. A
        /// value equal to the threshold unlocks.
        /// </summary>
        public int WinsToUnlock;
        public int ScoreToUnlock;
        /// <summary>
        /// Read by SceneSelectBase to ignore clicks on locked buttons, and set here by
        /// UpdateSceneLock.
        /// </summary>
        public bool Unlocked;
        public string SceneTitle;
        public string SceneDescription;
        public AIDifficultyName aiName;
        public UILabel descriptionLabel;
        public UILabel secondaryLabel;
        private UIButton sceneButton;

        private void Awake()
        {
            if (descriptionLabel == null) { RALRIROUtils.Log("Scene Select Button [" + this.name + "] is missing a Description UILabel, please fix", RALRIROColor.yellow); }
            if (secondaryLabel == null) { RALRIROUtils.Log("Scene Select Button [" + this.name + "] is missing a Secondary UILabel, please fix", RALRIROColor.yellow); }
            // Cached once so UpdateSceneLock can disable the button; a null result is tolerated.
            sceneButton = GetComponent<UIButton>();
            if (sceneButton == null) { RALRIROUtils.Log("Scene Select Button [" + this.name + "] is missing a UIButton, please fix", RALRIROColor.yellow); }
        }
        public void UpdateSceneLock(int wins, string description, bool isTimeAttack)
        {
            SceneDescription = description;
            if (isTimeAttack == true)
            {
                // In this branch the wins parameter carries the time-attack high score.
                if (wins < ScoreToUnlock)
                {
                    Unlocked = false;
                    if (descriptionLabel != null)
                    {
                        descriptionLabel.text = "Achieve a Time Attack score of " + ScoreToUnlock + "+  to unlock " + SceneTitle;
                    }
                    if (sceneButton != null)
                    {
                        sceneButton.SetState(UIButtonColor.State.Disabled, true);
                        // Both the visual state and isEnabled are set, so the button looks
                        // disabled and also stops responding.
                        sceneButton.isEnabled = false;
                    }
                }
                else
                {
                    RALRIROUtils.Log("Unlocking Scene Select Button [" + this.name + "] Win Count: " + wins, RALRIROColor.yellow);
                    Unlocked = true;
                    if (descriptionLabel != null)
                    {
                        descriptionLabel.text = SceneDescription;
                    }
                }
            }
            else
            {
                if (wins < WinsToUnlock)
                {
                    Unlocked = false;
                    if (descriptionLabel != null)
                    {
                        // Shows the remaining count; for example, WinsToUnlock 5 with 2 wins gives
                        // "Win 3 more times to unlock" followed by the title.
                        descriptionLabel.text = "Win " + (WinsToUnlock - wins) + " more times to unlock " + SceneTitle;
                    }
                    if (sceneButton != null)
                    {
                        sceneButton.SetState(UIButtonColor.State.Disabled, true);
                        sceneButton.isEnabled = false;
                    }
                }
                else
                {
                    RALRIROUtils.Log("Unlocking Scene Select Button [" + this.name + "] Win Count: " + wins, RALRIROColor.yellow);
                    Unlocked = true;
                    if (descriptionLabel != null)
                    {
                        descriptionLabel.text = SceneDescription;
                    }
                }
            }
        }
        public void SetSecondaryLabelForAI()
        {
            // Maps the editor-set difficulty to label text; Intermediate is shown as Medium, and
            // any unlisted value clears the label.
            switch (aiName)
            {
                case AIDifficultyName.Beginner:
                    secondaryLabel.text = "Difficulty: Beginner";
                    break;
                case AIDifficultyName.Easy:
                    secondaryLabel.text = "Difficulty: Easy";
                    break;
                case AIDifficultyName.Intermediate:
                    secondaryLabel.text = "Difficulty: Medium";
                    break;
                case AIDifficultyName.Hard:
                    secondaryLabel.text = "Difficulty: Hard";
                    break;
                case AIDifficultyName.Pro:
                    secondaryLabel.text = "Difficulty: Pro";
                    break;
                default:
                    secondaryLabel.text = string.Empty;
                    break;
            }
        }
    }
}
