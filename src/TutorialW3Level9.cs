using UnityEngine;
using Tapjoy;

public class TutorialW3Level9 : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        string tutorialText = FindObjectOfType<ParseXML>().getTutorialTexts()[12];
        FindObjectOfType<ShowError>().showStableText(tutorialText);
        var tutorial = FindObjectOfType<BossTutorial>();
        tutorial.Initialize();
    }
	
	// Update is called once per frame
	void Update () {
	}
}
