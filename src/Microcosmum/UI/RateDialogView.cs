/*
 * Rating prompt that pauses time and turns off MenuManager input when it starts. It records the
 * answer in PlayerPrefs under "ShowRate", the key MainPanelView.InitRate reads to decide whether
 * to show it again. Every answer, and Escape, ends in CloseRate, which restores time scale 1,
 * hides the dialog and turns input back on.
 */
using UnityEngine;

namespace Microcosmum.UI
{
    /// <summary>
    /// класс, описывающий кнопку и поведения
    /// </summary>
    public class RateDialogView : MonoBehaviour
    {
	    private const string ShowRate = "ShowRate";

	    [SerializeField]
	    protected UIButton AcceptBtn;

	    [SerializeField]
	    protected UIButton DeclineBtn;

	    [SerializeField]
	    protected UIButton LaterBtn;

        /// <summary>
        /// Start runs only on the first activation. MainPanelView shows this dialog at most once
        /// per scene load.
        /// </summary>
        private void Start()
        {
            Initialize();
            MenuManager.InputEnabled = false;
        }

        private void Initialize()
        {
            Time.timeScale = 0;
            
            EventDelegate.Add(AcceptBtn.onClick, OnAcceptPress);
            EventDelegate.Add(DeclineBtn.onClick, OnDeclinePress);
            EventDelegate.Add(LaterBtn.onClick, OnLaterPress);
        }

        private void OnAcceptPress()
        {
            Rate();
        }

        private void OnDeclinePress()
        {
            DeclineRate();
        }

        private void OnLaterPress()
        {
            RateLater();
        }

        private void RateLater()
        {
	        PlayerPrefs.SetString(ShowRate, "later");
	        CloseRate();
        }

        private void DeclineRate()
        {
	        // Declining with LastOriginalPassedSphereIndex from 2 to 6 stores "declinedOnce", so
	        // InitRate asks once more at exactly 7. Otherwise "false" ends the prompt for good.
	        // For example, declining at 2 means it is asked again at 7, while declining at 7 means
	        // never again.
	        var value = MenuManager.LastOriginalPassedSphereIndex >= 2 &&
	                    MenuManager.LastOriginalPassedSphereIndex < 7
		        ? "declinedOnce"
		        : "false";
	        PlayerPrefs.SetString( ShowRate, value );
            CloseRate();
        }

        private void Rate()
        {
	        // Stored before the store listing opens, so the prompt is not shown again even if the
	        // app is left.
	        PlayerPrefs.SetString(ShowRate, "Rated");
            CloseRate();

            var url = "https://play.google.com/store/apps/details?id=com.lanvalio.microcosmum";
            Application.OpenURL(url);
        }

        private void CloseRate()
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

        private void HandleEscapeBtn()
        {
	        // Escape counts as "later", so the prompt returns on the next menu load with an index
	        // of 2 or more.
	        RateLater();
        }
    }
}
