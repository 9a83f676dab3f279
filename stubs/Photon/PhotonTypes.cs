// Stand-in for Photon PUN's small types: PhotonPlayer, Room, RoomOptions, TypedLobby, AuthenticationValues, the enums, PunRPC, PhotonMessageInfo, PhotonStream.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public enum CustomAuthenticationType : byte { Custom = 0, Steam = 1, Facebook = 2, None = byte.MaxValue }

public enum DisconnectCause
{
	DisconnectByServerUserLimit = 1042, ExceptionOnConnect = 1023, DisconnectByServerTimeout = 1041,
	DisconnectByServerLogic = 1043, Exception = 1026, InvalidAuthentication = 0x7FFF,
	DisconnectByServer = 1044, InternalReceiveException = 1039, TimeoutDisconnect = 1040
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class AuthenticationValues
{
	public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
	public string AuthGetParameters = "";
	public string UserId;

	public void AddAuthParameter(string key, string value)
	{
		string sep = AuthGetParameters.Length == 0 ? "" : "&";
		AuthGetParameters += sep + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value ?? "");
	}
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
	public string Name = "";
}

public class RoomOptions
{
	public bool IsVisible = true;
	public bool IsOpen = true;
	public byte MaxPlayers;
	public bool PublishUserId;
	public int PlayerTtl;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class PhotonPlayer
{
	string nickName = "";

	internal PhotonPlayer(int id, bool isLocal, string nick, string userId)
	{
		ID = id;
		this.isLocal = isLocal;
		nickName = nick ?? "";
		UserId = userId;
	}

	public int ID { get; internal set; }
	public string UserId { get; internal set; }
	public readonly bool isLocal;
	public bool isMasterClient => PhotonNetwork.masterClient == this;

	public string NickName
	{
		get { return nickName; }
		set
		{
			// Setting the name of a remote player here just stores it, while PUN logs an error and
			// leaves a remote player's name unchanged.
			if (isLocal) PhotonNetwork.playerName = value;
			else nickName = value ?? "";
		}
	}

	internal void SetNick(string nick) { nickName = nick ?? ""; }

	// The room's player with this actor number, or a detached one (PUN does the same for unknown senders).
	internal static PhotonPlayer Find(int id)
	{
		if (PhotonNetwork.player.ID == id) return PhotonNetwork.player;
		foreach (var p in PhotonNetwork.playerList) if (p.ID == id) return p;
		return new PhotonPlayer(id, false, "", null);
	}

	public override bool Equals(object obj) => obj is PhotonPlayer p && p.ID == ID;
	public override int GetHashCode() => ID;
	public static bool operator ==(PhotonPlayer a, PhotonPlayer b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
	public static bool operator !=(PhotonPlayer a, PhotonPlayer b) => !(a == b);
	public override string ToString() => string.Format("#{0:00} '{1}'", ID, nickName);
}

public class Room
{
	bool visible, open;

	internal Room(string name, Hashtable props, byte maxPlayers, bool visible, bool open)
	{
		Name = name;
		customProperties = props ?? new Hashtable();
		MaxPlayers = maxPlayers;
		this.visible = visible;
		this.open = open;
	}

	public string Name { get; private set; }
	public Hashtable customProperties { get; private set; }
	public byte MaxPlayers { get; internal set; }
	public int PlayerCount => PhotonNetwork.playerList.Length;

	/// <summary>
	/// IsVisible and IsOpen send the room state on every set, even when the value is unchanged,
	/// while PUN sends only on a change.
	/// </summary>
	public bool IsVisible
	{
		get { return visible; }
		set { visible = value; PhotonNetwork.SendRoomState(this, null); }
	}

	public bool IsOpen
	{
		get { return open; }
		set { open = value; PhotonNetwork.SendRoomState(this, null); }
	}

	public void SetCustomProperties(Hashtable props)
	{
		// A null value is kept here as a null entry, while PUN removes keys whose value is null;
		// null props throws here, while PUN returns.
		foreach (var kv in props) customProperties[kv.Key] = kv.Value;
		PhotonNetwork.SendRoomState(this, props);
	}

	internal void Apply(bool visible, bool open, Hashtable props)
	{
		this.visible = visible;
		this.open = open;
		customProperties = props;
	}

	public override string ToString() => string.Format("Room: '{0}' {1},{2} {3}/{4} players.", Name, visible ? "visible" : "hidden", open ? "open" : "closed", PlayerCount, MaxPlayers);
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer sender, PhotonView view)
	{
		this.sender = sender;
		photonView = view;
	}

	public override string ToString() => string.Format("[PhotonMessageInfo: Sender='{0}']", sender);
}

public class PhotonStream
{
	readonly List<object> data;
	int readPos;

	public PhotonStream(bool write, object[] incoming)
	{
		isWriting = write;
		data = incoming == null ? new List<object>() : new List<object>(incoming);
	}

	public bool isWriting { get; private set; }
	public bool isReading => !isWriting;
	public int Count => data.Count;

	public void SendNext(object obj)
	{
		if (!isWriting) { Debug.LogError("Error: you cannot write/send to a stream that is in read mode!"); return; }
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (isWriting) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		// Reading past the end gives null here, while PUN indexes its array directly and so
		// throws.
		return readPos < data.Count ? data[readPos++] : null;
	}

	internal object[] ToArray() => data.ToArray();
}
