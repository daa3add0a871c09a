/*
 * Draws the pause button, pause menu, exit confirmation and rate prompt with immediate-mode GUI,
 * and pauses the game through Time.timeScale. Start turns UnitSize into pixels and lays out every
 * button from it. In the menu scene, Start also decides from PlayerPrefs and
 * MenuManager.LastOriginalPassedSphereIndex whether to show the prompt. OnGUI picks a screen each
 * frame from InMenu, InSelect and InRate, and Escape walks the same states.
 */
using UnityEngine;

public class GameMenu : MonoBehaviour {
	/// <summary>
	/// Static, so it survives scene loads: it is true only for the first InitRate call after
	/// launch, which makes that first menu visit skip the prompt.
	/// </summary>
	private static bool _justStarted = true;
	/// <summary>
	/// Set in the Inspector as how many units fit across the shorter screen side; Start overwrites
	/// it with the resulting pixel size.
	/// </summary>
	public float UnitSize;
	public Texture2D TutorialHelperTexture;
	public Texture2D TutorialTexture;
	public Texture2D PauseTexture;
	public Texture2D ContinueTexture;
	public Texture2D GoToMenuTexture;
	public Texture2D MusicTexture;
	public Texture2D SoundTexture;
	public Texture2D MusicOffTexture;
	public Texture2D SoundOffTexture;
	public Texture2D AcceptTexture;
	public Texture2D DeclineTexture;
	public Texture2D BackTexture;

	public Texture2D RateLaterTexture;
	public Texture2D RateTexture;
	public bool InRate;

	protected bool InMenu = false;
	protected bool InSelect = false;

	protected Rect RightTopRect;
	protected Rect RightTutorRect;
	protected Rect RightTutorHelperRect;
	protected Rect CenterLeftRect;
	protected Rect CenterRightRect;
	protected Rect CenterUpRect;
	protected Rect CenterDownRect;
	protected Rect BottomLeftRect;
	protected Rect BottomRightRect;
	protected Rect FullscreenRect;
	
	protected GUIStyle style;

	/// <summary>
	/// PlayerPrefs key for the rate state; this class writes "later", "declinedOnce", "false" or
	/// "Rated", and treats an empty value as never shown.
	/// </summary>
	private static readonly string ShowRate = "ShowRate";

	private bool _showTutorial;
	
	private Rect _rateRect;
	private Rect _rateOk;
	private Rect _rateNo;
	private Rect _rateLater;
	
	private void Start() {
		style = new GUIStyle();
		// Example: on a 1920x1080 screen with UnitSize 8 in the Inspector, the unit becomes 1080 /
		// 8 = 135 pixels, and the pause button sits at x = 1920 - 168.75 = 1751.25, y = 33.75.
		UnitSize = Mathf.Min(Screen.width, Screen.height) / UnitSize;
		RightTopRect = new Rect(Screen.width - UnitSize * 1.25f, UnitSize * 0.25f, UnitSize, UnitSize);
		RightTutorRect = new Rect(Screen.width - UnitSize * 1.35f, UnitSize * 2, UnitSize, UnitSize);
		RightTutorHelperRect = new Rect(Screen.width - UnitSize * 4.5f, UnitSize * 2, UnitSize * 3.14f, UnitSize);
		
		CenterLeftRect = new Rect(Screen.width / 2f - UnitSize * 2, Screen.height / 2f - UnitSize / 2f, UnitSize, UnitSize);
		CenterRightRect = new Rect(Screen.width / 2f + UnitSize, Screen.height / 2f - UnitSize / 2f, UnitSize, UnitSize);
		CenterUpRect = new Rect(Screen.width / 2f - UnitSize / 2f + UnitSize / 8f, Screen.height / 2f - UnitSize * 2f, UnitSize, UnitSize);
		CenterDownRect = new Rect(Screen.width / 2f - UnitSize * 0.5f, Screen.height / 2f + UnitSize, UnitSize, UnitSize);
		FullscreenRect = new Rect(0, 0, Screen.width, Screen.height);
		BottomLeftRect = new Rect(Screen.width / 2f - UnitSize * 1.5f, Screen.height / 2f + UnitSize * 1.75f, UnitSize, UnitSize);
		BottomRightRect = new Rect(Screen.width / 2f + UnitSize * 0.5f, Screen.height / 2f + UnitSize * 1.75f, UnitSize, UnitSize);
		
		if (Application.loadedLevelName == "menu") {
			// The dialog is centred and capped at its texture size: each side is the smaller of
			// the unit-based size and the texture's.
			_rateRect = new Rect(Screen.width / 2.0f - Mathf.Min(UnitSize * 5.25f, RateTexture.width / 2f), 
                Screen.height / 2.0f - Mathf.Min(UnitSize * 2.7f, RateTexture.height / 2f), 
                Mathf.Min(UnitSize * 10.5f, RateTexture.width), 
                Mathf.Min(UnitSize * 5.4f, RateTexture.height));

			// xMin and yMax are set first because Rect's min setters keep the opposite edge fixed,
			// so setting xMax and yMin afterwards gives the intended size from the zero starting
			// rect. Accept sits two of its widths in from the right edge and half a unit above the
			// bottom.
			_rateOk.xMin = _rateRect.xMax - AcceptTexture.width * 2.0f;
			_rateOk.yMax = _rateRect.yMax - UnitSize * 0.5f;
			_rateOk.yMin = _rateOk.yMax - AcceptTexture.height;
			_rateOk.xMax = _rateOk.xMin + AcceptTexture.width;

			_rateNo.xMin = _rateRect.xMin + AcceptTexture.width;
			_rateNo.yMax = _rateRect.yMax - UnitSize * 0.5f;
			_rateNo.yMin = _rateNo.yMax - DeclineTexture.height;
			_rateNo.xMax = _rateNo.xMin + DeclineTexture.width;

			_rateLater.xMin = _rateRect.xMin + (_rateRect.width - RateLaterTexture.width) / 2f;
			_rateLater.yMax = _rateRect.yMax - UnitSize * 0.7f;
			_rateLater.yMin = _rateLater.yMax - RateLaterTexture.height;
			_rateLater.xMax = _rateLater.xMin + RateLaterTexture.width;

			// This is the only place the field is set, so the tutorial button and hint appear only
			// in the menu scene.
			_showTutorial = Application.loadedLevelName == "menu";
			
			InitRate();
		}
	}
	
	private void InitRate() {
		if (_justStarted) {
			_justStarted = false;
			return;
		}
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			InRate = false;
			return;
		}
		
		var playerPrefsState = PlayerPrefs.GetString(ShowRate);
		var neverShownBefore = string.IsNullOrEmpty(playerPrefsState);
		
		// Example: index 2 with nothing stored shows the prompt; "later" shows it again at any
		// index of 2 or more; "declinedOnce" shows it only at index 7; "false" and "Rated" never
		// match, so either one ends the prompt for good.
		var rightSphere = MenuManager.LastOriginalPassedSphereIndex == 2;
		var passedTut = MenuManager.LastOriginalPassedSphereIndex >= 2;
		var finalSphere = MenuManager.LastOriginalPassedSphereIndex == 7;

		var firstCondition = rightSphere && neverShownBefore;
		var secondCondition = passedTut && playerPrefsState == "later";
		var thirdCondition = finalSphere && playerPrefsState == "declinedOnce";
		
		InRate = firstCondition || thirdCondition || secondCondition;
	}

	
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			HandleEscapeBtn();
		}
	}
	
	private void HandleEscapeBtn() {
		// Escape closes the innermost layer first: an open menu resumes, an open rate dialog
		// counts as Later, and otherwise the game pauses.
		if (InMenu) {
			SetPause(false);
			return;
		}
		
		if (InRate) {
			RateLater();
			return;
		}
		
		SetPause(true);
	}
	void OnGUI() {
		if (InMenu) {
			GUI.DrawTexture(FullscreenRect, BackTexture);
			if (InSelect) {
				
				if (GUI.Button(BottomLeftRect, DeclineTexture, style)) {
					InSelect = false;
				}
				if (GUI.Button(BottomRightRect, AcceptTexture, style)) {
					if (Application.loadedLevelName == "menu") {
						Application.Quit();
					} else {
						// timeScale is global and is still 0 from the pause, so it is reset before
						// the menu scene loads.
						Time.timeScale = 1;
						Application.LoadLevel("menu");
					}
				}
			} else {
				if (GUI.Button(CenterUpRect, ContinueTexture, style)) {
					SetPause(false);
				}
				if (GUI.Button(CenterDownRect, GoToMenuTexture, style)) {
					InSelect = true;
				}
				if (UserSettings.MusicEnabled) {
					if (GUI.Button(CenterLeftRect, MusicTexture, style)) {
						UserSettings.SetMusicEnabled(!UserSettings.MusicEnabled);
					}
				} else {
					if (GUI.Button(CenterLeftRect, MusicOffTexture, style)) {
						UserSettings.SetMusicEnabled(!UserSettings.MusicEnabled);
					}
				}
				
				if (UserSettings.SoundEnabled) {
					if (GUI.Button(CenterRightRect, SoundTexture, style)) {
						UserSettings.SetSoundEnabled(!UserSettings.SoundEnabled);
					}
				} else {
					if (GUI.Button(CenterRightRect, SoundOffTexture, style)) {
						UserSettings.SetSoundEnabled(!UserSettings.SoundEnabled);
					}
				}
			}
		} else {
			if (InRate) {
				// This is set on every GUI pass while the dialog shows, so the game stays frozen
				// until CloseRate sets it back to 1.
				Time.timeScale = 0;
				GUI.DrawTexture(_rateRect, RateTexture);
				if (GUI.Button(_rateOk, AcceptTexture, style)) {
					Rate();
				}
				if (GUI.Button(_rateLater,RateLaterTexture, style)) {
					RateLater();
				}
				if (GUI.Button(_rateNo, DeclineTexture, style)) {
					DeclineRate();
				}
			} else {
				if (GUI.Button(RightTopRect, PauseTexture, style)) {
					SetPause(true);
				}
				if (_showTutorial && GUI.Button(RightTutorRect, TutorialTexture, style)) {
					Application.LoadLevel("tutorial");
				}
				if (_showTutorial && !UserSettings.TutorShown) {
					GUI.Box(RightTutorHelperRect, TutorialHelperTexture, style);
				}
			}
		}
	}
	
	/// <summary>
	/// Selections are cleared on both pause and resume, so no half-made selection stays active
	/// through the menu, and the menu opens without the exit confirmation.
	/// </summary>
	private void SetPause(bool isPaused) {
		Selector.Instance.UnselectAllPoints();
		Selector.Instance.UnselectSphere();
		InSelect = false;
		
		Time.timeScale = isPaused ? 0 : 1;
		InMenu = isPaused;
	}

	private void RateLater() {
		PlayerPrefs.SetString(ShowRate, "later");
		CloseRate();
	}

	private void DeclineRate() {
		var state = MenuManager.LastOriginalPassedSphereIndex >= 2 
                    && MenuManager.LastOriginalPassedSphereIndex < 7 ? "declinedOnce" : "false";
		PlayerPrefs.SetString(ShowRate, state);
		CloseRate();
	}

	private void Rate() {
		// "Rated" matches none of InitRate's conditions, so the prompt does not return.
		PlayerPrefs.SetString(ShowRate, "Rated");
		CloseRate();
		var storeLink = "https://play.google.com/store/apps/details?id=com.example.microcosmum";
		Application.OpenURL(storeLink);
	}

	private void CloseRate() {
		InRate = false;
		Time.timeScale = 1;
	}
}
