// Stand-in for the game server's store and methods: accounts, leaderboards, telemetry and admin records, in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
	/// <summary>
	/// Call maps a method name to a handler and reads positional JSON params through Str, Int and
	/// Arg. A missing required param, a mistyped one or a non-integer gives -32602, and an unknown
	/// method name gives -32601. Users are keyed by name without regard to case. A password arrives
	/// wrapped, and Program.Crypt unwraps it into the hash that is stored and compared. A login
	/// adds a random token to the user's set, and a password change clears that set. A leaderboard
	/// session needs one of these tokens, and SetStat checks the session owner, the token, that the
	/// session is open and under two hours old, and that the score is a non-negative integer.
	/// GetStats and GetProfileStats page and rank from Ranking, which keeps each user's best stat
	/// per tag, and DeleteUser also drops that user's stats. Telemetry sessions keep copies of
	/// their events until ended, and six-digit security tokens are logged and last an hour.
	/// </summary>
	public class Store
	{
		class User { public string Name, Hash, Mail, SecurityToken; public DateTime SecurityTime; public HashSet<string> Tokens = new HashSet<string>(); }
		class StatSession { public string User, Tag; public DateTime Start; public bool Ended; }
		class Stat { public string User; public long Score; public JsonNode Extra; public long Order; }
		class Telemetry { public string User, Application, Build; public int Platform; public bool Ended; public List<JsonObject> Events = new List<JsonObject>(); }

		static readonly TimeSpan SessionLife = TimeSpan.FromHours(2), SecurityLife = TimeSpan.FromHours(1);
		static readonly Regex MailRule = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

		readonly Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, StatSession> statSessions = new Dictionary<string, StatSession>();
		readonly Dictionary<string, List<Stat>> stats = new Dictionary<string, List<Stat>>();
		readonly Dictionary<string, Telemetry> telemetry = new Dictionary<string, Telemetry>();
		readonly Dictionary<string, string[]> applications = new Dictionary<string, string[]>();
		readonly List<string[]> profiles = new List<string[]>(), purchases = new List<string[]>();
		readonly Dictionary<string, long> inventory = new Dictionary<string, long>();
		long statOrder;

		public JsonNode Call(string method, JsonArray p)
		{
			switch (method)
			{
				case "profile.login": return Login(Str(p, 0), Str(p, 1, true), Str(p, 2));
				case "user.addUser": return AddUser(Str(p, 0), Str(p, 1), Str(p, 2));
				case "user.deleteUser": return DeleteUser(Str(p, 0), Str(p, 1));
				case "user.checkUser": return CheckUser(Str(p, 0), Str(p, 1, true));
				case "user.sendSecurityToken": return SendSecurityToken(Str(p, 0));
				case "user.changePassword": return ChangePassword(Str(p, 0), Str(p, 1), Str(p, 2));
				case "user.changeMail": return ChangeMail(Str(p, 0), Str(p, 1), Str(p, 2));
				case "leaderboard.startSession": return StartStatSession(Str(p, 0), Str(p, 2), Str(p, 3, true));
				case "leaderboard.setStat": return SetStat(Str(p, 0), Str(p, 1, true), Str(p, 2, true), Arg(p, 3), Arg(p, 4));
				case "leaderboard.endSession": return EndStatSession(Str(p, 0, true));
				case "leaderboard.getStats": return GetStats(Str(p, 0), Int(p, 1), Int(p, 2));
				case "leaderboard.getProfileStats": return GetProfileStats(Str(p, 0, true), Str(p, 2));
				case "leaderboard.numStats": return Ranking(Str(p, 0)).Count;
				case "telemetry.startSession": return StartTelemetry(Str(p, 0, true), Str(p, 1, true), Arg(p, 2), Str(p, 3, true));
				case "telemetry.endSession": LiveTelemetry(Str(p, 0, true), true); return true;
				case "telemetry.addGamePlayEvent": return AddEvent("gameplay", p);
				case "telemetry.addDebugEvent": return AddEvent("debug", p);
				case "telemetry.addMonetaryEvent": return AddEvent("monetary", p);
				case "application.addApplication":
					applications[Str(p, 0)] = new[] { Str(p, 1, true), Str(p, 2, true), Str(p, 3, true) };
					return true;
				case "application.deleteApplication": return applications.Remove(Str(p, 0));
				case "profile.addProfile":
					profiles.Add(new[] { Str(p, 0), Str(p, 1) });
					return true;
				case "profile.addInventoryItem":
				{
					string key = Str(p, 1) + "/" + Str(p, 0);
					if (!long.TryParse(Str(p, 2), out long quantity)) throw new RpcError(-32602, "Invalid params: quantity");
					inventory[key] = (inventory.TryGetValue(key, out long had) ? had : 0) + quantity;
					return inventory[key];
				}
				case "purchase.addPurchase":
					purchases.Add(new[] { Str(p, 0), Str(p, 1), Str(p, 2), Str(p, 3, true), Str(p, 4, true), Str(p, 5, true) });
					return true;
				case "purchase.deletePurchase":
				{
					string user = Str(p, 0);
					return purchases.RemoveAll(x => string.Equals(x[0], user, StringComparison.OrdinalIgnoreCase));
				}
				default: throw new RpcError(-32601, "Method not found");
			}
		}

		// Params: positional; a missing or mistyped one is -32602.
		static JsonNode Arg(JsonArray p, int i) { return i < p.Count ? p[i] : null; }

		static string Str(JsonArray p, int i, bool optional = false)
		{
			JsonNode n = Arg(p, i);
			if (n == null)
			{
				if (optional) return null;
				throw new RpcError(-32602, "Invalid params: #" + i + " missing");
			}
			if (n is JsonValue v && v.GetValueKind() == JsonValueKind.String) return v.GetValue<string>();
			if (n is JsonValue w && w.GetValueKind() == JsonValueKind.Number) return w.ToJsonString();
			throw new RpcError(-32602, "Invalid params: #" + i + " not a string");
		}

		static int Int(JsonArray p, int i)
		{
			if (int.TryParse(Str(p, i), out int value)) return value;
			throw new RpcError(-32602, "Invalid params: #" + i + " not an integer");
		}

		static string NewId(int bytes) { return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant(); }

		// EncA(Hash(password)) -> Hash(password), or null when it does not decrypt.
		static string PasswordHash(string wrapped)
		{
			try { string hash = Program.Crypt("account", wrapped, false); return string.IsNullOrEmpty(hash) ? null : hash; }
			catch (Exception) { return null; }
		}

		User Find(string name) { return name != null && users.TryGetValue(name, out User u) ? u : null; }

		User Authenticate(string name, string wrapped)
		{
			User u = Find(name);
			if (u == null) throw new RpcError(300, "Login failed: no such user");
			string hash = PasswordHash(wrapped);
			if (hash == null || hash != u.Hash) throw new RpcError(301, "Login failed: wrong password");
			return u;
		}

		JsonNode Login(string name, string application, string wrapped)
		{
			User u = Authenticate(name, wrapped);
			string token = NewId(16);
			u.Tokens.Add(token);
			return new JsonObject { ["displayname"] = u.Name, ["token"] = token };
		}

		JsonNode AddUser(string name, string wrapped, string mail)
		{
			if (string.IsNullOrWhiteSpace(name) || name.Length > 32 || name != name.Trim() || name.Any(char.IsControl) || name == "anonymous")
				throw new RpcError(305, "User invalid");
			string hash = PasswordHash(wrapped);
			if (hash == null) throw new RpcError(306, "Password invalid");
			if (mail == null || !MailRule.IsMatch(mail)) throw new RpcError(304, "E-mail invalid");
			if (Find(name) != null || MailTaken(mail, null)) throw new RpcError(303, "User or e-mail exists");
			users[name] = new User { Name = name, Hash = hash, Mail = mail };
			return true;
		}

		bool MailTaken(string mail, User except)
		{
			return users.Values.Any(u => u != except && string.Equals(u.Mail, mail, StringComparison.OrdinalIgnoreCase));
		}

		JsonNode DeleteUser(string name, string wrapped)
		{
			User u = Authenticate(name, wrapped);
			users.Remove(u.Name);
			foreach (List<Stat> list in stats.Values) list.RemoveAll(s => s.User == u.Name);
			return true;
		}

		// True when the name (or, from the test window, the e-mail) is taken.
		JsonNode CheckUser(string name, string mail)
		{
			return Find(name) != null || (!string.IsNullOrEmpty(mail) && MailTaken(mail, null));
		}

		JsonNode SendSecurityToken(string name)
		{
			User u = Find(name);
			if (u == null) throw new RpcError(301, "No such user");
			u.SecurityToken = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
			u.SecurityTime = DateTime.UtcNow;
			Program.Log("security token for " + u.Name + ": " + u.SecurityToken + " (would be mailed to " + u.Mail + ")");
			return true;
		}

		User CheckSecurityToken(string name, string token)
		{
			User u = Find(name);
			if (u == null || u.SecurityToken == null || token == null || token.Trim() != u.SecurityToken || DateTime.UtcNow - u.SecurityTime > SecurityLife)
				throw new RpcError(301, "Bad user or security token");
			return u;
		}

		JsonNode ChangePassword(string name, string wrapped, string token)
		{
			string hash = PasswordHash(wrapped);
			User u = CheckSecurityToken(name, token);
			if (hash == null) throw new RpcError(306, "Password invalid");
			u.Hash = hash;
			u.SecurityToken = null;
			u.Tokens.Clear();
			return true;
		}

		JsonNode ChangeMail(string name, string mail, string token)
		{
			User u = CheckSecurityToken(name, token);
			if (mail == null || !MailRule.IsMatch(mail)) throw new RpcError(304, "E-mail invalid");
			if (MailTaken(mail, u)) throw new RpcError(303, "E-mail exists");
			u.Mail = mail;
			u.SecurityToken = null;
			return true;
		}

		JsonNode StartStatSession(string name, string tag, string token)
		{
			User u = Find(name);
			if (u == null || token == null || !u.Tokens.Contains(token)) throw new RpcError(301, "Login failed");
			string id = NewId(12);
			statSessions[id] = new StatSession { User = u.Name, Tag = tag, Start = DateTime.UtcNow };
			return id;
		}

		JsonNode SetStat(string name, string token, string sessionId, JsonNode score, JsonNode extra)
		{
			if (sessionId == null || !statSessions.TryGetValue(sessionId, out StatSession s)) throw new RpcError(500, "Invalid session");
			User u = Find(name);
			if (u == null || !string.Equals(u.Name, s.User)) throw new RpcError(500, "Session belongs to another user");
			if (token == null || !u.Tokens.Contains(token)) throw new RpcError(301, "Login failed");
			if (s.Ended || DateTime.UtcNow - s.Start > SessionLife) throw new RpcError(505, "Session expired");
			if (!(score is JsonValue v) || v.GetValueKind() != JsonValueKind.Number || !v.TryGetValue(out long points) || points < 0)
				throw new RpcError(504, "Invalid score");
			if (extra != null && !(extra is JsonObject)) throw new RpcError(502, "Extra data must be an object");
			if (!stats.TryGetValue(s.Tag, out List<Stat> list)) stats[s.Tag] = list = new List<Stat>();
			list.Add(new Stat { User = u.Name, Score = points, Extra = extra?.DeepClone(), Order = statOrder++ });
			return true;
		}

		JsonNode EndStatSession(string sessionId)
		{
			if (sessionId == null || !statSessions.TryGetValue(sessionId, out StatSession s) || s.Ended) throw new RpcError(500, "Invalid session");
			s.Ended = true;
			return true;
		}

		// One best stat per user, best first; on equal scores the earlier one ranks higher.
		List<Stat> Ranking(string tag)
		{
			if (!stats.TryGetValue(tag, out List<Stat> list)) return new List<Stat>();
			return list.GroupBy(s => s.User)
				.Select(g => g.OrderByDescending(s => s.Score).ThenBy(s => s.Order).First())
				.OrderByDescending(s => s.Score).ThenBy(s => s.Order).ToList();
		}

		JsonNode GetStats(string tag, int start, int count)
		{
			List<Stat> ranking = Ranking(tag);
			JsonArray rows = new JsonArray();
			foreach (Stat s in ranking.Skip(Math.Max(0, start)).Take(Math.Max(0, count)))
				rows.Add(new JsonObject { ["nick"] = s.User, ["score"] = s.Score });
			return new JsonObject { ["count"] = ranking.Count, ["stats"] = rows };
		}

		JsonNode GetProfileStats(string name, string tag)
		{
			User u = Find(name);
			if (u == null) throw new RpcError(501, "No such user");
			List<Stat> ranking = Ranking(tag);
			int index = ranking.FindIndex(s => s.User == u.Name);
			if (index < 0) throw new RpcError(503, "No stats yet");
			JsonObject result = new JsonObject { ["score"] = ranking[index].Score, ["rank"] = index + 1 };
			if (ranking[index].Extra != null) result["extra"] = ranking[index].Extra.DeepClone();
			return result;
		}

		JsonNode StartTelemetry(string user, string application, JsonNode platform, string build)
		{
			int pt = platform is JsonValue v && v.TryGetValue(out int n) ? n : 0;
			string id = NewId(12);
			telemetry[id] = new Telemetry { User = string.IsNullOrEmpty(user) ? "anonymous" : user, Application = application, Platform = pt, Build = build };
			return id;
		}

		Telemetry LiveTelemetry(string id, bool end)
		{
			if (id == null || !telemetry.TryGetValue(id, out Telemetry t)) throw new RpcError(500, "Invalid session");
			if (t.Ended) throw new RpcError(505, "Session expired");
			if (end)
			{
				t.Ended = true;
				Program.Log("telemetry session " + id + " of " + t.User + " ended with " + t.Events.Count + " events");
			}
			return t;
		}

		JsonNode AddEvent(string kind, JsonArray p)
		{
			Telemetry t = LiveTelemetry(Str(p, 0, true), false);
			JsonObject baseData = Arg(p, 1) as JsonObject;
			if (baseData == null || Arg(p, 2) != null && !(Arg(p, 2) is JsonObject)) throw new RpcError(-32602, "Invalid params: base and event data must be objects");
			t.Events.Add(new JsonObject { ["kind"] = kind, ["base"] = baseData.DeepClone(), ["data"] = Arg(p, 2)?.DeepClone() });
			Program.Log("telemetry session " + Str(p, 0) + " keeps " + kind + " event " + t.Events.Count + ": " + baseData["tag"] + " at " + baseData["location"]);
			return t.Events.Count;
		}

	}
}
