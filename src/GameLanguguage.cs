using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's texts. Each pack is an XML file in Resources whose root element holds one attribute
/// per text key.
/// </summary>
public class GameLanguguage : MonoBehaviour
{
	// One per language, in the order of PersistenData.Language.
	public string[] packNames;

	private Dictionary<int, XmlAttributeCollection> loadedPacks = new Dictionary<int, XmlAttributeCollection>();

	/// <summary>
	/// The pack of the language chosen now, read as UsingPack[key].Value.
	/// </summary>
	public XmlAttributeCollection UsingPack
	{
		get
		{
			int language = PersistenData.Language;
			if (!loadedPacks.ContainsKey(language))
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(Resources.Load<TextAsset>(packNames[language]).text);
				loadedPacks[language] = document.DocumentElement.Attributes;
			}
			return loadedPacks[language];
		}
	}
}
