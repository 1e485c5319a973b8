// Stand-in for Prime31's Json helper class (Prime31 plug-in utilities); Newtonsoft.Json does the JSON work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Prime31
{
	/// <summary>
	/// decode/jsonDecode give plain objects: Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double,
	/// string, bool or null. decode&lt;T&gt;/decodeObject&lt;T&gt; fill public fields; encode writes public fields
	/// (enums as numbers).
	/// </summary>
	public static class Json
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new PublicFieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Double,
			Converters = { new PlainObjectConverter() }
		};
		static readonly JsonSerializer serializer = JsonSerializer.Create(settings);

		public static object decode(string json)
		{
			return jsonDecode(json);
		}

		public static object jsonDecode(string json)
		{
			JToken token = Parse(json);
			return token == null ? null : ToPlain(token);
		}

		public static T decode<T>(string json, string rootElement = null)
		{
			JToken token = Parse(json);
			if (token != null && rootElement != null)
				token = token is JObject o ? o[rootElement] : null;
			return Convert<T>(token);
		}

		public static T decodeObject<T>(object jsonObject, string rootElement = null)
		{
			if (jsonObject != null && rootElement != null)
				jsonObject = jsonObject is IDictionary<string, object> d && d.TryGetValue(rootElement, out object v) ? v : null;
			if (jsonObject == null)
				return default(T);
			try
			{
				JToken token = jsonObject as JToken ?? JToken.FromObject(jsonObject, serializer);
				return Convert<T>(token);
			}
			catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException || e is InvalidCastException)
			{
				UnityEngine.Debug.LogWarning("Json.decodeObject<" + typeof(T).Name + ">: " + e.Message);
				return default(T);
			}
		}

		public static string encode(object obj)
		{
			return JsonConvert.SerializeObject(obj, settings);
		}

		public static string jsonEncode(object obj)
		{
			return encode(obj);
		}

		/// <summary>Indented form of encode, for Utils.logObject.</summary>
		internal static string encodePretty(object obj)
		{
			return JsonConvert.SerializeObject(obj, Formatting.Indented, settings);
		}

		static JToken Parse(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					JToken token = JToken.ReadFrom(reader);
					// Anything but whitespace after the value makes the text invalid.
					if (reader.Read())
						throw new JsonReaderException("Unexpected content after the JSON value.");
					return token;
				}
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogWarning("Json: invalid JSON: " + e.Message);
				return null;
			}
		}

		static T Convert<T>(JToken token)
		{
			if (token == null || token.Type == JTokenType.Null)
				return default(T);
			if (typeof(T) == typeof(object))
				return (T)ToPlain(token);
			try
			{
				return token.ToObject<T>(serializer);
			}
			catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException || e is InvalidCastException)
			{
				UnityEngine.Debug.LogWarning("Json.decode<" + typeof(T).Name + ">: " + e.Message);
				return default(T);
			}
		}

		internal static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					var dict = new Dictionary<string, object>();
					foreach (JProperty p in ((JObject)token).Properties())
						dict[p.Name] = ToPlain(p.Value);
					return dict;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (JToken item in (JArray)token)
						list.Add(ToPlain(item));
					return list;
				case JTokenType.Integer:
					object n = ((JValue)token).Value;
					if (n is BigInteger big)
						return (double)big;
					return System.Convert.ToInt64(n);
				case JTokenType.Float:
					return System.Convert.ToDouble(((JValue)token).Value);
				case JTokenType.Boolean:
					return (bool)((JValue)token).Value;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				case JTokenType.String:
					return (string)((JValue)token).Value;
				default:
					return token.ToString(Formatting.None).Trim('"');
			}
		}

		/// <summary>Members declared as object get the plain form (dictionaries, lists, long, double...).</summary>
		sealed class PlainObjectConverter : JsonConverter
		{
			public override bool CanWrite { get { return false; } }

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(object);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
			{
				return ToPlain(JToken.Load(reader));
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Public instance fields (not [NonSerialized]) plus members marked [JsonProperty]; engine objects and
		/// delegates are left out.
		/// </summary>
		sealed class PublicFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				var seen = new HashSet<string>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool wanted = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), true)) || f.IsDefined(typeof(JsonPropertyAttribute), true);
						if (!wanted || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType))
							continue;
						if (seen.Add(f.Name))
							members.Add(f);
					}
				}
				return members;
			}
		}
	}
}
