// Stand-in for the maker's web service (not to be had): an HttpListener server on 127.0.0.1 doing the work of each endpoint the client calls; CONTRACT.md is its contract.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Stubs.Server
{
	/// <summary>
	/// Usage: Server.exe --port N --data seed.json [--save]. Port 0 picks a free port. All state is the
	/// seed's JSON object, changed in memory and, with --save, written back after each change.
	/// </summary>
	public static class Program
	{
		private static readonly object Lock = new object();
		private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
		private static readonly string[] ServerOnly = { "id", "password", "oldPassword", "confirmPassword", "hasPassword", "registeredAt", "confirmed", "tokenBalance" };
		private static readonly string[] WebPages = { "market", "profile", "precoding", "support", "feature_detail" };
		private static readonly Dictionary<string, (int User, DateTime Expires)> Tokens = new Dictionary<string, (int, DateTime)>();
		private static readonly Dictionary<string, int> Sessions = new Dictionary<string, int>();
		private static readonly List<JObject> Downloads = new List<JObject>();
		private static readonly JArray Logs = new JArray();
		private static JObject db;
		private static string dataPath;
		private static bool save;
		private static string baseUrl;

		public static int Main(string[] args)
		{
			int port = 0;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[++i]);
				else if (args[i] == "--data") dataPath = args[++i];
				else if (args[i] == "--save") save = true;
			}
			if (dataPath == null)
			{
				Console.Error.WriteLine("usage: Server.exe --port N --data file.json [--save]");
				return 2;
			}
			db = JObject.Parse(File.ReadAllText(dataPath));
			foreach (var t in Arr(db, "tokens"))
				Tokens[(string)t["token"]] = ((int)t["user"], (DateTime)t["expires"]);
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var listener = new HttpListener();
			baseUrl = $"http://127.0.0.1:{port}/";
			listener.Prefixes.Add(baseUrl);
			listener.Start();
			Console.WriteLine("listening on " + baseUrl);
			Console.Out.Flush();
			while (true)
			{
				var context = listener.GetContext();
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		#region Plumbing

		/// <summary>An error reply: JSON {"res":"error","msg":...} or, for the update endpoints, plain text.</summary>
		private sealed class Fail : Exception
		{
			public Fail(int status, string message, bool text = false) : base(message) { Status = status; Text = text; }
			public int Status { get; }
			public bool Text { get; }
		}

		private sealed class Reply
		{
			public int Status = 200;
			public byte[] Body;
			public string Type = "application/json; charset=utf-8";
			public Cookie Cookie;
		}

		private static void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			Reply reply;
			try
			{
				lock (Lock)
					reply = Route(request, request.Url.AbsolutePath.Trim('/'));
			}
			catch (Fail f)
			{
				reply = f.Text ? Text(f.Message, f.Status)
					: Json(new JObject { ["res"] = "error", ["msg"] = f.Message }, f.Status);
			}
			catch (JsonException e)
			{
				reply = Json(new JObject { ["res"] = "error", ["msg"] = "Malformed JSON: " + e.Message }, 400);
			}
			catch (Exception e)
			{
				reply = Json(new JObject { ["res"] = "error", ["msg"] = e.Message }, 500);
			}
			var response = context.Response;
			try
			{
				response.StatusCode = reply.Status;
				response.ContentType = reply.Type;
				if (reply.Cookie != null) response.AppendCookie(reply.Cookie);
				response.ContentLength64 = reply.Body.Length;
				response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
			}
			finally
			{
				response.Close();
			}
		}

		private static Reply Json(JToken body, int status = 200) => new Reply { Status = status, Body = Encoding.UTF8.GetBytes(body.ToString(Formatting.None)) };

		private static Reply Text(string body, int status = 200) => new Reply { Status = status, Body = Encoding.UTF8.GetBytes(body), Type = "text/plain; charset=utf-8" };

		private static Reply Bytes(byte[] body, string type) => new Reply { Body = body, Type = type };

		private static Reply Html(string title, string body, int status = 200) => new Reply
		{
			Status = status,
			Type = "text/html; charset=utf-8",
			Body = Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>")
		};

		private static IEnumerable<JObject> Arr(JToken parent, string name) => (parent?[name] as JArray ?? new JArray()).OfType<JObject>();

		private static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

		private static JObject Body(HttpListenerRequest request)
		{
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				var text = reader.ReadToEnd();
				return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
			}
		}

		/// <summary>Property names with a lower-case first letter at every depth, so "FirstName" and "firstName" are one field.</summary>
		private static JToken Camel(JToken token)
		{
			if (token is JObject o)
				return new JObject(o.Properties().Select(p => new JProperty(char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1), Camel(p.Value))));
			if (token is JArray a)
				return new JArray(a.Select(Camel));
			return token.DeepClone();
		}

		private static void Save()
		{
			if (save) File.WriteAllText(dataPath, db.ToString());
		}

		#endregion

		private static Reply Route(HttpListenerRequest request, string path)
		{
			var segments = path.Split('/');
			var query = request.QueryString;
			var get = request.HttpMethod == "GET";
			var post = request.HttpMethod == "POST";
			switch (request.HttpMethod + " " + path)
			{
				case "POST auth/local": return Login(Body(request));
				case "POST auth/local/register": return Json(Register((JObject)Camel(Body(request))));
				case "GET users/token": return Json(new JObject { ["token"] = NewToken((int)Auth(request, true)["id"]) });
				case "GET users/myprofile": return Json(Profile(Auth(request)));
				case "POST users/myprofile": return Json(SaveProfile(Auth(request), (JObject)Camel(Body(request))));
				case "GET models": return Json(db["models"] ?? new JObject());
				case "POST crack_service": return Json(Crack(request, (JObject)Camel(Body(request))));
				case "POST api/recharge_codes/consume": return Json(Recharge(Auth(request), (string)Body(request)["code"]));
				case "POST api/precoding/years": return Json(Years(Auth(request)));
				case "POST download/new_request": return Text(NewRequest(request));
				case "GET debug/logs": return Json(Logs);
				case "GET debug/downloads": return Json(new JArray(Downloads));
				case "GET debug/confirm":
					var user = Arr(db, "users").FirstOrDefault(u => Same((string)u["email"], query["email"])) ?? throw new Fail(404, "Unknown user");
					user["confirmed"] = true;
					Save();
					return Json(new JObject { ["res"] = "ok" });
			}
			if (get && segments.Length == 3 && path.StartsWith("models/version/"))
			{
				var version = db["firmware"]?[segments[2]]?["version"] ?? throw new Fail(404, "Unknown model " + segments[2], true);
				return Json(new JObject { ["version"] = version });
			}
			if (post && segments.Length == 4 && path.StartsWith("api/precoding/year/"))
				return Json(YearAction(Auth(request), segments[3]));
			if (get && segments.Length == 3 && segments[0] == "download" && (segments[1] == "download" || segments[1] == "downloaded"))
			{
				var download = Downloads.FirstOrDefault(d => (string)d["id"] == segments[2]) ?? throw new Fail(404, "Unknown request " + segments[2], true);
				if (segments[1] == "download")
					return Bytes(Firmware(download), "application/zip");
				download["completed"] = query["completed"] == "true";
				download["error_message"] = query["error_message"];
				return Text("OK");
			}
			if (get && segments.Length == 2 && segments[0] == "files")
			{
				var file = (string)db["files"]?[segments[1]] ?? throw new Fail(404, "Unknown file", true);
				return Bytes(Convert.FromBase64String(file), "application/octet-stream");
			}
			if (get && WebPages.Contains(segments[0]))
				return Page(request, path);
			throw new Fail(404, $"No such endpoint: {request.HttpMethod} /{path}");
		}

		#region Accounts and tokens

		/// <summary>
		/// The token comes from "Authorization: Bearer", else the authentication_token query parameter;
		/// the session cookie of auth/local counts only where cookies is true (users/token, web pages).
		/// </summary>
		private static JObject Auth(HttpListenerRequest request, bool cookies = false)
		{
			var header = request.Headers["Authorization"];
			var token = header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
				? header.Substring(7).Trim()
				: request.QueryString["authentication_token"];
			int id;
			if (string.IsNullOrWhiteSpace(token))
			{
				var sid = request.Cookies["sid"]?.Value;
				if (!cookies || sid == null || !Sessions.TryGetValue(sid, out id))
					throw new Fail(401, "Empty token");
			}
			else
			{
				if (!Tokens.TryGetValue(token, out var entry))
					throw new Fail(401, "Invalid token");
				if (entry.Expires < DateTime.UtcNow)
					throw new Fail(401, "Token expired");
				id = entry.User;
			}
			return Arr(db, "users").FirstOrDefault(u => (int)u["id"] == id) ?? throw new Fail(401, "Invalid token");
		}

		private static string NewToken(int user)
		{
			var token = Guid.NewGuid().ToString("N");
			Tokens[token] = (user, DateTime.UtcNow.AddMinutes((double?)db["tokenTtlMinutes"] ?? 1440));
			return token;
		}

		private static Reply Login(JObject body)
		{
			var user = Arr(db, "users").FirstOrDefault(u => Same((string)u["email"], (string)body["identifier"]));
			if (user == null || string.IsNullOrEmpty((string)body["password"]) || (string)user["password"] != (string)body["password"])
				throw new Fail(401, "Identifier or password invalid");
			if ((bool?)user["confirmed"] == false)
				throw new Fail(403, "AUTH_USER_NOT_CONFIRMED");
			var sid = Guid.NewGuid().ToString("N");
			Sessions[sid] = (int)user["id"];
			var reply = Json(new JObject { ["token"] = NewToken((int)user["id"]), ["user"] = Profile(user) });
			reply.Cookie = new Cookie("sid", sid, "/");
			return reply;
		}

		private static JObject Register(JObject body)
		{
			var email = (string)body["email"];
			var password = (string)body["password"];
			if (string.IsNullOrWhiteSpace(email) || string.IsNullOrEmpty(password))
				throw new Fail(400, "Email and password are required");
			if (body["confirmPassword"] != null && (string)body["confirmPassword"] != password)
				throw new Fail(400, "Passwords do not match");
			var users = (JArray)(db["users"] ?? (db["users"] = new JArray()));
			if (Arr(db, "users").Any(u => Same((string)u["email"], email)))
				throw new Fail(409, "Email already registered");
			var user = new JObject
			{
				["id"] = Arr(db, "users").Select(u => (int)u["id"]).DefaultIfEmpty(0).Max() + 1,
				["password"] = password,
				["confirmed"] = false,
				["tokenBalance"] = 0,
				["registeredAt"] = DateTime.UtcNow
			};
			Merge(user, body);
			users.Add(user);
			Save();
			return Profile(user);
		}

		/// <summary>Copies the client's fields, less those the server keeps; tool features are the server's.</summary>
		private static void Merge(JObject user, JObject body)
		{
			foreach (var p in body.Properties().Where(p => !ServerOnly.Contains(p.Name)))
				user[p.Name] = p.Value.DeepClone();
			foreach (var tool in Arr(user, "branolioTools"))
				tool.Remove("features");
		}

		private static JObject SaveProfile(JObject user, JObject body)
		{
			var password = (string)body["password"];
			if (!string.IsNullOrEmpty(password))
			{
				if ((string)body["confirmPassword"] != password)
					throw new Fail(400, "Passwords do not match");
				if (!string.IsNullOrEmpty((string)user["password"]) && (string)body["oldPassword"] != (string)user["password"])
					throw new Fail(400, "Wrong old password");
				user["password"] = password;
			}
			var email = (string)body["email"];
			if (!string.IsNullOrWhiteSpace(email) && Arr(db, "users").Any(u => u != user && Same((string)u["email"], email)))
				throw new Fail(409, "Email already registered");
			Merge(user, body);
			Save();
			return Profile(user);
		}

		/// <summary>The profile JSON: the stored user less the server's fields, each Branolio tool with its features.</summary>
		private static JObject Profile(JObject user)
		{
			var profile = (JObject)user.DeepClone();
			foreach (var name in new[] { "password", "confirmed", "tokenBalance" })
				profile.Remove(name);
			profile["hasPassword"] = !string.IsNullOrEmpty((string)user["password"]);
			foreach (var tool in Arr(profile, "branolioTools"))
				tool["features"] = new JArray(ToolFeatures((string)tool["serial"]).Select(code =>
				{
					var feature = (JObject)(Arr(db, "features").FirstOrDefault(f => (string)f["code"] == code)?.DeepClone() ?? new JObject { ["code"] = code });
					feature["active"] = true;
					feature["url"] = feature["url"] ?? baseUrl + "feature_detail/" + code;
					return feature;
				}));
			return profile;
		}

		private static IEnumerable<string> ToolFeatures(string serial) =>
			(Arr(db, "tools").FirstOrDefault(t => Same((string)t["serial"], serial))?["features"] as JArray ?? new JArray()).Select(f => (string)f);

		private static JObject Recharge(JObject user, string code)
		{
			var entry = Arr(db, "rechargeCodes").FirstOrDefault(c => Same((string)c["code"], code)) ?? throw new Fail(404, "RECHARGE_CODE_NOT_VALID");
			if ((bool?)entry["consumed"] == true)
				throw new Fail(409, "RECHARGE_CODE_ALREADY_USED");
			entry["consumed"] = true;
			entry["consumedBy"] = user["id"];
			user["tokenBalance"] = ((int?)user["tokenBalance"] ?? 0) + (int)entry["amount"];
			Save();
			return new JObject { ["recharge_amount"] = entry["amount"], ["balance"] = user["tokenBalance"] };
		}

		#endregion

		#region crack_service

		/// <summary>Commands by "cmd"; all need the token but the app_logs.* uploads, where it is optional.</summary>
		private static JObject Crack(HttpListenerRequest request, JObject body)
		{
			var cmd = (string)body["cmd"] ?? throw new Fail(400, "Missing cmd");
			var ok = new JObject { ["res"] = "ok" };
			if (cmd.StartsWith("app_logs."))
			{
				JObject sender = null;
				try { sender = Auth(request); } catch (Fail) { }
				Logs.Add(new JObject { ["time"] = DateTime.UtcNow, ["cmd"] = cmd, ["user"] = sender?["email"], ["message"] = body });
				return ok;
			}
			var user = Auth(request);
			switch (cmd)
			{
				case "updates_check":
					var type = (string)body["update"]?["type"];
					var app = db["apps"]?[type ?? ""] as JObject ?? throw new Fail(404, "Unknown application " + type);
					var have = (string)body["update"]?["version"];
					var newer = string.IsNullOrWhiteSpace(have) || !Version.TryParse(have, out var v) || v < Version.Parse((string)app["version"]);
					ok["version"] = app["version"];
					ok["exec_name"] = app["exec_name"];
					ok["url"] = newer ? app["url"] : null;
					return ok;
				case "features":
					var serial = (string)body["tool"]?["serial"];
					if (!Arr(db, "tools").Any(t => Same((string)t["serial"], serial)))
						throw new Fail(404, "CRACK_TOOL_NOT_FOUND");
					var linked = Arr(user, "branolioTools").FirstOrDefault(t => Same((string)t["serial"], serial)) ?? throw new Fail(403, "CRACK_TOOL_NOT_USER_LINKED");
					var accessory = (string)body["accessory"]?["serial"];
					if (!string.IsNullOrWhiteSpace(accessory) && !Arr(linked, "accessories").Any(a => Same((string)a["serial"], accessory)))
						throw new Fail(403, "CRACK_ACCESSORY_NOT_TOOL_LINKED");
					ok["features"] = new JArray(ToolFeatures(serial));
					return ok;
				case "accessory_serial":
					string Mac(string m) => new string((m ?? "").Where(Uri.IsHexDigit).ToArray()).ToUpperInvariant();
					var found = Arr(db, "accessories").FirstOrDefault(a => Mac((string)a["mac"]) == Mac((string)body["mac"])) ?? throw new Fail(404, "Unknown accessory");
					ok["serial"] = $"{found["model"]}|{found["serial"]}";
					return ok;
				case "helo":
					return ok;
				case "ext_serial":
					ok["serial"] = Arr(db, "obdDevices").FirstOrDefault(d => Same((string)d["extSerial"], (string)body["ext_serial"]))?["serial"] ?? throw new Fail(404, "Unknown device");
					return ok;
				case "write_code":
					// P9 writes the original's payload (type byte, then data) on the blank, framed as the tool reads it:
					// STX, "P9", payload, XOR checksum, ETX; 02, 03 and 10 inside as 10 then the byte XOR 20.
					var data = (string)body["keys"]?["original"]?["data"] ?? throw new Fail(400, "Missing keys");
					var frame = Encoding.ASCII.GetBytes("P9").Concat(Enumerable.Range(0, data.Length / 2).Select(i => Convert.ToByte(data.Substring(2 * i, 2), 16))).ToList();
					frame.Add(frame.Aggregate((byte)0, (x, b) => (byte)(x ^ b)));
					ok["message"] = "02" + string.Concat(frame.Select(b => b == 2 || b == 3 || b == 0x10 ? $"10{b ^ 0x20:X2}" : $"{b:X2}")) + "03";
					return ok;
				default:
					throw new Fail(400, "Unknown cmd " + cmd);
			}
		}

		#endregion

		#region Precoding

		private static JObject Years(JObject user)
		{
			var precoding = db["precoding"] ?? new JObject();
			return new JObject
			{
				["makes"] = precoding["makes"] ?? new JArray(),
				["models"] = precoding["models"] ?? new JArray(),
				["years"] = new JArray(Arr(precoding, "years").Select(y => new JObject(y.Properties().Where(p => p.Name != "action"))))
			};
		}

		private static JObject YearAction(JObject user, string id)
		{
			var year = Arr(db["precoding"], "years").FirstOrDefault(y => (string)y["id"] == id) ?? throw new Fail(404, "Unknown year " + id);
			return year["action"] as JObject ?? throw new Fail(404, "No action for year " + id);
		}

		#endregion

		#region Firmware

		/// <summary>
		/// Stores the first uploaded file of the multipart body and answers the request id as plain text.
		/// The firmware is the one whose model name (a key of "firmware", longest first) the file names.
		/// </summary>
		private static string NewRequest(HttpListenerRequest request)
		{
			var type = request.ContentType ?? "";
			var at = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if (at < 0)
				throw new Fail(400, "Expected multipart/form-data", true);
			var boundary = "--" + type.Substring(at + 9).Split(';')[0].Trim().Trim('"');
			string body;
			using (var reader = new StreamReader(request.InputStream, Latin1))
				body = reader.ReadToEnd();
			string file = null;
			foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.None))
			{
				var split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if (split < 0 || part.Substring(0, split).IndexOf("filename", StringComparison.OrdinalIgnoreCase) < 0)
					continue;
				file = part.Substring(split + 4);
				if (file.EndsWith("\r\n")) file = file.Substring(0, file.Length - 2);
				break;
			}
			if (file == null)
				throw new Fail(400, "No file in the request", true);
			var model = (db["firmware"] as JObject)?.Properties().Select(p => p.Name).OrderByDescending(n => n.Length)
				.FirstOrDefault(n => file.IndexOf(n, StringComparison.OrdinalIgnoreCase) >= 0);
			var id = (Downloads.Count + 1).ToString();
			Downloads.Add(new JObject { ["id"] = id, ["model"] = model, ["size"] = file.Length, ["completed"] = false, ["error_message"] = null });
			return id;
		}

		/// <summary>The firmware archive of the request: a zip of the model's files (name → base64).</summary>
		private static byte[] Firmware(JObject download)
		{
			var model = (string)download["model"];
			var files = db["firmware"]?[model ?? ""]?["files"] as JObject;
			if (files == null || !files.HasValues)
				throw new Fail(404, "No firmware for this tool", true);
			using (var stream = new MemoryStream())
			{
				using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
					foreach (var f in files.Properties())
						using (var entry = zip.CreateEntry(f.Name).Open())
						{
							var bytes = Convert.FromBase64String((string)f.Value);
							entry.Write(bytes, 0, bytes.Length);
						}
				return stream.ToArray();
			}
		}

		#endregion

		/// <summary>A web-app page: plain HTML naming it, 401 without a valid token (feature_detail is public).</summary>
		private static Reply Page(HttpListenerRequest request, string path)
		{
			JObject user = null;
			if (!path.StartsWith("feature_detail"))
			{
				try { user = Auth(request, true); }
				catch (Fail f) { return Html("401 " + f.Message, "", 401); }
			}
			var text = new StringBuilder();
			if (user != null) text.Append($"<p>user: {WebUtility.HtmlEncode((string)user["email"])}</p>");
			if (path == "profile/wallet") text.Append($"<p>balance: {(int?)user["tokenBalance"] ?? 0}</p>");
			foreach (string key in request.QueryString)
				if (key != "authentication_token")
					text.Append($"<p>{WebUtility.HtmlEncode(key)}: {WebUtility.HtmlEncode(request.QueryString[key])}</p>");
			return Html(path, text.ToString());
		}
	}
}
