// Stand-in for the TinyJson parser: what the game reads from a Node, handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace TinyJson
{
    public class Parser
    {
        public static readonly Parser Instance = new Parser();

        /// <summary>The parsed document, or null when the text is not JSON.</summary>
        public Node Load(string json)
        {
            try
            {
                return new Node(JsonDocument.Parse(json).RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public class Node
    {
        readonly JsonElement element;

        internal Node(JsonElement element)
        {
            this.element = element;
        }

        public bool IsArray() => element.ValueKind == JsonValueKind.Array;

        public Node this[string key] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement value) ? new Node(value) : null;

        public static explicit operator List<Node>(Node node) => node.element.EnumerateArray().Select(e => new Node(e)).ToList();

        public static implicit operator string(Node node) =>
            node == null ? null : node.element.ValueKind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText();
    }
}
