/*
 * Moves the alpha of the RawImage on this object toward a target at fadeSpeed per unscaled second,
 * so fades continue while Time.timeScale is 0. A targetAlpha of -1 means no fade is running.
 */
using UnityEngine;
using UnityEngine.UI;

// fades the black screen: startFadeInOut(true) fades it out so the scene shows, (false) fades to black
public class FadeInOut : MonoBehaviour
{
    public float fadeSpeed = 1.5f;
    private RawImage blackScreen;
    private float targetAlpha = -1;

    void Awake()
    {
        blackScreen = GetComponent<RawImage>();
    }

    public void startFadeInOut(bool fadeIn)
    {
        targetAlpha = fadeIn ? 0 : 1;
        if (fadeIn)
        {
            // A fade-in starts from full black, whatever alpha was showing before.
            setAlpha(1);
        }
    }

    void Update()
    {
        if (targetAlpha < 0)
        {
            return;
        }
        // At the default speed of 1.5, a full fade from 1 to 0 takes about 0.67 s.
        float alpha = Mathf.MoveTowards(blackScreen.color.a, targetAlpha, fadeSpeed * Time.unscaledDeltaTime);
        setAlpha(alpha);
        if (alpha == targetAlpha)
        {
            targetAlpha = -1;
        }
    }

    private void setAlpha(float alpha)
    {
        Color color = blackScreen.color;
        blackScreen.color = new Color(color.r, color.g, color.b, alpha);
    }
}
