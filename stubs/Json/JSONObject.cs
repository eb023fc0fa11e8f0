// Stand-in for the org.json-style JSONObject the game's scripts use (a JSON library, not rebuilt):
// the members src/ calls, over Newtonsoft.Json's JObject. Lenient like the callers need: empty or
// unparsable text gives an empty object; a missing or empty value reads as an empty object, "" or 0, never null.
// An object read from a missing key is detached: putting into it does not change this object.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	internal readonly JObject obj;

	public JSONObject()
	{
		obj = new JObject();
	}

	public JSONObject(string text)
	{
		try
		{
			obj = string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text) as JObject;
		}
		catch (JsonException)
		{
		}
		obj = obj ?? new JObject();
	}

	internal JSONObject(JObject o)
	{
		obj = o;
	}

	public JSONObject put(string key, object value)
	{
		obj[key] = value is JSONObject j ? j.obj : value is JSONArray a ? a.arr : JToken.FromObject(value ?? "");
		return this;
	}

	public bool has(string key)
	{
		return obj[key] != null;
	}

	public JSONObject getJSONObject(string key)
	{
		JToken t = obj[key];
		return t is JObject o ? new JSONObject(o) : new JSONObject(t != null && t.Type == JTokenType.String ? (string)t : null);
	}

	public JSONArray getJSONArray(string key)
	{
		return new JSONArray(obj[key] as JArray ?? new JArray());
	}

	public string getString(string key)
	{
		return optString(key, "");
	}

	public string optString(string key, string fallback)
	{
		JToken t = obj[key];
		if (t == null || t.Type == JTokenType.Null)
			return fallback;
		return t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
	}

	public int getInt(string key)
	{
		return (int)optLong(key);
	}

	public int optInt(string key)
	{
		return (int)optLong(key);
	}

	public long optLong(string key)
	{
		return Num(obj[key]);
	}

	internal static long Num(JToken t)
	{
		try
		{
			return t == null || t.Type == JTokenType.Null || (string)t == "" ? 0 : (long)t;
		}
		catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
		{
			return 0;
		}
	}

	public string toString()
	{
		return obj.ToString(Formatting.None);
	}

	public override string ToString()
	{
		return toString();
	}
}
