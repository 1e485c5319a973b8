using UnityEngine;

/// <summary>
/// This script allows NGUI widgets to follow the specified object in world space, despite being actually attached
/// to a panel that uses a different camera to render it.
/// </summary>

public class UIFollowAI : MonoBehaviour
{
    /// <summary>
    /// Extra switch set from outside; the children show only while it is true.
    /// </summary>
    public bool shouldVisible;
   	/// <summary>
	/// Target object that should be followed.
	/// </summary>

	public Transform   target;

	/// <summary>
	/// Camera used to draw the object we are following.
	/// </summary>

	public Camera gameCamera;

	/// <summary>
	/// Camera used to draw the object this script is attached to.
	/// </summary>

	public Camera uiCamera;

	/// <summary>
	/// Whether the children will be disabled when this object is no longer visible.
	/// </summary>

	public bool disableIfInvisible = true;

	private Transform mTrans;
    private bool mIsVisible;

    void Awake () { mTrans = transform; }

    /// <summary>
    /// True when GameManager or CachedComponents is missing; otherwise false while the back camera
    /// is active.
    /// </summary>
    bool followPlayer {
        get {
            if (GameManager.Instance == null || CachedComponents.Instance == null)
                return true;
            
            return !CachedComponents.Instance.vehicleCameraController.isBackCameraActive;
        }
    }
    // Find necessary components
    void Start ()
	{
		if (target != null)
		{
			if (gameCamera == null)
				gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);

			if (uiCamera == null)
				uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

			// Starts hidden; Update shows the children once the target is in view.
			SetVisible(false);
		}
		else
		{
			Debug.LogError("Expected to have 'target' set to a valid transform", this);
			enabled = false;
		}
	}

	/// <summary>
	/// Toggles the children, not this object, so Update keeps running and can show them again.
	/// </summary>
	void SetVisible (bool val)
	{
	mIsVisible = val;
		for (int i = 0, imax = mTrans.childCount; i < imax; ++i)
			NGUITools.SetActive(mTrans.GetChild(i).gameObject, val);
	}

	/// <summary>
	/// Update the widget's position every frame.
	/// </summary>

	void Update ()
	{
		if (target != null)
		{
			Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
           
            // In a perspective view, points behind the camera have negative z. With
            // disableIfInvisible, points outside the 0..1 viewport also hide the label.
            bool isVisible = followPlayer && shouldVisible && (gameCamera.orthographic || pos.z > 0f) && (!disableIfInvisible || (pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f));

            if (mIsVisible != isVisible) SetVisible(isVisible);

            mTrans.position = uiCamera.ViewportToWorldPoint(pos);
			
			// Floors local x and y to whole units and zeroes z.
			pos = mTrans.localPosition;
			pos.x = Mathf.FloorToInt(pos.x);
			pos.y = Mathf.FloorToInt(pos.y);
			pos.z = 0;
			mTrans.localPosition = pos;            

            // Scale falls from 1 to 0.55 at distance of about 28.6 (1 / 0.035); Lerp clamps beyond
            // that. Distance 10 gives about 0.84.
            float scale = Mathf.Lerp(1f, .55f, distance * .035f);
            Vector3 toScale = new Vector3(scale, scale, scale);           
            mTrans.localScale = toScale;            

            OnUpdate(isVisible);
		}
		else
        {
			// Without a target the follower destroys itself.
			Destroy(gameObject);
        }
	}

    float distance = 30f;

    public void SetDistance(float _distance)
    {
        distance = _distance;
    }

    protected virtual void OnUpdate(bool isVisible) { }
}
