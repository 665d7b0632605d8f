// Stand-in for the Unbiased Time plugin (UnbiasedTime): a kept-alive singleton whose Now() is the machine clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
    private static UnbiasedTime instance;

    // Created on first use on its own object "UnbiasedTime", kept across scene loads; made anew if destroyed.
    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject holder = new GameObject("UnbiasedTime");
                instance = holder.AddComponent<UnbiasedTime>();
                DontDestroyOnLoad(holder);
            }
            return instance;
        }
    }

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
