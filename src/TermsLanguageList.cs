/*
 * An asset holding terms-and-privacy link objects per language. GetLanguage scans the list in
 * order and logs an error and returns null when nothing matches.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Data/TermsLanguageList")]
public class TermsLanguageList : ScriptableObject {

	public System.Collections.Generic.List<TermsPrivacyLinkObject> list;

	//Not efficient, but we dont look this up often
	public TermsPrivacyLinkObject GetLanguage(SystemLanguage l) {
		for(int i = 0; i < list.Count; i++) {
			SystemLanguage thisLanguage = list[i].language;
				// The first match wins, so a later duplicate of the same language is never
				// returned.
				if(thisLanguage == l){
					  return list[i];
			}
		}
		Debug.LogError("LANGUAGE NOT FOUND - BREAKING EVERYTHING");
		return null;
	}
}
