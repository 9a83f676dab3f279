/*
 * Pairs an ID string with a UITexture. The constructor sets both, and both stay settable
 * afterwards.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class FacebookPicture
    {
        public FacebookPicture(string id, UITexture gameobject)
        {
            Id = id;
            UITexture = gameobject;
        }

        public string Id { get; set; }

        public UITexture UITexture { get; set; }
    }
}
