/*
 * Holds state that must outlive scene loads: the chosen world and level, per-level usage counters,
 * a time accumulator and navigation flags between menus. Awake keeps the object alive across
 * scenes and loads the saved star array through PlayerPrefsX. Counters and time keep accumulating
 * until resetData clears them.
 */
using UnityEngine;

public class PassMenuValues : MonoBehaviour
{
	private int worldNo;
	private int levelNo;
	private int numberOfRestarts;
	private int numberOfLifters;
	private int numberOfSlowers;
	private int numberOfAutoAbducts;
	private bool levelFirstTime;
	private bool returningFromGarageToMainMenu;

	private int[] stars;
	private bool menuOpenedFirstTime;

	private bool fromLevelToPrelevel;

	private float timeSpentOnThisLevel;

	void Awake()
	{
		Debug.Log("ENERJI FIRST: " + PlayerPrefs.GetInt("energy"));

		levelFirstTime = true;

		// Keeping the object across scenes is what lets later scenes read the values passed here.
		DontDestroyOnLoad(gameObject);
		manageStars();
	}

	void Update()
	{
		// Unscaled delta keeps the time counting while Time.timeScale is 0 or reduced. It counts
		// every frame since the last resetData, in any scene.
		timeSpentOnThisLevel += Time.unscaledDeltaTime;
	}

	/* Passes necessary info of current world to other scenes */

	public void passWorldNo(int worldNo)
	{
		this.worldNo = worldNo;
	}

	public void manageStars()
	{
		// Stars are reloaded only when this is called, and getStars returns this same array.
		stars = PlayerPrefsX.GetIntArray("stars");
	}

	public int getWorldNo()
	{
		return this.worldNo;
	}

	public void setLevelNo(int levelNo)
	{
		this.levelNo = levelNo;
	}

	public int getLevelNo()
	{
		return levelNo;
	}

	public int[] getStars()
	{
		return stars;
	}

	public bool isFirstTimePlaying()
	{
		return levelFirstTime;
	}
	
	public void setFirstTime(bool isFirst)
	{
		levelFirstTime = isFirst;
	}

	public void showLoadingScreen()
	{
	}

	public void menuOpened()
	{
		// Nothing here clears the flag, so once set it stays true for the object's lifetime.
		menuOpenedFirstTime = true;
	}

	public bool hasMenuOpenedMoreThanOnce()
	{
		return menuOpenedFirstTime;
	}

	public bool isReturningFromGarageToMainMenu()
	{
		return returningFromGarageToMainMenu;
	}

	public void setReturningFromGarageToMainMenu(bool value)
	{
		returningFromGarageToMainMenu = value;
	}

	public void setFromLevelToPrelevel(bool value, int currentLevelNo, int currentWorldNo)
	{
		// A world number of -1 leaves the stored world and level unchanged, so only the flag is
		// updated.
		if (currentWorldNo != -1)
		{
			worldNo = currentWorldNo;
			levelNo = currentLevelNo;
		}

		fromLevelToPrelevel = value;
	}

	public bool isFromLevelToPrelevel()
	{
		return fromLevelToPrelevel;
	}

	public void increaseRestartNumberOnThisLevel()
	{
		numberOfRestarts++;
	}

	public void increaseSlowerNumberOnThisLevel()
	{
		numberOfSlowers++;
	}

	public void increaseLifterNumberOnThisLevel()
	{
		numberOfLifters++;
	}

	public void increaseAutoAbductNumberOnThisLevel()
	{
		numberOfAutoAbducts++;
	}

	public int getNumberOfRestartsOnThisLevel()
	{
		return numberOfRestarts;
	}

	public int getNumberOfSlowersUsedOnThisLevel()
	{
		return numberOfSlowers;
	}

	public int getNumberOfLiftersUsedOnThisLevel()
	{
		return numberOfLifters;
	}

	public int getNumberOfAutoAbductsUsedOnThisLevel()
	{
		return numberOfAutoAbducts;
	}

	public float getTimeSpentOnThisLevel()
	{
		return timeSpentOnThisLevel;
	}

	public void resetData()
	{
		// Only the counters and time are cleared. World, level and navigation flags keep their
		// values.
		numberOfRestarts = 0;
		numberOfLifters = 0;
		numberOfAutoAbducts = 0;
		numberOfSlowers = 0;
		timeSpentOnThisLevel = 0f;
	}
}
