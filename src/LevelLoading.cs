/*
 * Fills a loading screen for the current mode. The background texture is chosen by the mode's
 * type. Total cups, best drift, best distance and total overtakes for that mode are written to
 * each label and its Golge twin.
 */
using System;
using UnityEngine;

public class LevelLoading : MonoBehaviour
{
    [SerializeField]
    private UILabel totalCups;
    [SerializeField]
    private UILabel bestDrift;
    [SerializeField]
    private UILabel bestDistance;
    [SerializeField]
    private UILabel totalOvertake;
    [SerializeField]
    private UILabel bestPos;
    [SerializeField]
    private UITexture modeBg;
    [SerializeField]
    private Texture asphalt;
    [SerializeField]
    private Texture rally;
    [SerializeField]
    private Texture offroad;
    [SerializeField]
    private UILabel totalCupsGolge;
    [SerializeField]
    private UILabel bestDriftGolge;
    [SerializeField]
    private UILabel bestDistanceGolge;
    [SerializeField]
    private UILabel totalOvertakeGolge;
    [SerializeField]
    private UILabel bestPosGolge;

	private void OnEnable()
	{
		// Requires a current mode. A type other than Asphalt, Offroad or Rally leaves the
		// background texture as it was.
		Type modeType = GameManager.Instance.currentModeCore.modeType.Type;

		if (modeType == typeof(Asphalt))
		{
			modeBg.mainTexture = asphalt;
		}
		else if (modeType == typeof(Offroad))
		{
			modeBg.mainTexture = offroad;
		}
		else if (modeType == typeof(Rally))
		{
			modeBg.mainTexture = rally;
		}

		// Each value is formatted once and assigned to both labels of a pair through a chained
		// assignment.
		totalCups.text = totalCupsGolge.text = Custom.ToStringFormat(GameManager.Instance.statics.GetTotalCups(modeType, string.Empty));
		bestDrift.text = bestDriftGolge.text = Custom.ToDriftScore(GameManager.Instance.statics.GetBestDrift(modeType, string.Empty));
		bestDistance.text = bestDistanceGolge.text = Custom.ToDistanceScore(GameManager.Instance.statics.GetBestDistance(modeType, string.Empty));
		totalOvertake.text = totalOvertakeGolge.text = Custom.ToStringFormat(GameManager.Instance.statics.GetTotalOvertake(modeType, string.Empty));
	}
}
