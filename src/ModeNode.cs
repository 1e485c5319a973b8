/*
 * Menu button for one game mode. Set stores the ModeObj, shows its ModeCore title, takes the
 * window of a MenuTree on the same object, and makes objToActive the only object that window
 * activates. OnEnable reapplies the serialized ModeObj, and a click registers the mode with
 * GameManager before the base navigation runs.
 */
using UnityEngine;

public class ModeNode : MenuButton {

	[SerializeField]
	private ModeObj modeObj;

	[SerializeField]
	private UILabel title;

	[SerializeField]
    private GameObject objToActive;

	[SerializeField]
	private UILabel[] detailLables;

	private ModeCore modeSetting;

	public override void Awake() {
		base.Awake();
	}

	public override void OnEnable() {
		base.OnEnable();
		Set (modeObj);
	}

	public override void OnClick() {
		GameManager.Instance.CreateMode(modeSetting);
		base.OnClick ();
	}

	public void Set(ModeObj _modeObj) {
		modeObj = _modeObj;
		modeSetting = modeObj.modeCore;
		title.text = modeSetting.title;		
		MenuTree mtree = GetComponent<MenuTree> ();
		if (mtree) {
			window = mtree.window;
		}
		if(objToActive != null) {
			window.objsToActive = new GameObject[1] {
				objToActive
			};			
		}
		FillDetails ();
	}

	void FillDetails() {
		if (detailLables == null || detailLables.Length == 0) {
		    return;
		}
	}
		
}
