using UnityEngine;

public class HealthPack : MonoBehaviour {

    public float value;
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
        // Only colliders tagged "Ship" collect it; the pack is then destroyed, so it heals once.
        if(coll.tag == "Ship")
        {
            GameManager.instance.HealtPackPickup(value);

            Destroy(gameObject);
        }
    }
}
