// Stand-in for NGUI (the UI plug-in): UICamera, the event sender; not NGUI's own code. Written from the game's calls.
// There is no pointer or raycast here: events (OnClick, OnHover, OnPress, OnDrag, OnDragEnd, OnSelect) reach an
// object only through Notify, from the game or a test, and currentTouch is the one pointer those events describe.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme
	{
		Touch,
		Controller,
	}

	public enum ClickNotification
	{
		None,
		Always,
	}

	/// <summary>The pointer: its drag delta, and whether its release should still count as a click.</summary>
	public class MouseOrTouch
	{
		public Vector2 delta;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	/// <summary>The game runs on a phone, so input starts as touch.</summary>
	public static ControlScheme currentScheme { get; set; } = ControlScheme.Touch;

	/// <summary>Sends the message funcName (with obj as its argument) to every script on go, if go is active.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
