using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An entity's sounds: one-shot sounds, sounds picked at random from a group (a folder of clips under
/// Resources/Sounds), and named loops whose volume eases toward a target. Each channel and loop has
/// its own audio source.
/// </summary>
public class SoundSource : MonoBehaviour {
	readonly Dictionary<string, AudioSource> channels = new Dictionary<string, AudioSource>();

	public static bool GroupExists(string group) {
		return Group(group).Length > 0;
	}

	static AudioClip[] Group(string group) {
		return Resources.LoadAll<AudioClip>("Sounds/" + group);
	}

	public static AudioClip Clip(string sound) {
		return Resources.Load<AudioClip>("Sounds/" + sound);
	}

	AudioSource Channel(string channel) {
		AudioSource source;
		if (!channels.TryGetValue(channel, out source)) {
			source = gameObject.AddComponent<AudioSource>();
			source.playOnAwake = false;
			channels[channel] = source;
		}
		return source;
	}

	public void Play(string sound, float volume) {
		Channel("").PlayOneShot(Clip(sound), volume);
	}

	// A channel plays one sound at a time: a new one cuts the last short.
	public void PlayGroup(string channel, string group, float volume) {
		AudioClip clip = Group(group).RandomObject();
		if (clip != null) {
			AudioSource source = Channel(channel);
			source.clip = clip;
			source.volume = volume;
			source.Play();
		}
	}

	// The loop's volume moves toward volume by at most step; it plays while above 0.
	public void Loop(string name, string sound, float volume, float step) {
		AudioSource source = Channel("loop " + name);
		if (source.clip == null) {
			source.clip = Clip(sound);
			source.loop = true;
			source.volume = 0f;
		}
		source.volume = Mathf.MoveTowards(source.volume, volume, step);
		if (source.volume > 0f && !source.isPlaying) {
			source.Play();
		} else if (source.volume <= 0f && source.isPlaying) {
			source.Stop();
		}
	}
}
