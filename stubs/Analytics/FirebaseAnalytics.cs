// Stand-in for Firebase Analytics (namespace Firebase.Analytics), as the game's FirebaseManager calls it: each event
// is written to the log with Debug.Log instead of being sent.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
	public class Parameter
	{
		public Parameter(string parameterName, string parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		public Parameter(string parameterName, long parameterValue)
		{
			Name = parameterName;
			Value = parameterValue;
		}

		internal string Name { get; private set; }
		internal object Value { get; private set; }
	}

	public static class FirebaseAnalytics
	{
		/// <summary>Writes "Analytics event: name {key=value, ...}"; numbers in the invariant culture.</summary>
		public static void LogEvent(string name, params Parameter[] parameters)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentException("Event name is empty.", nameof(name));
			var line = new StringBuilder("Analytics event: ").Append(name).Append(" {");
			for (int i = 0; i < parameters.Length; i++)
			{
				if (i > 0)
					line.Append(", ");
				line.Append(parameters[i].Name).Append('=').Append(Convert.ToString(parameters[i].Value, CultureInfo.InvariantCulture));
			}
			Debug.Log(line.Append('}').ToString());
		}
	}
}
