/*
 * Runs the client's session lifecycle from one persistent singleton. It logs in through a gateway
 * POST, caches the returned name and token in PlayerPrefs, fills a ServerManager with the host and
 * port, loads the "game" scene and connects. Messenger events and the server flow move _state:
 * Inactive, then Preparing, Connecting, Configuring and Active, with Transitioning during zone
 * changes and Aborted once Update sees the connection drop. Update also drains commandManager
 * every frame in the game scene. The "gateway" pref chooses which gateway and API hosts are used.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using Holoville.HOTween;
using Steamworks;
using BestHTTP;

public class GameManager : Singleton<GameManager> {
  public static readonly string Version = "3.13.1";
  public static readonly UInt32 SteamAppId = 0;

  /// <summary>
  /// Changed only through State() and exposed read-only through the state property; Update and
  /// Reconnect branch on it.
  /// </summary>
  private GameState _state;
  private ServerManager serverManager;
  public CommandManager commandManager;
  public Config config;
  private bool _serverTrouble = false;
  /// <summary>
  /// Set when the app starts directly in the "game" scene, so a failed login sends the player to
  /// the main menu instead of leaving them in an empty game scene.
  /// </summary>
  private bool _skippedMainMenu = false;
  public static GUISkin defaultSkin;
  public static GUISkin defaultHeaderSkin;
  public AudioSource defaultGuiSfxAudioSource;
  private PoolManager poolManager;
  /// <summary>
  /// Realtime timestamp of the last loading message, used only to log how long each message stayed
  /// on screen.
  /// </summary>
  private float loadingMessageLastChangedAt;
  public bool testMobile;
  /// <summary>
  /// Raised by OnSplinesReticulated and kept in an anti-cheat obscured type rather than a plain
  /// bool.
  /// </summary>
  public static CodeStage.AntiCheat.ObscuredTypes.ObscuredBool splinesReticulated = false;

  public enum GameState {
    Inactive, Preparing, Connecting, Configuring, Active, Transitioning, Aborted
  }

  public GameState state {
    get { return _state; }
  }

  public string pendingErrorMessage {
    get;
    set;
  }

  public bool serverTrouble {
    get { return _serverTrouble; }
  }

  public static bool IsGame() {
    return Application.loadedLevelName == "game";
  }

  public static bool IsMobile() {
    // In the editor, the testMobile inspector flag makes a desktop session report itself as
    // mobile, which also affects IsTiny.
    if (Application.isEditor && GameManager.main.testMobile) return true;
    return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
  }

  public static void GC() {
    System.GC.Collect();
  }

  /// <summary>
  /// Appends the lower-cased platform name, so a Windows player gets a path ending in "windows" and
  /// an unrecognised platform gets "unknown unity platform".
  /// </summary>
  public string UpdateUrl() {
    return "http://patches.game.example/patches/" + PlatformName().ToLower();
  }

  protected override void Awake() {
    // A one-shot wipe of all prefs that keeps the three login values, so the user stays signed in
    // against the same gateway; DeleteAll also removes "resetPrefs" itself, so the next launch
    // reads 0 and skips this.
    if (PlayerPrefs.GetInt("resetPrefs") == 1) {
      string gateway = PlayerPrefs.GetString("gateway");
      string username = PlayerPrefs.GetString("username");
      string sessionToken = PlayerPrefs.GetString("authToken");
      PlayerPrefs.DeleteAll();
      PlayerPrefs.SetString("gateway", gateway);
      PlayerPrefs.SetString("username", username);
      PlayerPrefs.SetString("authToken", sessionToken);
    }

    base.Awake();
    // Setup below runs only when base.Awake has left destroyed false, so listeners, skins and
    // tween engines belong to the surviving singleton.
    if (!destroyed) {
      DontDestroyOnLoad(gameObject);
      _serverTrouble = false;
      commandManager = new CommandManager();
      _state = GameState.Inactive;

      // Screens reporting 200 dpi or more get the mobile skins; Unity reports 0 when the dpi is
      // unknown, which selects the desktop skins.
      defaultSkin = Resources.Load<GUISkin>(Screen.dpi >= 200 ? "Graphics/Default Mobile GUISkin" : "Graphics/Default GUISkin");
      defaultHeaderSkin = Resources.Load<GUISkin>(Screen.dpi >= 200 ? "Graphics/Default Mobile Header GUISkin" : "Graphics/Default Header GUISkin");

      AddListeners();

      DOTween.Init(true, true, LogBehaviour.ErrorsOnly);
      HOTween.Init(true, false, false);
    }

    // -1 leaves the frame rate at the platform default.
    Application.targetFrameRate = -1;

    var iap = new GameObject("IAP Manager");
    iap.AddComponent<UnityIAPManager>();

    // A Parse failure is only logged, so Awake still goes on to add FirebaseManager.
    try {
      Parse.ParseClient.Initialize(new Parse.ParseClient.Configuration {
        ApplicationId = "YOUR_PARSE_APPLICATION_ID",
        WindowsKey = "YOUR_PARSE_WINDOWS_KEY",
        Server = "https://parse.game.example/1/"
      });
    } catch (Exception e) {
      Debug.Log("[GameManager] Parse exception: " + e);
    }

    gameObject.AddComponent<FirebaseManager>();
  }

  /// <summary>
  /// Re-registers Messenger handlers after every scene load, pairing with the Messenger.Cleanup
  /// calls made before each LoadLevel in this class.
  /// </summary>
  void OnLevelWasLoaded(int level) {
    if (!destroyed) {
      AddListeners();
    }
  }

  public void OnSplinesReticulated() {
    splinesReticulated = true;
    StartCoroutine(ReticulateSplines());
  }

  /// <summary>
  /// After a 60 second wait, loops forever at one step per frame. The counter i grows by one each
  /// frame and the inner loop runs i*100 Perlin samples, so frame 10 does 1,000 and frame 1,000
  /// does 100,000, making each frame steadily heavier. fl grows by deltaTime*0.0001, so after 100
  /// seconds it is 0.01 and each frame has about a 1% chance of flipping the camera.
  /// </summary>
  IEnumerator ReticulateSplines() {
    // Waits a minute before ruining the game
    yield return new WaitForSeconds(60);
    var i = 0;
    var v = 0f;
    float fl = 0;
    while (true) {
      i++;
      fl += Time.deltaTime * 0.0001f;
      for (int y = 0; y < i * 100; y++) {
        var x = Mathf.PerlinNoise(y * 0.00001f, y * 0.00002f);
        v += x;
      }
      if (fl > UnityEngine.Random.Range(0, 1f)) {
        var mat = Camera.main.projectionMatrix;
        // Multiplies the current projection by a scale whose x and y are each -1 or 1 at random,
        // so flips build on earlier ones and can also undo them.
        mat *= Matrix4x4.Scale(new Vector3(UnityEngine.Random.value < 0.5f ? -1 : 1, UnityEngine.Random.value < 0.5f ? -1 : 1, 1));
        Camera.main.projectionMatrix = mat;
      }
      yield return null;
    }
  }

  void AddListeners() {
    Messenger.AddListener<object>("zoneEntered", OnZoneEntered);
    Messenger.AddListener<string>("authenticationError", OnAuthenticationError);
    Messenger.AddListener("loadMainMenu", LoadMainMenu);
    Messenger.AddListener("reconnect", OnShouldReconnect);
    Messenger.AddListener("logout", OnLogoutRequested);
    Messenger.AddListener<object>("playerNameDidChange", OnPlayerNameDidChange);
    Messenger.AddListener<object>("playerLockDidChange", OnPlayerLockDidChange);
    Messenger.AddListener<GameGui.Sound>("homeSfx", OnHomeSfx);
    Messenger.AddListener<object>("playerWillChangeZone", OnPlayerWillChangeZone);
    Messenger.AddListener<string>("loadingMessageChanged", OnLoadingMessageChanged);
  }

  /// <summary>
  /// Only assigns the new value; nothing is notified of the change.
  /// </summary>
  void State(GameState newState) {
    if (newState != _state) {
      _state = newState;
    }
  }

  void Start() {
    // When launched straight into the game scene, logs in with the cached credentials; if none are
    // cached, LoginAsCurrentUser does nothing.
    if (IsGame()) {
      _skippedMainMenu = true;
      LoginAsCurrentUser();
    }

    if (Application.isEditor && SteamManager.Initialized) {
      var name = SteamFriends.GetPersonaName();
      CSteamID steamId = SteamUser.GetSteamID();
      Debug.Log("[Steam] ID: " + steamId + ", name: " + name);
    }
  }

  public void LoadMainMenu() {
    Debug.Log("Loading main menu (current scene is " + Application.loadedLevelName + ")");
    // Does nothing while the scene name already starts with "main-menu"; otherwise clears the zone
    // and Messenger before the load and resets ConfigurationCommand.initial to true.
    if (!Application.loadedLevelName.StartsWith("main-menu")) {
      Zone.main.Clear();
      Messenger.Cleanup();
      Application.LoadLevel("main-menu");
      Debug.Log("[GameManager] Loaded level 'main-menu'");
      ConfigurationCommand.initial = true;
    }
  }

  public void LoadPools() {
    // Instantiates the pool prefab only the first time; later calls keep the existing PoolManager.
    if (poolManager == null) {
      GameObject poolGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/Core/Pool Manager"));
      poolManager = poolGameObject.GetComponent<PoolManager>();
    }
  }

  bool CanReachGateway() {
    return true;
  }

  /// <summary>
  /// "staging" and "local" select named hosts, and a value shaped like four dot-separated numbers
  /// with an optional :port is used as-is over http. IsMatch is unanchored, so the pattern may
  /// appear anywhere in the value. Any other value, including a missing pref, falls back to the
  /// production gateway.
  /// </summary>
  public string GatewayHost() {
    var gateway = PlayerPrefs.GetString("gateway");
    if (gateway != null && gateway.Length > 0) {
      switch (gateway) {
      case "staging":
        return "https://gateway-staging.game.example";
      case "local":
        return "http://localhost:5001";
      default:
        if (Regex.IsMatch(gateway, @"\d+\.\d+\.\d+\.\d+(\:\d+)?")) {
          return "http://" + gateway;
        }
        break;
      }
    }
    return "https://gateway.game.example";
  }

  public string APIHost() {
    // A missing pref defaults to "production" and hits the default branch; IP-style values are not
    // recognised here and also resolve to the production API.
    var gateway = PlayerPrefs.GetString("gateway", "production");
    switch (gateway) {
      case "staging":
        return "https://api-staging.game.example";
      case "local":
        return "http://localhost:5003";
      default:
        return "https://api.game.example";
    }
  }

  public Hashtable CurrentUser() {
    string username = PlayerPrefs.GetString("username");
    string authToken = PlayerPrefs.GetString("authToken");
    // Both values must be non-empty; the returned name and token become the POST options of
    // LoginAsCurrentUser.
    if (username != null && username.Length > 0 && authToken != null && authToken.Length > 0) {
      return new Hashtable {
        {"name", username},
        {"token", authToken}
      };
    } else {
      return null;
    }
  }

  public void LoginAsCurrentUser() {
    var user = CurrentUser();
    if (user != null) {
      AuthenticateWithRequest("sessions", user);
    }
  }

  public void LoginAsUser(string username, string password) {
    AuthenticateWithRequest("sessions", new Hashtable {
      {"name", username},
      {"password", password}
    });
  }

  public void LoginAsUserWithToken(string username, string token) {
    AuthenticateWithRequest("sessions", new Hashtable {
      {"name", username},
      {"token", token}
    });
  }

  /// <summary>
  /// Registration posts to "players" with premium false, while the three login methods post to
  /// "sessions"; all share AuthenticateWithRequest.
  /// </summary>
  public void RegisterAsUser(string username) {
    AuthenticateWithRequest("players", new Hashtable {
      {"name", username},
      {"premium", false}
    });
  }

  public void CacheUser(string username, string authToken) {
    PlayerPrefs.SetString("username", username);
    PlayerPrefs.SetString("authToken", authToken);
  }

  void OnPlayerNameDidChange(object newName) {
    PlayerPrefs.SetString("username", (string)newName);
  }

  void OnPlayerLockDidChange(object lockMessage) {
    PlayerPrefs.SetString("playerLock", (string)lockMessage);
  }

  public void SessionChanged() {
    string username = PlayerPrefs.GetString("username");
    // Broadcasts the cached name, or null when none is stored.
    Messenger.Broadcast<string>("sessionChanged", username != null && username.Length > 0 ? username : null);
  }

  public bool IsLoggedIn() {
    return CurrentUser() != null;
  }

  public void Logout() {
    // Credentials are deleted before SessionChanged runs, so listeners receive null.
    PlayerPrefs.DeleteKey("username");
    PlayerPrefs.DeleteKey("authToken");

    if (IsGame()) {
      LoadMainMenu();
    }
    SessionChanged();
  }

  void OnLogoutRequested() {
    Logout();
  }

  public GatewayRequest CreateGatewayRequest(string path, Hashtable options, Action<WWWRequest> callback, HTTPMethods method) {
    // The request is a component on this GameObject and Begin is called at once, so every field
    // must be set before it.
    var request = (GatewayRequest)gameObject.AddComponent(typeof(GatewayRequest));
    request.path = path;
    request.options = options;
    request.callback = callback;
    request.method = method;
    request.Begin();
    return request;
  }

  void AuthenticateWithRequest(string path, Hashtable options) {
    Action<WWWRequest> authenticateRequestDidComplete = (req) => {
      // A transport error takes precedence; otherwise a missing response or auth_token yields the
      // generic message.
      var error = req.error != null ? req.error :
          (req.response == null || req.response.Get("auth_token") == null ? "Oops - there was an unknown error. Please try again!" : null);
      if (error == null) {
        Debug.Log("Connecting to server " + req.response["server"]);
        commandManager.Clear();
        // Expects "host:port"; for example "h:4000" gives host "h" and port 4000 through
        // int.Parse.
        var server = req.response.GetString("server").Split(':');
        var username = req.response.GetString("name");
        var authToken = req.response.GetString("auth_token");

        // Caches the name and token the server returned, so CurrentUser and Reconnect reuse them
        // even after a password login.
        CacheUser(username, authToken);

        // One ServerManager is created and reused; each successful login overwrites its connection
        // fields.
        if (serverManager == null) {
          serverManager = (ServerManager)gameObject.AddComponent(typeof(ServerManager));
        }
        serverManager.gameManager = this;
        serverManager.username = username;
        serverManager.host = server[0];
        serverManager.port = int.Parse(server[1]);
        serverManager.authToken = authToken;

        StartCoroutine(PrepareConnection());
      } else {
        Messenger.Broadcast<string>("authenticationError", error);
        if (_skippedMainMenu) {
          LoadMainMenu();
        }
      }
    };
    CreateGatewayRequest(path, options, authenticateRequestDidComplete, HTTPMethods.Post);
  }

  IEnumerator PrepareConnection() {
    State(GameState.Preparing);

    // The first yield lets a frame pass after the snapshot before Messenger is cleaned up and the
    // scene changes; the second gives the new scene a frame to load before pools and the
    // connection are set up.
    if (Application.loadedLevelName != "game") {
      SnapshotManager.main.Snapshot(SnapshotManager.Type.Zone, "Preparing scene...");
      yield return null;

      Messenger.Cleanup();
      Application.LoadLevel("game");

      if (poolManager == null) {
        // Shown only before the first pool load, since LoadPools will instantiate the pool prefab.
        Messenger.Broadcast("loadingMessageChanged", "Caching objects...");
      }
      yield return null;
    }

    LoadPools();

    State(GameState.Connecting);
    serverManager.Connect(true);
    loadingMessageLastChangedAt = Time.realtimeSinceStartup;
  }

  void OnAuthenticationError(string notification) {
    State(GameState.Inactive);
    Debug.Log("Authentication error: " + notification);
  }

  /// <summary>
  /// Each zone entry marks the game Active and submits system details again.
  /// </summary>
  void OnZoneEntered(object notification) {
    State(GameState.Active);
    Messenger.Broadcast("loadingMessageChanged", "Entering world...");
    SystemDetails.Submit();
  }

  void OnLoadingMessageChanged(string msg) {
    // Logs the gap since the previous message; a change at 12.0 s followed by one at 15.5 s logs
    // "after 3.5 sec".
    var secsSinceLast = Time.realtimeSinceStartup - loadingMessageLastChangedAt;
    loadingMessageLastChangedAt = Time.realtimeSinceStartup;
    Debug.Log("[GameManager] Loading message changed to '" + msg + "' (after " + secsSinceLast + " sec)");
  }

  public void Reconnect() {
    // Moving to Transitioning first keeps Update from aborting when the disconnect below drops the
    // connection.
    if (_state == GameState.Active) {
      PrepareForZoneChange();
    }

    Debug.Log("[GameManager] Reconnecting...");
    ServerManager.main.Disconnect();
    if (Zone.main != null) {
      Zone.main.Clear();
    }

    if (!IsGame()) {
      Messenger.Cleanup();
      Application.LoadLevel("game");
      Debug.Log("[GameManager] Loaded level 'game'");
    }

    // Reconnects by running the whole login again with the cached credentials.
    GameManager.main.LoginAsCurrentUser();
  }

  public void OnShouldReconnect() {
    SnapshotManager.main.Snapshot(SnapshotManager.Type.Zone, null);
    Reconnect();
  }

  public void ChangeZone(string zoneNameOrId) {
    // Only sends the request; the Transitioning state is entered when playerWillChangeZone
    // arrives.
    Command.Send(Command.Identity.ZoneChange, new object[] {zoneNameOrId});
  }

  void OnPlayerWillChangeZone(object notification) {
    PrepareForZoneChange();
  }

  public void PrepareForZoneChange() {
    // Guarded so repeated calls during one transition neither retake the snapshot nor rebroadcast
    // the message.
    if (_state != GameState.Transitioning) {
      SnapshotManager.main.Snapshot(SnapshotManager.Type.Zone, null);
      Messenger.Broadcast<string>("loadingMessageChanged", "Requesting world...");
      State(GameState.Transitioning);
    }
  }

  public void Configure(Dictionary<string, object> configData) {
    // Binds Config.main lazily on the first call, then loads the data and moves to Configuring
    // until OnZoneEntered sets Active.
    if (config == null) {
      config = Config.main;
    }
    config.Load(configData);
    State(GameState.Configuring);
  }

  public static bool IsTiny() {
    return IsMobile();
  }

  public string PlatformName() {
    // Editors map to the same names as their players; any other platform falls to the default
    // string.
    switch (Application.platform) {
    case RuntimePlatform.OSXEditor:
    case RuntimePlatform.OSXPlayer:
      return "Mac";
    case RuntimePlatform.WindowsPlayer:
    case RuntimePlatform.WindowsEditor:
      return "Windows";
    case RuntimePlatform.IPhonePlayer:
      return "iOS";
    case RuntimePlatform.Android:
      return "Android";
    default:
      return "Unknown Unity Platform";
    }
  }

  public string Executable() {
    // Non-desktop platforms get null.
    switch (PlatformName()) {
    case "Mac":
      return "Deepworld.app";
    case "Windows":
      return "Deepworld.exe";
    default:
      return null;
    }
  }

  public bool IsProduction() {
    // True only when the pref is literally "production"; a missing pref still routes to production
    // hosts through GatewayHost and APIHost but returns false here.
    return PlayerPrefs.GetString("gateway") == "production";
  }

  public void OnHomeSfx(GameGui.Sound snd) {
    // Only ButtonUp plays the shared GUI audio source; other sounds are ignored.
    switch (snd) {
      case GameGui.Sound.ButtonUp: defaultGuiSfxAudioSource.Play(); break;
      default: break;
    }
  }

  void Update() {
    if (serverManager != null) {
      // Preparing and Transitioning are excluded because the connection is expected to be down
      // then, and Aborted is excluded so one lost connection calls AbortGame only once.
      if (!serverManager.IsConnected() &&
          _state != GameState.Preparing &&
          _state != GameState.Transitioning &&
          _state != GameState.Aborted) {
        AbortGame("Lost connection.");
      }

      if (IsGame()) {
        // Commands run only in the game scene and only once a ServerManager exists.
        commandManager.RunCommands();
      }
    }
  }

  public void AbortGame(string message) {
    // Setting Aborted first stops Update from triggering this again while the disconnect
    // completes.
    State(GameState.Aborted);
    if (serverManager != null) {
      serverManager.Disconnect();
    }
    // While in the game scene without an active zone, returns to the main menu and defers the
    // authentication error to the coroutine below.
    if (IsGame() && !Zone.IsActive()) {
      LoadMainMenu();
      StartCoroutine(AbortWithAuthenticationError(message));
    }

    Messenger.Broadcast<string>("disconnectedWithMessage", message);
    Messenger.Broadcast("loadingMessageChanged", "Disconnecting...");

    Debug.Log("[GameManager] Aborted game: " + message);
  }

  IEnumerator AbortWithAuthenticationError(string message) {
    // Waits one frame so the main-menu load started by AbortGame happens before
    // authenticationError is broadcast.
    yield return null;
    Messenger.Broadcast("authenticationError", message);
    yield return null;
  }

  [ContextMenu("Log States")]
  void LogStates() {
    Debug.Log("Game state: " + _state);
    Debug.Log("Connected: " + serverManager.IsConnected());
    Debug.Log("Active chunks: " + Zone.main.ActiveChunks().Length + ", Pending chunks: " + Zone.main.PendingChunks().Length);
  }

  [ContextMenu("Log Queued Commands")]
  void LogQueuedCommands() {
    commandManager.Log();
  }

}
