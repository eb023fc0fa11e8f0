// Stand-in for the game's account, stars, inventory and leaderboard server (https://api.gameservice.example,
// not rebuilt): a small HTTP program on 127.0.0.1 keeping its data in memory, answering the requests
// DataController makes in the shapes it reads. Usage: dotnet run --project stubs/AccountServer [port] (default 5080).
// Requests are form posts; the JSON payload, where there is one, is the form field "data".
// Every answer is {"status_text": ..., "data": ...}. The Authorization header carries a token from /oauth/login.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

class User
{
	public string Name, Password, Email;
	public int Stars;
	public JsonObject Gear = new JsonObject(), Costumes = new JsonObject();
	public JsonNode Inventory = "";
	public Dictionary<int, List<(int score, DateTime at)>> Scores = new Dictionary<int, List<(int, DateTime)>>();
}

static class Program
{
	static readonly Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
	// token -> user; client-credentials tokens map to null
	static readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
	static readonly System.Text.Json.JsonSerializerOptions JsonOptions = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Listening on http://127.0.0.1:" + port);
		while (true)
		{
			HttpListenerContext ctx = listener.GetContext();
			string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
			var form = HttpUtility.ParseQueryString(body);
			int status = 200;
			JsonObject answer;
			try
			{
				answer = Handle(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath.TrimEnd('/'), form, ctx.Request.Headers["Authorization"], ref status);
			}
			catch (Exception e)
			{
				status = 400;
				answer = Reply("Bad Request", new JsonObject { ["result"] = "malformed request: " + e.Message });
			}
			Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + status);
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString(JsonOptions));
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json";
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}

	static JsonObject Reply(string statusText, JsonNode data)
	{
		return new JsonObject { ["status_text"] = statusText, ["data"] = data };
	}

	static JsonObject Token(User user)
	{
		string token = Guid.NewGuid().ToString("N");
		tokens[token] = user;
		return new JsonObject { ["access_token"] = token, ["token_type"] = "Bearer" };
	}

	static JsonObject Handle(string method, string path, System.Collections.Specialized.NameValueCollection form, string auth, ref int status)
	{
		if (method == "POST" && path == "/oauth/login")
		{
			if (form["grant_type"] == "client_credentials")
				return Reply("OK", new JsonObject { ["token"] = Token(null) });
			if (form["grant_type"] == "password")
			{
				users.TryGetValue(form["username"] ?? "", out User u);
				if (u == null || u.Password != form["password"])
					return Reply("OK", new JsonObject { ["user"] = new JsonObject { ["success"] = 0, ["error"] = "invalid username or password" } });
				return Reply("OK", new JsonObject { ["user"] = new JsonObject { ["success"] = 1, ["username"] = u.Name }, ["token"] = Token(u) });
			}
			status = 400;
			return Reply("Bad Request", new JsonObject { ["result"] = "unsupported grant_type" });
		}

		string token = auth == null ? "" : auth.StartsWith("Bearer ") ? auth.Substring(7) : auth;
		if (!tokens.TryGetValue(token, out User user) || (user == null && path != "/signup"))
		{
			status = 401;
			return Reply("Unauthorized", new JsonObject { ["result"] = "invalid or missing access token" });
		}
		JsonObject data = form["data"] == null ? new JsonObject() : JsonNode.Parse(form["data"]).AsObject();

		if (method == "POST" && path == "/signup")
		{
			string name = (string)data["username"], password = (string)data["password"];
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
				return Reply("Bad Request", new JsonObject { ["created"] = 0, ["result"] = "username and password are required" });
			if (users.ContainsKey(name))
				return Reply("OK", new JsonObject { ["created"] = 0, ["result"] = "the username " + name + " is already taken" });
			users[name] = new User { Name = name, Password = password, Email = (string)data["email"] };
			return Reply("OK", new JsonObject { ["created"] = 1, ["result"] = "account created for " + name });
		}
		if (method == "GET" && path == "/runzee/user")
			return Reply("OK", Profile(user));
		if (method == "POST" && path.StartsWith("/runzee/stars/"))
		{
			int n = (int)data["number"];
			switch (path.Substring(14))
			{
			case "set": user.Stars = n; break;
			case "add": user.Stars += n; break;
			case "subtract": user.Stars = Math.Max(0, user.Stars - n); break;
			default: status = 404; return Reply("Not Found", new JsonObject());
			}
			return Reply("OK", new JsonObject { ["stars"] = user.Stars });
		}
		if (method == "POST" && path == "/runzee/unlock/gear")
		{
			user.Gear[(string)data["gear"]] = (int)data["level"];
			return Reply("OK", new JsonObject { ["gear"] = user.Gear.DeepClone() });
		}
		if (method == "POST" && path == "/runzee/unlock/costume")
		{
			user.Costumes[(string)data["costume"]] = 1;
			return Reply("OK", new JsonObject { ["costumes"] = user.Costumes.DeepClone() });
		}
		if (method == "POST" && path == "/runzee/inventory")
		{
			JsonNode inv = data["inventory"];
			user.Inventory = inv is JsonValue v && v.TryGetValue(out string s) ? JsonNode.Parse(s).AsObject() : inv.AsObject().DeepClone();
			return Reply("OK", new JsonObject { ["inventory"] = user.Inventory.DeepClone() });
		}
		if (method == "POST" && path == "/runzee/leaderboard")
		{
			int stage = (int)data["level"], score = (int)data["score"];
			if (!user.Scores.TryGetValue(stage, out var list))
				user.Scores[stage] = list = new List<(int, DateTime)>();
			int old = list.Count == 0 ? 0 : list.Max(e => e.score);
			list.Add((score, DateTime.UtcNow));
			return Reply("OK", new JsonObject { ["old_score"] = old, ["max_score"] = Math.Max(old, score) });
		}
		string[] parts = path.Split('/');
		if (method == "GET" && parts.Length == 5 && parts[2] == "leaderboard" && int.TryParse(parts[4], out int lbStage))
		{
			DateTime now = DateTime.UtcNow, since;
			switch (parts[3])
			{
			case "daily": since = now.Date; break;
			case "weekly": since = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)); break;
			case "monthly": since = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc); break;
			default: status = 404; return Reply("Not Found", new JsonObject());
			}
			var rows = users.Values
				.Select(u => (u.Name, best: u.Scores.TryGetValue(lbStage, out var l) ? l.Where(e => e.at >= since).Select(e => e.score).DefaultIfEmpty(-1).Max() : -1))
				.Where(r => r.best >= 0).OrderByDescending(r => r.best).Take(100)
				.Select((r, i) => (JsonNode)new JsonObject { ["rank"] = i + 1, ["username"] = r.Name, ["score"] = r.best });
			return Reply("OK", new JsonArray(rows.ToArray()));
		}
		status = 404;
		return Reply("Not Found", new JsonObject { ["result"] = "no route " + method + " " + path });
	}

	static JsonObject Profile(User u)
	{
		return new JsonObject
		{
			["username"] = u.Name,
			["email"] = u.Email,
			["stars"] = u.Stars,
			["unlocked"] = new JsonObject { ["gear"] = u.Gear.DeepClone(), ["costumes"] = u.Costumes.DeepClone() },
			["inventory"] = u.Inventory.DeepClone(),
		};
	}
}
