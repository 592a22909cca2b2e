/*
 * Holds the game's static clock and pause state. Each Update, deltaMenuTime takes the real frame
 * time and deltaGameTime drops to zero while either pause flag is set. Update also drives
 * single-frame stepping and autosave timing. The static methods only change flags, and the deltas
 * update only while an instance's Update runs.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
    public static float deltaMenuTime;
    public static float deltaGameTime;

    public static bool isManuallyPaused;
    public static bool isMenuPaused;

    public static bool unpauseNextFrame;
    public static bool pauseNextFrame;

    public static float timeSinceAutosave = 0f;
    public static bool useAutosave = false;

    public static bool isPaused {
        get {
            return isManuallyPaused || isMenuPaused;
        }
    }

    void Update() {
        // A step unpauses for this frame and arms pauseNextFrame, so the next Update pauses again.
        // The result is exactly one frame of game time.
        if (unpauseNextFrame) {
            isManuallyPaused = false;
            unpauseNextFrame = false;
            pauseNextFrame = true;
        }
        else if (pauseNextFrame) {
            isManuallyPaused = true;
            pauseNextFrame = false;
        }

        deltaMenuTime = Time.deltaTime;
        if (isPaused) { deltaGameTime = 0f; }
        else { deltaGameTime = Time.deltaTime; }

        // If the current game state is unaltered from the last save, don't bother saving it.
        if (GameManager.Instance != null && GameManager.Instance.isSaveFileStale && TimeManager.useAutosave) {
            // Time keeps counting while paused, but saving waits until no menu is open and a file
            // name exists. The threshold of 300 is five minutes.
            timeSinceAutosave += deltaMenuTime;
            if (timeSinceAutosave > 300f && !isMenuPaused) {
                if(GameManager.Instance.currentFileName != null) {
                    GameSaveFile.AutoSave();
                }
            }
        }


    }

    public static void AdvanceFrame() {
        unpauseNextFrame = true;
    }

    public static void ResumeFromMenu() {
        isMenuPaused = false;
        Menu.DisplayPause(isPaused);
    }

    public static void TogglePause() {
        // Manual pause toggles are ignored while a menu is open.
        if (!isMenuPaused) {
            isManuallyPaused = !isManuallyPaused;
            Menu.DisplayPause(isPaused);
        }
    }

    /// <summary>
    /// Advances p by real time and clamps it to 0–1. For example, p 0.9 with speed 2 and a delta of
    /// 0.1 gives 1.1, which is clamped to 1.
    /// </summary>
    public static void UpdateWithRealTimeRateClamp01(float speed, ref float p) {
        p = Mathf.Clamp01(p + speed * deltaMenuTime);
    }
}
