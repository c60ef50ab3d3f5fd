using UnityEngine;
using System.Collections.Generic;

public class AssetBarScaler : MonoBehaviour {

    public Transform leftPosition;
    public Transform rightPosition;

    List<GameObject> assetList;

    public float scaleModifier = 0.3f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Every item in m_spawnedItems needs an AssetBarScaleElement with at least one child, or
    /// scaling throws.
    /// </summary>
    public void scaleAllAssets() {
        //run through all of the objects under the bottom bar

        assetList = this.GetComponent<UI_GSBottomBar>().m_spawnedItems;

        for (int i = 0; i < assetList.Count; i++) {
            assetList[i].GetComponent<AssetBarScaleElement>().scale(leftPosition.position, rightPosition.position, scaleModifier);
        }
    }
}
