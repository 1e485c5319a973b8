// Stand-in for Unity's UnityEngine.WWW (engine not available here): a download to yield on; real HTTP through
// WebTransport (see there for which addresses are reachable).
using System;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly WebTransport.Exchange exchange;

		public WWW(string url)
		{
			this.url = url;
			exchange = WebTransport.Start(url, "GET", null, null);
			m_Task = exchange.task;
		}

		public string url { get; private set; }
		public override bool keepWaiting { get { return !exchange.isDone; } }

		public byte[] bytes { get { return exchange.isDone && exchange.data != null ? exchange.data : new byte[0]; } }

		// The texture takes the downloaded PNG image's size (see Texture2D.LoadImage).
		public void LoadImageIntoTexture(Texture2D texture)
		{
			if (!exchange.isDone)
			{
				Debug.LogError("You are trying to load data from a www stream which has not completed the download yet.");
				return;
			}
			if (!texture.LoadImage(bytes))
				Debug.LogError("WWW: the downloaded data of " + url + " is no image that can be loaded.");
		}

		public void Dispose()
		{
		}
	}
}
