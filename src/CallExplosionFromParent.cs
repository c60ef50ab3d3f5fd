using UnityEngine;

public class CallExplosionFromParent : MonoBehaviour {

    public GameObject explosionParticles;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Explode()
    {
        // The assigned object must carry an Explosion component.
        explosionParticles.GetComponent<Explosion>().explode();
    }
}
