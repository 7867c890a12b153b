using UnityEngine;

public class Finish : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // Only colliders tagged "Ship" end the level.
        if (coll.tag == "Ship")
        {
            GameManager.instance.FinishLevel();
        }
    }
}
