// Stand-in for Talnonex.Utilities.XMLProcessing (outside library, not available): the members this
// program calls, written from its callers.
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Talnonex.Utilities.XMLProcessing
{
    public static class XmlElementExtension
    {
        /// <summary>
        /// Appends a new child element and returns it.
        /// </summary>
        public static XmlElement AddElement(this XmlElement parent, string name)
        {
            var child = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(child);
            return child;
        }

        public static XmlElement AddElement(this XmlElement parent, string name, string value)
        {
            var child = parent.AddElement(name);
            child.InnerText = value;
            return child;
        }

        /// <summary>
        /// Writes "true" or "false".
        /// </summary>
        public static XmlElement AddElement(this XmlElement parent, string name, bool value)
            => parent.AddElement(name, value ? "true" : "false");

        /// <summary>
        /// The first child element of that name, or null.
        /// </summary>
        public static XmlElement GetSingleElement(this XmlElement parent, string name)
            => parent.GetElementList(name).FirstOrDefault();

        public static IEnumerable<XmlElement> GetElementList(this XmlElement parent, string name)
            => parent.ChildNodes.OfType<XmlElement>().Where(child => child.Name == name);

        /// <summary>
        /// Null when the child is missing or does not hold a bool.
        /// </summary>
        public static bool? GetNullableBoolElementValue(this XmlElement parent, string name)
            => bool.TryParse(parent.GetSingleElement(name)?.InnerText?.Trim(), out var value) ? value : (bool?)null;

        /// <summary>
        /// defaultValue also when parent itself is null.
        /// </summary>
        public static bool GetBoolElementValue(this XmlElement parent, string name, bool defaultValue)
            => parent?.GetNullableBoolElementValue(name) ?? defaultValue;
    }
}
