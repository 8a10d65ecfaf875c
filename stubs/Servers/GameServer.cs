// Stand-in for the game server: TCP on loopback, one JSON message [identity, data] a line. It prints
// every message it receives and answers an authentication with the configuration (the config data
// file), the zone and player set-up, then the lines of a script file; a zone change with the set-up
// of the zone named.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer {
	public string configPath = Path.Combine(AppContext.BaseDirectory, "config.json");
	public string scriptPath;
	public string zoneName = "Sandbox";
	public int zoneWidth = 120, zoneHeight = 80, chunkWidth = 20, chunkHeight = 20;
	public bool admin = true;
	public int port;

	TcpListener listener;
	readonly List<StreamWriter> clients = new List<StreamWriter>();
	readonly List<TcpClient> connections = new List<TcpClient>();
	readonly List<string> received = new List<string>();
	readonly Dictionary<string, string> documentIds = new Dictionary<string, string>();
	int nextEntityId = 1;

	public GameServer (string scriptPath = null) {
		this.scriptPath = scriptPath;
	}

	/// <summary>Listens on the port (0: any free one, then read `port`).</summary>
	public void Start (int port = 0) {
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		this.port = ((IPEndPoint)listener.LocalEndpoint).Port;
		new Thread(Accept) { IsBackground = true }.Start();
	}

	public void Stop () {
		listener.Stop();
		Drop();
	}

	/// <summary>Sends a raw message line to every connected client.</summary>
	public void Send (string line) {
		lock (clients) {
			foreach (var writer in clients.ToArray()) {
				try { writer.WriteLine(line); } catch (IOException) { }
			}
		}
	}

	/// <summary>Closes every client connection from the server's side.</summary>
	public void Drop () {
		lock (clients) {
			foreach (var connection in connections) connection.Close();
			connections.Clear();
			clients.Clear();
		}
	}

	/// <summary>The messages received so far, oldest first.</summary>
	public string[] Received () {
		lock (received) return received.ToArray();
	}

	void Accept () {
		while (true) {
			TcpClient connection;
			try { connection = listener.AcceptTcpClient(); } catch (SocketException) { return; } catch (ObjectDisposedException) { return; }
			var writer = new StreamWriter(connection.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
			lock (clients) {
				connections.Add(connection);
				clients.Add(writer);
			}
			new Thread(() => Serve(connection, writer)) { IsBackground = true }.Start();
		}
	}

	void Serve (TcpClient connection, StreamWriter writer) {
		try {
			var reader = new StreamReader(connection.GetStream(), Encoding.UTF8);
			string line, name = null;
			while ((line = reader.ReadLine()) != null) {
				Console.WriteLine("[game server] < " + line);
				lock (received) received.Add(line);
				using (var message = JsonDocument.Parse(line)) {
					var root = message.RootElement;
					if (root[0].GetString() == "Authenticate") Authenticate(writer, name = root[1][0].GetString(), root[1][1].GetString());
					else if (root[0].GetString() == "ZoneChange" && documentIds.ContainsKey(name ?? "")) lock (clients) Write(writer, SetUp(root[1][0].GetString(), name));
				}
			}
		} catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is JsonException || e is InvalidOperationException) {
			Console.WriteLine("[game server] connection ended: " + e.Message);
		}
		lock (clients) {
			clients.Remove(writer);
			connections.Remove(connection);
		}
		connection.Close();
	}

	void Authenticate (StreamWriter writer, string name, string token) {
		lock (clients) {
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(token)) {
				writer.WriteLine(Message("Kick", "Authentication failed.", false));
				return;
			}
			if (!documentIds.ContainsKey(name)) documentIds[name] = Guid.NewGuid().ToString("N").Substring(0, 24);

			var lines = new StringBuilder();
			using (var config = JsonDocument.Parse(File.ReadAllText(configPath))) {
				lines.Append("[\"Configuration\",[" + JsonSerializer.Serialize(config.RootElement) + "]]\n");
			}
			lines.Append(SetUp(zoneName, name));
			if (scriptPath != null) {
				foreach (var line in File.ReadAllLines(scriptPath)) {
					if (line.Trim().Length > 0) lines.Append(line + "\n");
				}
			}
			Write(writer, lines.ToString());
		}
	}

	/// <summary>The zone set-up for the zone named, then the player set-up, as after an authentication or a zone change.</summary>
	string SetUp (string zone, string name) {
		return Message("Zone", zone, zoneWidth, zoneHeight, chunkWidth, chunkHeight) + "\n"
			+ Message("Player", nextEntityId++, name, documentIds[name], admin, zoneWidth / 2, -1) + "\n";
	}

	/// <summary>Sends the lines in one write, so that they arrive together, as a server sends a login.</summary>
	static void Write (StreamWriter writer, string lines) {
		byte[] bytes = Encoding.UTF8.GetBytes(lines);
		writer.BaseStream.Write(bytes, 0, bytes.Length);
	}

	static string Message (string identity, params object[] data) {
		return JsonSerializer.Serialize(new object[] { identity, data });
	}
}
