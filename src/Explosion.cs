using UnityEngine;

public class Explosion : MonoBehaviour {

    public System.Collections.Generic.List<GameObject> particleSystemsList;
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Starts every listed particle system together; each entry needs a ParticleSystem component.
    /// </summary>
    public void explode()
    {
        for (int i = 0; i < particleSystemsList.Count; i++)
        {
            particleSystemsList[i].GetComponent<ParticleSystem>().Play();
        }
    }
}
