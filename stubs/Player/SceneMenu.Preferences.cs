// Stand-in for Unity's menu prefab, continued: the contents of the preference, audio, hotbar, guide,
// tooltip, context tip and tutorial panels, with the rows, sliders and buttons the editor wired.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	/// <summary>
	/// Fills the preference panels of the menu prefab: the video menu's existing "Title" text, its
	/// option and category rows, five 0..100 volume sliders wired to the audio panel's methods, and
	/// labels for the hotbar, guide, tooltip, context tip and tutorial panels.
	/// </summary>
	static void PreferencePanels(Menu m) {
		VideoPreferencesMenu video = m.videoPreferencesMenu;
		video.titleText = Array.Find(video.GetComponentsInChildren<Text>(true), t => t.gameObject.name == "Title");
		GameObject preferenceRow = RowPrefab<CreateGameCategoryItem>("Preference");
		preferenceRow.GetComponent<CreateGameCategoryItem>().valueLabel = Label(preferenceRow, "Value", "");
		List(video, RowPrefab<ListButton>("Preference Option"));
		CategoryList(video, preferenceRow);
		Button(video.gameObject, "Back", video, "OnBackPressed");

		AudioControlsPanel audio = m.audioControlsPanel;
		audio.masterVolumeSlider = Volume(audio, "Master Volume", "OnMasterVolumeChanged");
		audio.musicVolumeSlider = Volume(audio, "Music Volume", "OnMusicVolumeChanged");
		audio.ambientVolumeSlider = Volume(audio, "Ambient Volume", "OnAmbientVolumeChanged");
		audio.soundEffectVolumeSlider = Volume(audio, "Sound Effect Volume", "OnSoundEffectVolumeChanged");
		audio.interfaceVolumeSlider = Volume(audio, "Interface Volume", "OnInterfaceVolumeChanged");

		m.hotbarPanel.presetLabel = Label(m.hotbarPanel.gameObject, "Preset", "");
		List(m.hotbarPanel, RowPrefab<ListButton>("Hotbar Slot"));

		GuideMenu guide = m.guideMenu;
		List(guide, RowPrefab<ListButton>("Guide Entry"));
		CategoryList(guide, RowPrefab<ListButton>("Guide Category"));
		guide.entryTitleText = Label(guide.gameObject, "Entry Title", "");
		guide.entryText = Label(guide.gameObject, "Entry", "");

		m.itemTooltipPanel.iconImage = Child(m.itemTooltipPanel.gameObject, "Icon", typeof(Image)).GetComponent<Image>();
		m.itemTooltipPanel.titleText = Label(m.itemTooltipPanel.gameObject, "Item", "");
		m.contextTipMenu.tipText = Label(m.contextTipMenu.gameObject, "Tips", "");
		m.tutorialPanel.headerText = Label(m.tutorialPanel.gameObject, "Header", "");
		m.tutorialPanel.instructionText = Label(m.tutorialPanel.gameObject, "Instructions", "");
	}

	// A 0..100 slider with its label, wired to the panel's method.
	static Slider Volume(AudioControlsPanel panel, string name, string method) {
		GameObject go = Child(panel.gameObject, name, typeof(Slider));
		Label(go, "Label", name);
		Slider s = go.GetComponent<Slider>();
		s.maxValue = 100;
		s.wholeNumbers = true;
		Wire(s.onValueChanged, panel, method);
		return s;
	}
}
