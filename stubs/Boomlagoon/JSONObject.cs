// Stand-in for the JSON library's Boomlagoon.JSON.JSONObject: parsing and reading named values,
// handed on to System.Text.Json.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        private readonly JsonElement root;

        private JSONObject(JsonElement root) { this.root = root; }

        /// <summary>
        /// The object that the text holds; null when the text is not a JSON object.
        /// </summary>
        public static JSONObject Parse(string text)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object)
                        return null;
                    return new JSONObject(document.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// The named string value; null when there is none.
        /// </summary>
        public string GetString(string key)
        {
            JsonElement value;
            if (root.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String)
                return value.GetString();
            return null;
        }

        /// <summary>
        /// The named number; -1 when there is none (the caller reads a negative value as missing).
        /// </summary>
        public double GetNumber(string key)
        {
            JsonElement value;
            if (root.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.Number)
                return value.GetDouble();
            return -1;
        }
    }
}
