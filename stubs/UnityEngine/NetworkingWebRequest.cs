// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, DownloadHandler and UnityWebRequestAsyncOperation
// (engine not available here). Real HTTP through WebTransport (see there for which addresses are reachable).
using System;
using System.Text;

namespace UnityEngine.Networking
{
	public class DownloadHandler
	{
		internal byte[] received;

		// The received body as UTF-8 text; "" before anything arrived.
		public string text { get { return received == null ? "" : Encoding.UTF8.GetString(received); } }
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(System.Threading.Tasks.Task work) : base(work)
		{
		}
	}

	public class UnityWebRequest : IDisposable
	{
		byte[] uploadData;
		string contentType;
		WebTransport.Exchange exchange;

		public UnityWebRequest(string url, string method)
		{
			this.url = url;
			this.method = method;
		}

		public string url { get; set; }
		public string method { get; set; }
		public DownloadHandler downloadHandler { get; set; }

		// A POST of the form's fields as an url-encoded body, answered into a buffer.
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest request = new UnityWebRequest(uri, "POST");
			request.uploadData = formData.data;
			request.contentType = formData.headers["Content-Type"];
			request.downloadHandler = new DownloadHandlerBuffer();
			return request;
		}

		// Starts the request; the operation is done when the answer (or the failure) is in.
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (exchange != null)
				throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
			exchange = WebTransport.Start(url, method, uploadData, contentType);
			return new UnityWebRequestAsyncOperation(exchange.task);
		}

		// Old name of SendWebRequest.
		public AsyncOperation Send() { return SendWebRequest(); }

		public bool isDone
		{
			get
			{
				if (exchange == null || !exchange.isDone)
					return false;
				if (downloadHandler != null && downloadHandler.received == null)
					downloadHandler.received = exchange.data;
				return true;
			}
		}

		public bool isNetworkError { get { return isDone && exchange.isNetworkError; } }
		public bool isHttpError { get { return isDone && exchange.isHttpError; } }

		// Null when the request succeeded (or is not finished).
		public string error { get { return isDone ? exchange.error : null; } }

		public void Dispose()
		{
		}
	}
}
