using UnityEngine;

public class Radar : MonoBehaviour {

    [SerializeField]
    private Transform antena;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Spins clockwise at 180 degrees per second, one full turn every two seconds.
        antena.transform.Rotate(Vector3.forward * Time.deltaTime * -180);
	}
}
