/*
 * Drives the account menu. Clicks on its buttons become account actions or a back step on the
 * shared uiManager, and an AccountNameLabel value pushed in from outside sets the logged-in name
 * label. At start it shows the Google Play sprite and hides the Game Center one. Button ids with
 * no case here are ignored.
 */
using System;
using UnityEngine;

namespace lanvarex.ui
{
    public class AccountPanel : MenuBase
    {
        public GameObject googlePlaySprite;
        public GameObject gameCenterSprite;

        public GameObject signOutButton;
        public UILabel loggedInNameLabel;

        /***************************************************
         *  Functional methods
         **************************************************/
        private void Start()
        {
            NGUITools.SetActive(googlePlaySprite, true);
            NGUITools.SetActive(gameCenterSprite, false);
        }

        /// <summary>
        /// Handle a click on a button within this menu
        /// </summary>
        /// <param name='buttonId'>
        /// Which button ID was clicked on 
        /// </param>
        /// <param name='button'>
        /// The actual game object which was clicked on
        /// </param>
        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            // Achievements, leaderboards and sign-out are passed on as AccountAction values. The
            // panel does no sign-in work itself and keeps no state about the account.
            switch (buttonId)
            {
                case MenuButtonId.Account_Achievements:
                    uiManager.PerformAction(AccountAction.ShowAchievements);
                    break;
                case MenuButtonId.Account_Back:
                    uiManager.Back();
                    break;
                case MenuButtonId.Account_Leaderboards:
                    uiManager.PerformAction(AccountAction.ShowLeaderboards);
                    break;
                case MenuButtonId.Account_SignOut:
                    uiManager.PerformAction(AccountAction.SignOut);
                    break;
            }
        }
        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {

            UIValueType type = uiValue.Type;

            switch (type)
            {
                case UIValueType.AccountNameLabel:
                    {
                        // The value must be a UIValue<AccountTextValue>. With any other T the
                        // as-cast gives null, and reading Value then throws a
                        // NullReferenceException.
                        string username = (uiValue as UIValue<AccountTextValue>).Value.Text;
                        loggedInNameLabel.text = username;
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
