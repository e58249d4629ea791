using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace utils {
    /// <summary>
    /// Reads the game's XML data the way the Flash original read E4X: attributes by name and child
    /// elements by tag. Each method works as a static call or as an extension on XmlNode.
    /// </summary>
    public static class XmlDataAdapter {

        /// <summary>
        /// A missing or non-numeric attribute gives 0, or -1 when minusOneIfMissing is set; a
        /// fractional value is truncated.
        /// </summary>
        public static int attrAsInt(this XmlNode node, string name, bool minusOneIfMissing = false) {
            double value;
            return parse(node, name, out value) ? (int)value : (minusOneIfMissing ? -1 : 0);
        }

        /// <summary>
        /// A missing attribute gives an empty string.
        /// </summary>
        public static string attrAsString(this XmlNode node, string name) {
            XmlAttribute attr = node.Attributes?[name];
            return attr != null ? attr.Value : string.Empty;
        }

        /// <summary>
        /// A missing or non-numeric attribute gives 0.
        /// </summary>
        public static float attrAsFloat(this XmlNode node, string name) {
            return (float)attrAsDouble(node, name);
        }

        public static double attrAsDouble(this XmlNode node, string name) {
            double value;
            return parse(node, name, out value) ? value : 0;
        }

        /// <summary>
        /// "true" (any case) and "1" are true; anything else, or a missing attribute, is false.
        /// </summary>
        public static bool attrAsBool(this XmlNode node, string name) {
            string value = attrAsString(node, name);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public static bool hasOwnProperty(this XmlNode node, string name) {
            return node.Attributes?[name] != null;
        }

        /// <summary>
        /// Child elements named type, in document order. A null node has no children.
        /// </summary>
        public static List<XmlNode> getChildrenOfType(this XmlNode node, string type) {
            return children(node, type);
        }

        public static int countChildrenOfType(this XmlNode node, string type) {
            return children(node, type).Count;
        }

        /// <summary>
        /// All child elements, whatever their tag.
        /// </summary>
        public static List<XmlNode> getChildrenAsList(this XmlNode node) {
            return children(node, null);
        }

        /// <summary>
        /// The first child element that matches, or null.
        /// </summary>
        public static XmlNode findChild(this XmlNode node, Func<XmlNode, bool> match) {
            return children(node, null).Find(x => match(x));
        }

        /// <summary>
        /// Calls action for each child element, or only for those named type when it is given.
        /// </summary>
        public static void foreachChild(this XmlNode node, Action<XmlNode> action, string type = null) {
            foreach (XmlNode child in children(node, type)) {
                action(child);
            }
        }

        /// <summary>
        /// Keys each node by its attribute attrName; a later node with the same key replaces an
        /// earlier one.
        /// </summary>
        public static Dictionary<string, XmlNode> asDictionary(List<XmlNode> nodes, string attrName) {
            var result = new Dictionary<string, XmlNode>();
            foreach (XmlNode node in nodes) {
                result[attrAsString(node, attrName)] = node;
            }
            return result;
        }

        /// <summary>
        /// Parses text into a new document and returns its root element.
        /// </summary>
        public static XmlNode nodeFromText(string text) {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Appends a copy of child, which may belong to another document, to parent.
        /// </summary>
        public static XmlNode AppendExternalChild(XmlNode parent, XmlNode child) {
            XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
            return parent.AppendChild(doc.ImportNode(child, true));
        }

        private static bool parse(XmlNode node, string name, out double value) {
            return double.TryParse(attrAsString(node, name), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static List<XmlNode> children(XmlNode node, string type) {
            var result = new List<XmlNode>();
            if (node != null) {
                foreach (XmlNode child in node.ChildNodes) {
                    if (child is XmlElement && (type == null || child.Name == type)) {
                        result.Add(child);
                    }
                }
            }
            return result;
        }
    }
}
