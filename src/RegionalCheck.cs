/*
 * Fetches the device's location as JSON in a coroutine started from Start, then matches its
 * country against two inspector-filled lists to choose an advertising region and a store region.
 * Results are exposed through read-only properties and announced with a static event that other
 * components subscribe to.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Collections.Generic;

/// <summary>
/// Looks up the user's country once at start and picks matching ad and store regions; listeners get
/// e_RegionAcquired after both are chosen, or left null when the lookup fails.
/// </summary>
public class RegionalCheck : MonoBehaviour
{
    public delegate void d_RegionCheck();
    public static event d_RegionCheck e_RegionAcquired;

    public Region regionData { get; private set; }

    public List<AdvertisingRegionDataObject> supportedRegions;
    public AdvertisingRegionDataObject currentAdvertisingSupportedRegion { get; private set; }

    public List<StoreRegionDataObject> storeSupportedRegions;
    public StoreRegionDataObject currentStoreSupportedRegion { get; private set; }

    void Start()
    {
        // Without a connection the lookup never starts, so e_RegionAcquired is not raised and both
        // regions stay null.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogSpam("<color=red>TODO - default stuff for regions when we don't have connection</color>");
            return;
        }
    
        StartCoroutine(RegionCheck());
    }

    IEnumerator RegionCheck()
    {
        WWW www = new WWW("https://pro.ip-api.com/json/?key=YOUR_IP_API_KEY");

        // Yielding the WWW suspends the coroutine until the request finishes or fails.
        yield return www;

        string json = www.text;
        // A failed lookup leaves regionData null, and one without a country leaves both regions null.
        if (www.error == null)
            regionData = JsonUtility.FromJson<Region>(json);
        UnityEngine.Debug.Log("<color=green>" + www.text + "</color>");
        UnityEngine.Debug.Log("<color=green>" + regionData + "</color>");
        if (regionData != null && regionData.country != null)
            CheckRegion();

        // Raised on every completed request, including failures, so listeners must check the
        // region properties for null.
        if (e_RegionAcquired != null)
            e_RegionAcquired();

        www.Dispose();
    }

    void CheckRegion()
    {
        Debug.LogSpam("CHECK REGION()");
        // The first matching entry in list order wins, so a country listed in two regions maps to
        // the earlier one. The country is lowercased before comparison, so the countries lists
        // must hold lowercase names; for example "france" matches a lookup of "France".
        for (int i = 0; i < supportedRegions.Count; i++)
        {
            AdvertisingRegionDataObject region = supportedRegions[i];
            string regionCountry = regionData.country.ToLower();

            if (region.countries.Contains(regionCountry))
            {
                UnityEngine.Debug.Log("region alias is " + region.adTechAlias);
                UnityEngine.Debug.Log("region url is " + region.adTechUrl);
                currentAdvertisingSupportedRegion = region;
                break; // stop searching
            }
        }

        // Searched independently of the advertising list, so a country may match one list and not
        // the other, leaving only that property null.
        for (int i = 0; i < storeSupportedRegions.Count; i++)
        {
            StoreRegionDataObject region = storeSupportedRegions[i];

            UnityEngine.Debug.Log("checking an obj for store support " + region.name);

            string compareName = regionData.country.ToLower();

            UnityEngine.Debug.Log("compareName = " + compareName);

            if (region.countries.Contains(compareName))
            {
                UnityEngine.Debug.Log("<color=purple>SET STORE REGION</color>");
                currentStoreSupportedRegion = region;
                break;
            }
        }
    }
}
