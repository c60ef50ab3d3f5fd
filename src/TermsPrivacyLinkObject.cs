/*
 * An asset pairing one system language with its terms and privacy URL strings.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Data/TermsPrivacyLinkObject")]
public class TermsPrivacyLinkObject : ScriptableObject {

	public SystemLanguage language;
	public string termsAndConditionsUrl;
	public string privacyPolicyUrl;

}
