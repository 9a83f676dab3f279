/*
 * Menu button that also holds the texture FBPanel fills with a friend's portrait.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class FriendButton : MenuButton
    {
        public UITexture facebookPortrait;

        public FriendButton()
        {
        }
    }

}
