using UnityEngine;

/// <summary>
/// Holds the place of the analytics service on the GameManager's object; nothing calls into it.
/// </summary>
public class FirebaseManager : MonoBehaviour {
}
