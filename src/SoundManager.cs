using UnityEngine;

/// <summary>
/// Plays the garage or race music on one AudioSource and survives level loads.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static SoundManager instance;
	/// <summary>
	/// False while the player listens to the mix radio instead of the game's music.
	/// </summary>
	public static bool isGameMusicPlaying = true;

	public AudioSource audioSource;
	public AudioClip garageMusic;
	public AudioClip raceMusic;
	public bool playingGarageMusic;
	public bool playingRaceMusic;

	void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else if (instance != this) {
			Destroy(gameObject);
			return;
		}
		if (audioSource == null)
			audioSource = GetComponent<AudioSource>();
		audioSource.loop = true;
		audioSource.volume = PreferenceManager.AudioVolume;
		AudioListener.volume = PreferenceManager.SFXVolume;
	}

	/// <summary>
	/// Plays the garage clip while playingGarageMusic is set, else the race clip.
	/// </summary>
	public void PlayBGMusic() {
		audioSource.clip = playingGarageMusic ? garageMusic : raceMusic;
		audioSource.pitch = 1f;
		audioSource.Play();
	}

	public void ModifyBGMusicPitch(float pitch) {
		audioSource.pitch = pitch;
	}

	public void MuteAllMusic() {
		audioSource.mute = true;
	}

	public void UnMuteAllMusic() {
		audioSource.mute = false;
	}

	/// <summary>
	/// Switches between the game's music and the mix radio (which stops the game's music).
	/// </summary>
	public void ToggleMixRadio() {
		isGameMusicPlaying = !isGameMusicPlaying;
		if (isGameMusicPlaying)
			PlayBGMusic();
		else
			audioSource.Stop();
	}
}
