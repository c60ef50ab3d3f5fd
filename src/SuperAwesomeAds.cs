/*
 * Sets up SuperAwesome video ads once a region is known. Init reads the region's placement number
 * and configures the video ad player. PlayVideoAd then plays an ad for that placement when one is
 * available.
 */
using UnityEngine;
using SuperAwesome;

public class SuperAwesomeAds : MonoBehaviour {

#region VARIABLES
    /// REFS
    public RegionalCheck regional;

    /// PARAMS
    int placementNumber;
    #endregion

    #region INIT
    void Start () {
        Debug.Log ("subscribing to region acquired - superawesome");
        RegionalCheck.e_RegionAcquired+=Init;
    }

    /// <summary>
    /// Removes the handler if the object is destroyed before a region arrives.
    /// </summary>
    void OnDestroy () {
        RegionalCheck.e_RegionAcquired-=Init;
    }

    /// <summary>
    /// Unsubscribes at once, so it runs for a single region result. A zero or missing placement
    /// leaves placementNumber at 0, and PlayVideoAd then does nothing.
    /// </summary>
    public void Init () {
        Debug.Log ("regon acquired - superawesome setup invoked");
        RegionalCheck.e_RegionAcquired-=Init;
        if (regional == null) {
            return;
        }
        AdvertisingRegionDataObject dObj = regional.currentAdvertisingSupportedRegion;
        if (dObj != null) {
            Debug.Log ("<color=red>WE ARE SUPER AWESOME</color>");
            if (dObj.superAwesomePlacementNumber != 0) {
                placementNumber = dObj.superAwesomePlacementNumber;
                SAVideoAd.enableTestMode ();
                SAVideoAd.disableParentalGate ();
                SAVideoAd.setOrientationLandscape ();
                SAVideoAd.disableBackButton ();
                SAVideoAd.disableCloseButton ();
                SAVideoAd.enableCloseAtEnd ();
            }
        }
    }
    #endregion

    #region FUNCTIONALITY
    public void PlayVideoAd () {
        if (placementNumber==0) {
            return;
        }
        if (SAVideoAd.hasAdAvailable (placementNumber)) {
            SAVideoAd.play (placementNumber);
        }
    }
    #endregion
}
