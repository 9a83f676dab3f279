// Stand-in for the Photon cloud: rooms, matchmaking and the relay of RPCs, instantiations and view data between the game's clients (TCP, one JSON object a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
	public class PhotonRelay
	{
		// Optional check of a client's PlayFab-issued Photon token (user id, token); null lets every client in.
		public Func<string, string, bool> TokenCheck;

		readonly object gate = new object();
		readonly List<Room> rooms = new List<Room>();
		TcpListener listener;
		int lastActor;

		class Peer
		{
			public int Id;
			public string Nick, User;
			public StreamWriter Out;
			public Room Room;

			public void Send(JObject m)
			{
				lock (this)
				{
					try { Out.WriteLine(m.ToString(Formatting.None)); Out.Flush(); }
					catch (Exception) { }
				}
			}

			public JObject Info() => new JObject { ["id"] = Id, ["nick"] = Nick, ["user"] = User };
		}

		class Room
		{
			public string Name;
			public JObject Props = new JObject();
			public int Max;
			public bool Visible = true, Open = true;
			public readonly List<Peer> Players = new List<Peer>();
			public readonly List<KeyValuePair<int, JObject>> Buffer = new List<KeyValuePair<int, JObject>>();

			public JObject State() => new JObject { ["name"] = Name, ["props"] = Props, ["max"] = Max, ["visible"] = Visible, ["open"] = Open };
			public bool Full => Max > 0 && Players.Count >= Max;
		}

		public void Start(int port)
		{
			// Only clients on this machine can connect, on the port given, unlike the Photon
			// cloud, which players reach over the internet.
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					TcpClient c;
					try { c = listener.AcceptTcpClient(); }
					catch (Exception) { return; }
					new Thread(() => Serve(c)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true, Name = "PhotonRelay" }.Start();
		}

		void Serve(TcpClient c)
		{
			Peer p = null;
			try
			{
				c.NoDelay = true;
				var stream = c.GetStream();
				var reader = new StreamReader(stream, Encoding.UTF8);
				var writer = new StreamWriter(stream, new UTF8Encoding(false));
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					var m = JObject.Parse(line);
					if (p != null)
					{
						lock (gate) Handle(p, m);
						continue;
					}
					var peer = new Peer { Out = writer, Nick = (string)m["nick"] ?? "", User = (string)m["user"] };
					if ((string)m["op"] != "auth" || (TokenCheck != null && !TokenCheck(peer.User, AuthParam((string)m["params"], "Token"))))
					{
						peer.Send(new JObject { ["op"] = "authfailed", ["msg"] = "Custom authentication failed for user " + peer.User });
						break;
					}
					lock (gate) peer.Id = ++lastActor;
					p = peer;
					p.Send(new JObject { ["op"] = "connected", ["actor"] = p.Id });
				}
			}
			catch (Exception)
			{
			}
			if (p != null) lock (gate) Leave(p, false);
			c.Close();
		}

		static string AuthParam(string query, string key)
		{
			foreach (var pair in (query ?? "").Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == key) return Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			return null;
		}

		void Handle(Peer p, JObject m)
		{
			string op = (string)m["op"];
			Room room = p.Room;
			switch (op)
			{
				case "nick":
					p.Nick = (string)m["nick"] ?? "";
					if (room != null) Broadcast(room, p, new JObject { ["op"] = "nick", ["id"] = p.Id, ["nick"] = p.Nick });
					break;
				case "create":
				case "join":
				case "joinorcreate":
				{
					if (room != null) return;
					string name = (string)m["room"];
					Room found = name == null ? null : rooms.Find(r => r.Name == name);
					if (op == "create" && found != null) Fail(p, "create", 32766, "A game with the specified id already exist.");
					else if (op == "join" && found == null) Fail(p, "join", 32758, "Game does not exist");
					else if (found == null) Enter(p, Create(name ?? Guid.NewGuid().ToString(), (JObject)m["opts"]), true);
					else if (!found.Open) Fail(p, "join", 32764, "Game closed");
					else if (found.Full) Fail(p, "join", 32765, "Game full");
					else Enter(p, found, false);
					break;
				}
				case "random":
				{
					if (room != null) return;
					var expected = m["expected"] as JObject ?? new JObject();
					int max = (int?)m["max"] ?? 0;
					Room match = rooms.Find(r => r.Open && r.Visible && !r.Full && (max == 0 || r.Max == max) && Matches(r.Props, expected));
					if (match == null) Fail(p, "random", 32760, "No match found");
					else Enter(p, match, false);
					break;
				}
				case "leave":
					Leave(p, true);
					break;
				case "roomprops":
					if (room == null) return;
					room.Visible = (bool?)m["visible"] ?? room.Visible;
					room.Open = (bool?)m["open"] ?? room.Open;
					if (m["props"] is JObject props) foreach (var kv in props) room.Props[kv.Key] = kv.Value;
					Broadcast(room, p, new JObject { ["op"] = "roomprops", ["visible"] = room.Visible, ["open"] = room.Open, ["props"] = room.Props });
					break;
				case "ev":
					if (room != null) Relay(p, room, m);
					break;
			}
		}

		static bool Matches(JObject props, JObject expected)
		{
			foreach (var kv in expected)
				if (!props.TryGetValue(kv.Key, out var v) || !JToken.DeepEquals(v, kv.Value)) return false;
			return true;
		}

		Room Create(string name, JObject opts)
		{
			var r = new Room { Name = name };
			if (opts != null)
			{
				r.Visible = (bool?)opts["visible"] ?? true;
				r.Open = (bool?)opts["open"] ?? true;
				r.Max = (int?)opts["max"] ?? 0;
				r.Props = opts["props"] as JObject ?? new JObject();
			}
			rooms.Add(r);
			return r;
		}

		void Enter(Peer p, Room room, bool created)
		{
			room.Players.Add(p);
			p.Room = room;
			var list = new JArray();
			foreach (var other in room.Players) list.Add(other.Info());
			p.Send(new JObject { ["op"] = "joined", ["created"] = created, ["room"] = room.State(), ["players"] = list, ["master"] = room.Players[0].Id });
			foreach (var b in room.Buffer) p.Send(new JObject { ["op"] = "ev", ["from"] = b.Key, ["ev"] = b.Value });
			Broadcast(room, p, new JObject { ["op"] = "playerjoined", ["player"] = p.Info() });
		}

		void Leave(Peer p, bool answer)
		{
			Room room = p.Room;
			if (room == null) return;
			room.Players.Remove(p);
			p.Room = null;
			room.Buffer.RemoveAll(b => b.Key == p.Id);
			if (room.Players.Count == 0) rooms.Remove(room);
			else Broadcast(room, null, new JObject { ["op"] = "playerleft", ["id"] = p.Id, ["master"] = room.Players[0].Id });
			if (answer) p.Send(new JObject { ["op"] = "left" });
		}

		static void Fail(Peer p, string kind, int code, string msg)
		{
			p.Send(new JObject { ["op"] = "failed", ["kind"] = kind, ["code"] = code, ["msg"] = msg });
		}

		static void Broadcast(Room room, Peer except, JObject m)
		{
			foreach (var other in room.Players) if (other != except) other.Send(m);
		}

		// Forwards an event to "others", "all", "master" or one actor; keeps buffered ones for later joiners and drops those of destroyed views.
		static void Relay(Peer p, Room room, JObject m)
		{
			var ev = (JObject)m["ev"];
			var to = m["to"];
			if (m["unbuf"] is JArray gone)
			{
				var ids = new HashSet<int>();
				foreach (var id in gone) ids.Add((int)id);
				room.Buffer.RemoveAll(b => ReferencesAny(b.Value, ids));
			}
			if ((bool?)m["buf"] == true) room.Buffer.Add(new KeyValuePair<int, JObject>(p.Id, ev));
			var msg = new JObject { ["op"] = "ev", ["from"] = p.Id, ["ev"] = ev };
			foreach (var other in room.Players)
			{
				bool send = to.Type == JTokenType.Integer ? other.Id == (int)to
					: (string)to == "all" || ((string)to == "others" && other != p) || ((string)to == "master" && other == room.Players[0]);
				if (send) other.Send(msg);
			}
		}

		static bool ReferencesAny(JObject ev, HashSet<int> ids)
		{
			if (ev["view"] != null && ids.Contains((int)ev["view"])) return true;
			if (ev["ids"] is JArray a) foreach (var id in a) if (ids.Contains((int)id)) return true;
			return false;
		}
	}
}
