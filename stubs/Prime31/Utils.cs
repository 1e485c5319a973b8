// Stand-in for Prime31's Utils class (Prime31 plug-in utilities): logObject writes an object's JSON form to the log.
namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			UnityEngine.Debug.Log(obj == null ? "null" : Json.encodePretty(obj));
		}
	}
}
