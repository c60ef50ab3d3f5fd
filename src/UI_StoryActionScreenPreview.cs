/*
 * Captures the main camera view into a texture and shows it in a RawImage while the preview
 * animation plays. The capture is half size on low quality, and Clear drops the texture when
 * UI_PreviewDone signals that the animation is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StoryActionScreenPreview : MonoBehaviour {

    public RawImage m_image;

    Animator m_anim;
    Texture2D tex;

    [ContextMenu("GO")]
    public void Initialise()
    {
        // Removing before adding keeps one Clear subscription across repeated previews; OnDestroy
        // removes it.
        UI_PreviewDone.e_animDone -= Clear;
        UI_PreviewDone.e_animDone += Clear;
        
        int divider = 1;
        if (StartupQuality.m_lowQuality) divider = 2;

        m_anim = GetComponent<Animator>();
        m_anim.SetTrigger("go");
        CameraShake.Instance.SetGreyScale(false);
        // At 1080 by 1920 on low quality, the divider of 2 gives a 540 by 960 target.
        RenderTexture rt = new RenderTexture(Screen.width / divider, Screen.height / divider, 24, RenderTextureFormat.ARGB32);
        rt.useMipMap = false;
        rt.antiAliasing = 1;

        // ReadPixels reads from the active render texture, so it has to be set before the copy.
        RenderTexture.active = rt;

        Camera.main.targetTexture = rt;
        

        tex = new Texture2D(Screen.width / divider, Screen.height / divider, TextureFormat.ARGB32, false);
        // The colour effect is turned off for the capture and turned back on at the end, so the
        // preview is taken without it.
        Camera.main.Render();

        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0, false);
        tex.Apply();

        // The camera goes back to drawing to the screen before the render texture is destroyed.
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        m_image.texture = tex;
        CameraShake.Instance.SetGreyScale(true);
    }

    void OnDestroy()
    {
        UI_PreviewDone.e_animDone -= Clear;
    }

    public void Clear()
    {
        Debug.Log("Clearing the texture");
        m_image.texture = null;
        // The texture is destroyed as well as unassigned, so a new preview has to be captured
        // after this.
        Destroy(tex);
    }

}
