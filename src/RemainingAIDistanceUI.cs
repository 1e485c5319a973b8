/*
 * Shows a formatted distance on a child label and turns it every late update to face along the
 * line from the vehicle camera. The label, text object, camera and transform are found lazily on
 * first use and cached.
 */
using UnityEngine;

public class RemainingAIDistanceUI : MonoBehaviour
{
	private UILabel m_label;
	private UILabel label{
		get{
			if(m_label == null)
				m_label = GetComponentInChildren<UILabel>();
			return m_label;
		}
	}

	private GameObject m_textObj;
	private GameObject textObj{
		get{
			if(m_textObj == null)
				m_textObj = label.gameObject;
			return m_textObj;
		}
	}

	private Transform m_CamTransform;
	private Transform camTransform{
		get{
			if(m_CamTransform == null)
				m_CamTransform = CachedComponents.Instance.vehicleCameraController.transform;
			return m_CamTransform;
		}
	}

	private Transform m_transform;
	private Transform trans{
		get{
			if ( m_transform == null )
				m_transform = transform;
			return m_transform;
		}
	}

	public void ShowDistance(float distance)
	{
		label.text = string.Empty;
		textObj.SetActive(true);
		label.text = Custom.ToDistanceFormat2(distance);
	}

	public void Hide()
	{
		label.text = string.Empty;
		textObj.SetActive(false);
	}

	private void LateUpdate()
	{
		Vector3 pos = trans.position - camTransform.position;
		// The forward axis points from the camera toward the label, the usual facing for
		// world-space text.
		trans.rotation = Quaternion.LookRotation(pos);
	}
}
