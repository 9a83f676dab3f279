// Stand-in for ExitGames.Client.Photon.Protocol: real serialisation (typed JSON bytes, big-endian ints), and the typed value codec the Photon client uses on the wire.
using System;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public static class Protocol
	{
		public static byte[] Serialize(object obj)
		{
			return Encoding.UTF8.GetBytes(WireValue.Encode(obj).ToString(Formatting.None));
		}

		public static object Deserialize(byte[] data)
		{
			return data == null || data.Length == 0 ? null : WireValue.Decode(JToken.Parse(Encoding.UTF8.GetString(data)));
		}

		public static void Serialize(int value, byte[] target, ref int offset)
		{
			target[offset++] = (byte)(value >> 24);
			target[offset++] = (byte)(value >> 16);
			target[offset++] = (byte)(value >> 8);
			target[offset++] = (byte)value;
		}

		public static void Deserialize(out int value, byte[] source, ref int offset)
		{
			value = (source[offset] << 24) | (source[offset + 1] << 16) | (source[offset + 2] << 8) | source[offset + 3];
			offset += 4;
		}
	}

	// Values keep their type across the wire: each non-string, non-bool value is a JSON array [tag, ...].
	internal static class WireValue
	{
		internal static JToken Encode(object o)
		{
			switch (o)
			{
				case null: return JValue.CreateNull();
				case string s: return new JValue(s);
				case bool b: return new JValue(b);
				case Enum e: return new JArray("e", TypeName(o.GetType()), Convert.ToInt64(e));
				case byte v: return new JArray("y", v);
				case short v: return new JArray("s", v);
				case int v: return new JArray("i", v);
				case long v: return new JArray("l", v);
				case float v: return new JArray("f", v);
				case double v: return new JArray("d", v);
				case PhotonPlayer p: return new JArray("p", p.ID);
				case Vector2 v: return new JArray("v2", v.x, v.y);
				case Vector3 v: return new JArray("v3", v.x, v.y, v.z);
				case Quaternion q: return new JArray("q", q.x, q.y, q.z, q.w);
				case Color c: return new JArray("c", c.r, c.g, c.b, c.a);
				case byte[] bytes: return new JArray("B", Convert.ToBase64String(bytes));
				case IDictionary d:
				{
					var a = new JArray("h");
					foreach (DictionaryEntry en in d) a.Add(new JArray(Encode(en.Key), Encode(en.Value)));
					return a;
				}
				case Array arr:
				{
					var a = new JArray("a", TypeName(arr.GetType().GetElementType()));
					foreach (object x in arr) a.Add(Encode(x));
					return a;
				}
				default: return new JArray("o", TypeName(o.GetType()), JObject.FromObject(o));
			}
		}

		internal static object Decode(JToken t)
		{
			if (t == null || t.Type == JTokenType.Null) return null;
			if (t.Type == JTokenType.String) return (string)t;
			if (t.Type == JTokenType.Boolean) return (bool)t;
			var a = (JArray)t;
			switch ((string)a[0])
			{
				case "e":
				{
					Type et = FindType((string)a[1]);
					return et != null ? Enum.ToObject(et, (long)a[2]) : (object)(int)a[2];
				}
				case "y": return (byte)a[1];
				case "s": return (short)a[1];
				case "i": return (int)a[1];
				case "l": return (long)a[1];
				case "f": return (float)a[1];
				case "d": return (double)a[1];
				case "p": return PhotonPlayer.Find((int)a[1]);
				case "v2": return new Vector2((float)a[1], (float)a[2]);
				case "v3": return new Vector3((float)a[1], (float)a[2], (float)a[3]);
				case "q": return new Quaternion((float)a[1], (float)a[2], (float)a[3], (float)a[4]);
				case "c": return new Color((float)a[1], (float)a[2], (float)a[3], (float)a[4]);
				case "B": return Convert.FromBase64String((string)a[1]);
				case "h":
				{
					var h = new Hashtable();
					for (int i = 1; i < a.Count; i++) h[Decode(a[i][0])] = Decode(a[i][1]);
					return h;
				}
				case "a":
				{
					Array arr = Array.CreateInstance(FindType((string)a[1]) ?? typeof(object), a.Count - 2);
					for (int i = 2; i < a.Count; i++) arr.SetValue(Decode(a[i]), i - 2);
					return arr;
				}
				case "o":
				{
					Type ot = FindType((string)a[1]);
					return ot != null ? a[2].ToObject(ot) : a[2];
				}
			}
			throw new FormatException("Unknown value tag " + a[0]);
		}

		static string TypeName(Type t)
		{
			return t.FullName + ", " + t.Assembly.GetName().Name;
		}

		static Type FindType(string name)
		{
			Type t = Type.GetType(name, false);
			if (t != null) return t;
			string full = name.Split(',')[0];
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = asm.GetType(full, false);
				if (t != null) return t;
			}
			return null;
		}
	}
}
