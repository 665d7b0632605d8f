using UnityEngine;

public class TutorialLevel15 : MonoBehaviour {
    // Use this for initialization
	void Awake () {
        string infoToShow = FindObjectOfType<ParseXML>().getTutorialTexts()[4];
        FindObjectOfType<ShowError>().showStableText(infoToShow);
        BossTutorial bossTutorial = FindObjectOfType<BossTutorial>();
        bossTutorial.Initialize();
	}
	
	// Update is called once per frame
	void Update () {
        
    }
}
