/*
 * Keeps five stored volume percentages and their sliders in step. Show reads each value from
 * PlayerPrefs, with 100 when none is stored, and sets its slider while isLoading is true. Any
 * change callback fired by those assignments therefore returns early in Store, so nothing is saved
 * or applied again. After loading, each slider change is saved under its own key and then applied
 * through Preferences.Apply with that key.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Five volume sliders, 0 to 100, beside the options menu. Each change is stored as its
/// PlayerPrefs percentage and applied at once.
/// </summary>
public class AudioControlsPanel : MenuPanel {
	public Slider masterVolumeSlider;
	public Slider musicVolumeSlider;
	public Slider ambientVolumeSlider;
	public Slider soundEffectVolumeSlider;
	public Slider interfaceVolumeSlider;

	/// <summary>
	/// Set only for the span of Show's five slider assignments.
	/// </summary>
	bool isLoading;

	public override void Show() {
		isLoading = true;
		masterVolumeSlider.value = PlayerPrefs.GetFloat(Preferences.PrefAudioMasterVolume, 100f);
		musicVolumeSlider.value = PlayerPrefs.GetFloat(Preferences.PrefAudioMusicVolume, 100f);
		ambientVolumeSlider.value = PlayerPrefs.GetFloat(Preferences.PrefAudioAmbientSoundVolume, 100f);
		soundEffectVolumeSlider.value = PlayerPrefs.GetFloat(Preferences.PrefAudioSoundEffectVolume, 100f);
		interfaceVolumeSlider.value = PlayerPrefs.GetFloat(Preferences.PrefAudioInterfaceVolume, 100f);
		isLoading = false;
		base.Show();
	}

	public void OnMasterVolumeChanged(float value) { Store(Preferences.PrefAudioMasterVolume, value); }
	public void OnMusicVolumeChanged(float value) { Store(Preferences.PrefAudioMusicVolume, value); }
	public void OnAmbientVolumeChanged(float value) { Store(Preferences.PrefAudioAmbientSoundVolume, value); }
	public void OnSoundEffectVolumeChanged(float value) { Store(Preferences.PrefAudioSoundEffectVolume, value); }
	public void OnInterfaceVolumeChanged(float value) { Store(Preferences.PrefAudioInterfaceVolume, value); }

	/// <summary>
	/// The value is saved first so that Apply, given only the key, works on the stored number.
	/// </summary>
	void Store(string key, float value) {
		if (isLoading) {
			return;
		}
		PlayerPrefs.SetFloat(key, value);
		Preferences.Apply(key);
	}
}
