using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the songs in turn with a quiet spell between them, at the master and music volumes.
/// Pauses while either volume is zero.
/// </summary>
public class MusicPlayer : MonoBehaviour {
	public static MusicPlayer Instance;

	public List<Song> songs = new List<Song>();
	public float delayBetweenSongs = 30f;

	public MusicPlayerState state = MusicPlayerState.None;
	public int currentSongIndex = -1;
	public float volume;

	AudioSource audioSource;
	float countdown;

	void Awake() {
		Instance = this;
		audioSource = gameObject.AddComponent<AudioSource>();
	}

	public void BeginForGameLaunch() {
		if (state != MusicPlayerState.None) {
			return;
		}
		state = MusicPlayerState.Initialized;
		PlayNextSong();
	}

	public void OnVolumePreferencesChanged() {
		if (Preferences.masterVolume <= 0 || Preferences.musicVolume <= 0) {
			if (state == MusicPlayerState.Playing || state == MusicPlayerState.CountingDown) {
				state = MusicPlayerState.Paused;
			}
		} else if (state == MusicPlayerState.None) {
			BeginForGameLaunch();
		} else if (state == MusicPlayerState.Paused) {
			PlayNextSong();
		}
		if (currentSongIndex >= 0) {
			volume = VolumeForSong(songs[currentSongIndex]);
		}
	}

	void Update() {
		if (state != MusicPlayerState.Playing && state != MusicPlayerState.CountingDown) {
			return;
		}
		countdown -= TimeManager.deltaMenuTime;
		if (countdown > 0) {
			return;
		}
		if (state == MusicPlayerState.Playing) {
			state = MusicPlayerState.CountingDown;
			countdown = delayBetweenSongs;
		} else {
			PlayNextSong();
		}
	}

	/// <summary>
	/// Bypassed songs are skipped; with no song to play the player stays where it is.
	/// </summary>
	void PlayNextSong() {
		for (int i = 1; i <= songs.Count; i++) {
			int index = (currentSongIndex + i) % songs.Count;
			Song song = songs[index];
			if (null == song || song.bypass) {
				continue;
			}
			currentSongIndex = index;
			volume = VolumeForSong(song);
			countdown = song.clip.length;
			audioSource.PlayOneShot(song.clip, volume);
			state = MusicPlayerState.Playing;
			return;
		}
	}

	float VolumeForSong(Song song) {
		return Preferences.masterVolume * Preferences.musicVolume * song.volumeAdjustment;
	}
}
