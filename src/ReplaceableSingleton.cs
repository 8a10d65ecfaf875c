using UnityEngine;

/// <summary>
/// A scene object: the newest instance is `main`, and there is none once it is destroyed.
/// </summary>
public class ReplaceableSingleton<T> : MonoBehaviour where T : ReplaceableSingleton<T> {
  private static T instance;

  public static T main {
    get { return instance == null ? null : instance; }
  }

  protected virtual void Awake() {
    instance = (T)this;
  }
}
