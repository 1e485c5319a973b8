// Stand-in for Unity's UnityEngine.WWWForm (engine not available here): fields sent as an url-encoded form body.
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		}

		// name=value pairs joined by '&', both url-encoded (UTF-8, space as '+').
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (var f in fields)
				{
					if (sb.Length > 0)
						sb.Append('&');
					sb.Append(WebUtility.UrlEncode(f.Key)).Append('=').Append(WebUtility.UrlEncode(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
