/*
 * Runs the options panel. Arrow buttons cycle the language and the graphics quality, and two
 * toggles switch music and sound effects between full and zero volume. All labels are shown in the
 * selected language. Start reads saved choices from PlayerPrefs and the current Unity quality
 * level, and it expects ParseXML, PlaySounds, MainMenu and Levels objects to be present. A
 * language change goes through ParseXML, which reloads its strings; then MainMenu and Levels are
 * told to refresh, and this panel rereads its own labels through setOptionsTexts. The music and
 * sound toggles write 1 or 0 to the "music" and "sound" keys and save at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;

public class OptionsMenu : MonoBehaviour
{
	private int languageIndex;
	private Text languageText;
	private Text graphicsText;
	private String[] graphicsNames;
	private int graphicsIndex;
	private float musicVolume;
	private float sfxVolume;
	private ParseXML parser;
	private PlaySounds soundPlayer;
	private bool musicOn;
	private bool sfxOn;
	private Text musicValueText;
	private Text sfxValueText;
	private String[] optionsNames;
	private CanvasGroup optionsGroup;
	
	/// <summary>
	/// The display names and the languages array below are parallel by index, and languageIndex
	/// selects from both. The order must match ParseXML.LanguageNames, because ParseXML stores that
	/// enum's value as "languageIndex".
	/// </summary>
	string[] languageNames = new string[]{
		"English",
		"Deutsch",
		"Français",
		"Italiano",
		"Español",
		"Português",
		"Türkçe",
		"Русский",
		"한국어",
		"日本語",
		"简体中文",
		"繁體中文"
	};
	
	SystemLanguage[] languages = new SystemLanguage[]{
		SystemLanguage.English,
		SystemLanguage.German,
		SystemLanguage.French,
		SystemLanguage.Italian,
		SystemLanguage.Spanish,
		SystemLanguage.Portuguese,
		SystemLanguage.Turkish,
		SystemLanguage.Russian,
		SystemLanguage.Korean,
		SystemLanguage.Japanese,
		SystemLanguage.ChineseSimplified,
		SystemLanguage.ChineseTraditional
	};

	void Start()
	{
		// The group's interactable flag is what Update checks before Escape closes the panel.
		optionsGroup = GetComponent<CanvasGroup>();
		parser = FindObjectOfType<ParseXML>();
		optionsNames = parser.getOptions();

		languageText = transform.Find("LanguagePanel/Value").GetComponent<Text>();
		graphicsText = transform.Find("GraphicsPanel/Value").GetComponent<Text>();
		musicValueText = transform.Find("MusicPanel/Value").GetComponent<Text>();
		sfxValueText = transform.Find("SoundPanel/Value").GetComponent<Text>();
		parser = GameObject.Find("XML").GetComponent<ParseXML>();


		// dil
		languageIndex = PlayerPrefs.GetInt("languageIndex");
		graphicsNames = parser.getGraphicNames();
		changeLanguage();
		// graphicsIndex is used directly as an index into graphicsNames, so the count and order of
		// quality levels must match the GraphicElement entries.
		graphicsIndex = QualitySettings.GetQualityLevel();
		graphicsText.text = graphicsNames[graphicsIndex];
		
		//ses
		soundPlayer = GameObject.Find("Audio").GetComponent<PlaySounds>();
		musicVolume = PlayerPrefs.GetFloat("music");
		sfxVolume = PlayerPrefs.GetFloat("sound");

		// A stored volume counts as on only at 0.5 or above. GetFloat returns 0 for a missing key,
		// so with no saved value both toggles start off.
		if (sfxVolume < 0.5f)
		{
			sfxOn = false;
			sfxValueText.text = optionsNames[5];
		}
		else
		{
			sfxOn = true;
			sfxValueText.text = optionsNames[4];
		}

		if (musicVolume < 0.5f)
		{
			musicOn = false;
			sfxValueText.text = optionsNames[5];
		}
		else
		{
			musicOn = true;
			sfxValueText.text = optionsNames[4];
		}

		// setOptionsTexts rewrites both value labels from sfxOn and musicOn, so it settles the
		// labels after the branches above.
		setOptionsTexts();

	}

	void Update()
	{
		// Escape acts only while the panel is interactable and no Popup exists. Unlike the back
		// button alone, it also calls MainMenu.zoomOut.
		if(optionsGroup.interactable && (Input.GetKeyDown(KeyCode.Escape)) && FindObjectOfType<Popup>() == null)
		{
			clickBackButton();
			FindObjectOfType<MainMenu>().zoomOut();
		}
	}

	public void clickLanguageArrow(bool isLeft)
	{
		if (isLeft)
		{
			languageIndex--; 
		}
		else
		{
			languageIndex++;
		}

		// The index wraps around. ENGLISH is 0, so stepping left from 0 gives 11, the last of the
		// 12 names, and stepping right from 11 gives 0.
		if (languageIndex < (int)(ParseXML.LanguageNames.ENGLISH))
		{
			languageIndex = languageNames.Length - 1;
		}
		else if (languageIndex >= languageNames.Length)
		{
			languageIndex = (int)(ParseXML.LanguageNames.ENGLISH);
		}

		changeLanguage();
		soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
	}

	public void clickGraphicsArrow(bool isLeft)
	{
		if (isLeft)
		{
			graphicsIndex--; 
		}
		else
		{
			graphicsIndex++;
		}
		
		// This uses the same wrap over graphicsNames. With three names, stepping left from 0 gives
		// 2.
		if (graphicsIndex < 0)
		{
			graphicsIndex = graphicsNames.Length - 1;
		}
		if (graphicsIndex >= graphicsNames.Length)
		{
			graphicsIndex = 0;
		}
		
		changeGraphics();
		soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);

	}

	private void changeLanguage()
	{
		// setLanguage stores the index in PlayerPrefs and re-parses the XML, and Save then
		// persists it. The MainMenu and Levels lookups need both objects in the loaded scene.
		languageText.text = languageNames[languageIndex];
		parser.setLanguage(languages[languageIndex]);
		PlayerPrefs.Save();
		FindObjectOfType<MainMenu>().changeLanguage();
		FindObjectOfType<Levels>().changeLanguage();

		setOptionsTexts();
	}

	private void changeGraphics()
	{
		graphicsText.text = graphicsNames[graphicsIndex];
		// The index is passed straight to Unity as a quality level, so graphicsNames order must
		// follow the project's quality level order.
		QualitySettings.SetQualityLevel(graphicsIndex);
		PlayerPrefs.SetInt("graphicsIndex", graphicsIndex);
	}

	private void setOptionsTexts()
	{
		// The arrays are fetched again because ParseXML replaces them on every parse. Slots 0 to 3
		// are panel labels, 4 is the "on" text, 5 is the "off" text and 6 is the credits label, so
		// at least seven options are needed.
		optionsNames = parser.getOptions();
		graphicsNames = parser.getGraphicNames();
		graphicsText.text = graphicsNames[graphicsIndex];

		transform.Find("SoundPanel/Text").GetComponent<Text>().text = optionsNames[0];
		transform.Find("MusicPanel/Text").GetComponent<Text>().text = optionsNames[1];
		transform.Find("LanguagePanel/Text").GetComponent<Text>().text = optionsNames[2];
		transform.Find("GraphicsPanel/Text").GetComponent<Text>().text = optionsNames[3];
		transform.Find("CreditsButton").GetComponent<Text>().text = optionsNames[6];
		
		if (sfxOn)
		{
			sfxValueText.text = optionsNames[4];
		}
		else
		{
			sfxValueText.text = optionsNames[5];
		}
		if (musicOn)
		{
			musicValueText.text = optionsNames[4];
		}
		else
		{
			musicValueText.text = optionsNames[5];
		}
	}

	/// <summary>
	/// MusicPlayer is muted when the volume is below 0.5, which happens exactly when the toggle
	/// turns music off.
	/// </summary>
	public void changeMusic()
	{
		musicOn = !musicOn;

		if (musicOn)
		{
			musicVolume = 1f;
			musicValueText.text = optionsNames[4];
		}
		else
		{
			musicVolume = 0f;
			musicValueText.text = optionsNames[5];
		}
		bool isMuted = musicVolume < 0.5f;
		FindObjectOfType<MusicPlayer>().muteMusic(isMuted);

		PlayerPrefs.SetFloat("music", musicVolume);
		PlayerPrefs.Save();
	}

	public void changeSFX()
	{
		sfxOn = !sfxOn;
		// The click plays before changeSoundVolume, so it is heard at the previous effects volume.
		soundPlayer.playSound(GameData.SoundType.BUTTON_CLICK);
		if (sfxOn)
		{
			sfxVolume = 1f;
			sfxValueText.text = optionsNames[4];
		}
		else
		{
			sfxVolume = 0f;
			sfxValueText.text = optionsNames[5];
		}
		soundPlayer.changeSoundVolume(sfxVolume);

		PlayerPrefs.SetFloat("sound", sfxVolume);
		PlayerPrefs.Save();
	}

	public void clickBackButton()
	{
		Debug.Log(" anan avradın aiskdiaom ı");
		// The parent object must carry MainMenu. The zoom type is set before setOnMainMenu runs.
		MainMenu mainMenu = transform.parent.GetComponent<MainMenu>();
		mainMenu.setZoomType(MainMenu.ZoomType.OPTIONS_ZOOM_OUT);
		mainMenu.setOnMainMenu();
	}

	public void clickCreditsButton()
	{
		SceneManager.LoadScene("Credits");
	}
}
