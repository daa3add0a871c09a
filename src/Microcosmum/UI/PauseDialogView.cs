/*
 * Pause menu with resume, quit, sound and music buttons. Every time it is enabled, MenuManager
 * input is turned off. Resume or Escape restores time scale 1, hides the menu and turns input back
 * on. Quit asks through ConfirmDialog first, then exits the application from the "menu" scene or
 * returns to that scene from any other.
 */
using UnityEngine;

namespace Microcosmum.UI
{
  public class PauseDialogView : MonoBehaviour
  {
    [SerializeField]
    protected UIButton ResumeBtn;

    [SerializeField]
    protected UIButton QuitBtn;

    [SerializeField]
    protected UIButton SoundBtn;

    [SerializeField]
    protected UIButton MusicBtn;

    [SerializeField]
    protected ConfirmDialogView ConfirmDialog;

    private void Start()
    {
      Initialize();
    }

    private void Initialize()
    {
      EventDelegate.Add(ResumeBtn.onClick, OnResumePress);
      EventDelegate.Add(QuitBtn.onClick, OnQuitPress);
      EventDelegate.Add(SoundBtn.onClick, OnSoundPress);
      EventDelegate.Add(MusicBtn.onClick, OnMusicPress);

      UpdateBtns();
    }

    private void OnEnable()
    {
      // Each time the dialog opens, not only the first.
      MenuManager.InputEnabled = false;
    }

    private void UpdateBtns()
    {
      // Sprite names follow the stored settings, so they are refreshed after every toggle and once
      // at start.
      SoundBtn.normalSprite = UserSettings.SoundEnabled ? "sound" : "sound_off";
      MusicBtn.normalSprite = UserSettings.MusicEnabled ? "music" : "music_off";
    }

    private void OnSoundPress()
    {
      UserSettings.SetSoundEnabled(!UserSettings.SoundEnabled);
      UpdateBtns();
    }

    private void OnMusicPress()
    {
      UserSettings.SetMusicEnabled(!UserSettings.MusicEnabled);
      UpdateBtns();
    }

    private void OnQuitPress()
    {
      ConfirmDialog.Show(Quit);
    }

    private static void Quit()
    {
	    var inMenu = Application.loadedLevelName == "menu";

	    if (inMenu)
		    Application.Quit();
	    else
	    {
		    // timeScale is global and is not reset by loading a scene, so it goes back to 1 before
		    // leaving a paused game for the menu.
		    Time.timeScale = 1;
			Application.LoadLevel("menu");
	    }
    }

    private void OnResumePress()
    {
      Time.timeScale = 1;
      gameObject.SetActive(false);
      MenuManager.InputEnabled = true;
    }

    private void Update()
    {
      if (Input.GetKeyDown(KeyCode.Escape))
      {
        HandleEscapeBtn();
      }
    }

    /// <summary>
    /// Escape acts as resume while the dialog is active. Update does not run once it is hidden.
    /// </summary>
    private void HandleEscapeBtn()
    {
      OnResumePress();
    }
  }
}
