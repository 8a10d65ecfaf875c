using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;

/// <summary>
/// The connection to the game server: one message a line, each a JSON array [identity, data].
/// A background thread reads the messages and builds their commands; Update hands them to the
/// GameManager's command queue on the main thread.
/// </summary>
public class ServerManager : Singleton<ServerManager> {
  public string host;
  public int port;
  public string username;
  public string authToken;
  public GameManager gameManager;
  public bool debugConnection;

  private TcpClient client;
  private StreamWriter writer;
  // Commands read from the current connection; a null marks its end.
  private ConcurrentQueue<Command> inbox;

  protected override void Awake() {
    base.Awake();
    debugConnection = PlayerPrefs.GetInt("debugConnection") == 1;
  }

  /// <summary>
  /// Opens a new connection (closing any old one); with authenticate, sends the player's name and
  /// token first. A failed connection leaves IsConnected false.
  /// </summary>
  public void Connect(bool authenticate) {
    Disconnect();
    Debug.Log("[ServerManager] Connecting to " + host + ":" + port);
    var tcp = new TcpClient();
    try {
      tcp.Connect(host, port);
    } catch (SocketException e) {
      Debug.Log("[ServerManager] Could not connect: " + e.Message);
      tcp.Dispose();
      return;
    }
    client = tcp;
    writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
    var queue = inbox = new ConcurrentQueue<Command>();
    new Thread(() => Read(tcp, queue)) { IsBackground = true, Name = "ServerManager reader" }.Start();

    if (authenticate) {
      Send(Command.Identity.Authenticate, new object[] { username, authToken });
    }
  }

  public void Disconnect() {
    if (client != null) {
      Debug.Log("[ServerManager] Disconnecting");
      client.Close();
    }
    client = null;
    writer = null;
    inbox = null;
  }

  public bool IsConnected() {
    return client != null;
  }

  public void Send(Command.Identity identity, object[] args) {
    var line = JsonSerializer.Serialize(new object[] { identity.ToString(), args ?? new object[0] });
    if (debugConnection) Debug.Log("[ServerManager] > " + line);
    if (writer == null) {
      Debug.Log("[ServerManager] Not connected, dropped " + line);
      return;
    }
    try {
      writer.WriteLine(line);
    } catch (IOException e) {
      Debug.Log("[ServerManager] Send failed: " + e.Message);
    }
  }

  void Update() {
    var queue = inbox;
    if (queue == null) return;
    bool handedOver = false;
    Command command;
    lock (queue)
    while (queue.TryPeek(out command)) {
      if (command == null) {
        // The connection closes only in a frame that hands over nothing, so what arrived just
        // before the end (a Kick) has its frame to run first.
        if (!handedOver) {
          Debug.Log("[ServerManager] Connection closed by the server");
          Disconnect();
        }
        return;
      }
      queue.TryDequeue(out command);
      gameManager.commandManager.Queue(command);
      handedOver = true;
    }
  }

  void OnDestroy() {
    Disconnect();
  }

  /// <summary>
  /// The messages that arrive together (the login's set-up and what follows it) are handed over
  /// together, so that they run in the same pass.
  /// </summary>
  void Read(TcpClient tcp, ConcurrentQueue<Command> queue) {
    try {
      var stream = tcp.GetStream();
      var decoder = Encoding.UTF8.GetDecoder();
      var bytes = new byte[65536];
      var chars = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];
      var pending = new StringBuilder();
      int count;
      while ((count = stream.Read(bytes, 0, bytes.Length)) > 0) {
        pending.Append(chars, 0, decoder.GetChars(bytes, 0, count, chars, 0));
        var text = pending.ToString();
        int end = text.LastIndexOf('\n');
        if (end < 0) continue;
        pending.Remove(0, end + 1);
        var batch = new List<Command>();
        foreach (var line in text.Substring(0, end).Split('\n')) {
          if (debugConnection) Debug.Log("[ServerManager] < " + line);
          var command = Parse(line.TrimEnd('\r'));
          if (command != null) batch.Add(command);
        }
        lock (queue) {
          foreach (var command in batch) queue.Enqueue(command);
        }
      }
    } catch (Exception e) {
      // A closed socket ends the read with an error; either way the connection is over.
      if (debugConnection) Debug.Log("[ServerManager] Read ended: " + e.Message);
    }
    queue.Enqueue(null);
  }

  /// <summary>
  /// Builds the XCommand of a line ["X", [...]], or null (logged) if it is no such message.
  /// </summary>
  static Command Parse(string line) {
    try {
      object[] message;
      using (var document = JsonDocument.Parse(line)) {
        message = (object[])Value(document.RootElement);
      }
      var type = typeof(Command).Assembly.GetType((string)message[0] + "Command");
      if (type == null || !type.IsSubclassOf(typeof(Command))) {
        Debug.Log("[ServerManager] Unknown command " + message[0]);
        return null;
      }
      return (Command)Activator.CreateInstance(type, new object[] { (object[])message[1] });
    } catch (Exception e) when (e is JsonException || e is InvalidCastException || e is IndexOutOfRangeException) {
      Debug.Log("[ServerManager] Bad message " + line);
      return null;
    }
  }

  static object Value(JsonElement element) {
    switch (element.ValueKind) {
    case JsonValueKind.Array:
      var list = new List<object>();
      foreach (var item in element.EnumerateArray()) list.Add(Value(item));
      return list.ToArray();
    case JsonValueKind.Object:
      var dictionary = new Dictionary<string, object>();
      foreach (var property in element.EnumerateObject()) dictionary[property.Name] = Value(property.Value);
      return dictionary;
    case JsonValueKind.Number:
      int i;
      long l;
      if (element.TryGetInt32(out i)) return i;
      if (element.TryGetInt64(out l)) return l;
      return element.GetDouble();
    case JsonValueKind.String:
      return element.GetString();
    case JsonValueKind.True:
      return true;
    case JsonValueKind.False:
      return false;
    default:
      return null;
    }
  }
}
