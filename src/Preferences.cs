/*
 * Stores player settings in PlayerPrefs as option strings keyed by the constants below, and pushes
 * each value into the engine, cameras, menus and audio players. Reads go through ValueForKey,
 * which falls back to DefaultForKey when nothing is stored. SetValueForKey writes a value and then
 * ApplyValueForKey acts on it, and the on/off branches read the stored value back through
 * GetBoolValue. At startup, ApplyAll replays every video and interface setting and the five audio
 * volumes with IsRunningInitialSetup set, so the screen mode changes once at the end and the music
 * player is not notified. Volumes are stored as floats on a 0 to 100 scale and kept in the static
 * fields on a 0 to 1 scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Preferences
{
    public const string LastSavedGame = "LastSavedGame";
    public const string LastLaunchedVersion = "LastLaunchedVersion";

    /// <summary>
    /// Each key and option value is the literal string stored in PlayerPrefs, so changing one of
    /// these strings leaves values saved under the old text unread.
    /// </summary>
    public const string PrefVideoKeyFramerate = "PrefVideoKeyFramerate";
    public const string PrefVideoKeyTiltShift = "PrefVideoKeyTiltShift";
    public const string PrefVideoKeyAmbientOcclusion = "PrefVideoKeyAmbientOcclusion";
    public const string PrefVideoKeyAntialiasing = "PrefVideoKeyAntialiasing";
    public const string PrefVideoKeyShadows = "PrefVideoKeyShadows";
    public const string PrefVideoKeyVSync = "PrefVideoKeyVSync";
    public const string PrefVideoKeyWindowMode = "PrefVideoKeyWindowMode";
    public const string PrefVideoKeyResolution = "PrefVideoKeyResolution";
    public const string PrefVideoOptionFramerateUnlimited = "PrefVideoOptionFramerateUnlimited";
    public const string PrefVideoOptionFramerate30 = "PrefVideoOptionFramerate30";
    public const string PrefVideoOptionFramerate45 = "PrefVideoOptionFramerate45";
    public const string PrefVideoOptionFramerate56 = "PrefVideoOptionFramerate56";
    public const string PrefVideoOptionFramerate59 = "PrefVideoOptionFramerate59";
    public const string PrefVideoOptionFramerate60 = "PrefVideoOptionFramerate60";
    public const string PrefVideoOptionFramerate72 = "PrefVideoOptionFramerate72";
    public const string PrefVideoOptionFramerate75 = "PrefVideoOptionFramerate75";
    public const string PrefVideoOptionFramerate100 = "PrefVideoOptionFramerate100";
    public const string PrefVideoOptionFramerate120 = "PrefVideoOptionFramerate120";
    public const string PrefVideoOptionFramerate144 = "PrefVideoOptionFramerate144";
    public const string PrefVideoOptionFramerate200 = "PrefVideoOptionFramerate200";
    public const string PrefVideoOptionFramerate240 = "PrefVideoOptionFramerate240";
    public const string PrefVideoOptionFramerate300 = "PrefVideoOptionFramerate300";
    public const string PrefVideoOptionVsyncNone = "PrefVideoOptionVsyncNone";
    public const string PrefVideoOptionVsyncEveryBlank = "PrefVideoOptionVsyncEveryBlank";
    public const string PrefVideoOptionVsyncEvery2ndBlank = "PrefVideoOptionVsyncEvery2ndBlank";
    public const string PrefVideoOptionWindowModeWindowed = "PrefVideoOptionWindowModeWindowed";
    public const string PrefVideoOptionWindowModeFullscreenWindowed = "PrefVideoOptionWindowModeFullscreenWindowed";
    public const string PrefVideoOptionWindowModeFullscreenExclusive = "PrefVideoOptionWindowModeFullscreenExclusive";
    public const string PrefAudioMasterVolume = "PrefAudioMasterVolume";
    public const string PrefAudioMusicVolume = "PrefAudioMusicVolume";
    public const string PrefAudioAmbientSoundVolume = "PrefAudioAmbientSoundVolume";
    public const string PrefAudioSoundEffectVolume = "PrefAudioSoundEffectVolume";
    public const string PrefAudioInterfaceVolume = "PrefAudioInterfaceVolume";
    /// <summary>
    /// The stored strings are what count: for this key and the next, the text differs from the
    /// constant's name.
    /// </summary>
    public const string PrefInterfaceKeyContextCommands = "PrefInterfaceContextCommands";
    public const string PrefInterfaceKeyTutorialMessages = "PrefInterfaceTutorialMessages";
    public const string PrefInterfaceKeyAlertBubbles = "PrefInterfaceKeyAlertBubbles";
    public const string PrefInterfaceKeyItemTooltips = "PrefInterfaceKeyItemTooltips";
    public const string PrefInterfaceKeyAutosave = "PrefInterfaceKeyAutosave";
    public const string PrefInterfaceKeyBuildMultiple = "PrefInterfaceKeyBuildMultiple";
    /// <summary>
    /// Generic option values are shared by several keys; GetBoolValue treats only "On" as true, so
    /// any other stored text reads as off.
    /// </summary>
    public const string PrefGenericOptionOn = "On";
    public const string PrefGenericOptionOff = "Off";
    public const string PrefGenericOptionLow = "Low";
    public const string PrefGenericOptionMed = "Medium";
    public const string PrefGenericOptionHigh = "High";
    public const string PrefGenericOptionUltra = "Ultra";

    /// <summary>
    /// True only while ApplyAll runs; ApplyValueForKey and Apply check it to postpone the screen
    /// change and skip music player notifications.
    /// </summary>
    public static bool IsRunningInitialSetup = false;
    /// <summary>
    /// Volumes on a 0 to 1 scale, filled by Apply from the 0 to 100 values in PlayerPrefs.
    /// </summary>
    public static float masterVolume;
    public static float musicVolume;
    public static float ambientVolume;
    public static float soundEffectVolume;
    public static float interfaceVolume;

    /// <summary>
    /// Builds a new list on each call, so callers may change it freely; ApplyAll applies the video
    /// settings in this order.
    /// </summary>
    public static List<string> VideoPreferenceKeys()
    {
        List<string> prefs = new List<string>();
        prefs.Add(PrefVideoKeyWindowMode);
        prefs.Add(PrefVideoKeyResolution);
        prefs.Add(PrefVideoKeyFramerate);
        prefs.Add(PrefVideoKeyTiltShift);
        prefs.Add(PrefVideoKeyShadows);
        prefs.Add(PrefVideoKeyAmbientOcclusion);
        prefs.Add(PrefVideoKeyAntialiasing);
        prefs.Add(PrefVideoKeyVSync);

        return prefs;
    }

    /// <summary>
    /// The interface keys that ApplyAll replays after the video ones; each is an on/off setting.
    /// </summary>
    public static List<string> InterfacePreferenceKeys()
    {
        List<string> prefs = new List<string>();

        prefs.Add(PrefInterfaceKeyContextCommands);
        prefs.Add(PrefInterfaceKeyTutorialMessages);
        prefs.Add(PrefInterfaceKeyAlertBubbles);
        prefs.Add(PrefInterfaceKeyItemTooltips);
        prefs.Add(PrefInterfaceKeyAutosave);
        prefs.Add(PrefInterfaceKeyBuildMultiple);

        return prefs;
    }

    /// <summary>
    /// Returns the selectable option strings for a key: resolution options come from the display's
    /// supported modes, shadows get five quality levels, and every key not matched below gets the
    /// Off/On pair.
    /// </summary>
    public static List<string> PreferenceOptionsForKey(string key)
    {
        if (key == PrefVideoKeyFramerate)
        {
            List<string> framerates = new List<string>();

            framerates.Add(PrefVideoOptionFramerateUnlimited);
            framerates.Add(PrefVideoOptionFramerate30);
            framerates.Add(PrefVideoOptionFramerate45);
            framerates.Add(PrefVideoOptionFramerate56);
            framerates.Add(PrefVideoOptionFramerate59);
			framerates.Add(PrefVideoOptionFramerate60);
            framerates.Add(PrefVideoOptionFramerate72);
            framerates.Add(PrefVideoOptionFramerate75);
            framerates.Add(PrefVideoOptionFramerate100);
			framerates.Add(PrefVideoOptionFramerate120);
			framerates.Add(PrefVideoOptionFramerate144);
			framerates.Add(PrefVideoOptionFramerate200);
			framerates.Add(PrefVideoOptionFramerate240);
			framerates.Add(PrefVideoOptionFramerate300);

            return framerates;
        }
        else if (key == PrefVideoKeyWindowMode)
        {
            // Fullscreen exclusive is not offered here, though ApplyResolutionAndWindow still
            // handles it if that value is stored.
            List<string> ret = new List<string>();

            ret.Add(PrefVideoOptionWindowModeWindowed);
            ret.Add(PrefVideoOptionWindowModeFullscreenWindowed);

            return ret;
        }
        else if (key == PrefVideoKeyVSync)
        {
            List<string> ret = new List<string>();

            ret.Add(PrefVideoOptionVsyncNone);
            ret.Add(PrefVideoOptionVsyncEveryBlank);
            ret.Add(PrefVideoOptionVsyncEvery2ndBlank);

            return ret;
        }
        else if (key == PrefVideoKeyResolution)
        {
            List<string> resolutionOptions = new List<string>();
            // Each entry is the same text StringForResolution produces, so a chosen entry can be
            // stored and later parsed back by ResolutionForString.
            foreach (Resolution res in Screen.resolutions)
            {
                resolutionOptions.Add(StringForResolution(res));
                // Logs each mode next to its parsed round trip, one line per supported resolution.
                Debug.Log("res " + res.ToString() + " = " + ResolutionForString(StringForResolution(res)));
            }
            return resolutionOptions;
        }
        else if (key == PrefVideoKeyShadows)
        {
            List<string> prefs = new List<string>();

            prefs.Add(PrefGenericOptionOff);
            prefs.Add(PrefGenericOptionLow);
            prefs.Add(PrefGenericOptionMed);
            prefs.Add(PrefGenericOptionHigh);
            prefs.Add(PrefGenericOptionUltra);

            return prefs;
        }

        // Default
        List<string> onOffOptions = new List<string>();
        // Any key without its own list, such as tilt shift and the interface toggles, gets Off
        // then On.
        onOffOptions.Add(PrefGenericOptionOff);
        onOffOptions.Add(PrefGenericOptionOn);

        return onOffOptions;
    }

    /// <summary>
    /// Unset keys resolve to DefaultForKey, so a fresh install reads the defaults without ever
    /// writing them.
    /// </summary>
    public static string ValueForKey(string key)
    {
        return PlayerPrefs.GetString(key, DefaultForKey(key));
    }

    /// <summary>
    /// The resolution default is the display's current mode; every key not listed, including
    /// unknown ones, defaults to "On".
    /// </summary>
    public static string DefaultForKey(string key)
    {
        if (key == PrefVideoKeyFramerate) return PrefVideoOptionFramerate60;
        if (key == PrefVideoKeyShadows) return PrefGenericOptionHigh;
        if (key == PrefVideoKeyVSync) return PrefVideoOptionVsyncNone;
        if (key == PrefVideoKeyWindowMode) return PrefVideoOptionWindowModeFullscreenWindowed;
        if (key == PrefVideoKeyResolution) return StringForResolution(Screen.currentResolution);
        if (key == PrefVideoKeyTiltShift || key == PrefVideoKeyAntialiasing || key == PrefVideoKeyAmbientOcclusion || key == PrefInterfaceKeyAlertBubbles ||
            key == PrefInterfaceKeyTutorialMessages || key == PrefInterfaceKeyContextCommands ||
            key == PrefInterfaceKeyItemTooltips || key == PrefInterfaceKeyAutosave)
        {
            return PrefGenericOptionOn;
        }
        else if (key == PrefInterfaceKeyBuildMultiple) return PrefGenericOptionOn;

        return PrefGenericOptionOn;
    }

    public static string StringForResolution(Resolution res)
    {
        return res.ToString();
    }

    /// <summary>
    /// Parses text of the form "W x H @ RHz", starting from the current display mode so any part
    /// that is missing or not a number keeps its current value. For "1920 x 1080 @ 60Hz": " x " is
    /// at 4, giving width "1920"; the start moves to 7; " @ " is at 11, giving height "1080" from 7
    /// to 11; the start moves to 14; and "Hz" at 16 gives rate "60".
    /// </summary>
    public static Resolution ResolutionForString(string str)
    {
        Resolution ret = Screen.currentResolution;
        int w = ret.width;
        int h = ret.height;
        int rate = ret.refreshRate;

        int wxhDelim = str.IndexOf(" x ");
        if (wxhDelim >= 0)
        {
            string wStr = str.Substring(0, wxhDelim);
            if (Int32.TryParse(wStr, out w))
            {
                ret.width = w;
            }
        }

        // Skips past the three-character " x " so the height substring starts at its first digit.
        wxhDelim += 3;

        int atDelim = str.IndexOf(" @ ");
        if (atDelim >= 0)
        {
            string hStr = str.Substring(wxhDelim, atDelim - wxhDelim);
            if (Int32.TryParse(hStr, out h))
            {
                ret.height = h;
            }
        }

        // The same skip past " @ ", so the rate substring starts at its first digit.
        atDelim += 3;

        int hzDelim = str.IndexOf("Hz");
        if (hzDelim >= 0)
        {
            string rateStr = str.Substring(atDelim, hzDelim - atDelim);
            if (Int32.TryParse(rateStr, out rate))
            {
                ret.refreshRate = rate;
            }
        }

        return ret;
    }

    public static void ApplyAll()
    {
        // Set before replaying so the resolution and window keys below are skipped, and audio
        // changes do not reach the music player until setup ends.
        IsRunningInitialSetup = true;

        foreach(string prefKey in VideoPreferenceKeys())
        {
            ApplyValueForKey(prefKey, ValueForKey(prefKey));
        }

        foreach (string prefKey in InterfacePreferenceKeys())
        {
            ApplyValueForKey(prefKey, ValueForKey(prefKey));
        }

        // Set audio defaults: We don't to the init enum things here, because we don't provide visual control over these numbers
        PlayerPrefs.SetFloat(PrefAudioMasterVolume, PlayerPrefs.GetFloat(PrefAudioMasterVolume, 100f));
        PlayerPrefs.SetFloat(PrefAudioMusicVolume, PlayerPrefs.GetFloat(PrefAudioMusicVolume, 100f));
        PlayerPrefs.SetFloat(PrefAudioAmbientSoundVolume, PlayerPrefs.GetFloat(PrefAudioAmbientSoundVolume, 100f));
        PlayerPrefs.SetFloat(PrefAudioSoundEffectVolume, PlayerPrefs.GetFloat(PrefAudioSoundEffectVolume, 100f));
        PlayerPrefs.SetFloat(PrefAudioInterfaceVolume, PlayerPrefs.GetFloat(PrefAudioInterfaceVolume, 100f));

        // Apply reads PlayerPrefs.GetFloat without a default, so the writes above are what make an
        // unset volume come out as 100, i.e. 1.0, rather than 0.
        Apply(PrefAudioMasterVolume);
        Apply(PrefAudioMusicVolume);
        Apply(PrefAudioAmbientSoundVolume);
        Apply(PrefAudioSoundEffectVolume);
        Apply(PrefAudioInterfaceVolume);

        // Applied once here, after all keys are replayed, since the resolution and window keys
        // skipped it during setup.
        ApplyResolutionAndWindow();

        IsRunningInitialSetup = false;
    }

    /// <summary>
    /// Reads both the stored resolution and the stored window mode and applies them in one
    /// Screen.SetResolution call, which sets size and fullscreen together.
    /// </summary>
    public static void ApplyResolutionAndWindow()
    {
        string resKey = ValueForKey(PrefVideoKeyResolution);
        Resolution res = ResolutionForString(resKey);

        string windowKey = ValueForKey(PrefVideoKeyWindowMode);
        // Both fullscreen modes pass true; any other stored value, including windowed, gives a
        // window.
        if (windowKey == PrefVideoOptionWindowModeFullscreenExclusive)
        {
            Screen.SetResolution(res.width, res.height, true);
        }
        else if (windowKey == PrefVideoOptionWindowModeFullscreenWindowed)
        {
            Screen.SetResolution(res.width, res.height, true);
        }
        else
        {
            Screen.SetResolution(res.width, res.height, false);
        }

    }

    /// <summary>
    /// Acts on one setting. Most on/off branches read the stored value through GetBoolValue instead
    /// of the value argument, so the value must already be in PlayerPrefs, as SetValueForKey and
    /// ApplyAll ensure. A key with no branch here, or an option value that no branch matches,
    /// changes nothing.
    /// </summary>
    public static void ApplyValueForKey(string key, string value)
    {
        // Framerate
        if (key == PrefVideoKeyFramerate)
        {
            // FrameRateFromOption gives -1 for the unlimited option or for any unknown text.
            Application.targetFrameRate = FrameRateFromOption(value);
        }
        // Tilt Shift
        else if (key == PrefVideoKeyTiltShift)
        {
            CameraManager.Instance.tiltShift.enabled = GetBoolValue(key);
        }
        // Video: Antialiasing
        else if (key == PrefVideoKeyAntialiasing)
        {
            CameraManager.Instance.antialiasing.enabled = GetBoolValue(key);
        }
        // Video: Ambient Occlusion
        else if (key == PrefVideoKeyAmbientOcclusion)
        {
            CameraManager.Instance.ambientOcclusion.enabled = GetBoolValue(key);
        }
        // Video: Resolution + Window
        else if (key == PrefVideoKeyResolution || key == PrefVideoKeyWindowMode)
        {
            // During ApplyAll this is postponed to a single call at the end; otherwise, changing
            // either key reapplies both.
            if (!IsRunningInitialSetup)
                ApplyResolutionAndWindow();
        }
        // Video: VSync
        else if (key == PrefVideoKeyVSync)
        {
            // Maps to QualitySettings.vSyncCount 0, 1 or 2; any other text leaves the current
            // count unchanged.
            if (value == PrefVideoOptionVsyncNone)
            {
                QualitySettings.vSyncCount = 0;
            }
            else if (value == PrefVideoOptionVsyncEveryBlank)
            {
                QualitySettings.vSyncCount = 1;
            }
            else if (value == PrefVideoOptionVsyncEvery2ndBlank)
            {
                QualitySettings.vSyncCount = 2;
            }
        }
            // Video: Shadows
            else if (key == PrefVideoKeyShadows)
        {
            // Off disables shadows; Low and Medium use hard shadows only, at rising resolution,
            // with 0 and then 2 cascades; High and Ultra allow all shadows at high resolution,
            // with 2 and 4 cascades.
            if (value == PrefGenericOptionOff)
            {
                QualitySettings.shadows = ShadowQuality.Disable;
            }
            else if (value == PrefGenericOptionLow)
            {
                QualitySettings.shadows = ShadowQuality.HardOnly;
                QualitySettings.shadowResolution = ShadowResolution.Low;
                QualitySettings.shadowCascades = 0;
            }
            else if (value == PrefGenericOptionMed)
            {
                QualitySettings.shadows = ShadowQuality.HardOnly;
                QualitySettings.shadowResolution = ShadowResolution.Medium;
                QualitySettings.shadowCascades = 2;
            }
            else if (value == PrefGenericOptionHigh)
            {
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.High;
                QualitySettings.shadowCascades = 2;
            }
            else if (value == PrefGenericOptionUltra)
            {
                QualitySettings.shadows = ShadowQuality.All;
                QualitySettings.shadowResolution = ShadowResolution.High;
                QualitySettings.shadowCascades = 4;
            }
        }
        // Interface: Contextual Help
        else if (key == PrefInterfaceKeyContextCommands)
        {
            // Hides the tip menu only when switching off in game; switching on here shows nothing.
            if(GameManager.Instance.gameState == GameState.InGame && !GetBoolValue(key)) // if in the game AND we're turning it off
            {
                Menu.Instance.contextTipMenu.Hide();
            }
        }
        // Interface: Autosave
        else if (key == PrefInterfaceKeyAutosave)
        {
            TimeManager.useAutosave = GetBoolValue(key);
        }
        // Interface: Alert Bubbles
        else if (key == PrefInterfaceKeyAlertBubbles)
        {
            // Passing true includes inactive alerts, so hidden ones also recompute their
            // visibility for the new setting.
            foreach(WorldspaceAlert alert in Menu.Instance.entityAlertRoot.GetComponentsInChildren<WorldspaceAlert>(true))
            {
                alert.UpdateVisibility();
            }
        }
        // Interface: Tutorial Messages
        else if (key == PrefInterfaceKeyTutorialMessages)
        {
            // Outside the game only the stored value changes; the tutorial panel is not touched.
            if (GameManager.Instance.gameState == GameState.InGame)
            {
                if (GetBoolValue(key))
                {
                    Menu.Instance.tutorialPanel.ReEnable();
                }
                else
                {
                    Menu.Instance.tutorialPanel.DisableFromPreferences();
                }
            }
        }
    }

    /// <summary>
    /// Compares the stored value, not a passed one, against "On"; anything else, including "Off",
    /// gives false.
    /// </summary>
    public static bool GetBoolValue(string prefKey)
    {
        string prefs = ValueForKey(prefKey);
        if (prefs == Preferences.PrefGenericOptionOn)
            return true;

        return false;
    }

    /// <summary>
    /// Writes first because the on/off branches of ApplyValueForKey read the value back from
    /// PlayerPrefs.
    /// </summary>
    public static void SetValueForKey(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        ApplyValueForKey(key, value);
    }

    /// <summary>
    /// Converts a stored 0 to 100 volume into the 0 to 1 field, e.g. 75 becomes 0.75. Only master
    /// and music notify the music player, and not during initial setup.
    /// </summary>
    public static void Apply(string key)
    {
        if (key == PrefAudioMasterVolume)
        {
            masterVolume = PlayerPrefs.GetFloat(key) * 0.01f;
            if (!IsRunningInitialSetup)
                MusicPlayer.Instance.OnVolumePreferencesChanged();
        }
        else if (key == PrefAudioMusicVolume)
        {
            musicVolume = PlayerPrefs.GetFloat(key) * 0.01f;
            if(!IsRunningInitialSetup)
                MusicPlayer.Instance.OnVolumePreferencesChanged();
        }
        else if (key == PrefAudioAmbientSoundVolume)
        {
            ambientVolume = PlayerPrefs.GetFloat(key) * 0.01f;
        }
        else if (key == PrefAudioSoundEffectVolume)
        {
            soundEffectVolume = PlayerPrefs.GetFloat(key) * 0.01f;
        }
        else if (key == PrefAudioInterfaceVolume)
        {
            interfaceVolume = PlayerPrefs.GetFloat(key) * 0.01f;
        }
    }

    /// <summary>
    /// Maps each framerate option to its number; the unlimited option and any unmatched text give
    /// -1, which Application.targetFrameRate takes as no explicit target.
    /// </summary>
    public static int FrameRateFromOption(string value)
    {
        if (value == PrefVideoOptionFramerate30) return 30;
        if (value == PrefVideoOptionFramerate45) return 45;
        if (value == PrefVideoOptionFramerate56) return 56;
        if (value == PrefVideoOptionFramerate59) return 59;
		if (value == PrefVideoOptionFramerate60) return 60;
        if (value == PrefVideoOptionFramerate72) return 72;
        if (value == PrefVideoOptionFramerate75) return 75;
        if (value == PrefVideoOptionFramerate100) return 100;
		if (value == PrefVideoOptionFramerate120) return 120;
		if (value == PrefVideoOptionFramerate144) return 144;
		if (value == PrefVideoOptionFramerate200) return 200;
		if (value == PrefVideoOptionFramerate240) return 240;
		if (value == PrefVideoOptionFramerate300) return 300;
        return -1; // no limit
    }
}
