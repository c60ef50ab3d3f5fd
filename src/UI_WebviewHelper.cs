/*
 * Fits the LocalWebpage's web view over a UI panel. When UI_AnimTrigger fires, it converts
 * panelRect's world corners to screen pixels, turns them into insets from each screen edge plus
 * the offset fields, and then shows the view. The handler unsubscribes as soon as it runs, so each
 * enable places the view at most once.
 */
using UnityEngine;


public class UI_WebviewHelper : MonoBehaviour
{
	private LocalWebpage webview;
	public RectTransform panelRect;

	public int leftOffset = 30;
	public int rightOffset = 30;
	public int topoffset = 30;
	public int bottomOffset = 30;

	void OnEnable()
	{
		// Looked up again on every enable; the SceneObjectHandler object must carry a
		// LocalWebpage.
		webview = Singleton<SceneObjectHandler>.Instance.gameObject.GetComponent<LocalWebpage>();
		UI_AnimTrigger.triggerEvent += SetWebviewInsets;
	}

	void OnDisable()
	{
		// A helper disabled before the trigger neither shows the view nor keeps a second subscription.
		UI_AnimTrigger.triggerEvent -= SetWebviewInsets;
	}

	private void SetWebviewInsets()
	{
		// Because it removes itself at once, a later trigger moves the view again only after the
		// helper is disabled and enabled again.
		UI_AnimTrigger.triggerEvent -= SetWebviewInsets;
		Vector3[] corners = new Vector3[4]; 
		panelRect.GetWorldCorners(corners);
		
		Debug.Log("<color=red>WORLD CORNERS</color> "+corners[0]+corners[1]+corners[2]+corners[3]);

		// World corners run bottom-left, top-left, top-right, bottom-right; screen y counts up from the bottom.
		Vector3 bottomLeft = Camera.main.WorldToScreenPoint(corners[0]);
		Vector3 topLeft = Camera.main.WorldToScreenPoint(corners[1]);
		Vector3 topRight = Camera.main.WorldToScreenPoint(corners[2]);
		Vector3 bottomRight = Camera.main.WorldToScreenPoint(corners[3]);
		
		Debug.Log("<color=green>SCREEN CORNERS</color> "+topLeft+bottomLeft+bottomRight+topRight);

		int calculatedScreenWidth = Screen.width;
		int calculatedScreenHeight = Screen.height;
		Debug.Log("screen size... width = "+Screen.width+" height = "+Screen.height);
		Debug.Log("actual calculated screensize... width = "+calculatedScreenWidth+" height = "+calculatedScreenHeight);

		// Insets are distances inward from each screen edge. Example on a 1080x1920 screen with
		// topLeft (100,1500), bottomRight (980,300) and offsets of 30: left 130, top
		// 1920-1500+30=450, right 1080-980+30=130, bottom 300+30=330.
		int left = (int)topLeft.x + leftOffset;
		int top = (int)(calculatedScreenHeight - topLeft.y) + topoffset;
		int right = (int)(calculatedScreenWidth-bottomRight.x) + rightOffset;
		Debug.Log("calculating RIGHT - screenwidth "+calculatedScreenWidth+" - bottomRight.x "+bottomRight.x+" + rightoffset "+rightOffset+" = "+right);
		// The bottom edge's distance from the screen's bottom, plus bottomOffset.
		int bottom = (int)bottomLeft.y + bottomOffset;

		// The insets are written before Show so the view appears at the computed position.
		webview.webview.insets.left = left;
		webview.webview.insets.right = right;
		webview.webview.insets.top = top;
		webview.webview.insets.bottom = bottom;
		Debug.Log("INSETS LEFT="+webview.webview.insets.left+" TOP="+webview.webview.insets.top+" RIGHT="+webview.webview.insets.right+" BOTTOM="+webview.webview.insets.bottom);
		webview.Show();
	}

	public void Hide()
	{
		webview.Hide();
	}


}
