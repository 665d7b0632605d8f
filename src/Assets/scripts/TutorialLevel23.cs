using UnityEngine;

public class TutorialLevel23 : MonoBehaviour {
    // Use this for initialization
	void Awake () {
        string infoToShow = FindObjectOfType<ParseXML>().getTutorialTexts()[7];
        FindObjectOfType<ShowError>().showStableText(infoToShow);
        BossTutorial bossTutorial = FindObjectOfType<BossTutorial>();
        bossTutorial.Initialize();
	}
	
	// Update is called once per frame
	void Update () {
        
    }
}
