/*
 * Drives the player side of a level. On load it reads the chosen hero and the grenade count from
 * PlayerPrefs, then shows either the robot or the car with its matching controls and HUD sprite,
 * and publishes itself through _instance. UI buttons then call its public methods. These fire
 * animator triggers on whichever body is active, spawn bullets and missiles, swap robot and car,
 * and handle the pause, replay, menu, rating and reward-ad panels. The anim and _currentPlayer
 * fields follow each swap, and the grenade count is saved back to PlayerPrefs whenever it changes.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class RobotControllerManager : MonoBehaviour
{
	
    /// <summary>
    /// Static handle that other scripts use; LevelSevenController reads currentActivePlayer through
    /// it.
    /// </summary>
    public static RobotControllerManager _instance = null;
    /// <summary>
    /// The body in use, robot or car; every assignment to anim reads the Animator from this object.
    /// </summary>
    GameObject _currentPlayer;
    private string playerName;
    [Header("Robot")]
    public GameObject player;

    [Header("Flash")]
    public GameObject _Car;

    Animator anim;
    [Header("Bullet and Grenade")]
	public GameObject bullet;
    public GameObject gernadeMissile;
    public GameObject flashMissile;

    [Header("Robot Bullet Spawn Points")]
    public GameObject rightBulletPoint;
    public GameObject leftBulletPoint;
    public float bulletForce;

    [Header("Car Bullet Spawn Points")]
    public GameObject rightBulletPointCar;
    public GameObject leftBulletPointCar;

    public GameObject btnBulletFire;
    public GameObject btnMissileFire;

    [Header("UI Panels")]
    public GameObject btnTransform;

    public GameObject objectivePanel;

    public GameObject hudPanel;

    public GameObject pausePanel;

    public GameObject missionCompletePanel;

    public GameObject failedPanel;

    public GameObject RobotControllerUI;
    public GameObject FlashControllerUI;

    public GameObject messagePanel;

    public GameObject bombPurchasedPanel;

    public GameObject rateUsPanel;

    public Text mesgLabel;
    public Text totalGrenadeLabel_Iron;
    public Text totalGrenadeLabel_Flash;

    public Image hudBgContainer;
    public Sprite[] huds;
    public GameObject runFastBg1;
    public GameObject runFastBg2;

    /// <summary>
    /// Grenade stock, loaded from the TotalBomb key with a default of 3, and saved back on each
    /// launch or reward.
    /// </summary>
    private int totalGrenade;

   
    [Header("Enemy Health Bars")]
    public GameObject enemyHealthBarBG;
    public Image enemyHealthBarFiller;

    [Header("Transformation Effects")]
    public GameObject[] trnasformationEffects;

    /// <summary>
    /// Their box colliders are switched on by Punch or Kick and switched off by a timed call one
    /// second later.
    /// </summary>
    public GameObject[] allPunchKickColliders;

    /// <summary>
    /// Set only in EnableSelectedPlayer; the robot-car swap updates _currentPlayer but leaves this
    /// field as it was.
    /// </summary>
    public GameObject currentActivePlayer;

    public string AppleAppId;
    void Awake() // Before Start
    {
        // Every third level (3, 6, 9, and so on) shows the rating panel and freezes the game with
        // timeScale 0 until Rate or NotNow sets it back to 1.
        int levelNo = PlayerPrefs.GetInt("SelectedLevel",1);
       if(levelNo % 3 == 0)
        {
            rateUsPanel.SetActive(true);
            Time.timeScale = 0;
        }
        // Must run before CheckCurrentPlayer, which picks the body by whether the robot is active
        // in the hierarchy.
        EnableSelectedPlayer();
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            // A second manager destroys its own GameObject, and the first one keeps the handle.
            Destroy(gameObject);
        }
        CheckCurrentPlayer();
    }

    void EnableSelectedPlayer()
    {
        totalGrenade = PlayerPrefs.GetInt("TotalBomb", 3);
        playerName = PlayerPrefs.GetString("SelectedHeroName");
        // A saved hero name containing Flash selects the car; any other name, or a missing key,
        // selects the robot.
        if (playerName.Contains("Flash"))
        {
            _Car.SetActive(true);
            currentActivePlayer = _Car;
            FlashControllerUI.SetActive(true);
            totalGrenadeLabel_Flash.text = totalGrenade.ToString();
            // huds[0] is the car's HUD background and huds[1] is the robot's, so the array needs
            // at least two sprites.
            hudBgContainer.sprite = huds[0];
        }
        else
        {
            player.SetActive(true);
            currentActivePlayer = player;
            RobotControllerUI.SetActive(true);
            totalGrenadeLabel_Iron.text = totalGrenade.ToString();
            hudBgContainer.sprite = huds[1];
        }
    }
	// Use this for initialization
	void Start()
    {
    }
    void CheckCurrentPlayer()
    {
        if(player.activeInHierarchy)
        {
            _currentPlayer = player;
        }
        else
        {
            _currentPlayer = _Car;
        }
        anim = _currentPlayer.GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Punch()
    {
        // Integer Random.Range excludes 3, so this fires either Punch1 or Punch2.
        anim.SetTrigger("Punch" + Random.Range(1, 3));
        SoundPlayerScript.instance.Play_PunChAndKickSound();
        EnablePunchKickColliders();
        // The colliders stay live for one second. If a second punch lands inside that window, it
        // is still cut off by the first call's timer.
        Invoke("punchKickColliderDisable",1);
    }

    public void Kick()
    {
        anim.SetTrigger("Kick" + Random.Range(1, 3));
        SoundPlayerScript.instance.Play_PunChAndKickSound();
        EnablePunchKickColliders();
        Invoke("punchKickColliderDisable",1);
    }

    void EnablePunchKickColliders()
    {
        for( int i=0; i<allPunchKickColliders.Length; i++)
        {
            allPunchKickColliders[i].GetComponent<BoxCollider>().enabled = true;
        }
    }
    void punchKickColliderDisable()
    {
        for (int i = 0; i < allPunchKickColliders.Length; i++)
        {
            allPunchKickColliders[i].GetComponent<BoxCollider>().enabled = false;
        }
    }
    public void Jump()
    {
        SoundPlayerScript.instance.Play_JumpSound();
        anim.SetTrigger("Jump");
    }

    public void Fire()
    {
        // EnableButtonAfter restores the flag and the hidden fire button together one second
        // later.
        ButtonClicks.isFireBtnPressed = true;
        anim.SetTrigger("Fire");
        btnBulletFire.SetActive(false);
        Invoke("EnableButtonAfter", 1);
        StartCoroutine(fireBullet());
    }

    void EnableButtonAfter()
    {
        btnBulletFire.SetActive(true);
        ButtonClicks.isFireBtnPressed = false;
    }
    IEnumerator fireBullet()
    {
        // The burst starts 0.3 s after the trigger and fires seven paired volleys 0.1 s apart, so
        // the last volley leaves at 0.9 s, just before the button returns at 1 s.
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < 7; i++)
        {
            startFiring();
            yield return new WaitForSeconds(0.1f);
        }
    }
    void startFiring()
    {
		SoundPlayerScript.instance.Play_BulletShootSound();
        GameObject b = Instantiate(bullet, rightBulletPoint.transform.position, rightBulletPoint.transform.rotation);
        GameObject b1 = Instantiate(bullet, leftBulletPoint.transform.position, rightBulletPoint.transform.rotation);

        // Bullets travel along the main camera's forward direction rather than the spawn point's
        // facing, at bulletForce units per second.
        b.GetComponentInChildren<Rigidbody>().velocity = Camera.main.transform.forward * bulletForce;
        b1.GetComponentInChildren<Rigidbody>().velocity = Camera.main.transform.forward * bulletForce;
    }


    public void GernadeFire()
    {
        // Spawns the grenade 1 unit up and 0.1 units along world x from the robot's position.
        Vector3 pos = new Vector3(0.1f, 1.0f, 0.0f);
        GameObject b = Instantiate(gernadeMissile, player.transform.position + pos, rightBulletPoint.transform.rotation);
        b.GetComponentInChildren<Rigidbody>().velocity = Camera.main.transform.forward * bulletForce;
    }



    public void TransformFromOneToAnother()
    {
        SoundPlayerScript.instance.Play_TransformationSound();
        // Toggles the body: an active robot becomes the car, and anything else becomes the robot.
        if(isRobotEnabled())
        {
            CarEnabling();
        }
        else
        {
            RobotEnabling();
        }
    }
    bool isRobotEnabled()
    {
        if(player.activeInHierarchy)
        {
            return true;
        }
        return false;
    }

   
    void CarEnabling()
    {
        Instantiate(trnasformationEffects[0], player.transform.position, Quaternion.identity);
        Instantiate(trnasformationEffects[1], player.transform.position, Quaternion.identity);
        _Car.SetActive(true);
        // The car takes the robot's position but a reset rotation, while RobotEnabling copies both
        // position and rotation back.
        _Car.transform.position = player.transform.position;
        _Car.transform.rotation = Quaternion.identity;
        player.SetActive(false);

        _currentPlayer = _Car;
        // anim must be refreshed after each swap; otherwise later triggers would go to the body
        // that was just deactivated.
        anim = _currentPlayer.GetComponent<Animator>();
        FlashControllerUI.SetActive(true);
        RobotControllerUI.SetActive(false);
    }
    void RobotEnabling()
    {
        Instantiate(trnasformationEffects[0], _Car.transform.position, Quaternion.identity);
        Instantiate(trnasformationEffects[1], _Car.transform.position, Quaternion.identity);
        player.SetActive(true);
        player.transform.position = _Car.transform.position;
        player.transform.rotation = _Car.transform.rotation;
        _Car.SetActive(false);
        FlashControllerUI.SetActive(false);
        RobotControllerUI.SetActive(true);
        _currentPlayer = player;
        anim = _currentPlayer.GetComponent<Animator>();
    }


    public void Fire_Car()
    {
        
        StartCoroutine(fireBulletFromCar());
    }
    IEnumerator fireBulletFromCar()
    {
        // Uses the same burst timing as fireBullet, but the velocity follows the car's own forward
        // vector instead of the camera's.
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < 7; i++)
        {
            startFiringFromCar();
            yield return new WaitForSeconds(0.1f);
        }
    }
    void startFiringFromCar()
    {
        SoundPlayerScript.instance.Play_BulletShootSound();
        GameObject b = Instantiate(bullet, rightBulletPointCar.transform.position, rightBulletPointCar.transform.rotation);
        GameObject b1 = Instantiate(bullet, leftBulletPointCar.transform.position, rightBulletPointCar.transform.rotation);

        b.GetComponentInChildren<Rigidbody>().velocity = _Car.transform.forward * bulletForce;
        b1.GetComponentInChildren<Rigidbody>().velocity = _Car.transform.forward * bulletForce;
    }




    public void Pause()
    {
        StartCoroutine(ShowUnityAd());
        SoundPlayerScript.instance.PlayButtonClickSound();
        hudPanel.SetActive(false);
        pausePanel.SetActive(true);
        // timeScale 0 halts physics, Invoke and WaitForSeconds until Resume, Replay or Home set it
        // back to 1. ShowUnityAd keeps polling because yield return null still advances every
        // frame.
        Time.timeScale = 0;
    }
    public void Resume()
    {
        SoundPlayerScript.instance.PlayButtonClickSound();
        Time.timeScale = 1;
        hudPanel.SetActive(true);
        pausePanel.SetActive(false);
    }
    public void Replay()
    {

        SoundPlayerScript.instance.PlayButtonClickSound();
        Time.timeScale = 1;
        // Reloads the scene at its current build index, so Awake runs again, including the rating
        // check.
        Application.LoadLevel(Application.loadedLevel);
        
    }
    public void Home()
    {
        SoundPlayerScript.instance.PlayButtonClickSound();
        Time.timeScale = 1;
        // Cleared before returning to the menu; Next loads the same scene without touching this
        // flag or timeScale.
        MenuHandler.isNextChapterCalled = false;
        Application.LoadLevel("MenuScene");
    }
    public void Next()
    {
        SoundPlayerScript.instance.PlayButtonClickSound();
        Application.LoadLevel("MenuScene");
    }
    public void Ok()
    {
        messagePanel.SetActive(false);
    }

    public void Missile()
    {
        // With no grenades left, the game freezes and the purchase panel opens instead; WatchVideo
        // or CancelWatchVideoPanel later restore timeScale.
        if (totalGrenade > 0 )
        {
            anim.SetTrigger("Gernade");
            // The car is recognised only by its object name containing Flash, so that name decides
            // which effect, missile and label are used.
            if (_currentPlayer.transform.name.Contains("Flash"))
            {
                Instantiate(trnasformationEffects[0], _currentPlayer.transform.position, Quaternion.identity);
            }
            btnMissileFire.SetActive(false);
            // The missile leaves 0.5 s after the animation trigger, and ActiveMissileBtn brings
            // the button back 2 s after that.
            Invoke("MissileFireNow", 0.5f);
        }
        else
        {
            Time.timeScale = 0;
            bombPurchasedPanel.SetActive(true);
        }
        
    } 

    void MissileFireNow()
    {
        Invoke("ActiveMissileBtn", 2);
        // The grenade is spent and saved when the missile launches, not at the press.
        totalGrenade--;
        PlayerPrefs.SetInt("TotalBomb", totalGrenade);
        Vector3 pos = new Vector3(0.0f, 1.0f, 0.0f);
        if (_currentPlayer.transform.name.Contains("Flash"))
        {
            GameObject b1 = Instantiate(flashMissile, _Car.transform.position + pos, Quaternion.identity);
            b1.GetComponent<Rigidbody>().velocity = Camera.main.transform.forward * bulletForce;
            totalGrenadeLabel_Flash.text = totalGrenade.ToString();
        }
        else
        {
            GameObject b2 = Instantiate(gernadeMissile, player.transform.position + pos, Quaternion.identity);
            b2.GetComponent<Rigidbody>().velocity = Camera.main.transform.forward * bulletForce;
            totalGrenadeLabel_Iron.text = totalGrenade.ToString();
        }
    }

   void ActiveMissileBtn()
    {
        btnMissileFire.SetActive(true);
    } 

    public void WatchVideo()
    {
        Time.timeScale = 1;
        // When offline, no grenades are granted and a message replaces the purchase panel.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            bombPurchasedPanel.SetActive(false);
            messagePanel.SetActive(true);
            mesgLabel.text = "You dont have internet . Connect your device to internet to get Missiles";
        }
        else
        {
            StartCoroutine(ShowUnityAd());
            SoundPlayerScript.instance.PlayButtonClickSound();
            // No default is given here, so a missing key reads as 0 rather than the 3 used at
            // startup. Two grenades are added at once, without waiting for the ad coroutine; for
            // example, 1 saved becomes 3.
            totalGrenade = PlayerPrefs.GetInt("TotalBomb");
            totalGrenade = totalGrenade + 2;
            if(_currentPlayer.transform.name.Contains("Flash"))
            {
                totalGrenadeLabel_Flash.text = totalGrenade.ToString();
            }
            else
            {
                totalGrenadeLabel_Iron.text = totalGrenade.ToString();
            }
            PlayerPrefs.SetInt("TotalBomb", totalGrenade);
            bombPurchasedPanel.SetActive(false);
        }

    }
    public void CancelWatchVideoPanel()
    {
        Time.timeScale = 1;
        SoundPlayerScript.instance.PlayButtonClickSound();
        bombPurchasedPanel.SetActive(false);
    }

    /// <summary>
    /// Waits one frame at a time until an ad is ready, then shows it.
    /// </summary>
    IEnumerator ShowUnityAd()
    {
        while (!Advertisement.IsReady()) yield return null;
        Advertisement.Show();
    }
    public void Ok_obj()
    {
        Time.timeScale = 1;
        // Re-enables only the robot's input controller when the objective panel closes; the car's
        // input is not touched here.
        player.GetComponent<FPSInputController>().enabled = true;
        objectivePanel.SetActive(false);
    }

    public void FlashAttack()
    {
        anim.SetTrigger("flashAttack");
    }

    public void Rate()
    {
        Time.timeScale = 1;
        SoundPlayerScript.instance.PlayButtonClickSound();
        rateUsPanel.SetActive(false);
        if (Application.platform == RuntimePlatform.Android)
        {
            // Opens the store listing for this app's identifier.
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Builds the iOS review page address from AppleAppId, which has to be filled in the
            // Inspector for the page to match.
            Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + AppleAppId + "&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8");
        }
    }
    public void NotNow()
    {
        // Dismisses the rating panel without opening any page, and unfreezes the game.
        Time.timeScale = 1;
        rateUsPanel.SetActive(false);
    }
}
