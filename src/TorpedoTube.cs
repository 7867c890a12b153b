/*
 * Launches one torpedo each time Shooting is called, spawning it at the spawn point with the
 * ship's velocity added; Charge and Discharge set the ship and the ready flag.
 */
using UnityEngine;

public class TorpedoTube : MonoBehaviour {

    [SerializeField]
    private Rigidbody2D projectilePrefub;

    [SerializeField]
    private Rigidbody2D spaceShip;

    [SerializeField]
    private Transform projectileSpawnPoint;

    [SerializeField]
    private float reloadingTime;

    private AudioSource audio;

    public bool isReady;

	// Use this for initialization
	void Start ()
    {
        audio = GetComponent<AudioSource>();
        // Start takes the rigidbody from this object or a parent, and a later Charge replaces it.
        spaceShip = GetComponentInParent<Rigidbody2D>();
    }

    public void Charge(Rigidbody2D _rb2d)
    {
        spaceShip = _rb2d;
        isReady = true;
    }

    public void Discharge()
    {
        isReady = false;
        spaceShip = null;
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    public void Shooting()
    {
        Rigidbody2D bullet = Instantiate(projectilePrefub, projectileSpawnPoint.position, projectileSpawnPoint.rotation);
        // The tube's up axis adds only one unit of speed on top of the ship's velocity.
        bullet.velocity = (Vector2)transform.up + spaceShip.velocity;
       
        audio.Play();
    }
}
