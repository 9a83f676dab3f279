/*
 * Bundles social login state, account IDs, the Facebook profile result and the social and push
 * manager instances; FBPanel reads only the two managers.
 */
using Facebook.Unity;
using Facebook.Unity.Mobile.Android;
using Facebook.Unity.Mobile.IOS;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace lanvarex.ui
{
    public class SocialValue
    {
        public SocialValue()
        {
        }

        public string PFId { get; set; }
        public FacebookMeResult FBMe { get; set; }
        public SocialManager SocialManager { get; set; }
        public PushNotificationManager PushNotificationManager { get; set; }
        public string FacebookLikes { get; set; }
        public bool PlayFabLoggedIn { get; set; }
        public bool FaceBookLoggedIn { get; set; }
    }
}
