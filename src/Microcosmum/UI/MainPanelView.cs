/*
 * Drives a panel that in any scene handles pause and Escape. In the "menu" scene it also runs the
 * title, tutorial and buy buttons, a rate prompt, and level pages chosen by tab buttons. Each page
 * scrolls vertically between its own limits, by dragging in fixed steps or with the up and down
 * buttons. The page keeps moving afterwards with inertia that is multiplied by a factor each
 * frame. The chosen page and every page's height live in static fields, so loading the menu scene
 * again restores them.
 */
using System;

using UnityEngine;

namespace Microcosmum.UI
{
  /// <summary>
  /// ExecuteInEditMode makes Start and Update run in the editor too, so both return early unless
  /// the game is playing.
  /// </summary>
  [ExecuteInEditMode]
  public class MainPanelView : MonoBehaviour {

    /// <summary>
    /// One level page: its root object, the tab button that shows it, and the lowest and highest y
    /// its root may be scrolled to.
    /// </summary>
    [Serializable]
    protected class PageData
    {
      public GameObject Page;
      public UIButton Btn;
      public float ScrollMinY;
      public float ScrollMaxY;
    }

    /// <summary>
    /// Static so the chosen page outlives a scene load and is shown again by InitLevelsPage.
    /// </summary>
    protected static int CurrentLevelPage = 0;

    [SerializeField]
    protected GameObject PauseDialog;

    [SerializeField]
    protected UIButton PauseBtn;

    [SerializeField]
    protected UIButton TutorialBtn;

    [SerializeField]
    protected UIEventTrigger ScrollTrigger;

    [SerializeField]
    protected GameObject TutorialHint;

    [SerializeField]
    protected GameObject RateDialog;

    [SerializeField]
    protected GameObject Title;


    /// <summary>
    /// World units a page moves per drag event, whatever the drag speed.
    /// </summary>
    [SerializeField]
    protected float PageScrollStep = 1f;

    [SerializeField]
    protected PageData[] LevelPages;

    [SerializeField]
    protected UIButton ScrollDownBtn;

    [SerializeField]
    protected UIButton ScrollUpBtn;

    /// <summary>
    /// Size of the inertia direction set by the scroll buttons. Down is positive y.
    /// </summary>
    [SerializeField]
    protected float BtnScrollSpeed = 1f;

    [SerializeField]
    protected GameObject BuyBtn;

    #region Scrolling

    /// <summary>
    /// Set by ApplyInertia and cleared by StopInertia. ProcessInertia moves the page only while it
    /// is true.
    /// </summary>
    private bool _applyInertia;

    private const float MinInertia = 0.1f;
    private const float StartInertia = 1f;

    private float _currentInertia;

    /// <summary>
    /// Signed per-frame step. A drag sets it to the distance the last drag event actually moved,
    /// which is 0 at a limit.
    /// </summary>
    private float _inertiaDirection;

    /// <summary>
    /// The inertia is multiplied by this each frame. It must be below 1 for the inertia to fall to
    /// MinInertia and stop by itself.
    /// </summary>
    private float _inertiaDecriment;

    [SerializeField]
    protected float DefaultInertiaDecriment = 0.25f;

    [SerializeField]
    protected float BtnsInertiaDecriment = 0.95f;

    private readonly Color _inactiveBtnColor = new Color( 1, 1, 1, 0.5f );

    private readonly Color _activeBtnColor = Color.white;

    /// <summary>
    /// Static copy of each page's y, refreshed every menu frame and used to put the pages back when
    /// the menu scene loads again. Its length is fixed by the first LevelPages array it was built
    /// for.
    /// </summary>
    private static float[] _pageCachedPositions;

    #endregion

    // Use this for initialization
    void Start () {
      if( !Application.isPlaying )
        return;

      Initialize();
    }

    private void Initialize()
    {
      EventDelegate.Add(PauseBtn.onClick, OnPausePress);
      EventDelegate.Add(TutorialBtn.onClick, OnTutorialPress);

      var isMainMenu = Utils.IsMainMenu();

      MenuManager.InputEnabled = true;

      if (isMainMenu)
      {
        InitRate();
      }

      // In the menu this is overridden by ShowPage at the end of InitLevelsPage, which hides the
      // buy button on page 0.
      BuyBtn.SetActive( !MenuManager.IsPurchased() && isMainMenu );

      InitBtns(isMainMenu);
    }

    private void InitBtns(bool isMainMenu)
    {
      Title.SetActive(isMainMenu);

      TutorialBtn.gameObject.SetActive(isMainMenu);
      // The hint shows in any scene until the tutorial is marked as shown.
      TutorialHint.SetActive(!UserSettings.TutorShown);

      ScrollDownBtn.gameObject.SetActive(isMainMenu);
      ScrollUpBtn.gameObject.SetActive(isMainMenu);
      ScrollTrigger.gameObject.SetActive(isMainMenu);

      foreach (var pageData in LevelPages)
      {
        pageData.Btn.gameObject.SetActive(isMainMenu);
      }

      // Level pages get their handlers only in the menu scene.
      if (!Application.isPlaying || !isMainMenu)
      {
        return;
      }

      InitLevelsPage();
    }

    private void InitLevelsPage()
    {
      for (int i = 0; i < LevelPages.Length; i++)
      {
        // Copy the loop index: a captured i would read LevelPages.Length by the time a tab is
        // clicked.
        var i1 = i;
        EventDelegate.Add(LevelPages[i].Btn.onClick, () => ShowPage(i1));
      }

      EventDelegate.Add( ScrollTrigger.onDrag, OnPageDrag );
      EventDelegate.Add( ScrollTrigger.onDragEnd, OnPageDragEnd );
      
      EventDelegate.Add(ScrollDownBtn.onClick, OnPageDown);
      EventDelegate.Add(ScrollUpBtn.onClick, OnPageUp);

      // restore
      if (_pageCachedPositions == null)
      {
        // First menu load: allocate the cache and fill it from the pages' positions in the scene.
        _pageCachedPositions = new float[LevelPages.Length];
        CachePositions();
      }
      else
      {
        // Later loads restore only y. x and z keep their scene values.
        for (int i = 0; i < LevelPages.Length; i++)
        {
          var levelPage = LevelPages[i];
          var pos = levelPage.Page.transform.position;
          pos.y = _pageCachedPositions[i];
          levelPage.Page.transform.position = pos;
        }
      }

      // Called last so that its button states win over the ones set in Initialize.
      ShowPage(CurrentLevelPage);
    }

    private void OnPageDown()
    {
      _inertiaDirection = BtnScrollSpeed;
      // With the default button values (speed 1, factor 0.95) the inertia stops after 45 frames,
      // having moved about 18 units.
      ApplyInertia(BtnsInertiaDecriment);
    }

    private void OnPageUp()
    {
      _inertiaDirection = -BtnScrollSpeed;
      ApplyInertia(BtnsInertiaDecriment);
    }

    /// <summary>
    /// Page 0 has no scroll or buy buttons. Every page is hidden and its tab dimmed, then only the
    /// chosen page, if it is in range, is shown with a white tab. An index past the end leaves all
    /// pages hidden.
    /// </summary>
    private void ShowPage(int idx)
    {
      var scrollingAvailable = idx != 0;
      BuyBtn.SetActive(!MenuManager.IsPurchased() && scrollingAvailable);

      ScrollDownBtn.gameObject.SetActive(scrollingAvailable);
      ScrollUpBtn.gameObject.SetActive(scrollingAvailable);

      // Stops inertia so that it cannot carry over onto the new page.
      StopInertia();

      foreach (var pageData in LevelPages)
      {
        pageData.Page.SetActive(false);
        pageData.Btn.defaultColor = _inactiveBtnColor;
      }

      CurrentLevelPage = idx;

      if (LevelPages.Length <= idx)
      {
        return;
      }

      var pageData1 = LevelPages[idx];
      pageData1.Page.SetActive(true);
      pageData1.Btn.defaultColor = _activeBtnColor;
    }
    
    private void OnPageDrag()
    {
      // scroll page
      var pageData = LevelPages[CurrentLevelPage];
      var pageTransform = pageData.Page.transform;
      var pos = pageTransform.position;

      // Each drag event moves exactly one PageScrollStep in the sign of the finger's vertical
      // delta, then clamps. For example, with step 1, y 3.5 and limits 0..4, an upward drag gives
      // 4 and a downward one 2.5.
      pos.y = Mathf.Clamp( pos.y + Mathf.Sign( UICamera.currentTouch.delta.y ) * PageScrollStep, pageData.ScrollMinY, pageData.ScrollMaxY );
      
      // The actual move, not the step, becomes the inertia direction, so a drag that ends at a
      // limit leaves no inertia.
      _inertiaDirection = pos.y - pageTransform.position.y;
      
      pageTransform.position = pos;

      ClampPagePos(CurrentLevelPage);
    }

    private void ClampPagePos(int idx)
    {
      var pageData = LevelPages[idx];
      var pos = pageData.Page.transform.position;

      pos.y = Mathf.Clamp( pos.y, pageData.ScrollMinY, pageData.ScrollMaxY );
      
      pageData.Page.transform.position = pos;
    }

    private void OnPageDragEnd()
    {
      ApplyInertia(DefaultInertiaDecriment);
    }

    private void ApplyInertia(float decriment)
    {
      _applyInertia = true;
      // The starting size is |direction|. For example, a drag ending with direction 2 and factor
      // 0.25 moves 4, then 1, then 0.25, after which the inertia is 0.03, at most 0.1, and stops.
      _currentInertia = StartInertia * Mathf.Abs( _inertiaDirection );
      _inertiaDecriment = decriment;
    }

    private void StopInertia()
    {
      _applyInertia = false;
    }


    private void ProcessInertia()
    {
      if (!_applyInertia)
      {
        return;
      }

      var pageData = LevelPages[CurrentLevelPage];
      var pos = pageData.Page.transform.position;

      pos.y += _currentInertia * _inertiaDirection;
      pageData.Page.transform.position = pos;

      _currentInertia *= _inertiaDecriment;

      // Clamping after the move keeps inertia from pushing past the page limits. Inertia keeps
      // running at a limit until it decays.
      ClampPagePos(CurrentLevelPage);

      if (_currentInertia <= MinInertia)
      {
        StopInertia();
      }
    }

    private void Update()
    {
      if (!Application.isPlaying)
        return;

      if (Input.GetKeyDown(KeyCode.Escape))
      {
        HandleEscapeBtn();
      }
      // Must stay after the Escape check, or HandleEscapeBtn would lose the previous frame's
      // dialog state.
      _dialogWasOpen = DialogOpen;

      // Other scenes have no page scrolling to update.
      if (!Utils.IsMainMenu())
        return;

      ProcessInertia();

      // Cached every frame so the static copy matches the page positions whenever the scene is
      // left.
      CachePositions();
      ProcessScrollBtns();
    }

    private void ProcessScrollBtns()
    {
      var pageData = LevelPages[CurrentLevelPage];
      var pos = pageData.Page.transform.position.y;

      // Down moves toward ScrollMaxY and up toward ScrollMinY, so each button greys out at the
      // limit it moves to.
      ScrollDownBtn.defaultColor = pageData.ScrollMaxY <= pos ? ScrollDownBtn.disabledColor : Color.white;
      ScrollUpBtn.defaultColor = pageData.ScrollMinY >= pos ? ScrollUpBtn.disabledColor : Color.white;
    }
    
    private void CachePositions()
    {
      for (int i = 0; i < LevelPages.Length; i++)
      {
        _pageCachedPositions[i] = LevelPages[i].Page.transform.position.y;
      }
    }

    /// <summary>Whether a dialog was open at the end of this view's last Update.</summary>
    private bool _dialogWasOpen;

    private bool DialogOpen
    {
      get { return RateDialog.gameObject.activeInHierarchy || PauseDialog.gameObject.activeInHierarchy; }
    }

    private void HandleEscapeBtn()
    {
      // While a dialog is open, Escape is left to that dialog, also when the dialog has already
      // closed itself on this Escape in an earlier Update of the frame.
      if (_dialogWasOpen || DialogOpen)
      {
        return;
      }
      
      OnPausePress();
    }
    
    #region Rate
    
    /// <summary>
    /// Runs only with a network connection. GetString gives an empty string for a missing key. The
    /// prompt shows on a first visit when LastOriginalPassedSphereIndex is exactly 2, after "later"
    /// at 2 or more, and after "declinedOnce" only at exactly 7. "Rated" and "false" match none of
    /// these.
    /// </summary>
    private void InitRate()
    {
      if (Application.internetReachability == NetworkReachability.NotReachable)
      {
        return;
      }

      var showRate = PlayerPrefs.GetString("ShowRate");

      var needShowForTheFirstTime = string.IsNullOrEmpty(showRate);

      var needShow = MenuManager.LastOriginalPassedSphereIndex == 2 && needShowForTheFirstTime;
      var showAfterLater = MenuManager.LastOriginalPassedSphereIndex >= 2 && showRate == "later";
      var showAfterDeclinedOnce = MenuManager.LastOriginalPassedSphereIndex == 7 && showRate == "declinedOnce";

      if (needShow || showAfterDeclinedOnce || showAfterLater)
      {
        ShowRate();
      }
    }

    private void ShowRate()
    {
      RateDialog.SetActive(true);
    }
    
    #endregion
     
    private static void OnTutorialPress()
    {
      Application.LoadLevel("tutorial");
    }

    private void OnPausePress()
    {
      // clear select block
      Selector.Instance.UnselectAllPoints();
      Selector.Instance.UnselectSphere();

      // Scaled time stays stopped until something sets timeScale back to 1.
      Time.timeScale = 0;
      PauseDialog.SetActive(true);
    }
  }
}
