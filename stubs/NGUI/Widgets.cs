// Stand-in for NGUI (the UI plug-in): widgets and panels; not NGUI's own code. Written from the game's calls.
// Nothing is drawn: every widget keeps the values the game gives it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of panels and widgets: something with an alpha and a cached transform.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform { get { return transform; } }
}

/// <summary>A drawable element with a colour; its alpha is the colour's alpha.</summary>
public class UIWidget : UIRect
{
	[SerializeField]
	protected Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	/// <summary>Snaps the widget to whole pixels: a rounded local position and a scale of +/-1.</summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(System.MathF.Round(p.x), System.MathF.Round(p.y), System.MathF.Round(p.z));
		Vector3 s = t.localScale;
		t.localScale = new Vector3(s.x < 0f ? -1f : 1f, s.y < 0f ? -1f : 1f, 1f);
	}
}

/// <summary>A sprite that can be partly filled (0 = empty, 1 = full).</summary>
public class UIBasicSprite : UIWidget
{
	[SerializeField]
	protected float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
	}
}

public class UILabel : UIWidget
{
	[SerializeField]
	private string mText = "";

	/// <summary>Null is kept as an empty text.</summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIBasicSprite
{
	[SerializeField]
	private UIAtlas mAtlas;
	[SerializeField]
	private string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField]
	private Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}

/// <summary>One sprite of an atlas, known by its name.</summary>
[System.Serializable]
public class UISpriteData
{
	public string name;
}

/// <summary>A set of named sprites (only their names are kept here).</summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField]
	private List<UISpriteData> mSprites = new List<UISpriteData>();

	/// <summary>The sprite with that name, or null when the atlas has none.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (UISpriteData sprite in mSprites)
		{
			if (sprite != null && sprite.name == name)
			{
				return sprite;
			}
		}
		return null;
	}
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
	}
}

/// <summary>
/// Groups widgets. Its alpha is kept as a value (0..1). It does not clip.
/// </summary>
public class UIPanel : UIRect
{
	[SerializeField]
	private float mAlpha = 1f;
	[SerializeField]
	private UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = System.Math.Clamp(value, 0f, 1f); }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
	}

	/// <summary>An active widget is visible: the panel does not clip.</summary>
	public bool IsVisible(UIWidget w)
	{
		return w != null && w.gameObject.activeInHierarchy;
	}
}
