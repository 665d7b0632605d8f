using UnityEngine;

public class TutorialLevel27 : MonoBehaviour {
    // Use this for initialization
	void Awake () {
        string infoToShow = FindObjectOfType<ParseXML>().getTutorialTexts()[8];
        FindObjectOfType<ShowError>().showStableText(infoToShow);
        BossTutorial bossTutorial = FindObjectOfType<BossTutorial>();
        bossTutorial.Initialize();
	}
	
	// Update is called once per frame
	void Update () {
        
    }
}
