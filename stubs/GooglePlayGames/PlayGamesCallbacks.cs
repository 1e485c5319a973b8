// Part of the Google Play Games stand-in: delivers the service's answers on the next frame, as the real service answers later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
	sealed class PlayGamesCallbacks : MonoBehaviour
	{
		static PlayGamesCallbacks instance;
		readonly Queue<Action> queue = new Queue<Action>();

		internal static void NextFrame(Action callback)
		{
			if (instance == null)
			{
				var go = new GameObject("GooglePlayGames (stand-in)");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<PlayGamesCallbacks>();
			}
			instance.queue.Enqueue(callback);
		}

		void Update()
		{
			// Callbacks queued while these run wait for the next frame.
			for (int n = queue.Count; n > 0; n--)
				queue.Dequeue()();
		}
	}
}
