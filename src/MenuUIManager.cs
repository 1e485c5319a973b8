/*
 * Base behaviour for the menu UI. It holds the serialized panels and offers helpers to toggle the
 * back button, popup header, menu title and sync window. InitUI must run before the title helpers
 * and FindHistoryMenuTree, because it sets menuTitleLocalize and fills allWindows with the window
 * of every MenuTree under the root, including inactive ones. FindHistoryMenuTree then links each
 * window in GameManager.menuHistory to the MenuTree of a collected window that has the same title
 * key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class MenuUIManager : MonoBehaviour {

    public Cubemap cubemap;

    [SerializeField]
    protected GameObject intro;

    [SerializeField]
    protected GameObject backButton;

    [SerializeField]
    protected GameObject popupHeader;

    [SerializeField]
    protected GameObject mainMenuPanel;

    [SerializeField]
    protected GameObject mainHeader;

    [SerializeField]
    protected GameObject baseBg;

    [SerializeField]
    protected GameObject garagePanel;

    [SerializeField]
    protected GameObject garageObj;

    [SerializeField]
    protected GameObject header;

    [SerializeField]
    protected GameObject syncWindow;

    protected GameObject menuTitleObj;

    protected UICustomLocalize menuTitleLocalize;

    [HideInInspector]
    public Transform baseBgTransform;

    protected List<MenuWindow> allWindows = new List<MenuWindow>();

    protected void InitUI() {
        baseBgTransform = baseBg.transform;

        // The title object is the popup header itself, so ShowPopupHeader toggles the same object
        // twice and SetMenuTitle hides the whole popup header when given an empty key.
        menuTitleObj = popupHeader;
		if (menuTitleObj) {
			menuTitleLocalize = menuTitleObj.GetComponentInChildren<UICustomLocalize> ();
		}

        // Passing true includes inactive MenuTrees. The list is not cleared first, so each call
        // appends every window again.
        MenuTree[] menuTrees = transform.root.GetComponentsInChildren<MenuTree>(true);
        if(menuTrees != null && menuTrees.Length > 0) {
            foreach (MenuTree menuTree in menuTrees) {
                allWindows.Add(menuTree.window);
            }
        }
    }

    protected void ShowBackButton(bool show) {
        backButton.SetActive(show);
    }

    protected void ShowPopupHeader(bool show) {
        if(popupHeader != null) {
            popupHeader.SetActive(show);
        }
        if (menuTitleObj != null) {
            menuTitleObj.SetActive(show);
        }
    }

    protected void SetMenuTitle(string localize_key) {
        // A null or empty key hides the title object. A later non-empty key only localizes the
        // text and does not reactivate the object; ShowPopupHeader(true) does that.
        if (string.IsNullOrEmpty(localize_key) && menuTitleObj != null) {
            menuTitleObj.SetActive(false);
            return;
        }
        if (menuTitleLocalize != null) {
            menuTitleLocalize.Localize(localize_key);
        }
    }

    public void ShowSyncWindow() {
        syncWindow.SetActive(true);
    }

    public void CloseSyncWindow() {
        syncWindow.SetActive(false);
    }

    public void FindHistoryMenuTree() {
        // Matching uses a non-empty titleLocalizeKey. When several collected windows share a key,
        // the last one in allWindows wins; history windows without a key are left unchanged.
        foreach (MenuWindow window in GameManager.menuHistory) {
            foreach (MenuWindow w in allWindows) {
                if(!string.IsNullOrEmpty(window.titleLocalizeKey) && window.titleLocalizeKey.Equals(w.titleLocalizeKey)) {
                    window.menuTree = w.menuTree;
                }
            }
        }
    }
    
}
