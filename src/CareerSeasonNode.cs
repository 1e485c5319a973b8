/*
 * Fills one season tile from the Season held by the parent CreatedListNode, showing its title,
 * art, lock notice, completion mark and an events-done counter. OnEnable also points the inherited
 * window at the extra object from the list node. OnClick passes that window and node to
 * SetProperties before MenuButton handles navigation. A click on a locked season only shows a
 * message; otherwise the season id is stored in GameManager.cachedSeasonId first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CareerSeasonNode : MenuButton {
	
	[SerializeField]
	private UILabel title;
	
	[SerializeField]
	private UILabel eventsProgressLabel;

	[SerializeField]
	private GameObject raceObj;

	[SerializeField]
	private GameObject lockedObj;

	[SerializeField]
	private GameObject completedObj;

	private UISprite seasonSprite;

	private Season selectedSeason;

	private bool completed;

	private bool locked = true;

	private string seasonId;

	private string prevSeason;

	public override void Awake() {
		base.Awake();
	}

	public override void OnEnable() {
		base.OnEnable();

		CreatedListNode listNode = GetComponentInParent<CreatedListNode>();
		selectedSeason = listNode.GetObject() as Season;
		seasonId = selectedSeason.id;

		GameObject obj = listNode.GetExtraObject ();
		MenuTree mtree = obj.GetComponent<MenuTree> ();
		// If the extra object has a MenuTree, its window replaces the inherited one; otherwise the
		// existing window is kept and told to activate that object alone.
		if (mtree) {
			window = mtree.window;
		} else {
			window.objsToActive = new GameObject[1] {
				obj
			};
		}

		
		title.text = selectedSeason.GetLocalization();

		seasonSprite = GetComponent<UISprite>();
		seasonSprite.atlas = selectedSeason.menuAtlas;
		seasonSprite.spriteName = selectedSeason.menuSpriteName;

		// Same pattern as for events: the first key is the lock flag and the first value names the
		// season to finish first.
		Dictionary<bool, string> lockInfo = GameManager.Instance.IsSeasonLocked(seasonId);
		locked = lockInfo.Keys.First();
		if (locked) {
			prevSeason = lockInfo.Values.First();
			lockedObj.GetComponentInChildren<UILabel> ().text = Custom.GetLocalizeStr ("finish_prev_season", prevSeason);
		}
		lockedObj.SetActive(locked);

		completed = GameManager.Instance.IsSeasonCompleted(seasonId);
		completedObj.SetActive(completed);

		// The counter shows only for an open, unfinished season, e.g. "3/8" when three of its
		// eight career events are done.
		bool progressActive = !completed && !locked;
		eventsProgressLabel.transform.parent.gameObject.SetActive(progressActive);
		if(progressActive) {
			int doneEventCount = GameManager.Instance.GetCompletedEventsCount(seasonId);
			eventsProgressLabel.text = doneEventCount + "/" + selectedSeason.careerEvents.Length;
		}
		
		raceObj.SetActive(!(completed || locked));
		
		// Invoke finds Snap by its name, so renaming Snap would stop MakePixelPerfect from running
		// after the 0.04 second delay, with no error.
		Invoke("Snap", 0.04f);
	}

	private void Snap() {
		seasonSprite.MakePixelPerfect ();
	}

	public override void OnClick() {
		SetProperties(window, node);
		if (locked) {
			TopMsgUI.Instance.Message(TopMsgType.Info, "INFO", "season_locked_msg", prevSeason, true);
			return;
		}
		// The id is cached before base.OnClick, so it is already set when the menu moves on.
		GameManager.cachedSeasonId = seasonId;
		base.OnClick ();
	}
	
}
