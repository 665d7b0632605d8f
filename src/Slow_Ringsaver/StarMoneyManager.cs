/*
 * Works out the end-of-level star rewards. startCalculating turns off the outer star animators and
 * arms a timer. Update runs calculate once, more than two seconds later. calculate reads the stars
 * already saved for this level. It then pays the world's reward only for stars not held before,
 * sends those amounts to every StarAnimationContinue, and triggers each star's Continue animation.
 */
using UnityEngine;

public class StarMoneyManager : MonoBehaviour {
	int[] gameDifficultyStars;
	bool[] levelStars;

	int[] eachMoney;

	float timer;

	bool calculating;

	// Use this for initialization
	void Awake () {
		// Saved per-level star counts, indexed in calculate.
		gameDifficultyStars = PlayerPrefsX.GetIntArray ("stars");
	}
	
	void Update () {
		// The timer also advances while idle, so startCalculating resets it to 0 before the wait
		// begins.
		if (timer > 2.0f && calculating) {
			calculate ();
			timer = 0;
			calculating = false;
		} else {
			timer += Time.deltaTime;
		}
	}

	public void calculate() {
		Animator[] anims = new Animator[3];
		anims[0] = transform.Find("Star_Convoy_End/Star").GetComponent<Animator>();
		anims[1] = transform.Find("Star_2_End/Star").GetComponent<Animator>();
		anims[2] = transform.Find("Star_3_End/Star").GetComponent<Animator>();

		int world = FindObjectOfType<PassMenuValues> ().getWorldNo () - 1;
		int level = FindObjectOfType<PauseMenu> ().getLevel () - 1;

		// Thirty slots per world. World 2 with level 5 gives 1 * 30 + 4 = 34.
		int arrayIndex = world * 30 + level;
		
		int[] starMoney = new int[3];
		starMoney [0] = GameData.WORLD_DIFFICULTY_MONEY [world, 0];
		starMoney [1] = GameData.WORLD_DIFFICULTY_MONEY [world, 1];
		starMoney [2] = GameData.WORLD_DIFFICULTY_MONEY [world, 2];

		levelStars = new bool[3];
		// A saved count of 2 gives true, true, false, so only the third star can still pay.
		levelStars [0] = gameDifficultyStars [arrayIndex] > 0 ? true : false;
		levelStars [1] = gameDifficultyStars [arrayIndex] > 1 ? true : false;
		levelStars [2] = gameDifficultyStars [arrayIndex] > 2 ? true : false;

		Debug.Log ("levelStars[0]  : " + levelStars [0]);
		Debug.Log ("levelStars[1]  : " + levelStars [1]);
		Debug.Log ("levelStars[2]  : " + levelStars [2]);

		// BronzeDoink is set only for stars that were not earned before.
		anims[0].SetBool("BronzeDoink", !levelStars[0]);
		anims[1].SetBool("BronzeDoink", !levelStars[1]);
		anims[2].SetBool("BronzeDoink", !levelStars[2]);
		
		eachMoney = new int[3];
		// Stars already owned give 0 money.
		eachMoney[0] = !levelStars[0] ? starMoney[0] : 0;
		eachMoney[1] = !levelStars[1] ? starMoney[1] : 0;
		eachMoney[2] = !levelStars[2] ? starMoney[2] : 0;
		Debug.Log ("eachMoney[0]  : " + eachMoney [0]);
		Debug.Log ("eachMoney[1]  : " + eachMoney [1]);
		Debug.Log ("eachMoney[2]  : " + eachMoney [2]);
		StarAnimationContinue[] starContis = FindObjectsOfType<StarAnimationContinue> ();
		for (int i = 0; i < starContis.Length; i++) {
			starContis[i].setMoneys(eachMoney);
		
		}

		
		anims[0].SetTrigger ("Continue");
		anims[1].SetTrigger ("Continue");
		anims[2].SetTrigger ("Continue");
	}

	public void startCalculating() {
		calculating = true;
		timer = 0;
		transform.Find ("Star_Convoy_End").GetComponent<Animator> ().enabled = false;
		transform.Find ("Star_2_End").GetComponent<Animator> ().enabled = false;
		transform.Find ("Star_3_End").GetComponent<Animator> ().enabled = false;
	}
}
