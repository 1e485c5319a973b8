// Part of the Unity IAP stand-in: delivers the store's answers on the next frame, as a real store answers later.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	sealed class StoreCallbacks : MonoBehaviour
	{
		static StoreCallbacks instance;
		readonly Queue<Action> queue = new Queue<Action>();

		internal static void NextFrame(Action callback)
		{
			if (instance == null)
			{
				var go = new GameObject("UnityIAP (stand-in)");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<StoreCallbacks>();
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
