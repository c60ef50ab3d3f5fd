/*
 * Region asset for advertising: the countries it covers, plus the ad, legal and toy links used
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName="Data/AdvertisingRegionDataObject")]
public class AdvertisingRegionDataObject : ScriptableObject {
    public List<string> countries;
    public string adTechUrl;
    public string adTechAlias;
    public string turnerToyUrl;
    /// <summary>
    /// SuperAwesomeAds turns video ads on only when this is nonzero.
    /// </summary>
    public int superAwesomePlacementNumber;
    public string termsAndConditionsUrl;
    public string privacyPolicyUrl;
}
