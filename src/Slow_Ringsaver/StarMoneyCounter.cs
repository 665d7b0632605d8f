/*
 * Counts one star's reward into the end-screen money bar. addStarMoney adds to the target sum and
 * starts the count. Update then raises the bar value and the scoreboard gold text each frame until
 * the target is reached, and it also fades in the star description. Start finds every UI object,
 * so it must run before the other methods are called. showStarDescription and startZeroAnimation
 * each run at most once. cancelCount stops all later counting.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarMoneyCounter : MonoBehaviour {
	PlaySounds soundPlayer;
	Text text;
	
	/// <summary>
	/// Set by addStarMoney and cleared by Update once the target is reached.
	/// </summary>
	bool startCounting;
	
	/// <summary>
	/// Starts at 1 and falls by Time.deltaTime each frame, so it controls the counting speed for
	/// about one second.
	/// </summary>
	float timerRatio;
	float timerCoefficient;
	
	/// <summary>
	/// Target sum across all addStarMoney calls; totalMoney is the amount counted so far against
	/// it.
	/// </summary>
	int gainedMoney;
	int totalMoney;

	public int starId;

	string animatorBoolText;

	Animator moneyBarValueAnimator;

	Image icon;

	
	const float FADE_TIME = 0.2f;

	bool cancelled;

	bool zeroAnimationStarted = false;

	int numberOfStars;

	Text starDescription;

	float starDescriptionFadeTimer;

	bool descriptionShown;

	bool startFading;

	Text scoreboardGoldText;
	
	/// <summary>
	/// Money held before this screen; the scoreboard shows this plus the bar value.
	/// </summary>
	int initialMoney;
	
	/// <summary>
	/// Alpha is 0 so the fade in Update can raise it from invisible.
	/// </summary>
	Color GREEN = new Color (0.105f, 0.9f, 0.075f, 0);
	Color RED = new Color (0.8f, 0f, 0f, 0);
	
	// Use this for initialization
	void Start () {
		soundPlayer = FindObjectOfType<PlaySounds>(); 
		text = GameObject.Find("MoneyBar/Value").GetComponent<Text>();
		icon = text.gameObject.transform.parent.Find("Icon").GetComponent<Image>();
		moneyBarValueAnimator = transform.parent.parent.Find("MoneyBar/Value").GetComponent<Animator>();
		starDescription = transform.Find ("StarDescription").GetComponent<Text>();
		scoreboardGoldText = GameObject.Find ("Scoreboard/GoldCount").GetComponent<Text>();
		
		initialMoney = FindObjectOfType<DataHolder> ().money;

		// Picks which shake bool this star drives on the shared value animator; any id other than
		// 1 or 2 uses the third.
		if(starId == 1) {
			animatorBoolText = "Shake1";
		}
		else if(starId == 2) {
			animatorBoolText = "Shake2";
		}
		else {
			animatorBoolText = "Shake3";
		}


	}
	
	void Update () {
		if(startCounting && !cancelled) {
			//Start fast, slow down as texter user catches up
			timerCoefficient = Mathf.Lerp(0.1f, 1f, timerRatio);
			
			//time is not actually real time, timerCoefficient skews it
			float moneyValue = gainedMoney * timerCoefficient * Time.deltaTime;
			
			timerRatio -= Time.deltaTime;
			
			// Rounding up adds at least 1 on any frame with a positive step. For example, 300
			// gained at deltaTime 0.02 gives 6 at first and 1 after one second.
			int subMoney = Mathf.CeilToInt(moneyValue);
			totalMoney += subMoney;
			
			// The bar text must already hold an integer; addStarMoney puts "0" there if it is
			// empty.
			int currentValue = int.Parse(text.text);

			soundPlayer.playSound (GameData.SoundType.MONEY_COUNT);
			
			// On overshoot the extra is taken off this frame's step, so the displayed total ends
			// exactly at the target.
			if(totalMoney >= gainedMoney) {
				int extraHide = totalMoney - gainedMoney;
				subMoney -= extraHide;
				startCounting = false;
				
				moneyBarValueAnimator.SetBool(animatorBoolText, false);
			}
			else {
				moneyBarValueAnimator.SetBool(animatorBoolText, true);	
			}
			
			text.text = (currentValue + subMoney).ToString();
			scoreboardGoldText.text = (currentValue + subMoney + initialMoney).ToString ();
		}

		if(startFading) {
			// Alpha goes from 0 to 1 over FADE_TIME seconds and is then set to exactly 1.
			float lerpVal = Mathf.Lerp(0, 1, starDescriptionFadeTimer / FADE_TIME);
			starDescription.color = new Color(starDescription.color.r, starDescription.color.g, starDescription.color.b, lerpVal);

			starDescriptionFadeTimer += Time.deltaTime;
			if(starDescriptionFadeTimer > FADE_TIME) {
				startFading = false;
				starDescription.color = new Color(starDescription.color.r, starDescription.color.g, starDescription.color.b, 1.0f);
			}
		}
	}
	
	public void addStarMoney(int extraMoney) 
	{
		if(!cancelled) {
			Debug.Log ("add money: " + extraMoney);
			
			icon.enabled = true;
			
			// A call with zero or a negative amount only shows the icon. It does not start
			// counting.
			if(extraMoney > 0) {
				gainedMoney += extraMoney;
				
				moneyBarValueAnimator.transform.parent.GetComponent<Animator>().SetTrigger("Doink");
				
				startCounting = true;

				// Resets the speed curve, so every new amount counts from the fast end again.
				timerRatio = 1;
			}
			if(text.text == string.Empty) {
				text.text = "0";
			}
		}
	}

	public void cancelCount() {
		cancelled = true;
	}

	public void playStarSound() {
		soundPlayer.playSound (GameData.SoundType.STAR_GAINED);
	}

	public void showStarDescription() {
		// Star 1 always shows the convoy name in green. Stars 2 and 3 take a name from the
		// won-conditions list, and their colour depends on whether conditions 2 and 3 were won.
		if (!descriptionShown) {
				ParseXML parse = FindObjectOfType<ParseXML> ();
	
				descriptionShown = true;
	
				if (starId == 1) 
				{
					starDescription.text = parse.getShortStarName (Victory.VictoryConditions.CONVOY);
					
					starDescription.color = GREEN;
					startFading = true;
				} 
				else
				{
					Victory vic = FindObjectOfType<Victory> ();
	
					Victory.VictoryConditions[] wonVics = vic.getWonVictoryConditions ();
	
					if (starId == 2) {
						// Star 2 is red only when neither condition 2 nor condition 3 was won.
						if (!vic.hasConditionWon (2) && !vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [0]);
							starDescription.color = RED;
							startFading = true;
						} else if (!vic.hasConditionWon (2) && vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [1]);
							starDescription.color = GREEN;
							startFading = true;
						} else if (vic.hasConditionWon (2) && !vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [0]);
							starDescription.color = GREEN;
							startFading = true;
						} else if (vic.hasConditionWon (2) && vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [0]);
							starDescription.color = GREEN;
							startFading = true;
						}
					}
	
					if (starId == 3) {
						// Star 3 is green only when both conditions were won.
						if (!vic.hasConditionWon (2) && !vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [1]);
							starDescription.color = RED;
							startFading = true;
						} else if (!vic.hasConditionWon (2) && vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [0]);
							starDescription.color = RED;
							startFading = true;
						} else if (vic.hasConditionWon (2) && !vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [1]);
							starDescription.color = RED;
							startFading = true;
						} else if (vic.hasConditionWon (2) && vic.hasConditionWon (3)) {
							starDescription.text = parse.getShortStarName (wonVics [1]);
							starDescription.color = GREEN;
							startFading = true;
						}
					}
				}
		}
	}

	public void startZeroAnimation () {
		if (!zeroAnimationStarted) 
		{
			zeroAnimationStarted = true;
			Animator zeroAnimator = GameObject.Find ("EndPanel/CoverInner/ZeroPanel/Zero").GetComponent<Animator> ();
			zeroAnimator.SetTrigger ("Start");
			// Needs setNumberofStars first; with the default 0 this passes -1.
			zeroAnimator.SetInteger ("StarUntil", numberOfStars - 1);
		}
	}

	public void setNumberofStars (int stars) {
		numberOfStars = stars;
	}
}
