using UnityEngine;

/// <summary>
/// A persistent manager: `main` is the live instance, made on a new GameObject named after T on
/// first use when there is none. A second instance destroys itself in Awake and sets `destroyed`.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
  private static T instance;
  protected bool destroyed;

  public static T main {
    get {
      // Unity's ==: a destroyed instance counts as none.
      if (instance == null) {
        new GameObject(typeof(T).Name).AddComponent<T>();
      }
      return instance;
    }
  }

  protected virtual void Awake() {
    if (instance != null && instance != this) {
      destroyed = true;
      Destroy(this);
    } else {
      instance = (T)this;
    }
  }
}
