/*
 * Holds the current mission's goal flags and writes them to MissionText. It redraws whenever
 * UPDATE_GUI is raised while the component is enabled, since it subscribes in OnEnable and
 * unsubscribes in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public bool missionFlag_Kills;
    public int missionFlag_KillsNeed;
    public bool missionFlag_Timer;
    public int mission_Timer;
    public bool survive;
    public Text MissionText;

    void OnEnable()
    {
        LANRIDOREventManager.StartListening(LANRIDOREvent.UPDATE_GUI, UpdMissionGUI);
    }

    void OnDisable()
    {
        LANRIDOREventManager.StopListening(LANRIDOREvent.UPDATE_GUI, UpdMissionGUI);
    }

    // Shows the mission's goals from its flags on the player's HUD.
    public void UpdMissionGUI()
    {
        string str = string.Empty;
        if (missionFlag_Kills)
            str = "KILLS " + GameController.instance.Kills + "/" + missionFlag_KillsNeed;
        if (missionFlag_Timer)
            str = str + " TIME " + mission_Timer;
        // SURVIVE replaces the rest. With the kills and timer flags, 4 kills of 10 and a timer of
        // 30 give "KILLS 4/10 TIME 30"; the timer flag alone gives " TIME 30".
        if (survive)
            str = "SURVIVE";
        MissionText.text = str;
    }
}
