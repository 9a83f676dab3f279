// Stand-in for Photon PUN's Photon.MonoBehaviour (photonView) and Photon.PunBehaviour (the overridable network callbacks).
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		PhotonView view;

		// As in a Unity scene the object carries a PhotonView; one is added when the host's scene left it out.
		public PhotonView photonView
		{
			get
			{
				if (view == null) view = GetComponent<PhotonView>();
				if (view == null) view = gameObject.AddComponent<PhotonView>();
				return view;
			}
		}
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnConnectedToMaster() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
	}
}
