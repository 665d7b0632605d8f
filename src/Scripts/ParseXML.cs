/*
 * Loads localized UI strings, car costs and per-level objectives from XML TextAssets under
 * Resources/Texts and serves them through getters. setLanguage or setExistingLanguage must be
 * called first. They pick the language file name and call parseXML, which allocates every array
 * anew, so array getters return null before that first call. The object survives scene loads. The
 * costs and levels files do not depend on the language. Level objectives are still reread on each
 * language change, because their star codes are replaced by strings from the language file.
 */
using UnityEngine;
using System.Xml;

public class ParseXML : MonoBehaviour
{
	/// <summary>
	/// These values serve as indexes into languageNamesString and as the integer saved under
	/// "languageIndex".
	/// </summary>
	public enum LanguageNames
	{
		ENGLISH = 0,
		GERMAN = 1,
		FRENCH = 2,
		ITALIAN = 3,
		SPANISH = 4,
		PORTUGUESE = 5,
		TURKISH = 6,
		RUSSIAN = 7,
		KOREAN = 8,
		JAPANESE = 9,
		CHINESE_SIMPLIFIED = 10,
		CHINESE_TRADITIONAL = 11
	}

	private string languageNameString;
	/// <summary>
	/// These are the base names of the language files, loaded as "Texts/" plus the name. For
	/// example, TURKISH is 6, which gives "tur" and loads Texts/tur.
	/// </summary>
	private string[] languageNamesString = new string[]
	{
		"eng",
		"ger",
		"fre",
		"ita",
		"spa",
		"por",
		"tur",
		"rus",
		"kor",
		"jap",
		"chi_smp",
		"chi_trad"
	};

	private const string costsName = "costs";
	private const string levelObjectivesName = "levels";

	/// <summary>
	/// Level data is indexed by world 0 to 2, level 0 to 29 and star 0 to 1. Car counts use a last
	/// index of 0 to 2 instead.
	/// </summary>
	private string[][][] levelObjectives;
	private string[][][] levelValues;
	private int[][][] levelCarCounts;
	
	private string levelName;
	private string needPlutoniumText;
	private string needLifterText;
	private string needAutoAbductText;
	private int[] slowCosts;
	private int[] averageCosts;
	private int[] fastCosts;
	private string[] marketTitles;
	private string[] prelevelMenuElements;
	private string marketBuyAllCarsExplanation;
	private string gravityButtonSelectACar;
	private string[] mainMenuNames;
	private string[] carMenuNames;
	private string[] optionsNames;
	private string[] graphicNames;
	private string[] starNames;
	private string[] starShortNames;
	private string[] hints;
	private string[] worldNames;
	private string[] tutorialTexts;
	private string[] shopElements;
	private string[] standardPopups;
	private string[] bossPopupTitles;
	/// <summary>
	/// Each row holds one boss popup's messages and is sized to that popup's number of Message
	/// nodes.
	/// </summary>
	private string[][] bossPopupTexts;
	private string[][] storyMessages;
	private string[][] storyPictureIDs;
	private string [] convoyCompletedText;
	private string[] bossCinematicIntroTexts;
	private string[] fingerText;

	void Start()
	{
		// The object is kept alive across scene changes so that later scenes can still find the
		// loaded strings.
		DontDestroyOnLoad(gameObject);
	}

	private void parseXML()
	{
		// Defaults
		slowCosts = new int[6];
		averageCosts = new int[6];
		fastCosts = new int[6];

		levelObjectives = new string[3][][];
		levelValues = new string[3][][];
		levelCarCounts = new int[3][][];

		marketTitles = new string[4];

		mainMenuNames = new string[5];
		carMenuNames = new string[8];
		optionsNames = new string[7];
		graphicNames = new string[3];

		hints = new string[4];
		worldNames = new string[3];
		starNames = new string[8];
		starShortNames = new string[8];
		prelevelMenuElements = new string[5];

		tutorialTexts = new string[14];
		fingerText = new string[3];
		shopElements = new string[21];
		standardPopups = new string[26];

		bossPopupTexts = new string[22][];
		bossPopupTitles = new string[22];

		storyMessages = new string[5][];
		storyPictureIDs = new string[5][];

		convoyCompletedText = new string[2];
		bossCinematicIntroTexts = new string[4];

		/////////////////////////////////
		//////////// First XML //////////
		/////////////////////////////////

		TextAsset xmlMenus = Resources.Load("Texts/" + languageNameString) as TextAsset;
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, external DTDs and entities referenced by the XML are not fetched.
		xmlDocument.XmlResolver = null;
		// If the resource is missing or is not a TextAsset, xmlMenus is null and reading .text
		// throws.
		xmlDocument.LoadXml(xmlMenus.text);

		// Paths are absolute from the StartElement root, and nodes fill array slots in document
		// order.
		XmlNodeList nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/MainMenu/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			mainMenuNames[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Options/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			optionsNames[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Options/GraphicElement");
		for (int i = 0; i < nodes.Count; i++)
		{
			graphicNames[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/CarMenu/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			carMenuNames[i] = nodes[i].InnerText;
		}
		
		// For single-string sections, the loop leaves only the last matching node's text. If there
		// is no match, the field keeps its value from the previous parse.
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/LevelNames/Name");
		for (int i = 0; i < nodes.Count; i++)
		{
			levelName = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/NeedPlutonium/Name");
		for (int i = 0; i < nodes.Count; i++)
		{
			needPlutoniumText = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/NeedLifter/Name");
		for (int i = 0; i < nodes.Count; i++)
		{
			needLifterText = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/NeedAutoAbduct/Name");
		for (int i = 0; i < nodes.Count; i++)
		{
			needAutoAbductText = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Stars/Explanation");
		for (int i = 0; i < nodes.Count; i++)
		{
			starNames[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/StarsShort/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			starShortNames[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/TutorialTexts/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			tutorialTexts[i] = nodes[i].InnerText;
		}

		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Hints/Hint");
		for (int i = 0; i < nodes.Count; i++)
		{
			hints[i] = nodes[i].InnerText;
		}

		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Worlds/World");
		for (int i = 0; i < nodes.Count; i++)
		{
			worldNames[i] = nodes[i].InnerText;
		}

		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/MarketTitles/Title");
		for (int i = 0; i < nodes.Count; i++)
		{
			marketTitles[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/MarketTitles/AllCarsExplanation");
		for (int i = 0; i < nodes.Count; i++)
		{
			marketBuyAllCarsExplanation = nodes[i].InnerText;
		}
		
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/GravityButtonSelectCar/Name");
		for (int i = 0; i < nodes.Count; i++)
		{
			gravityButtonSelectACar = nodes[i].InnerText;
		}

		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Prelevel/MenuElement");
		for (int i = 0; i < nodes.Count; i++)
		{
			prelevelMenuElements[i] = nodes[i].InnerText;
		}

		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/WorldVictoryAnimations1/Element");
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/ConvoyCompleted/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			convoyCompletedText[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/FingerText/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			fingerText[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Shop/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			shopElements[i] = nodes[i].InnerText;
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/StandardPopups/Element");
		for (int i = 0; i < nodes.Count; i++)
		{
			standardPopups[i] = nodes[i].InnerText;
		}

		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/CinematicBossIntros/Message");
		for (int i = 0; i < nodes.Count; i++)
		{
			bossCinematicIntroTexts[i] = nodes[i].InnerText;
		}

		// Boss Popups
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/BossPopups/Popup");
		// Each Popup takes the text of its first Title child. XmlNodeList returns null for a
		// missing index, so a Popup without a Title throws at InnerText.
		for (int i = 0; i < nodes.Count; i++)
		{
			bossPopupTitles[i] = nodes[i].SelectNodes("Title")[0].InnerText;
			XmlNodeList nodesMessage = nodes[i].SelectNodes("Message");
			bossPopupTexts[i] = new string[nodesMessage.Count];
			for (int j = 0; j < nodesMessage.Count; j++)
			{
				bossPopupTexts[i][j] = nodesMessage[j].InnerText;
			}
		}

		// Story Messages
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Story/Storyline");
		// Picture IDs and messages are paired by position within a storyline, and the inner loop
		// is bounded by the PictureID count.
		for (int i = 0; i < nodes.Count; i++)
		{
			XmlNodeList nodesPictures = nodes[i].SelectNodes("PictureID");
			XmlNodeList nodesMessage = nodes[i].SelectNodes("Message");
			storyPictureIDs[i] = new string[nodesPictures.Count];
			storyMessages[i] = new string[nodesMessage.Count];
			for (int j = 0; j < nodesPictures.Count; j++)
			{
				storyPictureIDs[i][j] = nodesPictures[j].InnerText;
				storyMessages[i][j] = nodesMessage[j].InnerText;
			}
		}

		/////////////////////////////////
		//////////// Second XML /////////
		/////////////////////////////////

		xmlMenus = Resources.Load("Texts/" + costsName) as TextAsset;
		xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xmlMenus.text);

		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Costs/Slow/Cost");
		for (int i = 0; i < nodes.Count; i++)
		{
			slowCosts[i] = int.Parse(nodes[i].InnerText);
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Costs/Average/Cost");
		for (int i = 0; i < nodes.Count; i++)
		{
			averageCosts[i] = int.Parse(nodes[i].InnerText);
		}
		nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/Costs/Fast/Cost");
		for (int i = 0; i < nodes.Count; i++)
		{
			fastCosts[i] = int.Parse(nodes[i].InnerText);
		}

		// Levels
		xmlMenus = Resources.Load("Texts/" + levelObjectivesName) as TextAsset;
		xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xmlMenus.text);

		// The file must provide exactly 30 levels for each of the three worlds. Each Level needs
		// at least two Star, two Value, and one each of Average, Slow and Fast.
		levelObjectives[0] = new string[30][];
		levelObjectives[1] = new string[30][];
		levelObjectives[2] = new string[30][];

		levelValues[0] = new string[30][];
		levelValues[1] = new string[30][];
		levelValues[2] = new string[30][];
		levelCarCounts[0] = new int[30][];
		levelCarCounts[1] = new int[30][];
		levelCarCounts[2] = new int[30][];

		for (int i = 0; i < 3; i++)
		{
			// For example, i = 0 selects "/StartElement/World1/Level".
			nodes = xmlDocument.DocumentElement.SelectNodes("/StartElement/World" + (i + 1) + "/Level");

			for (int j = 0; j < 30; j++)
			{
				levelObjectives[i][j] = new string[2];
				levelObjectives[i][j][0] = nodes[j].SelectNodes("Star")[0].InnerText;
				levelObjectives[i][j][1] = nodes[j].SelectNodes("Star")[1].InnerText;
				
				levelValues[i][j] = new string[2];
				levelValues[i][j][0] = nodes[j].SelectNodes("Value")[0].InnerText;
				levelValues[i][j][1] = nodes[j].SelectNodes("Value")[1].InnerText;

				// Counts are stored at positions 0, 1 and 2 as Average, Slow and Fast. getCarCount
				// indexes them by (int)carType, so this order is what maps a CarType to its count.
				levelCarCounts[i][j] = new int[3];
				levelCarCounts[i][j][0] = int.Parse(nodes[j].SelectNodes("Average")[0].InnerText);
				levelCarCounts[i][j][1] = int.Parse(nodes[j].SelectNodes("Slow")[0].InnerText);
				levelCarCounts[i][j][2] = int.Parse(nodes[j].SelectNodes("Fast")[0].InnerText);


				// Known star codes are replaced with localized descriptions through getStarName.
				// This relies on starNames having been filled from the language file earlier in
				// this same parse. Any unrecognized code is kept as its raw text.
				if (levelObjectives[i][j][0] == "MAX_TAP")
				{
					levelObjectives[i][j][0] = getStarName(Victory.VictoryConditions.MAX_TAP);
				}
				else if (levelObjectives[i][j][0] == "BEFORE_TIME")
				{
					levelObjectives[i][j][0] = getStarName(Victory.VictoryConditions.BEFORE_TIME);
				}
				else if (levelObjectives[i][j][0] == "AMBULANCE")
				{
					levelObjectives[i][j][0] = getStarName(Victory.VictoryConditions.AMBULANCE);
				}
				else if (levelObjectives[i][j][0] == "BUS")
				{
					levelObjectives[i][j][0] = getStarName(Victory.VictoryConditions.BUS);
				}
				else if (levelObjectives[i][j][0] == "CHOSEN_CIRCLE")
				{
					levelObjectives[i][j][0] = getStarName(Victory.VictoryConditions.CHOSEN_CIRCLE);
				}
				else if (levelObjectives[i][j][0] == "PIZZA")
				{
					levelObjectives[i][j][0] = getStarName(Victory.VictoryConditions.PIZZA);
				}
				else if (levelObjectives[i][j][0] == "THIEF")
				{
					levelObjectives[i][j][0] = getStarName(Victory.VictoryConditions.THIEF);
				}
				
				
				if (levelObjectives[i][j][1] == "MAX_TAP")
				{
					levelObjectives[i][j][1] = getStarName(Victory.VictoryConditions.MAX_TAP);
				}
				else if (levelObjectives[i][j][1] == "BEFORE_TIME")
				{
					levelObjectives[i][j][1] = getStarName(Victory.VictoryConditions.BEFORE_TIME);
				}
				else if (levelObjectives[i][j][1] == "AMBULANCE")
				{
					levelObjectives[i][j][1] = getStarName(Victory.VictoryConditions.AMBULANCE);
				}
				else if (levelObjectives[i][j][1] == "BUS")
				{
					levelObjectives[i][j][1] = getStarName(Victory.VictoryConditions.BUS);
				}
				else if (levelObjectives[i][j][1] == "CHOSEN_CIRCLE")
				{
					levelObjectives[i][j][1] = getStarName(Victory.VictoryConditions.CHOSEN_CIRCLE);
				}
				else if (levelObjectives[i][j][1] == "PIZZA")
				{
					levelObjectives[i][j][1] = getStarName(Victory.VictoryConditions.PIZZA);
				}
				else if (levelObjectives[i][j][1] == "THIEF")
				{
					levelObjectives[i][j][1] = getStarName(Victory.VictoryConditions.THIEF);
				}
			}
			
		}

	}

	public int getCarCount(int worldNo, int levelNo, GameData.CarType carType)
	{
		// There is no bounds check. worldNo must be 0 to 2, levelNo 0 to 29 and the cast car type
		// 0 to 2.
		return levelCarCounts[worldNo][levelNo][(int) carType];
	}

	/// <summary>
	/// index must be 0 to 5. A car type other than the three handled returns -1.
	/// </summary>
	public int getCost(int index, GameData.CarType type)
	{
		if (type == GameData.CarType.SLOW)
		{
			return slowCosts[index];
		}
		else if (type == GameData.CarType.AVERAGE)
		{
			return averageCosts[index];
		}
		else if (type == GameData.CarType.FAST)
		{
			return fastCosts[index];
		}
		return -1;
	}

	/// <summary>
	/// This returns the stored array itself, so caller edits change the costs until the next parse.
	/// Other car types return null.
	/// </summary>
	public int[] getAllCosts(GameData.CarType type)
	{
		if (type == GameData.CarType.SLOW)
		{
			return slowCosts;
		}
		else if (type == GameData.CarType.AVERAGE)
		{
			return averageCosts;
		}
		else if (type == GameData.CarType.FAST)
		{
			return fastCosts;
		}
		return null;

	}
	public string[] getMainMenu()
	{
		return mainMenuNames;
	}
	/// <summary>
	/// A reference obtained before a language change still points to the old array, because
	/// parseXML allocates new ones.
	/// </summary>
	public string[] getOptions()
	{
		return optionsNames;
	}
	public string[] getCarMenu()
	{
		return carMenuNames;
	}

	/// <summary>
	/// Maps a SystemLanguage to a LanguageNames value, stores it under "languageIndex" without
	/// saving, then re-parses. Any unlisted language falls back to English; for example,
	/// SystemLanguage.Dutch gives 0 and "eng".
	/// </summary>
	public void setLanguage(SystemLanguage language)
	{
		if (language == SystemLanguage.German)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.GERMAN);
			languageNameString = languageNamesString[(int)(LanguageNames.GERMAN)];
		}
		else if (language == SystemLanguage.French)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.FRENCH);
			languageNameString = languageNamesString[(int) (LanguageNames.FRENCH)];
		}
		else if (language == SystemLanguage.Italian)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.ITALIAN);
			languageNameString = languageNamesString[(int)(LanguageNames.ITALIAN)];
		}
		else if (language == SystemLanguage.Spanish)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.SPANISH);
			languageNameString = languageNamesString[(int)(LanguageNames.SPANISH)];
		}
		else if (language == SystemLanguage.Portuguese)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.PORTUGUESE);
			languageNameString = languageNamesString[(int)(LanguageNames.PORTUGUESE)];
		}
		else if (language == SystemLanguage.Turkish)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.TURKISH);
			languageNameString = languageNamesString[(int)(LanguageNames.TURKISH)];
		}
		else if (language == SystemLanguage.Russian)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.RUSSIAN);
			languageNameString = languageNamesString[(int)(LanguageNames.RUSSIAN)];
		}
		else if (language == SystemLanguage.Korean)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.KOREAN);
			languageNameString = languageNamesString[(int)(LanguageNames.KOREAN)];
		}
		else if (language == SystemLanguage.Japanese)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.JAPANESE);
			languageNameString = languageNamesString[(int)(LanguageNames.JAPANESE)];
		}
		else if (language == SystemLanguage.ChineseSimplified)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.CHINESE_SIMPLIFIED);
			languageNameString = languageNamesString[(int)(LanguageNames.CHINESE_SIMPLIFIED)];
		}
		else if (language == SystemLanguage.ChineseTraditional)
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.CHINESE_TRADITIONAL);
			languageNameString = languageNamesString[(int)(LanguageNames.CHINESE_TRADITIONAL)];
		}
		else
		{
			PlayerPrefs.SetInt("languageIndex", (int)LanguageNames.ENGLISH);
			languageNameString = languageNamesString[(int)(LanguageNames.ENGLISH)];
		}
		
		parseXML();
	}

	public void setExistingLanguage()
	{
		// A missing key reads as 0, which is English. A stored value outside 0 to 11 throws
		// IndexOutOfRangeException.
		int language = PlayerPrefs.GetInt("languageIndex");
		languageNameString = languageNamesString[language];
		parseXML();
	}

	public string getLevelName()
	{
		return levelName;
	}

	public string[] getGraphicNames()
	{
		return graphicNames;
	}
	
	public string getStarName(Victory.VictoryConditions index)
	{
		// The VictoryConditions value, cast to int, indexes the eight starNames slots. parseXML
		// also calls this while loading levels.
		return starNames[(int)index];
	}

	public string getShortStarName(Victory.VictoryConditions index)
	{
		return starShortNames[(int)index];
	}

	public string getNeedSlowerText()
	{
		return needPlutoniumText;
	}
	
	public string getNeedLifterText()
	{
		return needLifterText;
	}
	public string getNeedAutoAbductText()
	{
		return needAutoAbductText;
	}
	
	public string[] getHints()
	{
		return hints;
	}

	public string[] getWorldNames()
	{
		return worldNames;
	}

	/// <summary>
	/// starNo is 0 or 1. The text is the localized description when the star code matched, and the
	/// raw code otherwise.
	/// </summary>
	public string getLevelObjective(int worldNo, int levelNo, int starNo)
	{
		return levelObjectives[worldNo][levelNo][starNo];
	}
	
	public string getLevelValue(int worldNo, int levelNo, int starNo)
	{
		return levelValues[worldNo][levelNo][starNo];
	}

	public string getMarketTitles(int index)
	{
		return marketTitles[index];
	}

	public string getMarketBuyAllCarsExplanation()
	{
		return marketBuyAllCarsExplanation;
	}
	
	public string getGravityButtonSelectACarName()
	{
		return gravityButtonSelectACar;
	}

	public string[] getPrelevelMenuElements()
	{
		return prelevelMenuElements;
	}

	public string[] getTutorialTexts()
	{
		return tutorialTexts;
	}

	public string getConvoyCompletedText(int index)
	{
		return convoyCompletedText[index];
	}

	public string[] getFingerTexts()
	{
		return fingerText;
	}
	public string[] getShopTexts()
	{
		return shopElements;
	}

	/// <summary>
	/// tutorialIndex is the popup's position among the BossPopups/Popup nodes, from 0 to 21.
	/// </summary>
	public string[] getBossPopupTexts(int tutorialIndex)
	{
		return bossPopupTexts[tutorialIndex];
	}

	public string getBossPopupTitle(int tutorialIndex)
	{
		return bossPopupTitles[tutorialIndex];
	}

	public string[] getStandardPopupTexts()
	{
		return standardPopups;
	}

	/// <summary>
	/// storylineID is the Storyline node's position, from 0 to 4. A slot whose storyline was absent
	/// from the file returns null.
	/// </summary>
	public string[] getStoryMessages(int storylineID)
	{
		return storyMessages[storylineID];
	}

	public string[] getStoryPictureIDs(int storylineID)
	{
		return storyPictureIDs[storylineID];
	}

	public string getBossCinematicIntroTexts(int messageIndex)
	{
		return bossCinematicIntroTexts[messageIndex];
	}
}
