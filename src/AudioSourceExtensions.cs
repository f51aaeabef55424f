using UnityEngine;

/// <summary>
/// The game's way to play a sound effect. The forms without a volume play at the sound-effects option (game key
/// audioSFXvolume, moved by the options panel), which nothing else applies to one-shots; on the title the store
/// does not exist yet and they keep the source's volume (the title passes its volumes to slPlayPlain). The forms
/// with a volume set exactly that volume. A pitch range gives a random pitch in it, slPlayPlain keeps the pitch.
/// A null source does nothing: inspector sources are often called unguarded.
/// </summary>
public static class AudioSourceExtensions {

	public static void slPlay(this AudioSource s) {
		slPlay(s, 1f, 1f);
	}

	public static void slPlay(this AudioSource s, float volume) {
		slPlay(s, 1f, 1f, volume);
	}

	public static void slPlay(this AudioSource s, float minPitch, float maxPitch) {
		if (s == null) return;
		if (UDEA.GameKeys != null && !UDEA.GameKeys.isStringEmpty("audioSFXvolume", "value")) {
			s.volume = UDEA.GameKeys.Valuef("audioSFXvolume", "value");
		}
		suona(s, minPitch, maxPitch);
	}

	public static void slPlay(this AudioSource s, float minPitch, float maxPitch, float volume) {
		if (s == null) return;
		s.volume = volume;
		suona(s, minPitch, maxPitch);
	}

	public static void slPlayPlain(this AudioSource s, float volume) {
		if (s == null) return;
		s.volume = volume;
		s.Play();
	}

	public static void slStop(this AudioSource s) {
		if (s == null) return;
		s.Stop();
	}

	static void suona(AudioSource s, float minPitch, float maxPitch) {
		s.pitch = (minPitch >= maxPitch) ? minPitch : Random.Range(minPitch, maxPitch);
		s.Play();
	}
}

namespace slCommon {

	/// <summary>
	/// The same helper under its second name (animus_master, basamentoReset, basamentoSkip, bastoneGame): plain
	/// static calls that forward, so that files importing slCommon still see one slPlay extension.
	/// </summary>
	public static class slAudio {

		public static void slPlay(AudioSource s) {
			AudioSourceExtensions.slPlay(s);
		}

		public static void slPlay(AudioSource s, float minPitch, float maxPitch) {
			AudioSourceExtensions.slPlay(s, minPitch, maxPitch);
		}
	}
}
