using UnityEngine;

/// <summary>
/// Plays the sounds that belong to a place rather than to an entity (a block's sound), from its own
/// audio source moved there.
/// </summary>
public class AudioManager : Singleton<AudioManager> {
	AudioSource source;

	public static void Play(string sound, Vector2 position) {
		AudioManager manager = main;
		if (manager.source == null) {
			manager.source = manager.gameObject.AddComponent<AudioSource>();
		}
		manager.transform.position = position;
		manager.source.PlayOneShot(SoundSource.Clip(sound));
	}
}
