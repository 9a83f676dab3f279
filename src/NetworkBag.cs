using System;
using UnityEngine;

namespace lanvarex
{
    /// <summary>
    /// Online part of the bag prefab. The thrower's copy sends its index, position and rotation
    /// through the serialised view; the other player's copy registers with BagManager under that
    /// index, follows what it receives and takes this side's remote colour. BagManager shows and
    /// hides the copy as the thrower's turn goes.
    /// </summary>
    public class NetworkBag : Photon.MonoBehaviour
    {
        /// <summary>
        /// Followers catch up a tenth of the gap per 1/100 s, and jump when the thrower's bag has
        /// been moved back to the throw point.
        /// </summary>
        private const float FOLLOW_RATE = 10f;
        private const float SNAP_DISTANCE = 5f;

        public Color LocalColor { get; set; }
        public Color RemoteColor { get; set; }
        public int BagIndex { get; set; }

        private BagManager bagManager;
        private bool received;
        private Vector3 targetPosition;
        private Quaternion targetRotation;

        /// <summary>
        /// The thrower's BagManager sets both colours after Instantiate; the other player's copy
        /// keeps these.
        /// </summary>
        private void Awake()
        {
            LocalColor = CustomizeManager.Player1BagColor;
            RemoteColor = CustomizeManager.Player2BagColor;
        }

        /// <summary>
        /// The other player's copy starts hidden and still at the throw point until it registers.
        /// </summary>
        private void Start()
        {
            Renderer rend = GetComponent<Renderer>();

            if (photonView.isMine)
            {
                rend.material.color = LocalColor;
                return;
            }

            rend.material.color = RemoteColor;
            rend.enabled = false;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Collider>().enabled = false;
        }

        private void Update()
        {
            if (!received || photonView.isMine)
            {
                return;
            }

            Register();

            if (Vector3.Distance(transform.position, targetPosition) > SNAP_DISTANCE)
            {
                transform.position = targetPosition;
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, targetPosition, Mathf.Clamp01(Time.deltaTime * FOLLOW_RATE));
            }
            transform.rotation = targetRotation;
        }

        /// <summary>
        /// Registers once the index is known and BagManager has its remote slots, and again if
        /// those slots were rebuilt or emptied since.
        /// </summary>
        private void Register()
        {
            if (bagManager == null)
            {
                bagManager = FindObjectOfType<BagManager>();
            }
            if (bagManager == null || bagManager.remoteBagArray == null || BagIndex < 0 || BagIndex >= bagManager.remoteBagArray.Length)
            {
                return;
            }
            if (bagManager.remoteBagArray[BagIndex] != null)
            {
                return;
            }

            // BagManager hides the bag unless the thrower's toss already asked to show it; the
            // physics follow what it decided.
            Renderer rend = GetComponent<Renderer>();
            rend.enabled = true;
            bagManager.RegisterRemoteBag(BagIndex, this);
            GetComponent<Rigidbody>().isKinematic = !rend.enabled;
            GetComponent<Collider>().enabled = rend.enabled;
        }

        /// <summary>
        /// Plain numbers only, so any transport of the view carries them.
        /// </summary>
        private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.isWriting)
            {
                Vector3 p = transform.position;
                Quaternion r = transform.rotation;
                stream.SendNext(BagIndex);
                stream.SendNext(p.x);
                stream.SendNext(p.y);
                stream.SendNext(p.z);
                stream.SendNext(r.x);
                stream.SendNext(r.y);
                stream.SendNext(r.z);
                stream.SendNext(r.w);
            }
            else
            {
                BagIndex = Convert.ToInt32(stream.ReceiveNext());
                targetPosition = new Vector3(Next(stream), Next(stream), Next(stream));
                targetRotation = new Quaternion(Next(stream), Next(stream), Next(stream), Next(stream));
                received = true;
            }
        }

        private static float Next(PhotonStream stream)
        {
            return Convert.ToSingle(stream.ReceiveNext());
        }
    }
}
