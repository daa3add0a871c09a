/*
 * Keeps one music player alive across scenes and plays a random clip from Resources, choosing menu
 * or game music by the loaded scene name. Update starts a new track whenever the last one ends,
 * and stops playback while music is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
	public static MusicPlayer Instance;

	private List<AudioClip> all_music;
	private List<AudioClip> menu_music;
	private List<AudioClip> game_music;
		
	void Awake() {
		if (Instance == null) {
			Instance = this;
			transform.parent = null;
			DontDestroyOnLoad (this);
			LoadSounds ();

		} else {
			// A duplicate from a newly loaded scene is destroyed, but the line after still runs,
			// so the surviving player switches to a track for the new scene.
			Destroy(gameObject);
		}
	
		Instance.PlayRandomTrack ();
	}

	//If this is the menu
	private bool InMenu { get {
			return Application.loadedLevelName == "menu";
		}
	}
	
	//If this is the game
	private bool InGame { get {
			return Application.loadedLevelName != "menu";
		}
	}
	
	private void LoadSounds() {
		if (all_music == null) {
			all_music = new List<AudioClip>();
			Object[] objects = Resources.LoadAll("Music");
			foreach (Object obj in objects) {
				all_music.Add((AudioClip)obj);
			}
		}
		
		if (menu_music == null) {
			menu_music = new List<AudioClip>();
			Object[] objects = Resources.LoadAll("Music/Menu");
			foreach (Object obj in objects) {
				menu_music.Add((AudioClip)obj);
			}
		}
		
		if (game_music == null) {
			game_music = new List<AudioClip>();
			Object[] objects = Resources.LoadAll("Music/Game");
			foreach (Object obj in objects) {
				game_music.Add((AudioClip)obj);
			}
		}
	}

	private void Play(AudioClip clip) {
		GetComponent<AudioSource>().clip = clip;
		GetComponent<AudioSource>().Play();
	}
	
	void Update ()
	{
		if (!UserSettings.MusicEnabled)
		{
			if (GetComponent<AudioSource>().isPlaying)
			{
				GetComponent<AudioSource>().Stop();
			}
		}
		else
		{
			if (!GetComponent<AudioSource>().isPlaying)
			{
				PlayRandomTrack();
			}
		}
	}
	
	public void PlayRandomTrack()
	{
		List<AudioClip> list  = null;
		
		// Falls back to the whole Music folder when the scene's own list is empty; with no clips
		// at all, nothing plays.
		if (InMenu && menu_music.Count > 0) {
			list = menu_music;
		} else if (InGame && game_music.Count > 0) {
			list = game_music;
		} else {
			list = all_music;
		}

		
		if (list.Count > 0)
		{
			int index = Random.Range(0, list.Count);
			Play(list[index]);
		}
	}
}
