/*
 * Fills a side-by-side comparison of remote and local progress each time it is shown. Remote
 * values come from MenuManager.syncRemoteProgress. Local values come from GameManager's finance,
 * career progress and vehicle inventory. Vehicle counts read as owned over the vehicle database
 * total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SyncProgressWindow : MonoBehaviour 
{
	[SerializeField]UILabel localName;
    [SerializeField]UILabel localVehicles;
    [SerializeField]UILabel localTracks;
    [SerializeField]UILabel localEvents;
    [SerializeField]UILabel localWon;
    [SerializeField]UILabel localLose;
    [SerializeField]UILabel localMoney;
    [SerializeField]UILabel localGold;
    [SerializeField]UILabel remoteName;
    [SerializeField]UILabel remoteVehicles;
    [SerializeField]UILabel remoteTracks;
    [SerializeField]UILabel remoteEvents;
    [SerializeField]UILabel remoteWon;
    [SerializeField]UILabel remoteLose;
    [SerializeField]UILabel remoteMoney;
    [SerializeField]UILabel remoteGold;

    void OnEnable()
    {
        remoteName.text = MenuManager.Instance.syncRemoteProgress.userName;
        // Shown as owned/total; for example, 3 of 12 vehicles reads "3/12".
        remoteVehicles.text = Custom.ToString(MenuManager.Instance.syncRemoteProgress.vehicles) + "/" + GameManager.Instance.vehicleDB.vehicleList.Count;
        remoteEvents.text = MenuManager.Instance.syncRemoteProgress.careerProgress;
        remoteMoney.text = Custom.ToCurrency(MenuManager.Instance.syncRemoteProgress.money);
        remoteGold.text = Custom.ToCurrency(MenuManager.Instance.syncRemoteProgress.gold);

        localMoney.text = Custom.ToCurrency(GameManager.Instance.finance.money);
        localGold.text = Custom.ToCurrency(GameManager.Instance.finance.gold);
        localEvents.text = GameManager.Instance.GetCareerProgress();
        // The whole "owned/total" string is built first and then passed to Custom.ToString.
        localVehicles.text = Custom.ToString(GameManager.Instance.vehicleInventory.vehicles.Count + "/" + GameManager.Instance.vehicleDB.vehicleList.Count);

        // Collects each distinct scene name from the high-score list in first-seen order; scores
        // for A, B, A give [A, B].
        List<string> userSceneNames = new List<string>();
        for (int i = 0; i < GameManager.Instance.userHiScores.Count; i++)
        {
            if (!userSceneNames.Contains(GameManager.Instance.userHiScores[i].sceneName))
            {
                userSceneNames.Add(GameManager.Instance.userHiScores[i].sceneName);
            }
        }
    }
}
