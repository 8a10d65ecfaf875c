using UnityEngine;

/// <summary>
/// Records a snapshot of the view (of a Type, with a message or none) taken before a scene or zone
/// change, so the change can be shown behind it. It lives across scene loads.
/// </summary>
public class SnapshotManager : Singleton<SnapshotManager> {
  public enum Type {
    Zone
  }

  public Type type;
  public string message;
  public float takenAt;

  protected override void Awake() {
    base.Awake();
    if (!destroyed) {
      DontDestroyOnLoad(gameObject);
    }
  }

  public void Snapshot(Type type, string message) {
    this.type = type;
    this.message = message;
    takenAt = Time.realtimeSinceStartup;
    Debug.Log("[SnapshotManager] " + type + " snapshot" + (message != null ? ": " + message : ""));
  }
}
