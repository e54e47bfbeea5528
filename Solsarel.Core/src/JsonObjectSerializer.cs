using Newtonsoft.Json;

namespace Solsarel.Core
{
    /// <summary>
    /// Reads objects from their text form.
    /// </summary>
    public interface IObjectSerializer
    {
        T Deserialize<T>(string text);
    }

    /// <summary>
    /// Object serializer over Newtonsoft.Json with the settings it is made with.
    /// </summary>
    public class JsonObjectSerializer : IObjectSerializer
    {
        private readonly JsonSerializerSettings settings;

        public JsonObjectSerializer(JsonSerializerSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// An empty or blank text gives null.
        /// </summary>
        public T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text, settings);
        }
    }
}
