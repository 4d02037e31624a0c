using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlocks menu level buttons from the saved count of cleared levels.
/// </summary>
public class LockerUnlockerChecker : MonoBehaviour {

    public static LockerUnlockerChecker instance = null;

    int noOfClearedLevels;
    public GameObject[] alLocks;
    public GameObject[] _allLevelsBtn;
	// Use this for initialization
	void Awake () {
        if (instance == null)
        {
            instance = this;
        }
    }
	void Start () {
        noOfClearedLevels = PlayerPrefs.GetInt("NoOfLevelsCleared", 0);
        DisableAllClearLevelsLock(noOfClearedLevels);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void DisableAllClearLevelsLock(int noOfLevelsClear)
    {
        // Inclusive bound: with N cleared, locks 0 to N are removed, opening the next level;
        // alLocks must hold at least N + 1 entries.
        for(int i=0;i<=noOfLevelsClear;i++)
        {
            if(i != 12) // dont disable lock of last level but 12 bcz it is 13 level but 12 index
                alLocks[i].SetActive(false);
        }

    }

   

   
}
