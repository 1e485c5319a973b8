/*
 * Dims a scene light while something is inside any of its tunnel triggers. Child TunelTrigger
 * objects report stay and exit events, and the set of occupied triggers chooses the target shadow
 * strength and intensity. LateUpdate then eases the light toward that target. The values the light
 * had at enable are restored once every trigger is left, and AIManager is told when this state
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TunelSetter : MonoBehaviour
{
	[SerializeField] private Light sceneLight;

	[SerializeField] private float enterStrength;

	[SerializeField] private float enterIntensity = 0.4f;
	[SerializeField] private float smoothness = 2;
	
	private float orgStrength;
	private float orgIntensity;
	
	private float targetStrength;
	private float targetIntensity;
	bool turnLight;
	/// <summary>
	/// Triggers currently occupied; none is added twice, so overlapping tunnels restore the light
	/// only after the last one is left.
	/// </summary>
	List<GameObject> triggers = new List<GameObject>();

	void OnEnable()
	{
		orgStrength = sceneLight.shadowStrength;
		orgIntensity = sceneLight.intensity;

		targetStrength = orgStrength;
		targetIntensity = orgIntensity;
	}

	public void OnExit(GameObject trigger)
	{
		if (triggers.Contains(trigger))
		{
			triggers.Remove(trigger);
		}
		if(triggers.Count == 0)
		{
			targetStrength = orgStrength;
			targetIntensity = orgIntensity;
			if (AIManager.Instance != null)
			{
				AIManager.Instance.PlayerInTunnel(false);
			}
		}
	}

	/// <summary>
	/// Called on every physics step while inside, so the tunnel targets and the AIManager flag are
	/// reapplied each time.
	/// </summary>
	public void OnStay(GameObject trigger)
	{
		if (!triggers.Contains(trigger))
		{
			triggers.Add(trigger);
		}
		targetStrength = enterStrength;
		targetIntensity = enterIntensity;
		if (AIManager.Instance != null)
		{
			AIManager.Instance.PlayerInTunnel(true);
		}
	}

	void LateUpdate()
	{
		// Each value moves by at most smoothness per second; for example, with smoothness 2,
		// intensity goes from 1 to 0.4 in 0.3 seconds.
		if (!Mathf.Approximately(sceneLight.shadowStrength, targetStrength))
		{
			sceneLight.shadowStrength = Mathf.MoveTowards(sceneLight.shadowStrength, targetStrength,
				Time.deltaTime * smoothness);
		}
		if (!Mathf.Approximately(sceneLight.intensity, targetIntensity))
		{
			sceneLight.intensity =
				Mathf.MoveTowards(sceneLight.intensity, targetIntensity, Time.deltaTime * smoothness);
		}
	}
}
