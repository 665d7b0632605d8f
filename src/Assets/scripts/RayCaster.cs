/*
 * On each press of mouse button 0, a ray is cast from this camera. When the collider hit belongs
 * to a SwitchPoint, the switch is toggled, the on or off sound plays, Victory is told, and the
 * saved tap count grows by one. Presses are ignored while the gravity button is choosing. The new
 * count drives achievement progress, and a tap countdown label appears when Victory has a MAX_TAP
 * condition.
 */
using UnityEngine;

// on the main camera: a tap is cast as a ray into the level; a switch that is hit changes with its peer
public class RayCaster : MonoBehaviour
{
    private Camera mainCamera;
    private Victory victory;
    private PlaySounds soundPlayer;
    private GravityButton gravityButton;

    void Start()
    {
        mainCamera = GetComponent<Camera>();
        victory = FindObjectOfType<Victory>();
        soundPlayer = FindObjectOfType<PlaySounds>();
        gravityButton = FindObjectOfType<GravityButton>();
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0) || (gravityButton != null && gravityButton.isChoosing()))
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit))
        {
            // The search goes up through the parents, so a hit on a child collider of the switch
            // still finds it.
            SwitchPoint switchPoint = hit.collider.GetComponentInParent<SwitchPoint>();
            if (switchPoint != null)
            {
                tapSwitch(switchPoint);
            }
        }
    }

    private void tapSwitch(SwitchPoint switchPoint)
    {
        switchPoint.toggle();
        // The sound is chosen after toggle, so it matches the switch's new state.
        soundPlayer.playSound(switchPoint.isSwitchActive() ? GameData.SoundType.SWITCH_ON : GameData.SoundType.SWITCH_OFF);

        victory.tapSwitch();
        // The count defaults to 0, so the first tap stores 1. It is saved on every tap so the
        // count survives a quit.
        int taps = PlayerPrefs.GetInt("numberOfSwitchTaps") + 1;
        PlayerPrefs.SetInt("numberOfSwitchTaps", taps);
        PlayerPrefs.Save();

        CompleteAchievements achievements = FindObjectOfType<CompleteAchievements>();
        if (achievements != null)
        {
            // Each goal gets progress only until the count passes it. Tap 150 updates the 500 and
            // 2500 goals, but not the 100 goal.
            if (taps <= 100)
            {
                achievements.reportAchievementProgress("SWITCH_TAPS_100", taps, 100);
            }
            if (taps <= 500)
            {
                achievements.reportAchievementProgress("SWITCH_TAPS_500", taps, 500);
            }
            if (taps <= 2500)
            {
                achievements.reportAchievementProgress("SWITCH_TAPS_2500", taps, 2500);
            }
        }

        if (victory.victoryCondition2 == Victory.VictoryConditions.MAX_TAP || victory.victoryCondition3 == Victory.VictoryConditions.MAX_TAP)
        {
            GameObject countdownText = Instantiate(Resources.Load<GameObject>("CountdownText"));
            countdownText.GetComponent<CountdownText>().initializeForTap(victory.getRemainingTaps(), switchPoint.transform.position + new Vector3(0, 1, 0));
        }
    }
}
