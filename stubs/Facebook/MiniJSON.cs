// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json: JSON text to Dictionary<string, object> / List<object> and back, over Newtonsoft.Json.
using ServiceStandIns;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return PlainJson.Decode(json);
		}

		public static string Serialize(object obj)
		{
			return PlainJson.Encode(obj);
		}
	}
}
