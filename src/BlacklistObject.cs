/*
 * Asset that loads one language's word blacklist from Blacklist.xml into a list, run from the
 * inspector's GO context menu.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System;

[CreateAssetMenu(menuName="Info/Blacklist")]
public class BlacklistObject : ScriptableObject {
	public SystemLanguage m_lang;
	public int m_count;
	[HideInInspector]
    public List<string> m_list;
	public string m_listFilePath;

	[ContextMenu("GO")]
	public void LoadBlacklist () {
		m_count = 0;
		m_list.Clear ();
		using XmlReader reader = XmlReader.Create (m_listFilePath +"Blacklist.xml");
        int count = 0;
		while (reader.Read ()) {
			switch (reader.Name) {
			// Each node named Item adds its item attribute to the list; only the first ten are
			// logged.
			case "Item":
			    if (count<10) {
			        Debug.Log(reader["item"]);
			    }
			    m_list.Add (reader ["item"]);
			    m_count++;
                count++;
			    break;
			}
		}
	    m_count = count;
		Debug.Log (m_list.Count);
	}

}
