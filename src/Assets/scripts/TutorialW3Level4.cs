using UnityEngine;

public class TutorialW3Level4 : MonoBehaviour {
    // Use this for initialization
	void Awake () {
        string infoToShow = FindObjectOfType<ParseXML>().getTutorialTexts()[11];
        FindObjectOfType<ShowError>().showStableText(infoToShow);
        BossTutorial bossTutorial = FindObjectOfType<BossTutorial>();
        bossTutorial.Initialize();
	}
	
	// Update is called once per frame
	void Update () {
        
    }
}
