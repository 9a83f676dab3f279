// Stand-in for Photon PUN's PhotonView: a network id (set by PhotonNetwork.Instantiate, or derived from the object's hierarchy path for a scene view), its owner, and RPC sending.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	[SerializeField] internal int id;
	[SerializeField] internal int ownerId;
	[SerializeField] internal bool instantiated;
	public object[] instantiationData;

	public int viewID
	{
		get
		{
			if (id == 0 && !instantiated) viewID = PathId();
			return id;
		}
		set
		{
			if (id != 0 && PhotonNetwork.views.TryGetValue(id, out PhotonView old) && ReferenceEquals(old, this)) PhotonNetwork.views.Remove(id);
			id = value;
			if (value != 0) PhotonNetwork.views[value] = this;
		}
	}

	public bool isSceneView => !instantiated;
	public PhotonPlayer owner => instantiated ? PhotonPlayer.Find(ownerId) : PhotonNetwork.masterClient;
	public bool isMine => instantiated ? ownerId == PhotonNetwork.player.ID : (!PhotonNetwork.inRoom || PhotonNetwork.isMasterClient);

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, target, null, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonNetwork.RPC(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}

	void OnDestroy()
	{
		if (id != 0 && PhotonNetwork.views.TryGetValue(id, out PhotonView v) && ReferenceEquals(v, this)) PhotonNetwork.views.Remove(id);
	}

	// A scene view's id is the same in every process that builds the same scene: a stable hash of its path.
	int PathId()
	{
		string path = name;
		for (Transform t = transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		uint h = 2166136261;
		foreach (char c in path) h = (h ^ c) * 16777619;
		return 1000000000 + (int)(h % 1000000000u);
	}

	public override string ToString() => string.Format("View ({0}) {1} {2}", id, name, instantiated ? "owner " + ownerId : "(scene)");
}
