/*
 * Shows a short-lived world-space alert. Each UpdateDisplay advances a timer by game time and
 * fades the alert in over the first 0.25, keeps it opaque until 1.5, then fades it out by 2.25.
 * The background turns grey over the first 0.4 while the alert rises, and the object destroys
 * itself once the lifetime passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TemporaryAlert : WorldspaceAlert
{
    public const float lifetime = 2.25f;

    public Text text;
    public Image backgroundImage;
    public Image iconImage;
    public float animationTimer;

    public Color greyColor = new Color(0.55f, 0.55f, 0.55f, 0.4f);

    public override void UpdateDisplay()
    {
        animationTimer += TimeManager.deltaGameTime;
        if (animationTimer < 0.25f)
            alpha = animationTimer / 0.25f;
        else
            alpha = Mathf.InverseLerp(lifetime, 1.5f, animationTimer);

        if (animationTimer < 0.4f)
            backgroundImage.color = Color.Lerp(Color.white, greyColor, animationTimer / 0.4f);
        else
            backgroundImage.color = greyColor;


        // The offset eases from 1 up to 2.5 over the first second and then holds, since
        // InverseLerp clamps at 1.
        followOffset = new Vector3(0, 1 + Mathf.Sin(Mathf.InverseLerp(0, 1, animationTimer) * Mathf.PI * 0.5f) * 1.5f, 0);
        // The base call runs after alpha and offset are set, so it sees this frame's values.
        base.UpdateDisplay();

        if (animationTimer >= lifetime)
        {
            Destroy(gameObject);
        }
    }
}
