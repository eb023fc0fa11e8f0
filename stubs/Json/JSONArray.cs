// Stand-in for the org.json-style JSONArray the game's scripts use (a JSON library, not rebuilt):
// the members src/ calls, over Newtonsoft.Json's JArray. An element that is not an object reads as an empty object.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONArray
{
	internal readonly JArray arr;

	internal JSONArray(JArray a)
	{
		arr = a;
	}

	public int length()
	{
		return arr.Count;
	}

	public JSONObject getJSONObject(int index)
	{
		return new JSONObject(index >= 0 && index < arr.Count ? arr[index] as JObject ?? new JObject() : new JObject());
	}

	public string toString()
	{
		return arr.ToString(Formatting.None);
	}

	public override string ToString()
	{
		return toString();
	}
}
