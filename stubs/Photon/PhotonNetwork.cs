// Stand-in for Photon PUN's PhotonNetwork: a real client of the Backend's relay (TCP, one JSON object a line); a reader thread queues messages and PhotonHandler dispatches them once a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class PhotonNetwork
{
	// Host setting: where the Backend's Photon relay listens ("host:port", loopback).
	public static string BackendAddress = "127.0.0.1:7771";
	public static AuthenticationValues AuthValues;
	public static string gameVersion;
	public static int sendRateOnSerialize = 10;

	internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

	static readonly object sendLock = new object();
	static readonly ConcurrentQueue<KeyValuePair<int, JObject>> inbox = new ConcurrentQueue<KeyValuePair<int, JObject>>();
	static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
	static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	static PhotonPlayer localPlayer = new PhotonPlayer(-1, true, "", null);
	static TcpClient tcp;
	static StreamWriter writer;
	static int session;
	static bool isConnecting, isConnected;
	static Room currentRoom;
	static PhotonPlayer master;
	static PhotonHandler handler;
	static int lastViewNumber;
	static float lastSerializeTime;

	public static bool connected => isConnected;
	public static bool connecting => isConnecting;
	public static bool inRoom => currentRoom != null;
	public static Room room => currentRoom;
	public static PhotonPlayer player => localPlayer;
	public static PhotonPlayer masterClient => inRoom ? master : null;
	public static bool isMasterClient => inRoom && master == localPlayer;
	public static PhotonPlayer[] playerList => inRoom ? players.ToArray() : new[] { localPlayer };

	public static PhotonPlayer[] otherPlayers
	{
		get { return players.FindAll(p => !p.isLocal).ToArray(); }
	}

	public static string playerName
	{
		get { return localPlayer.NickName; }
		set
		{
			localPlayer.SetNick(value);
			if (isConnected) Send(new JObject { ["op"] = "nick", ["nick"] = value });
		}
	}

	#region connection

	public static bool ConnectUsingSettings(string version)
	{
		if (isConnected || isConnecting)
		{
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected.");
			return false;
		}
		gameVersion = version;
		if (handler == null)
		{
			var go = new GameObject("PhotonMono") { hideFlags = HideFlags.HideInHierarchy };
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		var hello = new JObject
		{
			["op"] = "auth", ["ver"] = version, ["nick"] = localPlayer.NickName,
			["user"] = AuthValues?.UserId, ["type"] = AuthValues?.AuthType.ToString(), ["params"] = AuthValues?.AuthGetParameters,
		};
		isConnecting = true;
		int s;
		lock (sendLock) s = ++session;
		string address = BackendAddress;
		new Thread(() => ReadLoop(s, address, hello)) { IsBackground = true, Name = "PhotonReader" }.Start();
		return true;
	}

	public static void Disconnect()
	{
		if (!isConnected && !isConnecting) return;
		bool wasInRoom = inRoom;
		int s;
		lock (sendLock)
		{
			s = ++session;
			tcp?.Close();
			tcp = null;
			writer = null;
		}
		isConnected = isConnecting = false;
		LeaveRoomLocally();
		Debug.Log("[photon] disconnected");
		inbox.Enqueue(new KeyValuePair<int, JObject>(s, new JObject { ["op"] = "_disconnected", ["room"] = wasInRoom }));
	}

	// No lobby is ever joined (the game runs with autoJoinLobby off), so there is none to leave.
	public static bool LeaveLobby() => false;

	static void ReadLoop(int s, string address, JObject hello)
	{
		try
		{
			int colon = address.LastIndexOf(':');
			var c = new TcpClient { NoDelay = true };
			c.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
			var stream = c.GetStream();
			lock (sendLock)
			{
				if (s != session) { c.Close(); return; }
				tcp = c;
				writer = new StreamWriter(stream, new UTF8Encoding(false));
				writer.WriteLine(hello.ToString(Formatting.None));
				writer.Flush();
			}
			var reader = new StreamReader(stream, Encoding.UTF8);
			string line;
			while ((line = reader.ReadLine()) != null) inbox.Enqueue(new KeyValuePair<int, JObject>(s, JObject.Parse(line)));
		}
		catch (Exception)
		{
		}
		inbox.Enqueue(new KeyValuePair<int, JObject>(s, new JObject { ["op"] = "_closed" }));
	}

	static void Send(JObject msg)
	{
		lock (sendLock)
		{
			if (writer == null) return;
			try
			{
				writer.WriteLine(msg.ToString(Formatting.None));
				writer.Flush();
			}
			catch (Exception)
			{
				// the reader thread reports the lost connection
			}
		}
	}

	#endregion

	#region rooms

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return RoomOp("create", roomName, roomOptions ?? new RoomOptions());
	}

	public static bool JoinRoom(string roomName)
	{
		return RoomOp("join", roomName, null);
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return RoomOp("joinorcreate", roomName, roomOptions ?? new RoomOptions());
	}

	public static bool JoinRandomRoom()
	{
		return JoinRandomRoom(null, 0);
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!CanEnterRoom("JoinRandomRoom")) return false;
		Send(new JObject { ["op"] = "random", ["expected"] = EncodeProps(expectedCustomRoomProperties), ["max"] = expectedMaxPlayers });
		return true;
	}

	/// <summary>
	/// becomeInactive is ignored and the relay is only told to leave, whereas PUN can keep the
	/// actor inactive and able to rejoin in a room whose PlayerTtl allows it.
	/// </summary>
	public static bool LeaveRoom(bool becomeInactive = true)
	{
		if (!inRoom)
		{
			Debug.LogWarning("PhotonNetwork.LeaveRoom() failed. Not in a room.");
			return false;
		}
		Send(new JObject { ["op"] = "leave" });
		return true;
	}

	static bool RoomOp(string op, string roomName, RoomOptions o)
	{
		if (!CanEnterRoom(op)) return false;
		var msg = new JObject { ["op"] = op, ["room"] = roomName };
		if (o != null)
			msg["opts"] = new JObject { ["visible"] = o.IsVisible, ["open"] = o.IsOpen, ["max"] = o.MaxPlayers, ["props"] = EncodeProps(o.customRoomProperties) };
		Send(msg);
		return true;
	}

	static bool CanEnterRoom(string op)
	{
		if (isConnected && !inRoom) return true;
		Debug.LogError(op + " failed. Client is " + (isConnected ? "already in a room." : "not connected."));
		return false;
	}

	internal static void SendRoomState(Room r, Hashtable changed)
	{
		if (r != currentRoom) return;
		Send(new JObject { ["op"] = "roomprops", ["visible"] = r.IsVisible, ["open"] = r.IsOpen, ["props"] = EncodeProps(changed) });
	}

	static JObject EncodeProps(Hashtable props)
	{
		var o = new JObject();
		if (props != null) foreach (var kv in props) o[kv.Key.ToString()] = WireValue.Encode(kv.Value);
		return o;
	}

	static Hashtable DecodeProps(JToken t)
	{
		var h = new Hashtable();
		if (t is JObject o) foreach (var p in o.Properties()) h[p.Name] = WireValue.Decode(p.Value);
		return h;
	}

	static PhotonPlayer ReadPlayer(JToken t)
	{
		int id = (int)t["id"];
		if (id == localPlayer.ID) return localPlayer;
		return new PhotonPlayer(id, false, (string)t["nick"], (string)t["user"]);
	}

	static void LeaveRoomLocally()
	{
		if (currentRoom == null) return;
		foreach (var v in new List<PhotonView>(views.Values))
			if (v != null && v.instantiated) UnityEngine.Object.Destroy(v.gameObject);
		currentRoom = null;
		master = null;
		players.Clear();
	}

	#endregion

	#region dispatch (main thread)

	// A message that asks for a scene holds back those behind it until the scene has loaded on the next frame: on a phone the
	// load outlasts the network's delay, so the other player's first messages never find the scene missing.
	internal static void Service()
	{
		while (UnityEngine.SceneManagement.SceneManager.pending.Count == 0 && inbox.TryDequeue(out var item))
		{
			if (item.Key != session) continue;
			try
			{
				Handle(item.Value);
			}
			catch (Exception e)
			{
				Debug.LogError("Photon message " + item.Value["op"] + " failed: " + e);
			}
		}
		SerializeViews();
	}

	static void Handle(JObject m)
	{
		switch ((string)m["op"])
		{
			case "_closed":
				lock (sendLock)
				{
					session++;
					tcp?.Close();
					tcp = null;
					writer = null;
				}
				if (isConnecting)
				{
					isConnecting = false;
					Callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				}
				else if (isConnected)
				{
					isConnected = false;
					bool wasInRoom = inRoom;
					LeaveRoomLocally();
					Callback("OnConnectionFail", DisconnectCause.DisconnectByServer);
					if (wasInRoom) Callback("OnLeftRoom");
					Callback("OnDisconnectedFromPhoton");
				}
				break;
			case "_disconnected":
				if ((bool)m["room"]) Callback("OnLeftRoom");
				Callback("OnDisconnectedFromPhoton");
				break;
			case "authfailed":
				Disconnect();
				Callback("OnCustomAuthenticationFailed", (string)m["msg"]);
				Callback("OnFailedToConnectToPhoton", DisconnectCause.InvalidAuthentication);
				break;
			case "connected":
				isConnecting = false;
				isConnected = true;
				localPlayer.ID = (int)m["actor"];
				Callback("OnConnectedToPhoton");
				Callback("OnConnectedToMaster");
				break;
			case "joined":
			{
				var r = m["room"];
				currentRoom = new Room((string)r["name"], DecodeProps(r["props"]), (byte)(int)r["max"], (bool)r["visible"], (bool)r["open"]);
				players.Clear();
				foreach (var p in m["players"]) players.Add(ReadPlayer(p));
				master = PhotonPlayer.Find((int)m["master"]);
				if ((bool)m["created"]) Callback("OnCreatedRoom");
				Callback("OnJoinedRoom");
				break;
			}
			case "failed":
			{
				var codeAndMsg = new object[] { (short)(int)m["code"], (string)m["msg"] };
				string kind = (string)m["kind"];
				Callback(kind == "random" ? "OnPhotonRandomJoinFailed" : kind == "join" ? "OnPhotonJoinRoomFailed" : "OnPhotonCreateRoomFailed", (object)codeAndMsg);
				break;
			}
			case "left":
				LeaveRoomLocally();
				Callback("OnLeftRoom");
				Callback("OnConnectedToMaster");
				break;
			case "playerjoined":
			{
				if (!inRoom) break;
				var p = ReadPlayer(m["player"]);
				players.Add(p);
				Callback("OnPhotonPlayerConnected", p);
				break;
			}
			case "playerleft":
			{
				if (!inRoom) break;
				var p = PhotonPlayer.Find((int)m["id"]);
				players.Remove(p);
				// The leaver's network-instantiated objects are always destroyed. PUN does this
				// only when the room's CleanupCacheOnLeave is on, which is its default; that
				// option is not sent to the relay here.
				foreach (var v in new List<PhotonView>(views.Values))
					if (v != null && v.instantiated && v.ownerId == p.ID) UnityEngine.Object.Destroy(v.gameObject);
				var oldMaster = master;
				master = PhotonPlayer.Find((int)m["master"]);
				Callback("OnPhotonPlayerDisconnected", p);
				if (master != oldMaster) Callback("OnMasterClientSwitched", master);
				break;
			}
			case "roomprops":
				if (inRoom) currentRoom.Apply((bool)m["visible"], (bool)m["open"], DecodeProps(m["props"]));
				break;
			case "nick":
				if (inRoom) PhotonPlayer.Find((int)m["id"]).SetNick((string)m["nick"]);
				break;
			case "ev":
				if (inRoom) HandleEvent(PhotonPlayer.Find((int)m["from"]), (JObject)m["ev"]);
				break;
		}
	}

	static void HandleEvent(PhotonPlayer sender, JObject ev)
	{
		switch ((string)ev["k"])
		{
			case "rpc":
			{
				var view = FindView((int)ev["view"]);
				if (view == null)
				{
					Debug.LogWarning("Received RPC \"" + ev["m"] + "\" for view ID " + ev["view"] + " but this PhotonView does not exist!");
					return;
				}
				ExecuteRpc(view, (string)ev["m"], DecodeArray(ev["args"]), sender);
				break;
			}
			case "inst":
			{
				var ids = ev["ids"].ToObject<int[]>();
				InstantiateLocal((string)ev["prefab"], (Vector3)WireValue.Decode(ev["pos"]), (Quaternion)WireValue.Decode(ev["rot"]), sender, ids, DecodeArray(ev["data"]));
				break;
			}
			case "destroy":
				foreach (var id in ev["ids"])
				{
					var view = FindView((int)id);
					if (view != null) UnityEngine.Object.Destroy(view.gameObject);
				}
				break;
			case "ser":
			{
				var view = FindView((int)ev["view"]);
				if (view == null || view.isMine) return;
				var stream = new PhotonStream(false, DecodeArray(ev["d"]));
				var info = new PhotonMessageInfo(sender, view);
				foreach (var mb in view.GetComponents<MonoBehaviour>())
					Invoke(mb, FindMethod(mb.GetType(), "OnPhotonSerializeView", 2), stream, info);
				break;
			}
		}
	}

	static object[] DecodeArray(JToken t)
	{
		return t == null || t.Type == JTokenType.Null ? null : (object[])WireValue.Decode(t);
	}

	// Views come into the table as their ids are first read; a scene view not yet read is found by a scan.
	static PhotonView FindView(int id)
	{
		if (views.TryGetValue(id, out var v) && v != null) return v;
		foreach (var b in UnityEngine.Object.FindObjectsOfType<Photon.MonoBehaviour>()) _ = b.photonView.viewID;
		foreach (var pv in UnityEngine.Object.FindObjectsOfType<PhotonView>()) _ = pv.viewID;
		return views.TryGetValue(id, out v) && v != null ? v : null;
	}

	// PUN's SendMonoMessage: every active MonoBehaviour that declares the callback gets it.
	static void Callback(string method, params object[] args)
	{
		// Only a method whose parameter count equals args.Length is found. For example,
		// OnPhotonPlayerConnected() with no parameter is not called for a one-argument callback,
		// whereas PUN also calls parameterless receivers.
		foreach (var mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (mb != null) Invoke(mb, FindMethod(mb.GetType(), method, args.Length), args);
	}

	static MethodInfo FindMethod(Type type, string name, int paramCount)
	{
		string key = type.FullName + ":" + name + ":" + paramCount;
		if (methodCache.TryGetValue(key, out var found)) return found;
		for (Type t = type; t != null && found == null; t = t.BaseType)
			foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == name && mi.GetParameters().Length == paramCount) { found = mi; break; }
		methodCache[key] = found;
		return found;
	}

	static void Invoke(object target, MethodInfo mi, params object[] args)
	{
		if (mi == null) return;
		try
		{
			mi.Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			Debug.LogError(mi.DeclaringType.Name + "." + mi.Name + ": " + e.InnerException);
		}
	}

	#endregion

	#region RPC, instantiate, destroy, serialised views

	internal static void RPC(PhotonView view, string method, PhotonTargets target, PhotonPlayer targetPlayer, object[] args)
	{
		if (!inRoom)
		{
			Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + method + "\" is dropped.");
			return;
		}
		args = args ?? new object[0];
		var ev = new JObject { ["k"] = "rpc", ["view"] = view.viewID, ["m"] = method, ["args"] = WireValue.Encode(args) };
		if (targetPlayer != null)
		{
			if (targetPlayer.isLocal) ExecuteRpc(view, method, args, localPlayer);
			else SendEvent(targetPlayer.ID, false, ev);
			return;
		}
		switch (target)
		{
			case PhotonTargets.All:
			case PhotonTargets.AllBuffered:
				ExecuteRpc(view, method, args, localPlayer);
				SendEvent("others", target == PhotonTargets.AllBuffered, ev);
				break;
			case PhotonTargets.Others:
			case PhotonTargets.OthersBuffered:
				SendEvent("others", target == PhotonTargets.OthersBuffered, ev);
				break;
			case PhotonTargets.MasterClient:
				if (isMasterClient) ExecuteRpc(view, method, args, localPlayer);
				else SendEvent("master", false, ev);
				break;
			default:
				SendEvent("all", target == PhotonTargets.AllBufferedViaServer, ev);
				break;
		}
	}

	static void SendEvent(JToken to, bool buffered, JObject ev, JArray unbuffer = null)
	{
		var msg = new JObject { ["op"] = "ev", ["to"] = to, ["buf"] = buffered, ["ev"] = ev };
		if (unbuffer != null) msg["unbuf"] = unbuffer;
		Send(msg);
	}

	// Calls the [PunRPC] methods of that name on every component of the view's object; a trailing PhotonMessageInfo parameter gets the sender.
	static void ExecuteRpc(PhotonView view, string method, object[] args, PhotonPlayer sender)
	{
		bool called = false;
		foreach (var mb in view.GetComponents<MonoBehaviour>())
		{
			for (Type t = mb.GetType(); t != null; t = t.BaseType)
			{
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != method || !mi.IsDefined(typeof(PunRPC), true)) continue;
					var call = MatchArgs(mi.GetParameters(), args, new PhotonMessageInfo(sender, view));
					if (call == null) continue;
					called = true;
					Invoke(mb, mi, call);
				}
			}
		}
		if (!called)
			Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + method + "\" marked with the [PunRPC] attribute that takes " + args.Length + " argument(s).");
	}

	static object[] MatchArgs(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		// Looser than PUN, whose match needs each argument's type to be assignable to the
		// parameter (or an enum's underlying type). Here any IConvertible argument is converted,
		// so an int 3 reaches a float parameter as 3f, and a null argument fits any parameter.
		bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
		if (ps.Length != args.Length && !withInfo) return null;
		var call = new object[ps.Length];
		for (int i = 0; i < args.Length; i++)
		{
			Type pt = ps[i].ParameterType;
			object a = args[i];
			if (a == null || pt.IsInstanceOfType(a)) call[i] = a;
			else if (pt.IsEnum && (a is int || a is long || a is byte || a is short)) call[i] = Enum.ToObject(pt, a);
			else if (a is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) call[i] = Convert.ChangeType(a, pt);
			else return null;
		}
		if (withInfo) call[args.Length] = info;
		return call;
	}

	/// <summary>
	/// group is neither sent nor stored on the views, whereas PUN puts the instantiated object's
	/// views in that interest group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
	{
		if (!inRoom)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		var go = InstantiateLocal(prefabName, position, rotation, localPlayer, null, data);
		if (go == null) return null;
		var ids = new JArray();
		foreach (var v in go.GetComponentsInChildren<PhotonView>(true)) ids.Add(v.viewID);
		SendEvent("others", true, new JObject
		{
			["k"] = "inst", ["prefab"] = prefabName, ["pos"] = WireValue.Encode(position), ["rot"] = WireValue.Encode(rotation),
			["ids"] = ids, ["data"] = WireValue.Encode(data),
		});
		return go;
	}

	static GameObject InstantiateLocal(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner, int[] ids, object[] data)
	{
		var prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
			return null;
		}
		if (prefab.GetComponent<PhotonView>() == null)
		{
			Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
			return null;
		}
		// The prefab's views carry the network fields while it is cloned, so the clone's Awake already sees them.
		var prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
		int[] newIds = new int[prefabViews.Length];
		for (int i = 0; i < prefabViews.Length; i++)
		{
			// Unlike PUN's allocator, this neither skips sub-id 0 nor checks ids already in use.
			// lastViewNumber is shared by all owners, so if actor 2 makes every local
			// instantiation, it gets 2001, 2002, …, 2999, then 2000, then 2001 again.
			newIds[i] = ids != null && i < ids.Length ? ids[i] : owner.ID * 1000 + (++lastViewNumber % 1000);
			prefabViews[i].id = newIds[i];
			prefabViews[i].ownerId = owner.ID;
			prefabViews[i].instantiated = true;
			prefabViews[i].instantiationData = data;
		}
		GameObject go;
		try
		{
			go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		}
		finally
		{
			foreach (var pv in prefabViews)
			{
				pv.id = pv.ownerId = 0;
				pv.instantiated = false;
				pv.instantiationData = null;
			}
		}
		var goViews = go.GetComponentsInChildren<PhotonView>(true);
		for (int i = 0; i < goViews.Length; i++)
		{
			goViews[i].instantiated = true;
			goViews[i].ownerId = owner.ID;
			goViews[i].instantiationData = data;
			goViews[i].viewID = i < newIds.Length ? newIds[i] : owner.ID * 1000 + (++lastViewNumber % 1000);
		}
		var info = new PhotonMessageInfo(owner, goViews.Length > 0 ? goViews[0] : null);
		foreach (var mb in go.GetComponents<MonoBehaviour>())
			Invoke(mb, FindMethod(mb.GetType(), "OnPhotonInstantiate", 1), info);
		return go;
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView != null) Destroy(targetView.gameObject);
	}

	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) return;
		var view = targetGo.GetComponent<PhotonView>();
		if (view == null || !view.instantiated)
		{
			Debug.LogError("Failed to 'network-remove' GameObject because it's not network-instantiated: " + targetGo.name);
			return;
		}
		if (inRoom)
		{
			if (!view.isMine && !isMasterClient)
			{
				Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view);
				return;
			}
			var ids = new JArray();
			foreach (var v in targetGo.GetComponentsInChildren<PhotonView>(true)) ids.Add(v.viewID);
			SendEvent("others", false, new JObject { ["k"] = "destroy", ["ids"] = ids }, ids);
		}
		UnityEngine.Object.Destroy(targetGo);
	}

	// Each owned, active view whose components declare OnPhotonSerializeView sends what they write, sendRateOnSerialize times a second.
	static void SerializeViews()
	{
		if (!inRoom || players.Count < 2 || Time.realtimeSinceStartup - lastSerializeTime < 1f / sendRateOnSerialize) return;
		lastSerializeTime = Time.realtimeSinceStartup;
		foreach (var view in new List<PhotonView>(views.Values))
		{
			if (view == null || !view.isMine || !view.gameObject.activeInHierarchy) continue;
			var stream = new PhotonStream(true, null);
			var info = new PhotonMessageInfo(localPlayer, view);
			// Every component of the view's object that declares OnPhotonSerializeView is asked to
			// write, and the "ser" handler reads the same way. PUN uses only the view's observed
			// components.
			foreach (var mb in view.GetComponents<MonoBehaviour>())
				Invoke(mb, FindMethod(mb.GetType(), "OnPhotonSerializeView", 2), stream, info);
			if (stream.Count > 0)
				SendEvent("others", false, new JObject { ["k"] = "ser", ["view"] = view.viewID, ["d"] = WireValue.Encode(stream.ToArray()) });
		}
	}

	#endregion
}
