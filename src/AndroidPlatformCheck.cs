/*
 * Turns an Android platform name such as "android-15(ICS)" into its API level, then into a coarse
 * version bucket.
 */
using UnityEngine;

public class AndroidPlatformCheck {

    public string android = "android";

    //APK_9(GB)
    //APK_15(ICS)
    //APK_19(KK)
    //APK_21(LP)
    //APK_22

    public static int GetAPILevel (string platformName) {
        //remove the android- 
        char splitChar = '-';
        // For "android-15(ICS)", splitting on '-' gives "15(ICS)" and splitting on '(' gives "15",
        // returned as 15. A name with no '-' or a non-numeric level throws.
        string[] tempName = platformName.Split(splitChar);

        string apiVersion = tempName [1];
        //remove the (ICS)

        char splitChar2 = '(';
        tempName = apiVersion.Split(splitChar2);

        string apiName = tempName [0];

        Debug.Log (apiName);
        return System.Convert.ToInt32(apiName);
    }

    /// <summary>
    /// Levels up to 15 give pre_4, 16 to 19 give pre_5, and 20 and above give post_5.
    /// </summary>
    public static Platform GetPlatform (string platformName) {
        int apiLevel = GetAPILevel (platformName);

        if (apiLevel <= 15) {
            return Platform.pre_4;
        }

        if (apiLevel < 20) {
            return Platform.pre_5;
        }

        return Platform.post_5;
    }

    public enum Platform {
        pre_4,
        pre_5,
        post_5,
        notandroid,
        IOS
    }
}
