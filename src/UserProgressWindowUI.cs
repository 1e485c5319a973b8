/*
 * Fills a progress summary for either the local profile or the cloud copy, chosen by the
 * inspector-set syncType. Both paths show the last sync time (or a localized "never" text when it
 * is zero or less), money, vehicles as owned over the database total, and the best drift and
 * distance scores. Local values come from the profile, finance, inventory and GetBestScore. Cloud
 * values come from GameManager.remoteDataSummary.
 */
using System;
using System.Linq;
using UnityEngine;

public class UserProgressWindowUI : MonoBehaviour 
{
    [SerializeField]SyncType syncType;
    [SerializeField]UILabel lastSync;
    [SerializeField]UILabel coins;
    [SerializeField]UILabel vehicles;
    [SerializeField]UILabel driftScore;
    [SerializeField]UILabel distanceScore;

    void OnEnable ()
    {
        // Any syncType other than Local takes the cloud branch.
        if (syncType.Equals(SyncType.Local))
        {
            if (GameManager.Instance.profile.last_sync > 0)
            {
                lastSync.text = Custom.ToString(Custom.UtcTimestampToDate(GameManager.Instance.profile.last_sync));   
            }else{
                lastSync.text = Custom.GetLocalizeStr("never_time");
            }

            coins.text = Custom.ToCurrency(GameManager.Instance.finance.money);
            vehicles.text = Custom.ToString(GameManager.Instance.vehicleInventory.vehicles.Count + "/" + GameManager.Instance.vehicleDB.vehicleList.Count);

            // A null best score is shown as a plain "0" without score formatting; the same holds
            // for distance below.
            UserHiScore driftInfo = GameManager.Instance.GetBestScore(ScoreType.Drift);
            if (driftInfo == null)
            {
                driftScore.text = "0";
            }else{
                driftScore.text = Custom.ToScoreFormat(ScoreType.Drift, driftInfo.score);
            }

            UserHiScore distanceInfo = GameManager.Instance.GetBestScore(ScoreType.Distance);
            if (distanceInfo == null)
            {
                distanceScore.text = "0";
            }else{
                distanceScore.text = Custom.ToScoreFormat(ScoreType.Distance, distanceInfo.score);
            }
        }else{ //Cloud Data is syncType

            if (GameManager.Instance.remoteDataSummary.last_sync > 0)
            {
                lastSync.text = Custom.ToString(Custom.UtcTimestampToDate(GameManager.Instance.remoteDataSummary.last_sync));   
            }else{
                lastSync.text = Custom.GetLocalizeStr("never_time");
            }

            coins.text = Custom.ToCurrency(GameManager.Instance.remoteDataSummary.money);
            vehicles.text = Custom.ToString(GameManager.Instance.remoteDataSummary.vehicleCount + "/" + GameManager.Instance.vehicleDB.vehicleList.Count);
            // The cloud summary carries best scores as plain values, so they are formatted
            // directly with no null case.
            driftScore.text = Custom.ToScoreFormat(ScoreType.Drift, GameManager.Instance.remoteDataSummary.bestDrift);
            distanceScore.text = Custom.ToScoreFormat(ScoreType.Distance, GameManager.Instance.remoteDataSummary.bestDistance);
        }
    }
}
