/*
 * Deserializes JSON into T with Json.NET defaults; malformed text throws rather than returning
 * default(T).
 */
using Newtonsoft.Json;

namespace Calvito.Base
{
    /// <summary>
    /// JSON处理
    /// </summary>
    public static class Base_Json
    {
        public static T DeserializeJsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
