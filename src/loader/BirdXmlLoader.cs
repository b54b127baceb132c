/*
 * Loads an XML file from disk and collects the keyframe elements under its root.
 */
using System.IO;
using System.Xml;
using UnityEngine;

namespace loader
{
    public class BirdXmlLoader
    {
		public static string TAG_KEYFRAME = "keyframe";
		public void loadXml (string path, DogAI birdController) {
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver keeps the parser from fetching external DTDs or entities.
			xmlDoc.XmlResolver = null;
			FileStream fs = File.OpenRead (path);
			xmlDoc.Load (fs);
			fs.Close ();
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList keyFrames = root.GetElementsByTagName (TAG_KEYFRAME);
		}
	}
}
