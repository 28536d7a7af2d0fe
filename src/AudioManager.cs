/*
 * Central audio hub that stays alive across scene loads. It holds the clip set assigned in the
 * Inspector and hands out two AudioSources found on the GameObject named "AudioManager": one for
 * one-shot effects and one for background music. Each lookup is cached in a static field on first
 * use. At start, and whenever the static UpdateSound or UpdateMusic is called, each source is
 * switched on or off from the sound and music flags in GameData.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	static AudioManager sharedInstance;
	static AudioSource sharedAudioSouce;
	static AudioSource sharedAudioSouceBirdSing;
	static AudioSource sharedAudioSouceBackground;
	public AudioSource audioSource;
	public AudioSource audioBirdSing;

	public AudioClip musicBackground;
	public AudioClip[] collapseLevel1_1;
	public AudioClip[] collapseLevel1_2;
	public AudioClip[] collapseLevel2_1;
	public AudioClip[] collapseLevel2_2;
	public AudioClip[] collapseLevel3_1;
	public AudioClip[] collapseLevel3_2;
	public AudioClip[] woodFallen;
	public AudioClip[] birdSings;
	public AudioClip bombExploded;
	public AudioClip outOfMove;
	public AudioClip buttonClicked;

	public AudioClip fingerMove;

	public AudioClip drop;


	public AudioClip returned;

	public AudioClip newBlocks;

	public AudioClip gameOver;

	public AudioClip bombOpen;
	public AudioClip newMagicHat;
	public AudioClip bombCancel;
	public AudioClip clockCountDown;

	public AudioClip iceAppear;

	public AudioClip iceBroken;
	public AudioClip iceClearedAll;


	/// <summary>
	/// Finds the object named "AudioManager" only while the cache is empty, then keeps returning
	/// the cached component.
	/// </summary>
	public static AudioManager Instance () {
		if (sharedInstance == null) {
			GameObject gameObject = GameObject.Find ("AudioManager");
			sharedInstance = gameObject.GetComponent<AudioManager> ();
		}

		return sharedInstance;
	}

	/// <summary>
	/// The effects source is told apart from the music source by playOnAwake: the first component
	/// with it off is taken. If none matches, the cache stays null and the search repeats on the
	/// next call.
	/// </summary>
	public static AudioSource AudioSource () {
		if(sharedAudioSouce==null) {
			GameObject gameObject = GameObject.Find ("AudioManager");
			AudioSource[] audioComponent=gameObject.GetComponents<AudioSource>();
			foreach(AudioSource item in audioComponent) {
				if(!item.playOnAwake) {
					sharedAudioSouce=item;
					break;
				}
			}
		}
		return sharedAudioSouce;
	}

	/// <summary>
	/// Mirrors AudioSource(), but the first component with playOnAwake on is treated as the music
	/// source.
	/// </summary>
	public static AudioSource AudioSourceBackground () {
		if(sharedAudioSouceBackground==null) {
			GameObject gameObject = GameObject.Find ("AudioManager");
			AudioSource[] audioComponent=gameObject.GetComponents<AudioSource>();
			foreach(AudioSource item in audioComponent) {
				if(item.playOnAwake) {
					sharedAudioSouceBackground=item;
					break;
				}
			}
		}
		return sharedAudioSouceBackground;
	}

	public static void PlaySound(AudioClip clip){
		AudioSource ().PlayOneShot (clip);
	}

	/// <summary>
	/// Instance() runs first so sharedInstance is set before UpdateMusic reads audioBirdSing
	/// through it.
	/// </summary>
	void Start () {	
		Instance ();
		UpdateSound ();
		UpdateMusic ();
	}

	void PlayBirdSings () {
	    // Int Random.Range excludes its upper bound, so chance is 1 to 99 and the first clip wins
	    // 9 of 99 draws. Otherwise a clip is picked from index 1 to Length - 1.
	    int chance=Random.Range(1,100);
		if (chance<10) {
		    audioBirdSing.PlayOneShot (birdSings [0]);
		} 

		else {
			audioBirdSing.PlayOneShot (birdSings [Random.Range (1, birdSings.Length)]);
		}
	}

	public static void UpdateSound () {
		GameData gameData = GameData.GetSharedGamedata ();
		AudioSource audioSource = AudioSource ();
		bool isEnable = !gameData.isSoundOff;
		audioSource.enabled = isEnable;
		sharedAudioSouce.enabled=isEnable;
	}

	public static void UpdateMusic () {
		GameData gameData = GameData.GetSharedGamedata ();
		AudioSource audioSource = AudioSourceBackground ();
		bool isEnable = !gameData.isMusicOff;
		// Bird song is switched with the music setting, not with sound effects.
		sharedInstance.audioBirdSing.enabled = isEnable;
		audioSource.enabled = isEnable;
	}

	void Awake () {
		DontDestroyOnLoad(this);
	}
	
	void Update () {
	
	}
}
