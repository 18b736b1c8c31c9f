/*
 * Serializes objects to JSON with Json.NET, either with default settings or leaving out null
 * members and, optionally, members at their default value.
 */
using Newtonsoft.Json;

namespace SelraNia.Shared.Web.Common.Helpers
{
	public static class JSONHelper
	{
		public static string ToJSON(object obj) => JsonConvert.SerializeObject(obj);

		public static string ToJSONReadOnlyNoNulls(object obj, bool ignoreDefaults) => JsonConvert.SerializeObject(obj, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = ignoreDefaults ? DefaultValueHandling.Ignore : DefaultValueHandling.Include });
	}
}
