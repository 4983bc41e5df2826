using UnityEngine;

public class SoundManager : MonoBehaviour {

	/// <summary>
	/// These are indices into _clips, which Awake fills by them.
	/// </summary>
	public const int soundExplosion = 0;
	public const int soundHit = 1;
	public const int soundLaser = 2;
	public const int soundLaserLarge = 3;
	public const int soundCharge = 4;

	static SoundManager _instance;

	AudioClip[] _clips;
	AudioSource _audioSource;
	AudioSource _audioSource2;
	// Use this for initialization

	/// <summary>
	/// Shareds the sound manager. 
	/// Singleton pattern(lazy to create)
	/// </summary>
	/// <returns>The sound manager.</returns>
	public static SoundManager sharedSoundManager(){
		// create the static SoundManager and add Script
		if (_instance == null) {
			// Creates a host object with the component when no instance exists yet.
			GameObject _gameObject = new GameObject ();
			_instance = _gameObject.AddComponent<SoundManager> ();
		}
		return _instance;
	}
	/// <summary>
	/// initialize all the volume and music
	/// Load music from local folder,create the audio source
	/// Awake runs as soon as the component is added, so a lazily created manager plays at once.
	/// </summary>
	void Awake () {
		// Clips load from the Resources/Sounds folder, and a missing file leaves a null entry.
		_clips = new AudioClip[5];
		// load audio effect
		// pass the relative path
		_clips [soundExplosion] = Resources.Load ("Sounds/Explosion") as AudioClip;
		_clips [soundHit] = Resources.Load ("Sounds/Hit") as AudioClip;
		_clips [soundLaser] = Resources.Load ("Sounds/Laser") as AudioClip;
		_clips [soundLaserLarge] = Resources.Load ("Sounds/LaserLarge") as AudioClip;
		_clips [soundCharge] = Resources.Load ("Sounds/Charge") as AudioClip;
		// init the var _instance of static type,in order to share with other object
		_instance = this;
		// Two sources: the second loops background music, and the first plays overlapping one-shot
		// effects without stopping the music.
		_audioSource2 = this.gameObject.AddComponent<AudioSource> ();
		_audioSource = this.gameObject.AddComponent<AudioSource> ();//add AudioComponent to create AudioSource
		// load BGM

		_audioSource2.clip = Resources.Load ("Sounds/BGM") as AudioClip;
		_audioSource2.loop = true;
		// play BGM
		_audioSource2.Play();
	}
	/// <summary>
	/// Plaies the sound effect.
	/// _tag as the index to fetch the sound data
	/// find the clip from _clips array
	/// play the sound with volume
	/// </summary>
	/// <param name="_tag">_tag.</param>
	public void PlaySoundEffect(int _tag){
        _audioSource.PlayOneShot(_clips[_tag]);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
