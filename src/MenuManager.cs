/*
 * Drives menu navigation. Each screen is a MenuWindow holding an optional menu tree, objects to
 * show and hide, a header and popup flags, and these windows are kept as a stack in
 * GameManager.menuHistory. OnMenuButtonClicked hides the current top window with GoBack(false),
 * then opens the new one, which pushes it. GoBack(true) pops the top and reopens the one below.
 * Opening a window with a tree steps a background scale up going forward and down going back,
 * while windows without a tree reset it.
 */
using UnityEngine;
using System.Collections.Generic;

class MenuManager : MenuUIManager
{
    public static MenuManager Instance;
    /// <summary>
    /// lastBgScale is the scale reached by the last AnimateBg call and the base for the next step;
    /// toBgScale is the tween target.
    /// </summary>
    private Vector3 lastBgScale		= Vector3.one;
    private Vector3 toBgScale		= Vector3.one;
    /// <summary>
    /// Passed to MenuTree.Open and Close; it is cleared when the history empties.
    /// </summary>
    private MenuNode lastClickedNode;

    public bool syncProfileButtonClicked		= false;
    public bool recoverProfileButtonClicked		= false;

    public SyncDisplayData syncRemoteProgress		= new SyncDisplayData();

    /// <summary>
    /// Setting the time scale to 1 keeps time-based updates running at normal speed in the menu.
    /// </summary>
    void Awake()
    {
        InitUI();
        Time.timeScale	= 1f;
        Instance = this;
        GameManager.Instance.Reset();
    }
    
    void Start()
    {
        ShowMainScreen(true);
    }

    void ShowLatestScreen()
    {
        // A null or empty history falls back to the main screen. Otherwise the tree is rebuilt and
        // the top window reopened as a history return.
        if (GameManager.menuHistory == null || GameManager.menuHistory.Count == 0)
        {
            ShowMainScreen(true);
        }

        else
        {
            FindHistoryMenuTree();
            OpenMenuWindow(GameManager.menuHistory[GameManager.menuHistory.Count - 1], true);
        }
    }
    
    void ShowHideMenuObjs(GameObject[] objs, bool show)
    {
        // Null arrays and null entries are skipped, so windows may leave either list unset.
        if (objs != null && objs.Length > 0)
        {
            for (int i = 0; i < objs.Length; i++)
            {
                if (objs[i] != null)
                {
                    objs[i].SetActive(show);
                }
            }
        }
    }

    /// <summary>
    /// Set when a window without a tree opens, so the next AnimateBg keeps the previous scale
    /// instead of stepping.
    /// </summary>
    private bool forceBgAnimateFwd = false;
    void OpenMenuWindow(MenuWindow _window, bool fromHistory = false)
    {
        // A window with no tree and nothing to activate has nothing to show, so the main screen
        // opens instead.
        if (_window.menuTree == null)
        {
            if (_window.objsToActive == null || _window.objsToActive.Length == 0)
            {
                ShowMainScreen(true);
                return;
            }
        }

        if (_window.isPopup)
        {
            SetMenuTitle(_window.titleLocalizeKey);
        }
        

        if (_window.menuTree != null)
        {
            _window.menuTree.Open(fromHistory, lastClickedNode);
            AnimateBg(fromHistory);
			
			if(_window.header != null)
			{
				// The shared header and the window's own header are shown together, and GoBack
				// hides them together.
				header.SetActive(true);
				_window.header.SetActive(true);	
			}
        }
        else
        {
            forceBgAnimateFwd = true;
            ResetBg();
        }

        // A fresh window is used when the history is empty, so the comparison below needs no
        // separate empty check.
        MenuWindow lastItemInHistory = new MenuWindow();
        if (GameManager.menuHistory.Count > 0)
        {
            lastItemInHistory = GameManager.menuHistory[GameManager.menuHistory.Count - 1];
        }

        // A window is pushed only when its tree differs from the top's. Reopening from history is
        // therefore not pushed twice, and two tree-less windows in a row do not stack. Example:
        // main screen (tree) then garage (no tree) pushes the garage.
        if (lastItemInHistory.menuTree != _window.menuTree)
        {
            GameManager.menuHistory.Add(_window);
        }

        // The back button appears only for non-popup windows with at least one window below them.
        ShowBackButton(!_window.isPopup && GameManager.menuHistory.Count > 1);


        // Hiding before showing means an object listed in both arrays ends up active.
        ShowHideMenuObjs(_window.objsToDeactive, false);
        ShowHideMenuObjs(_window.objsToActive, true);
    }
        
    public void OnMenuButtonClicked(MenuWindow _window, MenuNode _node)
    {
        try
        {
            // Logging failures are ignored so navigation still happens.
            FirebaseManager.Instance.LogScreen(_window.titleLocalizeKey);
        }
        catch { }

        lastClickedNode = _node;
        // GoBack(false) hides the top window but keeps it in history, so the new window stacks
        // above it.
        GoBack(false);
        OpenMenuWindow(_window);
    } 

    public void GoBack(bool removeFromHistory = false)
    {
		TopMsgUI.Instance.Hide(); 
			
        if (GameManager.menuHistory == null || GameManager.menuHistory.Count == 0)
        {
            return;
        }
        
        MenuWindow lastWindow = GameManager.menuHistory[GameManager.menuHistory.Count - 1];

        // A top window with no tree and an empty activation list has nothing to undo.
        if (lastWindow.menuTree == null && lastWindow.objsToActive != null && lastWindow.objsToActive.Length == 0)
        {
            return;
        }

        // Close is called only while the tree object is active, so a tree hidden elsewhere is not
        // closed again.
        if (lastWindow.menuTree != null && lastWindow.menuTree.gameObject.activeSelf)
        {
            lastWindow.menuTree.Close(removeFromHistory, lastClickedNode);
        }

        if (lastWindow.header != null) 
        {
			lastWindow.header.SetActive(false);
			header.SetActive(false);	
        }

        // This reverses OpenMenuWindow: objects the window hid are shown again, and those it
        // showed are hidden.
        ShowHideMenuObjs(lastWindow.objsToDeactive, true);
        ShowHideMenuObjs(lastWindow.objsToActive, false);

        if (removeFromHistory)
        {
            GameManager.menuHistory.RemoveAt(GameManager.menuHistory.Count - 1);

            // A popup flagged popupClose discards the whole history and returns to the main screen
            // instead of to the window below.
            if (lastWindow.isPopup && lastWindow.popupClose)
            {
                GameManager.menuHistory = new List<MenuWindow>();
                ShowMainScreen();
                return;
            }

            if (GameManager.menuHistory.Count > 0)
            {
                MenuWindow window = GameManager.menuHistory[GameManager.menuHistory.Count - 1];
                // The window below reopens as a history return, so its tree opens backwards and
                // the background steps down.
                OpenMenuWindow(window, true);
            }
            else
            {
                // With the history empty there is nothing to go back to, so the back button and
                // the last node are cleared.
                lastClickedNode = null;
                ShowBackButton(false);
            }
        }
    }

    public void ShowMainScreen(bool direct = true)
    {
        MenuWindow w = new MenuWindow();
        w.menuTree = mainMenuPanel.GetComponent<MenuTree>();
        w.isPopup = false;
        w.header = mainHeader;
        w.titleLocalizeKey = "Main Menu";

        // When entered indirectly and not after a race, the main window is pushed first and the
        // intro opened above it, so going back from the intro reaches the main menu.
        if (!direct && !GameManager.isRaced)
        {
            GameManager.menuHistory.Add(w);

            MenuWindow w2 = new MenuWindow();
            w2.objsToActive = new GameObject[] { intro };
            w2.objsToDeactive = new GameObject[] { mainMenuPanel };
            w2.isPopup = false;
            w2.titleLocalizeKey = "intro";

            OnMenuButtonClicked(w2, null);
            ResetBg();
            lastBgScale = Vector3.one;
        }
        else
        {
            OnMenuButtonClicked(w, null);
            ResetBg();
            lastBgScale = Vector3.one;
        }
    }

    public void GoToGarage()
    {
        MenuWindow w = new MenuWindow();
        // The garage window has no tree, so opening it resets the background scale instead of
        // stepping it.
        w.objsToActive = new GameObject[] { garagePanel, garageObj };
        w.objsToDeactive = new GameObject[] { baseBg };
        w.isPopup = false;
        w.titleLocalizeKey = "GARAGE";
        OnMenuButtonClicked(w, null);
    }

    public void ShowVehicleControls(MenuTree controlTree)
    {

        MenuWindow controlWindow = new MenuWindow();
        controlWindow.menuTree = controlTree;
        controlWindow.titleLocalizeKey = "CONTROLS";
        OpenMenuWindow(controlWindow);

    }

    public void GoToChallenges()
    {
        // Every SelectGameModeButton in the scene whose mode is "Challenge" is clicked.
        SelectGameModeButton[] objs = (SelectGameModeButton[])FindObjectsOfType(typeof(SelectGameModeButton));

        if (objs != null && objs.Length > 0)
        {
            foreach (SelectGameModeButton g in objs)
            {
                if (g.mode == "Challenge")
                {
                    g.OnClick();
                }
            }
        }
    }

    public void ShowSyncProgressWindow(SyncDisplayData remoteData)
    {
        // The data is stored before the window opens, so the sync window can read it from
        // syncRemoteProgress.
        syncRemoteProgress = remoteData;
        ShowSyncWindow();
    }


    void AnimateBg(bool removeFromHistory)
    {
        // Forward navigation adds 0.15 to each axis and back navigation subtracts it. Example:
        // from 1, two forward steps reach 1.15 and 1.3, a third stays at 1.3 after clamping, and
        // one back step gives 1.15.
        bool addDepth = !removeFromHistory;

        if (forceBgAnimateFwd)
        { 
            forceBgAnimateFwd = false;
            toBgScale = lastBgScale;
        }
        else
        {
            if (addDepth)
                toBgScale = new Vector3(lastBgScale.x + 0.15f, lastBgScale.y + 0.15f, lastBgScale.z + 0.15f);
            else
                toBgScale = new Vector3(lastBgScale.x - 0.15f, lastBgScale.y - 0.15f, lastBgScale.z - 0.15f);
        }
		
        Vector3 t = toBgScale;
        // The scale is kept between 1 and 1.3, with y and z taken from the clamped x.
        t.x = Mathf.Clamp(t.x, 1, 1.3f);
        t.y = Mathf.Clamp(t.x, 1, 1.3f);
        t.z = Mathf.Clamp(t.x, 1, 1.3f);
        toBgScale = t;
        
        lastBgScale = toBgScale;
        TweenScale.Begin(baseBg, 0.4f, toBgScale);
    }
    
    /// <summary>
    /// Only the tween target is reset here. Callers that need the next step to start from 1 also
    /// reset lastBgScale, as ShowMainScreen does.
    /// </summary>
    void ResetBg()
    {
        toBgScale = Vector3.one;
        TweenScale.Begin(baseBg, 0.4f, toBgScale);
    }
}
