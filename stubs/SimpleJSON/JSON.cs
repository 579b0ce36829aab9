// Stand-in for the SimpleJSON library: the JSONNode surface that the game's scripts use, with the
// parsing handed to System.Text.Json. A missing key gives a node that equals null, has Count 0 and
// Value "", and converts to null, 0 and false.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode(JsonDocument.Parse(aJSON).RootElement);
    }

    public class JSONNode
    {
        readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        JsonValueKind Kind => element.ValueKind;

        public JSONNode this[string aKey] =>
            Kind == JsonValueKind.Object && aKey != null && element.TryGetProperty(aKey, out JsonElement value) ? new JSONNode(value) : new JSONNode(default);

        public JSONNode this[int aIndex] => aIndex >= 0 && aIndex < Count ? Values.ElementAt(aIndex) : new JSONNode(default);

        public int Count => Values.Count();

        public IEnumerable<string> Keys => Kind == JsonValueKind.Object ? element.EnumerateObject().Select(p => p.Name) : Enumerable.Empty<string>();

        public IEnumerable<JSONNode> Values =>
            Kind == JsonValueKind.Object ? element.EnumerateObject().Select(p => new JSONNode(p.Value))
            : Kind == JsonValueKind.Array ? element.EnumerateArray().Select(e => new JSONNode(e))
            : Enumerable.Empty<JSONNode>();

        public string Value =>
            Kind == JsonValueKind.String ? element.GetString()
            : Kind is JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False ? element.GetRawText()
            : string.Empty;

        public bool IsString => Kind == JsonValueKind.String;

        public static implicit operator JSONNode(string s) => new JSONNode(JsonSerializer.SerializeToElement(s));
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static implicit operator float(JSONNode d) =>
            float.TryParse(d?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
        public static implicit operator int(JSONNode d) => (int)(float)d;
        /// <summary>
        /// Here a number converts to false only when it is zero. SimpleJSON's AsBool instead gives
        /// true for any nonempty value that is neither true nor false, so "0" is true there.
        /// </summary>
        public static implicit operator bool(JSONNode d) => bool.TryParse(d?.Value, out bool b) ? b : (float)d != 0;

        public static bool operator ==(JSONNode a, object b) =>
            b is null ? a is null || a.Kind is JsonValueKind.Undefined or JsonValueKind.Null : ReferenceEquals(a, b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
    }
}
