/*
 * Runs one level's setup when the object is enabled: it turns on the level data, places three
 * tanks, moves the active hero to a random start point, and starts the round timer. A repeating
 * check then watches how many objects carry the Tank tag. As that count drops, it releases the
 * giant robot, declares the win, or tops up small bots.
 */
using UnityEngine;

public class LevelSevenController : MonoBehaviour {
    public GameObject lvlData;
    public GameObject[] smallEnemyBots;
    public GameObject[] smallBotPos;
    public GameObject[] allTankPos;
    public GameObject tank;

    public GameObject _playerRobot;
    public GameObject[] allPlayerPositions;

    public GameObject GientRobot;

    public int totNumOfEnemiesNeedToGenerate;

    public float roundTime;
	// Use this for initialization
	void OnEnable () {
        // The first check runs after 5 seconds, then every second until the win branch cancels it.
        InvokeRepeating("CheckEnemies",5,1);
        lvlData.SetActive(true);
        SpawnTank();
        // Delayed by 0.2 seconds, so currentActivePlayer is read after scene startup rather than
        // during this OnEnable call.
        Invoke("SetPlayerPos", 0.2f);
        GetComponent<TimerScript>().enabled = true;
        GetComponent<TimerScript>().gameTime = roundTime;
     }
    void Update()
    {
       
    }

    void SpawnTank()
    {
        Instantiate(tank, allTankPos[0].transform.position,Quaternion.identity);
        Instantiate(tank, allTankPos[1].transform.position, Quaternion.identity);
        Instantiate(tank, allTankPos[2].transform.position, Quaternion.identity);
    }

    void SetPlayerPos()
    {
        // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can be
        // picked.
        int randPos = Random.Range(0,allPlayerPositions.Length);
        RobotControllerManager._instance.currentActivePlayer.transform.position = allPlayerPositions[randPos].transform.position;
        RobotControllerManager._instance.currentActivePlayer.transform.rotation = allPlayerPositions[randPos].transform.rotation;
    }

    void CheckEnemies()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Tank");
        // Unity's null check treats a destroyed GientRobot as null, so this branch runs while the
        // giant still exists and the next branch runs once it is gone.
        if (enemies.Length <= 1 && GientRobot)
        {
            GientRobot.SetActive(true);
        }
         if (enemies.Length <= 1 && GientRobot == null)
        {
            RobotControllerManager._instance.GetComponent<ScoreScript>().YouWin();
            CancelInvoke("CheckEnemies");
        }
        // The counter rises from its Inspector value up to 7, so a start of 0 allows seven extra
        // bots, at most one per check.
        if (enemies.Length <3 && totNumOfEnemiesNeedToGenerate < 7)
        {
            totNumOfEnemiesNeedToGenerate++;
            Instantiate(smallEnemyBots[Random.Range(0,smallEnemyBots.Length)],smallBotPos[Random.Range(0,smallBotPos.Length)].transform.position ,Quaternion.identity);
        }
    }


}
