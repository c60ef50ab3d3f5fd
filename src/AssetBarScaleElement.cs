/*
 * Shrinks an item's first child according to how far the item's x position lies outside a
 * left-right band.
 */
using UnityEngine;

public class AssetBarScaleElement : MonoBehaviour {

    private float minScale = 0.15f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Inside the band the child is at full scale. Outside it, the scale is 1 minus the distance
    /// times scaleModifier, clamped to 0.15 through 1. Example: left x 0, item x -2 and modifier
    /// 0.3 give 1 - 0.6 = 0.4; at x -4 the result is -0.2, clamped to 0.15. The item needs at least
    /// one child.
    /// </summary>
    public void scale(Vector3 leftPosition, Vector3 rightPosition, float scaleModifier) {
        

        //get the first element of the object
        Transform scaleTransform = this.transform.GetChild(0);

        float scaleAmount;

        float xPos = this.transform.position.x;

        if ((xPos >= leftPosition.x) && (xPos <= rightPosition.x)) {
            scaleAmount = 1;

            scaleTransform.localScale = new Vector3(scaleAmount, scaleAmount, scaleAmount);
        } else {
            if (xPos < leftPosition.x) {
                xPos = leftPosition.x - xPos;
            } else if(xPos > rightPosition.x) {
                xPos = xPos - rightPosition.x;
            }
            scaleAmount = 1 - (xPos * scaleModifier);

            scaleAmount = Mathf.Clamp(scaleAmount, minScale, 1);

            scaleTransform.localScale = new Vector3(scaleAmount, scaleAmount, scaleAmount);

            
        }
    }
}
