/*
 * Staggers a results-screen star animation by star index and adds that star's money once its delay
 * ends. Each of the three stars finds the others by starId and tells them whether it is ready,
 * through Animator booleans. starDelay starts the countdown, and Update finishes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarAnimationContinue : MonoBehaviour {
	float waitTimer;
	const float STAR_WAIT = 0.15f;
	float starWait;
	float starWaitTimer;
	bool waitForStarDelay;
	
	int starId;

	GameObject[] allStars;
	bool[] readyStars;
	int[] moneys;

	int moneyIndex = 0;

	// Use this for initialization
	void Start () {
		// The parent's starId is 1-based, so subtracting one gives indices 0 to 2.
		starId = transform.parent.GetComponent<StarMoneyCounter>().starId - 1;
		// Star 0 waits 0 seconds, star 1 waits 0.15 seconds and star 2 waits 0.3 seconds.
		starWait = starId * STAR_WAIT;

		findStars ();
	}
	

	void Update () {
		if(waitForStarDelay) 
		{
			if(starWaitTimer > 0) 
			{
				waitForStarDelay = false;
					
				int i = 0;

				// Because i is zero, money is added only while moneyIndex is zero, so it is added
				// once per star.
				if(i >= moneyIndex && GetComponent<Image>().enabled)
				{
					transform.parent.GetComponent<StarMoneyCounter>().addStarMoney (moneys[moneyIndex]);
					moneyIndex++;
				}
				
				GetComponent<Animator>().SetFloat("StarDelay", 0.01f);
			}
			else 
			{
				starWaitTimer += Time.deltaTime;
			}
		}
	}

	void findStars() {
		readyStars = new bool[3];
		allStars = new GameObject[3];
		
		// Exactly three StarAnimationContinue objects must exist, each with a distinct starId, or
		// the indexing fails.
		StarAnimationContinue[] stars = FindObjectsOfType<StarAnimationContinue> ();
		int id = stars [0].getStarId ();
		allStars [id] = stars [0].gameObject;

		id = stars [1].getStarId ();
		allStars [id] = stars [1].gameObject;

		id = stars [2].getStarId ();
		allStars [id] = stars [2].gameObject;
	}
	
	public void starDelay() 
	{
		waitForStarDelay = true;
		// The timer starts negative and counts up, so Update fires once the timer passes zero.
		starWaitTimer = -starWait;
		GetComponent<Animator>().SetFloat("StarDelay", -starWait);
		
		tellOtherStarsThisStarIsNotReady();
	}
	
	public void tellOtherStarsThisStarIsReady() 
	{
		for(int i = 0; i < allStars.Length; i++) {
			allStars[i].GetComponent<StarAnimationContinue>().setStar(starId, true);
		}
	}
	
	void tellOtherStarsThisStarIsNotReady() 
	{
		for(int i = 0; i < allStars.Length; i++) {
			if(allStars[i] == null) { //check if all stars are being destroyed before using them
				findStars();
			}
			allStars[i].GetComponent<StarAnimationContinue>().setStar(starId, false);
		}
	}
	
	public void setStar(int id, bool ready) 
	{
		readyStars[id] = ready;
		// This sets the parameter Star1Finished, Star2Finished or Star3Finished.
		GetComponent<Animator>().SetBool("Star" + (id + 1).ToString() + "Finished", ready);
	}
	
	public int getStarId() {
		return starId;
	}

	public void setMoneys(int[] eachMoney) {
		moneys = new int[3];
		// All three slots receive this star's own entry.
		moneys[0] = eachMoney[starId];
		moneys[1] = eachMoney[starId];
		moneys[2] = eachMoney[starId];
	}
}
