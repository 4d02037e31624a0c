/*
 * Keeps one shared sound player: the first instance to run Start becomes the static instance, and
 * any later copy destroys its GameObject. Each Play method sends its clip through PlayOneShot on
 * the AudioSource found on listnerr, so overlapping calls layer their sounds instead of cutting
 * one another off. StopTypeWriterSound calls Stop on that same source.
 */
using UnityEngine;

public class SoundPlayerScript : MonoBehaviour {

    /// <summary>
    /// Set in Start rather than Awake, so it stays null until this object's Start has run.
    /// </summary>
    public static SoundPlayerScript instance = null;

    public AudioClip buttonSound;
    public AudioClip levelApearSound;
    public AudioClip transformSound;

    public AudioClip BombExplosion;
    public AudioClip enemyBlast;
    public AudioClip playerHitsound;
    public AudioClip DeathSoundPlayer;
    public AudioClip enemyHitSound;
    public AudioClip JumpSound;
    public AudioClip bulletShootSound;
    /// <summary>
    /// Play_PunChAndKickSound picks one entry at random; integer Random.Range excludes Length, so
    /// every index can come up, and the array must not be empty.
    /// </summary>
    public AudioClip[] punchAndKick;

    public AudioClip enemyFireSoundBigRobot;
    public AudioClip enemyFireSoundSmallRobot;

    /// <summary>
    /// Must carry an AudioSource, which every Play method looks up afresh on each call.
    /// </summary>
    public GameObject listnerr;
	// Use this for initialization
	void Start () {
       
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Play_ExplosionSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(BombExplosion);
    }

    public void Play_RobotFireSoundBig()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(enemyFireSoundBigRobot);
    }
    public void Play_RobotFireSoundSmall()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(enemyFireSoundSmallRobot);
    }
    public void Play_LevelsApearSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(levelApearSound);
    }
    public void Play_PunChAndKickSound()
    {
        // The clip changes per call, so repeated hits do not sound identical.
        listnerr.GetComponent<AudioSource>().PlayOneShot(punchAndKick[Random.Range(0,punchAndKick.Length)]);
    }

    public void Play_JumpSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(JumpSound);
    }
    public void PlayButtonClickSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(buttonSound);
    }
    public void Play_TransformationSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(transformSound);
    }
    /// <summary>
    /// This overload plays a clip supplied by the caller; the parameterless version below falls
    /// back to enemyHitSound.
    /// </summary>
    public void Play_EnemyHitSound(AudioClip cl)
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(cl);
    }

    public void PlayMyDeathSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(DeathSoundPlayer);
    }
    public void PlayPLayerHithSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(playerHitsound);
    }

    public void Play_EnemyHitSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(enemyHitSound);
    }
    public void Play_EnemyDeadByBlastSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(enemyBlast);
    }

    public void Play_BulletShootSound()
    {
        listnerr.GetComponent<AudioSource>().PlayOneShot(bulletShootSound);
    }

    public void StopTypeWriterSound()
    {
        listnerr.GetComponent<AudioSource>().Stop();
    }
}
