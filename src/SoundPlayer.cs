/*
 * Plays one-shot sound effects loaded from Resources/Sounds, keyed by clip name in a static
 * dictionary that is filled once and shared by every later instance. Each clip is throttled by its
 * SoundData, so it cannot replay within SoundThreshold seconds.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (AudioSource))]
public class SoundPlayer : MonoBehaviour
{
	public static SoundPlayer Instance;
	
	public static float SoundThreshold = 0.25f; // Delay between same sounds
	
	public class SoundData {
		public SoundData(float ttl, AudioClip clip) {
			TTL = ttl;
			Clip = clip;
		}

		public float TTL {get; private set;}
		public AudioClip Clip;
		
		private float _lastTime;
	
		public bool Validate() {
			
			// Example: with a TTL of 0.25, a play at 1.0 passes, one at 1.1 is rejected, and one
			// at 1.3 passes and moves _lastTime to 1.3.
			if (Time.time < _lastTime + TTL) return false;
			
			_lastTime = Time.time;
			return true;				
		}
	}
	
	private static Dictionary<string, SoundData> _sounds;
		
	[System.Obsolete("Use UserSettings.SoundEnabled instead")]
	public static bool Enabled
	{
		get
		{
			return UserSettings.SoundEnabled;
		}
	}
	
	void Awake() {
		Instance = this;
	
		if (_sounds != null) return;
		
		_sounds = new Dictionary<string, SoundData>();
		LoadSounds();
	}
	
	private static void LoadSounds() {
		Object[] objects = Resources.LoadAll("Sounds");
		foreach (Object obj in objects) {
			AudioClip clip = (AudioClip) obj;
			// When clip names repeat, the first clip loaded is kept.
			if (!_sounds.ContainsKey(clip.name)) {
				_sounds.Add(clip.name, new SoundData(SoundThreshold, clip));
			}
		}
	}
	
	protected void Play(AudioClip clip)
	{
		if (UserSettings.SoundEnabled)
		{
			GetComponent<AudioSource>().PlayOneShot(clip);
		}
	}
	
	public void Play(string trackName) {
		if (!_sounds.ContainsKey(trackName))
		{
			// An unknown name picks a random key that contains it, so "hit" could pick "hit1" or
			// "hit2"; each variant has its own throttle.
			trackName = GetRandomSound(trackName);
		}
		
		if (_sounds.ContainsKey(trackName)) {
			if (_sounds[trackName].Validate()) {
				Play(_sounds[trackName].Clip);
			}
		}
	}
	
	public void PlayClick() {
		Play("click");
	}
	
	private static string GetRandomSound(string name)
	{
		var variants = new List<string>();
		
		foreach (var d in _sounds)
		{
			if (d.Key.Contains(name))
			{
				variants.Add(d.Key);
			}
		}
		
		if (variants.Count == 0) return name;
		
		return variants[Random.Range(0, variants.Count)];
	}
}
