using System.Collections.Generic;
using System.Xml;

namespace data
{
    /// <summary>
    /// Items read from items_data.xml: each item's attributes, and the attributes of its frames
    /// (the item's child nodes) in order.
    /// </summary>
    public class ItemsData
    {
        public List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
        public List<List<Dictionary<string, string>>> frames = new List<List<Dictionary<string, string>>>();

        public void AddItem(XmlAttributeCollection attributes)
        {
            items.Add(ToDictionary(attributes));
            frames.Add(new List<Dictionary<string, string>>());
        }

        /// <summary>
        /// Adds a frame to the last item added; nodes without attributes (text, comments) are skipped.
        /// </summary>
        public void AddFrame(XmlAttributeCollection attributes)
        {
            if (attributes == null) return;
            frames[frames.Count - 1].Add(ToDictionary(attributes));
        }

        private static Dictionary<string, string> ToDictionary(XmlAttributeCollection attributes)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (attributes != null)
            {
                foreach (XmlAttribute attribute in attributes)
                {
                    values[attribute.Name] = attribute.Value;
                }
            }
            return values;
        }
    }
}
