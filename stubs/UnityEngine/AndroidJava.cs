// Stand-in for Unity's UnityEngine.AndroidJavaObject and UnityEngine.AndroidJavaClass (engine not available here).
// There is no Java VM: every call is written to the log and answers the default value of its type; a call that
// answers a Java object gives a new stand-in object for that result, so chained calls keep logging.
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string description;

		public AndroidJavaObject(string className, params object[] args)
			: this(className, "new " + className + "(" + FormatArgs(args) + ")")
		{
		}

		// logLine: what to log (null: nothing, for an object handed back by a Java call or field).
		protected AndroidJavaObject(string description, string logLine)
		{
			this.description = description;
			if (logLine != null)
				Debug.Log("[AndroidJava] " + logLine);
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("[AndroidJava] " + description + "." + methodName + "(" + FormatArgs(args) + ")");
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return Result<T>(description + "." + methodName + "()");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return Result<T>(description + "." + methodName + "()");
		}

		public T GetStatic<T>(string fieldName)
		{
			Debug.Log("[AndroidJava] get " + description + "." + fieldName);
			return Result<T>(description + "." + fieldName);
		}

		static T Result<T>(string origin)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(origin, (string)null);
			return default(T);
		}

		static string FormatArgs(object[] args)
		{
			if (args == null)
				return "";
			return string.Join(", ", args.Select(a => a == null ? "null" : a is string ? "\"" + a + "\"" : a.ToString()));
		}

		public override string ToString() { return description; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, "class " + className)
		{
		}
	}
}
