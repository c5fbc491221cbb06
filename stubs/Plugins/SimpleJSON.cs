// Replaces the outside script SimpleJSON: the nodes LevelData reads, with the parsing handed on to
// System.Text.Json. A missing key reads as 0, a null string or an empty array.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode : IEnumerable
    {
        protected string value;

        public virtual JSONNode this[string key] => new JSONNode();

        public virtual JSONNode this[int index] => new JSONNode();

        public virtual int Count => 0;

        public int AsInt => (int)AsFloat;

        public float AsFloat => float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;

        /// <summary>
        /// A node that is not an array gives a new empty JSONArray here, whereas SimpleJSON's
        /// AsArray gives null for it.
        /// </summary>
        public JSONArray AsArray => this as JSONArray ?? new JSONArray();

        public JSONClass AsObject => this as JSONClass;

        public static implicit operator string(JSONNode node) => node?.value;

        public virtual IEnumerator GetEnumerator() => Enumerable.Empty<JSONNode>().GetEnumerator();

        internal static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    array.items.AddRange(element.EnumerateArray().Select(From));
                    return array;
                case JsonValueKind.Object:
                    JSONClass obj = new JSONClass();
                    foreach (JsonProperty property in element.EnumerateObject()) obj.items[property.Name] = From(property.Value);
                    return obj;
                case JsonValueKind.String:
                    return new JSONNode { value = element.GetString() };
                case JsonValueKind.Null:
                    return new JSONNode();
                default:
                    return new JSONNode { value = element.GetRawText() };
            }
        }
    }

    public class JSONArray : JSONNode
    {
        internal readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index] => index < items.Count ? items[index] : new JSONNode();

        public override int Count => items.Count;

        public override IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class JSONClass : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key] => items.TryGetValue(key, out JSONNode node) ? node : new JSONNode();

        public override int Count => items.Count;

        public override IEnumerator GetEnumerator() => items.Values.GetEnumerator();
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json)) return JSONNode.From(document.RootElement);
        }
    }
}
