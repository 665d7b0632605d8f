using UnityEngine;

public class TutorialLevel3 : MonoBehaviour {
    // Use this for initialization
	void Awake () {
        string infoToShow = FindObjectOfType<ParseXML>().getTutorialTexts()[2];
        FindObjectOfType<ShowError>().showStableText(infoToShow);
        BossTutorial bossTutorial = FindObjectOfType<BossTutorial>();
        bossTutorial.Initialize();
	}
	
	// Update is called once per frame
	void Update () {
        
    }
}
