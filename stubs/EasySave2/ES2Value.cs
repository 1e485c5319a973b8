// Stand-in for Easy Save 2's value types (namespace ES2Types): the JSON form in which ES2 stores a value.
using Newtonsoft.Json;

namespace ES2Types
{
	public static class ES2Value
	{
		public static string Write<T>(T value)
		{
			return JsonConvert.SerializeObject(value);
		}

		public static T Read<T>(string text)
		{
			return JsonConvert.DeserializeObject<T>(text);
		}
	}
}
