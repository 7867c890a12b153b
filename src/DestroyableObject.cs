using UnityEngine;

/// <summary>
/// Marker component: Bullet checks for it to decide whether a hit destroys the object.
/// </summary>
public class DestroyableObject : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
