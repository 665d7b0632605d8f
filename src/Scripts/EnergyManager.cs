using UnityEngine;
using System;

// keeps the energy (DataHolder.energy) and gives one back every ENERGY_REFILL_SECONDS below the cap,
// counted from the time saved in "unbiasedTimer", so that the time the game was closed counts too
public class EnergyManager : MonoBehaviour
{
    // energy cap, and seconds needed to regain one energy while below the cap
    public const int MAX_ENERGY = 10;
    private const int ENERGY_REFILL_SECONDS = 600;

    private DataHolder dataHolder;

    void Update()
    {
        refill();
    }

    private DataHolder getDataHolder()
    {
        if (dataHolder == null)
        {
            dataHolder = FindObjectOfType<DataHolder>();
        }
        return dataHolder;
    }

    private DateTime readTimer()
    {
        if (!PlayerPrefs.HasKey("unbiasedTimer"))
        {
            // On the first run the timer starts now.
            writeTimer(UnbiasedTime.Instance.Now());
        }
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("unbiasedTimer")));
    }

    private void writeTimer(DateTime time)
    {
        PlayerPrefs.SetString("unbiasedTimer", time.ToBinary().ToString());
        PlayerPrefs.Save();
    }

    private void refill()
    {
        if (getDataHolder().energy >= MAX_ENERGY)
        {
            return;
        }
        DateTime now = UnbiasedTime.Instance.Now();
        DateTime timer = readTimer();
        // With energy 7 and a timer 25 minutes old, 1500 / 600 gives 2, so energy becomes 9. The
        // timer moves 1200 s ahead, so the spare 300 s keep counting. A clock behind the timer
        // gives nothing.
        int gained = (int)((now - timer).TotalSeconds / ENERGY_REFILL_SECONDS);
        if (gained > 0)
        {
            int energy = Mathf.Min(MAX_ENERGY, dataHolder.energy + gained);
            dataHolder.energy = energy;
            // At the cap the timer is set to now; below it, only whole refills are taken off.
            writeTimer(energy >= MAX_ENERGY ? now : timer.AddSeconds(gained * ENERGY_REFILL_SECONDS));
        }
    }

    public void addEnergy(int amount)
    {
        // refill also looks up dataHolder for the next line. The amount may push energy above
        // MAX_ENERGY, and refill then does nothing.
        refill();
        dataHolder.energy += amount;
    }

    public void spendEnergy(int amount)
    {
        refill();
        // At the cap the timer is stale, so it restarts now and the first refill comes a full
        // ENERGY_REFILL_SECONDS after this spend.
        if (dataHolder.energy >= MAX_ENERGY)
        {
            writeTimer(UnbiasedTime.Instance.Now());
        }
        dataHolder.energy -= amount;
    }

    public string getEnergyCount()
    {
        refill();
        return dataHolder.energy.ToString();
    }

    // time left to the next energy, as m:ss
    public string getEnergyTime()
    {
        refill();
        double passed = (UnbiasedTime.Instance.Now() - readTimer()).TotalSeconds;
        // 130 s passed gives 470 s left, shown as "7:50".
        int left = Mathf.Max(0, Mathf.CeilToInt((float)(ENERGY_REFILL_SECONDS - passed)));
        return (left / 60) + ":" + (left % 60).ToString("00");
    }
}
