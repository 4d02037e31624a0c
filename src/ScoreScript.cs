using UnityEngine;

/// <summary>
/// Ends a level in a win: shows mission complete and saves the cleared count that the menu's locks read.
/// </summary>
public class ScoreScript : MonoBehaviour {

    public void YouWin()
    {
        RobotControllerManager manager = GetComponent<RobotControllerManager>();
        manager.missionCompletePanel.SetActive(true);
        manager.hudPanel.SetActive(false);
        // Replaying an earlier level never lowers the count.
        int levelNo = PlayerPrefs.GetInt("SelectedLevel", 1);
        if (levelNo > PlayerPrefs.GetInt("NoOfLevelsCleared", 0))
        {
            PlayerPrefs.SetInt("NoOfLevelsCleared", levelNo);
        }
    }
}
