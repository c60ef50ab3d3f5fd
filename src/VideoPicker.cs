using UnityEngine;

public class VideoPicker : Singleton<VideoPicker>
{

    public Texture2D shareButtonImage;

    #region External code
    // used via DLL imports when calling external functions
#if UNITY_IOS || UNITY_TVOS
    [System.Runtime.InteropServices.DllImport("__Internal")]
#else
[System.Runtime.InteropServices.DllImport("Plugin")]
#endif
    private static extern void OpenVideoPicker(string game_object_name, string function_name);
    #endregion

    public static void DOPick()
    {
        OpenVideoPicker(Instance.name, "VideoPicked");
    }

    private void VideoPicked(string path)
    {

        Debug.Log("---->VideoPicked");

        Debug.Log(path);



    }


}
