// Stand-in for NGUI (the UI plug-in): buttons, toggles, inputs and small UI helpers; not NGUI's own code.
// Written from the game's calls. There is no input handling: values change only when code sets them.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the interactive NGUI components.</summary>
public class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>
/// Keeps a button's state colours. The widget on the same object shows defaultColor while the button is
/// enabled and disabledColor while it is not.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.gray;

	private bool mInit;
	private Color mStartingColor;
	private Color mDefaultColor;

	/// <summary>Starts as the widget's own colour.</summary>
	public Color defaultColor
	{
		get
		{
			Init();
			return mDefaultColor;
		}
		set
		{
			Init();
			mDefaultColor = value;
			ApplyColor();
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>Makes the default colour the one the widget had at first again.</summary>
	public void ResetDefaultColor()
	{
		Init();
		defaultColor = mStartingColor;
	}

	private void Init()
	{
		if (mInit)
		{
			return;
		}
		mInit = true;
		UIWidget w = GetComponent<UIWidget>();
		mStartingColor = w != null ? w.color : Color.white;
		mDefaultColor = mStartingColor;
	}

	protected void ApplyColor()
	{
		Init();
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
		{
			w.color = isEnabled ? mDefaultColor : disabledColor;
		}
	}
}

/// <summary>
/// A clickable button. Disabling it turns its collider off (so it can no longer be hit); without a collider
/// the state is kept in a flag.
/// </summary>
public class UIButton : UIButtonColor
{
	[SerializeField]
	private bool mIsEnabled = true;

	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col != null ? col.enabled : mIsEnabled;
		}
		set
		{
			if (isEnabled == value)
			{
				return;
			}
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				mIsEnabled = value;
			}
			ApplyColor();
		}
	}
}

/// <summary>An on/off checkbox.</summary>
public class UIToggle : UIWidgetContainer
{
	[SerializeField]
	private bool mValue;

	public bool value
	{
		get { return mValue; }
		set { mValue = value; }
	}
}

/// <summary>A text field. onSubmit is run by whoever submits it; a change of value runs onChange.</summary>
public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	private string mValue = "";

	public string value
	{
		get { return mValue; }
		set { Set(value); }
	}

	public void Set(string value, bool notify = true)
	{
		value = value ?? "";
		if (mValue == value)
		{
			return;
		}
		mValue = value;
		if (notify)
		{
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>Which object a controller moves to from this one.</summary>
public class UIKeyNavigation : MonoBehaviour
{
	public GameObject onUp;
	public GameObject onDown;
	public GameObject onLeft;
	public GameObject onRight;
	public GameObject onClick;
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnEnable,
		OnDisable,
	}
}

/// <summary>Localizes the label on its object: key is the localization key, value the text shown.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	public string value
	{
		set
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null)
			{
				label.text = value;
			}
		}
	}
}
