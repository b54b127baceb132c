/*
 * Reads an items XML file from disk and feeds it into ItemsData. Each item element's attributes go
 * to AddItem, and then each of its child nodes' attributes go to AddFrame, so every frame follows
 * the item it belongs to.
 */
using System;
using System.Xml;
using data;
using util;

namespace loader
{
    public class ItemXmlLoader
    {
        public static readonly string TAG_KEYFRAME = "keyframe";
        public static readonly string TAG_ITEM = "item";

        public void LoadXml(string path, ItemsData itemsData)
        {
            XmlDocument xmlDoc = new XmlDocument ();
            xmlDoc.XmlResolver = null;
			System.IO.FileStream fs = System.IO.File.OpenRead (path);
			xmlDoc.Load (fs);
			fs.Close ();
			XmlElement root = xmlDoc.DocumentElement;
            XmlNodeList items = root.GetElementsByTagName(TAG_ITEM);

            // Only the filling loop is guarded. Errors there are reported through
            // HttpClientManager and logged, while Load above throws to the caller for a missing
            // file or malformed XML.
            try {
                foreach (XmlNode node in items)
                {
                    itemsData.AddItem(node.Attributes);

                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        itemsData.AddFrame(node.ChildNodes[i].Attributes);
                    }
                }
            } catch (Exception e) {
				manager.HttpClientManager.getInstance ().SendLog (e);
				UnityEngine.Debug.Log (e.StackTrace);
			}
		}

    }
}
