/*
 * Shows messages in a white Text component on the same object, either timed, hidden by Update once
 * about three seconds have passed, or stable until hideStableText is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowError : MonoBehaviour {

    Text text;
    bool showingTimedError;
    float timer;

	// Use this for initialization
	void Start () {
        text = GetComponent<Text>();
    }

    private void Update() {
        if (showingTimedError) {
            if (timer > 5.0f) {
                float alpha = Mathf.Lerp(1.0f, 0.0f, (timer - 5.0f) / 0.5f);
                text.color = new Color(1.0f, 1.0f, 1.0f, alpha);
            }
            else if (timer > 3.0f) {
                showingTimedError = false;
                text.enabled = false;
                timer = 0.0f;
            }
            // Unscaled delta time keeps the countdown running when Time.timeScale is zero, for
            // example while the game is paused.
            timer += Time.unscaledDeltaTime;
        }
    }

    public void showTimedText(string text) {
        // Looking the component up here lets this work when called before Start has run.
        if(this.text == null) {
            this.text = GetComponent<Text>();
        }
        // Resetting the timer makes a new timed message replace an earlier one with a fresh
        // countdown.
        timer = 0.0f;
        showingTimedError = true;
        this.text.enabled = true;
        this.text.text = text;
        this.text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public void showStableText(string text) {
        if(this.text == null) {
            this.text = GetComponent<Text>();
        }

        this.text.enabled = true;
        this.text.text = text;
        this.text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public void hideStableText() {
        text.enabled = false;
    }
}
