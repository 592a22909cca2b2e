/*
 * Shows one tutorial message at a time in a slide-in panel, animated each frame by three timers:
 * slide position from 0 to 1, a header flash, and a completion checkmark. A request that arrives
 * while a message is up is queued. The current message then either plays its completed animation
 * or slides straight out, and once it is fully out the queued message animates in. The panel
 * respects the tutorial-messages preference and tells TutorialManager when a message has been
 * loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Beam;

public class TutorialPanel : MenuPanel
{
    public RectTransform rootTransform;
	public Text headerText;
    public Text instructionText;
    public Image headerImage;
    public Image checkmark;
    public RectTransform checkmarkTransform;
    /// <summary>
    /// The flash and completion timers are idle at 0 and run while positive, which is why they are
    /// started at .01.
    /// </summary>
    public float flashAnimationTimer;
    public float slideInAnimationTimer;
    public float completedAnimationTimer;
    public bool targetDisplayState;

    public static Color flashColor = new Color(.9f, .95f, 1.0f);
    public static float checkmarkFadeInDuration = .3f;
    public static float checkmarkBounceDuration = .75f;
    public static float completionAnimationDuration = 1.5f;
    public static float flashDuration = .75f;
    public static float flashRate = 10f;

    private TutorialManager tm { get { return TutorialManager.Instance; } }
    private TutorialState currentState;
    private TutorialState queuedState;

    private void Update()
    {
        if (flashAnimationTimer > 0)
        {
            flashAnimationTimer += TimeManager.deltaMenuTime;
            if (flashAnimationTimer >= flashDuration)
            {
                // Resetting to 0 stops the flash. With flashRate 10, the header completes 3.75
                // flashes in the .75 seconds.
                flashAnimationTimer = 0;
            }
        }
        if (completedAnimationTimer > 0)
        {
            completedAnimationTimer += TimeManager.deltaMenuTime;
            if (completedAnimationTimer >= completionAnimationDuration)
            {
                // The completion timer keeps running, so the checkmark stays visible while the
                // panel slides out. AnimateIn resets it.
                targetDisplayState = false;
            }
        }
        //animate the panel in / out
        if (targetDisplayState && slideInAnimationTimer < 1)
        {
            TimeManager.UpdateWithRealTimeRateClamp01(2, ref slideInAnimationTimer);            
            if (slideInAnimationTimer >= 1)
            {
                // The flash starts once the panel is fully in.
                flashAnimationTimer = .01f;
            }
        }
        else if (!targetDisplayState && slideInAnimationTimer > 0)
        {
            TimeManager.UpdateWithRealTimeRateClamp01(-2, ref slideInAnimationTimer);
            if (slideInAnimationTimer <= 0)
            {
                // currentState is cleared before TryDisplay so the queued message animates in
                // instead of being queued again. The queue is emptied afterwards.
                currentState = TutorialState.None;
                if(queuedState != TutorialState.None)
                {
                    this.TryDisplay(queuedState);
                    queuedState = TutorialState.None;

                } else
                {
                    Hide();
                }
            }
            
        }

        UpdateDisplay();        
    }

    public void UpdateDisplay()
    {
        float idleDist = 250;
        // At timer 0 the cosine is 1, so the header is white. At 0.1 seconds it is -1, so the
        // header reaches flashColor.
        float colorLerp = Mathf.InverseLerp(-1, 1, Mathf.Cos(flashAnimationTimer * Mathf.PI * flashRate));
        headerImage.color = Color.Lerp(flashColor, Color.white, colorLerp);
        
        
        float xMin = -idleDist;
        float xMax = 5;
        // Slides from 250 units left of the anchor to 5 units right of it, eased by SmoothStep.
        float displayX = Mathf.Lerp(xMin, xMax, Mathf.SmoothStep(0, 1, slideInAnimationTimer));
        rootTransform.anchoredPosition = new Vector2(displayX, 0);

        float fadeInLerp = Mathf.InverseLerp(0, checkmarkFadeInDuration, completedAnimationTimer);
        checkmark.color = Color.Lerp(ColorManager.whiteClear, Color.white, fadeInLerp);

        float bounceLerp = Mathf.InverseLerp(0, checkmarkBounceDuration, completedAnimationTimer);
        // Produces two humps over .75 seconds, peaking at a quarter and at three quarters. The
        // second half is scaled by .4, so the second peak is 5.6 instead of 14, and once the lerp
        // clamps at 1 the sine of 2π leaves the checkmark at rest.
        float bounce = Mathf.Abs(Mathf.Sin(bounceLerp * Mathf.PI * 2)) * 14;
        if (bounceLerp > .5f)
            bounce *= .4f;
        checkmarkTransform.anchoredPosition = new Vector2(0, bounce);
        
    }

    public void ReEnable()
    {
        // A .25 countdown is started only when GameManager's countdown is below zero, so a running
        // countdown is not restarted.
        if (GameManager.Instance.tutorialAssessCountdown >= 0)
            return;

        GameManager.Instance.tutorialAssessCountdown = .25f;
    }

    public void DisableFromPreferences()
    {
        if (this.IsVisible())
        {
            // The queue is emptied before sliding out, so nothing reappears after the panel hides.
            queuedState = TutorialState.None;
            targetDisplayState = false;
        }
    }

	public void TryDisplay(TutorialState nextState)
	{
        if (!Preferences.GetBoolValue("PrefInterfaceTutorialMessages"))
        {
            this.DisableFromPreferences();
            return;
        }
        Show();

        Debug.Log("Try display " + nextState + " vs current " + currentState);
        //if none, animate in
        if (currentState == TutorialState.None)
        {
            AnimateIn(nextState);
        } else
        {
            //flag it as queued
            queuedState = nextState;
            Debug.Log("     set queued: " + queuedState);

            //if is higher
            if (nextState > currentState)
            {
                Debug.Log("   run completed first:");
                MarkComplete();
            } else
            {
                targetDisplayState = false;
            }
        }
	}

    public void MarkComplete()
    {
        this.completedAnimationTimer = .01f;
		this.flashAnimationTimer = .01f;
    }

    private void AnimateIn(TutorialState state)
    {
        Debug.Log(" Animate in " + state);
        if(currentState != TutorialState.None)
        {
            Debug.LogWarning("Animating in without fully animating out");
        }
        TutorialItem item;
        // A state without tutorial data clears the current state and hides the panel instead of
        // showing stale text.
        if(tm.tutorialItems.TryGetValue(state, out item))
        {
            currentState = state;

            slideInAnimationTimer = 0;
            completedAnimationTimer = 0;
            flashAnimationTimer = 0;
            targetDisplayState = true;

			//load
			headerText.text = item.title;
			instructionText.text = item.instructions;
            // Runs now so the new text starts at the hidden slide position before Show.
            UpdateDisplay();


			Show();

            tm.OnStateAnimatedIn(state);
		} else
        {
            currentState = TutorialState.None;
            Debug.LogError("No tutorial data for state " + state);
            Hide();
        }
    }
}
