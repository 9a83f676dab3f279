// Stand-in for the JSONObject parser: a JSON text read (through Newtonsoft.Json) into a tree of typed nodes.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public double n;
    public bool b;

    public JSONObject() { }

    // Text that is empty or not JSON gives a NULL node.
    public JSONObject(string json)
    {
        if (string.IsNullOrEmpty(json)) return;
        JToken token;
        try { token = JToken.Parse(json); }
        catch (JsonException) { return; }
        Fill(token);
    }

    JSONObject(JToken token) { Fill(token); }

    void Fill(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                type = Type.OBJECT;
                foreach (JProperty p in ((JObject)token).Properties()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JTokenType.Array:
                type = Type.ARRAY;
                foreach (JToken item in (JArray)token) list.Add(new JSONObject(item));
                break;
            case JTokenType.Integer:
            case JTokenType.Float:
                type = Type.NUMBER;
                n = token.Value<double>();
                break;
            case JTokenType.Boolean:
                type = Type.BOOL;
                b = token.Value<bool>();
                break;
            case JTokenType.Null:
            case JTokenType.Undefined:
                break;
            default:
                type = Type.STRING;
                str = token.ToString();
                break;
        }
    }

    public int Count { get { return list.Count; } }

    public JSONObject this[int index] { get { return list[index]; } }

    // The field of that name in an object node, or null.
    public JSONObject this[string key] { get { return GetField(key); } }

    public JSONObject GetField(string key)
    {
        int i = type == Type.OBJECT ? keys.IndexOf(key) : -1;
        return i < 0 ? null : list[i];
    }

    public bool HasField(string key) { return GetField(key) != null; }
}
