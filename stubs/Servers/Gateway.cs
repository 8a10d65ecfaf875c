// Stand-in for the game's HTTP gateway (logins, registrations, purchases) on loopback, as localhost
// and 127.0.0.1: POST sessions {name, password | token}, POST players {name}, POST purchases; the
// answer is {name, auth_token, server} or {error}. Any non-empty password logs in (there is no account
// store); a token logs in only if this gateway issued it for that name. Nothing is paid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class Gateway {
	readonly HttpListener listener = new HttpListener();
	readonly string server;
	readonly Dictionary<string, string> names = new Dictionary<string, string>();

	/// <summary>server: the game server "host:port" handed to each player who logs in.</summary>
	public Gateway (string server, int port = 5001) {
		this.server = server;
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start () {
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop () {
		listener.Close();
	}

	void Serve () {
		while (true) {
			HttpListenerContext context;
			try { context = listener.GetContext(); } catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
			var request = context.Request;
			var fields = new Dictionary<string, string>();
			try {
				using (var body = JsonDocument.Parse(new StreamReader(request.InputStream).ReadToEnd())) {
					foreach (var field in body.RootElement.EnumerateObject()) fields[field.Name] = field.Value.ValueKind == JsonValueKind.String ? field.Value.GetString() : field.Value.GetRawText();
				}
			} catch (JsonException) { }
			var answer = request.HttpMethod == "POST" ? Answer(request.Url.AbsolutePath.Trim('/'), fields) : null;
			Console.WriteLine("[gateway] " + request.HttpMethod + " " + request.Url.AbsolutePath + " " + (answer == null ? "not found" : answer.ContainsKey("error") ? answer["error"] : "ok"));
			var data = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer ?? Error("Not found.")));
			context.Response.StatusCode = answer == null ? 404 : 200;
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}
	}

	Dictionary<string, string> Answer (string path, Dictionary<string, string> fields) {
		string name, password, token;
		fields.TryGetValue("name", out name);
		fields.TryGetValue("password", out password);
		fields.TryGetValue("token", out token);
		switch (path) {
		case "sessions":
			if (string.IsNullOrEmpty(name)) return Error("Please enter your name.");
			if (token != null) {
				string owner;
				return names.TryGetValue(token, out owner) && owner == name ? Session(name, token) : Error("Your session has expired. Please log in again.");
			}
			if (string.IsNullOrEmpty(password)) return Error("Please enter your password.");
			return Session(name, NewToken(name));
		case "players":
			if (string.IsNullOrEmpty(name)) return Error("Please choose a name.");
			return Session(name, NewToken(name));
		case "purchases":
			return Error("The purchase was not paid.");
		default:
			return null;
		}
	}

	string NewToken (string name) {
		var token = Guid.NewGuid().ToString("N");
		names[token] = name;
		return token;
	}

	Dictionary<string, string> Session (string name, string token) {
		return new Dictionary<string, string> { { "name", name }, { "auth_token", token }, { "server", server } };
	}

	static Dictionary<string, string> Error (string message) {
		return new Dictionary<string, string> { { "error", message } };
	}
}
