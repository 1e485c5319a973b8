// Stand-in for Unity's UnityEngine.WWW (engine not available here): a download to yield on; real HTTP through
// WebTransport (see there for which addresses are reachable).
using System;
using System.Text;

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

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			exchange = WebTransport.Start(url, "POST", form.data, form.headers["Content-Type"]);
			m_Task = exchange.task;
		}

		public string url { get; private set; }
		public bool isDone { get { return exchange.isDone; } }
		public override bool keepWaiting { get { return !exchange.isDone; } }

		// Null while loading and after a success; for an HTTP failure the status line ("404 Not Found").
		public string error
		{
			get
			{
				if (!exchange.isDone)
					return null;
				if (exchange.isNetworkError)
					return exchange.error;
				return exchange.isHttpError ? exchange.error.Substring("HTTP/1.1 ".Length) : null;
			}
		}

		public byte[] bytes { get { return exchange.isDone && exchange.data != null ? exchange.data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// A new texture holding the downloaded image (an 8x8 one when the data is no image).
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(8, 8);
				LoadImageIntoTexture(tex);
				return tex;
			}
		}

		// Replaces the texture's contents with the downloaded PNG image; the texture takes the image's size.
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
