/*
 * Shows tutorial text 1 as a stable message and starts the boss tutorial on wake, then pulses the
 * speed button each physics step until the time scale is seen above 1, after which the button
 * stays at normal size.
 */
using UnityEngine;

public class TutorialLevel2 : MonoBehaviour {

    public Transform speedButton;
    private float cofactor = 1.0f;
    private bool speedButtonUsed = false;

    // Use this for initialization
    void Awake () {
        string infoToShow = FindObjectOfType<ParseXML>().getTutorialTexts()[1];
        FindObjectOfType<ShowError>().showStableText(infoToShow);
        BossTutorial bossTutorial = FindObjectOfType<BossTutorial>();
        bossTutorial.Initialize();
	}
    
    void FixedUpdate() {
        if(Time.timeScale > 1.01f) {
            this.speedButtonUsed = true;
        }

        if(!this.speedButtonUsed) {
            this.speedButton.localScale += this.cofactor * new Vector3(2, 2, 2) * Time.deltaTime;
            // Flipping the sign at 1.15 and 0.85 makes the scale swing back and forth, and it may
            // pass a bound by one step before turning.
            if(this.speedButton.localScale.x > 1.15f || this.speedButton.localScale.x < 0.85f) {
                this.cofactor = -this.cofactor;
            }
        } else {
           this.speedButton.localScale = new Vector3(1, 1, 1);
        }

    }
}
