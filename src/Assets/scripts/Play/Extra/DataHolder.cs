/*
 * Holds six saved game counters that carry over between sessions through PlayerPrefs. Each public
 * property setter stores the value in memory, writes it under its own key and saves PlayerPrefs at
 * once, so every assignment is kept immediately. Awake reloads the values when a save exists.
 */
using UnityEngine;

public class DataHolder : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Only the energy key is checked as a sign that a save exists. The values go to the first
    /// DataHolder that FindObjectOfType returns, and each assignment runs a setter, so loading also
    /// rewrites and saves every key.
    /// </summary>
    public void Awake()
    {
        if (PlayerPrefs.HasKey("energy"))
        {
            DataHolder dataHolder = FindObjectOfType<DataHolder>();
            dataHolder.energy = PlayerPrefs.GetInt("energy");
            dataHolder.money = PlayerPrefs.GetInt("money");
            dataHolder.lifters = PlayerPrefs.GetInt("lifters");
            dataHolder.slowers = PlayerPrefs.GetInt("slowers");
            dataHolder.autoAbducts = PlayerPrefs.GetInt("autoAbducts");
            dataHolder.currentLevel = PlayerPrefs.GetInt("currentLevel");
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

	private int energyProperty{ get;set; }

    /// <summary>
    /// Reads come from the private backing property, and PlayerPrefs is read back only in Awake.
    /// </summary>
    public int energy
    {
        get { return energyProperty; }
        set {
            energyProperty = value;
            PlayerPrefs.SetInt("energy", energyProperty);
            PlayerPrefs.Save();
        }
    }

    private int moneyProperty { get; set; }

    public int money {
        get { return moneyProperty; }
        set {
            moneyProperty = value;
            PlayerPrefs.SetInt("money", moneyProperty);
            PlayerPrefs.Save();
        }
    }

    private int liftersProperty { get; set; }

    public int lifters {
        get { return liftersProperty; }
        set {
            liftersProperty = value;
            PlayerPrefs.SetInt("lifters", liftersProperty);
            PlayerPrefs.Save();
        }
    }

    private int slowersProperty { get; set; }

    public int slowers
    {
        get { return slowersProperty; }
        set
        {
            slowersProperty = value;
            PlayerPrefs.SetInt("slowers", slowersProperty);
            PlayerPrefs.Save();
        }
    }

    private int currentLevelProperty { get; set; }

    /// <summary>
    /// As with the other counters, a missing key loads as 0 because GetInt defaults to 0.
    /// </summary>
    public int currentLevel
    {
        get { return currentLevelProperty; }
        set
        {
            currentLevelProperty = value;
            PlayerPrefs.SetInt("currentLevel", currentLevelProperty);
            PlayerPrefs.Save();
        }
    }

    private int autoAbductsProperty { get; set; }

    public int autoAbducts
    {
        get { return autoAbductsProperty; }
        set
        {
            autoAbductsProperty = value;
            PlayerPrefs.SetInt("autoAbducts", autoAbductsProperty);
            PlayerPrefs.Save();
        }
    }

}
