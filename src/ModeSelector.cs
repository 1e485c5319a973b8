/*
 * On scene load, makes sure a GameManager exists, creating it from a prefab if needed, and
 * activates the scene objects matching the current game mode.
 */
using UnityEngine;
using System;

public class ModeSelector : MonoBehaviour
{
#pragma warning disable
	public string defaultMode;
	[SerializeField]
	private GameObject gameManagerPrefab;
	[SerializeField]
	private GameObject gameMode;
	[SerializeField]
	private GameObject demoMode;

	public static ModeSelector Instance;

	private GameObject prevModeObj;

	private void Awake()
	{
		Instance = this;
		if(GameManager.Instance == null) {
			CreateManager();
		}

		// This reads GameManager.Instance right after CreateManager, so the prefab's GameManager
		// must have set Instance by then.
		SelectMode(GameManager.Instance.currentGameMode);
	}

	private void OnEnable(){
		Time.timeScale = 1;
	}

	private void CreateManager(){
		GameObject gameManager = Custom.CreateObject(gameManagerPrefab);
		if(defaultMode=="Demo") {
			gameManager.GetComponent<GameManager>().CreateDemoGame();
		}else if(defaultMode=="Replay") {
			gameManager.GetComponent<GameManager>().CreateReplayGame(GameManager.Instance.currentReplayData);
		}
	}

	public void CloseReplay(){
	}

	public void SelectMode(Type mode)
	{
		// Demo activates only demoMode, Replay leaves both objects inactive, and any other mode
		// activates gameMode.
		demoMode.SetActive(mode.Equals(typeof(Demo)));
		gameMode.SetActive(!mode.Equals(typeof(Replay)) && !mode.Equals(typeof(Demo)));

		if(demoMode.activeSelf)
			prevModeObj = demoMode;
		else if(gameMode.activeSelf)
			prevModeObj = gameMode;
	}
}
