/*
 * Spins the object about its local Y axis, lerping 18 percent toward a 5-degree turn each frame,
 * which is about 0.9 degrees per frame.
 */
using UnityEngine;
using Random = UnityEngine.Random;
public class RotateBonusObj : MonoBehaviour
{
	private Transform m_transform;

	private Transform trans
	{
		get
		{
			if (m_transform == null)
			{
				m_transform = transform;
			}
			return m_transform;
		}
	}

	private void Update()
	{
		trans.localRotation = Quaternion.Lerp(trans.localRotation, Quaternion.Euler(0, 5, 0) * trans.localRotation, 0.18f);
	}
}
