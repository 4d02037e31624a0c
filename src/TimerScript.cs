using UnityEngine;

/// <summary>
/// Round countdown: the level enables it with gameTime; at zero, unless the level is won, it fails.
/// </summary>
public class TimerScript : MonoBehaviour {

    public float gameTime;

    void Update () {
        RobotControllerManager manager = RobotControllerManager._instance;
        if (manager.missionCompletePanel.activeSelf)
        {
            enabled = false;
            return;
        }
        gameTime -= Time.deltaTime;
        if (gameTime <= 0)
        {
            manager.failedPanel.SetActive(true);
            manager.hudPanel.SetActive(false);
            enabled = false;
        }
    }
}
