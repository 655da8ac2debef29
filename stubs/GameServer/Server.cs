// Stand-in for the game's server: the endpoints Garvevik.Connector posts to, answered from what it was sent and stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

public sealed class TransferRecord
{
	public string Code { get; set; }
	public string Password { get; set; }
	public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>();
}

public sealed class GameServer : IDisposable
{
	class Store
	{
		public List<TransferRecord> Records { get; set; } = new List<TransferRecord>();
		public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>();   // UUID -> usrId
		public Dictionary<string, int> ShareCounts { get; set; } = new Dictionary<string, int>(); // "twitter:usrId" -> count
	}

	static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	readonly string storePath;
	readonly object gate = new object();
	Store store = new Store();
	HttpListener listener;
	Thread thread;

	public int Port { get; private set; }
	public Action<string> Log;   // receives "request: <path>" lines

	// port 0: a free loopback port (Port tells which after Start). storePath: optional JSON file the records are kept in.
	public GameServer(int port, string storePath = null)
	{
		Port = port;
		this.storePath = storePath;
		if (storePath != null && File.Exists(storePath))
			store = JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) ?? new Store();
	}

	public void Start()
	{
		for (int attempt = 0; ; attempt++)
		{
			int port = Port != 0 ? Port : FreePort();
			var l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			try
			{
				l.Start();
			}
			catch (HttpListenerException) when (Port == 0 && attempt < 5)
			{
				l.Close();
				continue;
			}
			listener = l;
			Port = port;
			break;
		}
		thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public void Dispose()
	{
		try { listener?.Close(); } catch { }
		listener = null;
	}

	// Copies of the transfer records kept so far.
	public List<TransferRecord> Records()
	{
		lock (gate)
		{
			var list = new List<TransferRecord>();
			foreach (var r in store.Records)
				list.Add(new TransferRecord { Code = r.Code, Password = r.Password, Fields = new Dictionary<string, string>(r.Fields) });
			return list;
		}
	}

	static int FreePort()
	{
		var t = new TcpListener(IPAddress.Loopback, 0);
		t.Start();
		int port = ((IPEndPoint)t.LocalEndpoint).Port;
		t.Stop();
		return port;
	}

	void Loop()
	{
		var l = listener;
		while (l != null && l.IsListening)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); }
			catch { break; }
			ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
		}
	}

	void Serve(HttpListenerContext ctx)
	{
		string path = ctx.Request.Url.AbsolutePath;
		Log?.Invoke("request: " + path);
		int status = 200;
		Dictionary<string, object> answer;
		try
		{
			var form = ReadForm(ctx.Request);
			lock (gate)
				answer = Answer(path, form, ref status);
		}
		catch (Exception ex)
		{
			status = 500;
			answer = Error("server error: " + ex.Message);
		}
		byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer, JsonOptions));
		try
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
		catch { }
	}

	Dictionary<string, object> Answer(string path, Dictionary<string, string> form, ref int status)
	{
		string Field(string name) => form.TryGetValue(name, out var v) ? v : "";

		if (path.EndsWith("/tool/json_record"))
		{
			var record = new TransferRecord { Code = NewCode(), Password = Random("abcdefghijklmnopqrstuvwxyz0123456789", 8), Fields = form };
			store.Records.Add(record);
			Save();
			return Ok(new Dictionary<string, object> { ["relation_code"] = record.Code, ["password"] = record.Password });
		}
		if (path.EndsWith("/tool/json_read"))
		{
			string code = Field("relation_code").Trim(), password = Field("password").Trim();
			var record = store.Records.Find(r => r.Code == code && r.Password == password);
			if (record == null)
				return Error("引き継ぎコードまたはパスワードが\n正しくありません。");
			var data = new Dictionary<string, object>();
			foreach (var kv in record.Fields)
				if (kv.Key != "message")
					data[kv.Key] = kv.Value;
			data["user_id"] = record.Fields.TryGetValue("usrId", out var id) ? id : "";
			return Ok(data);
		}
		if (path.EndsWith("/tool/signup"))
		{
			string uuid = Field("UUID");
			if (uuid == "")
				return Error("UUIDがありません。");
			if (!store.Users.TryGetValue(uuid, out var usrId))
			{
				do usrId = Random("0123456789", 9); while (store.Users.ContainsValue(usrId));
				store.Users[uuid] = usrId;
				Save();
			}
			return new Dictionary<string, object> { ["result"] = "200", ["usrId"] = usrId };
		}
		if (path.EndsWith("/tool/status_check"))
		{
			return Ok(new Dictionary<string, object> { ["api"] = Field("api"), ["version"] = Field("version"), ["resource"] = Field("resource"), ["usrId"] = Field("usrId") });
		}
		if (path.EndsWith("/sns/twitter") || path.EndsWith("/sns/line"))
		{
			string key = (path.EndsWith("/sns/line") ? "line:" : "twitter:") + Field("usrId");
			store.ShareCounts.TryGetValue(key, out int count);
			store.ShareCounts[key] = ++count;
			Save();
			return Ok(new Dictionary<string, object> { ["count"] = count.ToString() });
		}
		if (path.EndsWith("/info/get_all"))
			return Ok(new Dictionary<string, object> { ["info"] = new List<object>() });
		if (path.EndsWith("/pickup/get_all"))
			return Ok(new Dictionary<string, object> { ["pickup"] = new List<object>() });

		status = 404;
		return Error("no such API: " + path);
	}

	static Dictionary<string, object> Ok(Dictionary<string, object> data)
	{
		data["result_code"] = "200";
		return data;
	}

	static Dictionary<string, object> Error(string message)
	{
		return new Dictionary<string, object> { ["message"] = message };
	}

	string NewCode()
	{
		string code;
		do code = Random("0123456789", 9); while (store.Records.Exists(r => r.Code == code));
		return code;
	}

	static string Random(string chars, int length)
	{
		var sb = new StringBuilder(length);
		for (int i = 0; i < length; i++)
			sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
		return sb.ToString();
	}

	void Save()
	{
		if (storePath != null)
			File.WriteAllText(storePath, JsonSerializer.Serialize(store, JsonOptions));
	}

	// Form fields of a POST body: application/x-www-form-urlencoded or multipart/form-data. A repeated name keeps its last value.
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		var form = new Dictionary<string, string>();
		if (!request.HasEntityBody)
			return form;
		string body;
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		string type = request.ContentType ?? "";
		int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
		if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && b >= 0)
		{
			string boundary = "--" + type.Substring(b + 9).Split(';')[0].Trim().Trim('"');
			foreach (string part in body.Split(boundary))
			{
				int split = part.IndexOf("\r\n\r\n");
				if (split < 0)
					continue;
				string head = part.Substring(0, split);
				int n = head.IndexOf("name=\"");
				if (n < 0)
					continue;
				n += 6;
				string name = head.Substring(n, head.IndexOf('"', n) - n);
				string value = part.Substring(split + 4);
				if (value.EndsWith("\r\n"))
					value = value.Substring(0, value.Length - 2);
				form[name] = value;
			}
			return form;
		}
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}
}
