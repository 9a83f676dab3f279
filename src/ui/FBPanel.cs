/*
 * Lists Facebook friends who also have a PlayFab account as scrollable buttons, and starts a quick
 * online match with the friend the player taps. A FacebookFriends UI value supplies the social and
 * push managers and triggers ShowFriends. ShowFriends rebuilds the buttons from the static
 * Facebook and PlayFab account lists, and each button routes its click back here through its
 * MenuButton. Picking a friend sends a scene-select action, locks friend clicks for five seconds
 * and hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace lanvarex.ui
{
    public class FBPanel : MenuBase
    {
        public GameObject friendButtonPrefab;
        public UIScrollView fbFriendsPanel;
        private SocialManager socialManager;
        private PushNotificationManager pushNotificationManager;
        private List<GameObject> friendButtons;
        /// <summary>
        /// DisableRoutine clears this for a fixed time so that repeated taps cannot start several
        /// matches; only the Friend case checks it.
        /// </summary>
        private bool buttonsEnabled = true;

        public FBPanel()
        {
        }

        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            switch (buttonId)
            {
                case MenuButtonId.Back:
                    // Cancels any pending multiplayer action before leaving the menu.
                    uiManager.PerformAction(MultiPlayerAction.Cancel);
                    uiManager.Back();
                    break;

                case MenuButtonId.FacebookPanel_Refresh:
                    uiManager.PerformAction(SocialAction.ShowFriends);
                    break;

                case MenuButtonId.FacebookPanel_Friend:
                    if (!buttonsEnabled) return;
                    // The clicked object must carry a FacebookFriendValue, which
                    // CreateFriendButton fills in.
                    FacebookFriendValue fbFriend = button.GetComponent<FacebookFriendValue>();
                    uiManager.PerformAction(GameState.SceneSelect, new PushParams
                    {
                        FacebookFriendValue = fbFriend,
                        TypeOfGame = GameType.OnlineFacebook,
                        ModeOfGame = GameMode.QuickMatch
                    });
                    // The lock lasts five seconds of scaled game time, counted by DisableRoutine.
                    DisableButtons(5);
                    Hide();
                    break;

                case MenuButtonId.FacebookPanel_Login:
                    uiManager.PerformAction(SocialAction.Login);
                    break;
            }
        }

        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            switch (uiValue.Type)
            {
                case UIValueType.FacebookFriends:
                    UIValue<SocialValue> uiSocial = uiValue as UIValue<SocialValue>;
                    pushNotificationManager = uiSocial.Value.PushNotificationManager;
                    // Both managers are kept from the latest FacebookFriends update before the
                    // list is rebuilt.
                    socialManager = uiSocial.Value.SocialManager;
                    ShowFriends();
                    break;
            }
        }

        void DisableButtons(int time = 2)
        {
            StartCoroutine(DisableRoutine(time));
        }

        /// <summary>
        /// Turns buttonsEnabled off and back on around a WaitForSeconds delay, running as a
        /// coroutine on this MonoBehaviour.
        /// </summary>
        IEnumerator DisableRoutine(int time)
        {
            RALRIROUtils.Log("Buttons: " + buttonsEnabled, RALRIROColor.white);
            buttonsEnabled = false;
            yield return new WaitForSeconds(time);
            buttonsEnabled = true;
            RALRIROUtils.Log("Buttons: " + buttonsEnabled, RALRIROColor.white);
        }

        /// <summary>
        /// Friends are matched to PlayFab pairs by Facebook ID, and buttonCount grows only on a
        /// match, so rows stay contiguous. A friend with no matching pair gets no button.
        /// </summary>
        public void ShowFriends()
        {
            // destroy if anything exists
            if (friendButtons != null && friendButtons.Count > 0)
            {
                foreach (GameObject ob in friendButtons)
                {
                    NGUITools.SetActive(ob, false);
                    UnityEngine.Object.Destroy(ob);
                }

                friendButtons.Clear();
            }

            friendButtons = new List<GameObject>();
            Debug.Log("[ralriro] showfriends friendbuttons: " + friendButtons);
            Debug.Log("[ralriro] showfriends FaceBookAccount.FaceBookFriends: " + FaceBookAccount.FaceBookFriends.Count);
            int buttonCount = 0;

            foreach (FacebookFriend fbFriend in FaceBookAccount.FaceBookFriends)
            {
                foreach (var playFabFriend in PlayFabAccount.FaceBookPlayFabIds)
                {
                    // The first matching pair wins; the break stops scanning the PlayFab list for
                    // this friend.
                    if (playFabFriend.FacebookId.Equals(fbFriend.Id))
                    {
                        friendButtons.Add(
                            CreateFriendButton(buttonCount++, fbFriend, playFabFriend));
                        break;
                    }
                }
            }
        }

        GameObject CreateFriendButton(int buttonCount, FacebookFriend facebookFriend,
            PlayFab.ClientModels.FacebookPlayFabIdPair facebookPlayFabFriend = null)
        {
            Debug.Log("[ralriro] creating button for: " + facebookFriend.Name);
            // Instantiates the prefab as a child of the scroll view. The prefab must carry
            // FriendButton, FacebookFriendValue and MenuButton components and a child named Label,
            // all of which are read below.
            GameObject friendButton = NGUITools.AddChild(fbFriendsPanel.gameObject, friendButtonPrefab);
            GetFaceBookPortrait(facebookFriend.Id, friendButton);
            friendButton.name = "friend_" + facebookFriend.Id;
            // Added so that dragging on a button scrolls the friend list.
            friendButton.AddComponent<UIDragScrollView>();
            friendButton.GetComponent<UIDragScrollView>().scrollView = fbFriendsPanel;
            // Rows stack downward 150 units apart from y = 265: button 0 sits at 265, button 1 at
            // 115 and button 2 at -35.
            friendButton.transform.localPosition = new Vector3(0, 265 + buttonCount * -150, 0);
            friendButton.GetComponent<FacebookFriendValue>().IdPair = facebookPlayFabFriend;
            friendButton.GetComponent<FacebookFriendValue>().Friend = facebookFriend;
            // Points the button's click routing at this panel so taps reach OnButtonClick.
            friendButton.GetComponent<MenuButton>().menu = this;

            Transform labelT = friendButton.transform.Find("Label");
            UILabel label = labelT.gameObject.GetComponent<UILabel>();
            Debug.Log("[ralriro] friendbutton friend name: " + friendButton.GetComponent<FacebookFriendValue>().Friend.Name);

            if (label != null)
            {
                label.text = facebookFriend.Name;
                Debug.Log("[ralriro] friendbutton label: " + label.text);
            }
            return friendButton;
        }

        /// <summary>
        /// Asks the UI manager, through a social action, to load the friend's picture into the
        /// button's portrait texture.
        /// </summary>
        void GetFaceBookPortrait(string facebookId, GameObject fbButton)
        {
            UITexture uiTexture = fbButton.GetComponent<FriendButton>().facebookPortrait;
            uiManager.PerformAction(SocialAction.FacebookPicture, new SocialParams
            {
                FacebookPicture = new FacebookPicture(facebookId, uiTexture)
            });
        }
    }
}
