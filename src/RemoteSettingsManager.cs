/*
 * Grants a one-time remote energy gift. Start loads the claimed flag from PlayerPrefs and
 * subscribes to Unity's RemoteSettings.Updated event. On each update, the handler opens the claim
 * window on this object's MainMenu if the gift is positive and unclaimed, then saves the flag. It
 * always stores doubleGoldMinLevel.
 */
using UnityEngine;

public class RemoteSettingsManager : MonoBehaviour {
	public int remoteEnergyGift;
	public int doubleGoldMinLevel;
	private bool claimedBefore; 
	

	void Start ()
	{
		claimedBefore = PlayerPrefs.GetInt ("remoteFreeEnergyBonusClaimed") == 1 ? true : false;
		Debug.Log ("initial: "+claimedBefore+ " gift: "+remoteEnergyGift);
		RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
	}

	void OnDestroy ()
	{
		// A new delegate still removes the handler added in Start, because C# delegates compare
		// equal by target and method.
		RemoteSettings.Updated -= new RemoteSettings.UpdatedEventHandler(HandleRemoteUpdate);
	}

	void Update ()
	{
		
	}

	private void HandleRemoteUpdate()
	{
		if (remoteEnergyGift > 0 && !claimedBefore)
		{
			Debug.Log("enter: "+claimedBefore+ " gift: "+remoteEnergyGift);
			MainMenu mainMenu = 	GetComponent<MainMenu> ();

			mainMenu.showClaimWindow (0,remoteEnergyGift);
			claimedBefore = true; 
			PlayerPrefs.SetInt ("remoteFreeEnergyBonusClaimed",1);
			PlayerPrefs.Save ();


			float alpha = GameObject.Find ("ClaimButton").GetComponent<CanvasGroup> ().alpha;
			Debug.Log ("claim energy: "+remoteEnergyGift+" alpha: "+alpha);
		}

		PlayerPrefs.SetInt ("doubleGoldMinLevel",doubleGoldMinLevel);
	}
}
