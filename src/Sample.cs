using UnityEngine;

public class Sample : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        SampledLoading();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void SampledLoading()
    {
        // Children move to the scene root before the container is destroyed, so the blocks survive
        // as independent objects.
        transform.DetachChildren();

        Destroy(gameObject);
    }
}
