/*
 * Lets a GameObject carry a PlayFab Facebook-to-PlayFab ID pair and the matching friend.
 */
using UnityEngine;
using PlayFab.ClientModels;

namespace lanvarex.ui
{
    public class FacebookFriendValue : MonoBehaviour
    {
        
        public PlayFab.ClientModels.FacebookPlayFabIdPair IdPair { get; set; }
        public FacebookFriend Friend{get;set;}
    }
}
