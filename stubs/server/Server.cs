// Stand-in for the game's JSON-RPC server: HTTP transport, JSON-RPC 2.0 framing and the "communication" encryption.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public class RpcError : Exception
	{
		public readonly int Code;
		public RpcError(int code, string message) : base(message) { Code = code; }
	}

	public static class Program
	{
		static readonly object Gate = new object();
		static readonly Store Store = new Store();

		public static int Main(string[] args)
		{
			int port = 8080;
			if (args.Length > 0 && (!int.TryParse(args[0], out port) || port <= 0 || port > 65535))
			{
				Console.Error.WriteLine("usage: Server [PORT]");
				return 2;
			}
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
			while (true)
			{
				HttpListenerContext ctx = listener.GetContext();
				Task.Run(() => Serve(ctx));
			}
		}

		static void Serve(HttpListenerContext ctx)
		{
			string reply;
			bool encrypted = false;
			try
			{
				string body;
				using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd().Trim();
				// Game traffic is the whole JSON text encrypted; admin and test windows send plain JSON.
				encrypted = body.Length > 0 && body[0] != '{' && body[0] != '[';
				string json = body;
				if (encrypted)
				{
					// A body that does not decrypt gets a plain parse error, readable by a person with curl.
					try { json = Crypt("communication", body, false); }
					catch (Exception) { json = null; }
					encrypted = json != null;
				}
				reply = Handle(json, encrypted);
				if (reply != null && encrypted) reply = Crypt("communication", reply, true);
			}
			catch (Exception e)
			{
				Log("(transport) -> error -32603 " + e.Message);
				reply = Error(null, -32603, "Internal error").ToJsonString();
				if (encrypted) { try { reply = Crypt("communication", reply, true); } catch (Exception) { } }
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = encrypted ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); }
			catch (Exception) { ctx.Response.Abort(); }
		}

		public static string Crypt(string context, string text, bool encrypt)
		{
			Encrypt e = Encrypt.CreateInstance(context);
			try { return encrypt ? e.EncryptString(text) : e.DecryptString(text); }
			finally { e.DestroyInstance(); }
		}

		public static void Log(string line)
		{
			lock (Gate) Console.WriteLine(line);
		}

		// Returns the reply text, or null when there is nothing to answer (notifications only).
		static string Handle(string json, bool encrypted)
		{
			JsonNode root;
			try { root = json == null ? null : JsonNode.Parse(json); }
			catch (JsonException) { root = null; }
			if (root == null)
			{
				Log("(unparsed" + (encrypted ? ", encrypted" : "") + ") -> error -32700 Parse error");
				return Error(null, -32700, "Parse error").ToJsonString();
			}
			if (root is JsonArray batch)
			{
				if (batch.Count == 0)
				{
					Log("(empty batch) -> error -32600 Invalid Request");
					return Error(null, -32600, "Invalid Request").ToJsonString();
				}
				JsonArray replies = new JsonArray();
				foreach (JsonNode request in batch)
				{
					JsonObject r = HandleOne(request, encrypted);
					if (r != null) replies.Add(r);
				}
				return replies.Count == 0 ? null : replies.ToJsonString();
			}
			JsonObject single = HandleOne(root, encrypted);
			return single == null ? null : single.ToJsonString();
		}

		static JsonObject HandleOne(JsonNode node, bool encrypted)
		{
			JsonObject request = node as JsonObject;
			JsonNode id = request != null && request.ContainsKey("id") ? request["id"] : null;
			string method = null;
			if (request != null && request["method"] is JsonValue m && m.GetValueKind() == JsonValueKind.String) method = m.GetValue<string>();
			string tag = encrypted ? " (encrypted)" : "";
			// A request with no jsonrpc member is accepted in this stub, whereas JSON-RPC 2.0
			// requires that member to be present and exactly "2.0".
			if (method == null || (request.ContainsKey("jsonrpc") && request["jsonrpc"]?.ToString() != "2.0"))
			{
				Log("(invalid request)" + tag + " -> error -32600 Invalid Request");
				return Error(id, -32600, "Invalid Request");
			}
			JsonNode p = request["params"];
			// Named params (an object) are refused here with -32602, whereas JSON-RPC 2.0 allows
			// params by name as well as by position.
			if (p != null && !(p is JsonArray))
			{
				Log(method + tag + " -> error -32602 only positional params are supported");
				return Error(id, -32602, "Invalid params");
			}
			JsonArray args = p == null ? new JsonArray() : (JsonArray)p;
			JsonNode result;
			try
			{
				lock (Gate) result = Store.Call(method, args);
				Log(method + tag + " -> ok");
			}
			catch (RpcError e)
			{
				Log(method + tag + " -> error " + e.Code + " " + e.Message);
				return request.ContainsKey("id") ? Error(id, e.Code, e.Message) : null;
			}
			catch (Exception e)
			{
				Log(method + tag + " -> error -32603 " + e.Message);
				return request.ContainsKey("id") ? Error(id, -32603, "Internal error") : null;
			}
			if (!request.ContainsKey("id")) return null;
			return new JsonObject { ["jsonrpc"] = "2.0", ["result"] = result, ["id"] = id?.DeepClone() };
		}

		static JsonObject Error(JsonNode id, int code, string message)
		{
			return new JsonObject
			{
				["jsonrpc"] = "2.0",
				["error"] = new JsonObject { ["code"] = code, ["message"] = message },
				["id"] = id?.DeepClone()
			};
		}
	}
}
