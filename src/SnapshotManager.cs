using UnityEngine;

/// <summary>
/// Takes a snapshot of the view (of a Type, with a message or none) before a scene or zone
/// change, so the change can be shown behind it. It lives across scene loads.
/// </summary>
public class SnapshotManager : Singleton<SnapshotManager> {
  public enum Type {
    Zone
  }

  protected override void Awake() {
    base.Awake();
    if (!destroyed) {
      DontDestroyOnLoad(gameObject);
    }
  }

  public void Snapshot(Type type, string message) {
    Debug.Log("[SnapshotManager] " + type + " snapshot" + (message != null ? ": " + message : ""));
  }
}
