/*
 * Aims the turret at the mouse every frame. Once Charge has supplied the ship's rigidbody, it
 * fires a stream of projectiles while Fire1 is held, unless the game is paused. Shooting is a
 * coroutine started and stopped by name, so both Discharge and a Fire1 release end it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlasmaGun : MonoBehaviour {

    [SerializeField]
    private Transform turet;

    [SerializeField]
    private Transform projectileSpawnPoint;

    [SerializeField]
    private Rigidbody2D projectilePrefub;

    [SerializeField]
    private Rigidbody2D spaceShip;

    [SerializeField]
    private AudioClip[] clips;

    private Vector2 cursorPos;
    private Vector2 objpos;
    private Vector2 relobjpos;
    private Vector2 relmousepos;

    private Vector3 mouse_pos;
    private Vector3 object_pos;
    private float angle;
    private Quaternion quat;

    private AudioSource audio;

    private float delay = 0.15f;

    public bool isReady;
    public float offset;

	// Use this for initialization
	void Start ()
    {
        audio = GetComponent<AudioSource>();
        // A random clip is chosen at start, and Restart chooses again.
        audio.clip = clips[Random.Range(0, clips.Length)];
    }

    public void Charge(Rigidbody2D _rb2d)
    {
        offset = transform.localPosition.x * 10f;
        spaceShip = _rb2d;
        isReady = true;
    }

    public void Discharge()
    {
        isReady = false;
        StopCoroutine("Shooting");
        spaceShip = null;
    }

    public void Restart()
    {
        audio.clip = clips[Random.Range(0, clips.Length)];
    }
	
	// Update is called once per frame
	void Update ()
    {
        turet.rotation = LookAtCursor();

        // A release is read even while disarmed or paused, so the shooting never outlasts it.
        if(Input.GetButtonUp("Fire1"))
        {
            StopCoroutine("Shooting");
        }

        if(!isReady || GameManager.instance.pause)
        {
            return;
        }

        if(Input.GetButtonDown("Fire1"))
        {
            StartCoroutine("Shooting");
        }
	}

    IEnumerator Shooting()
    {
        while(true)
        {
            Rigidbody2D bullet = Instantiate(projectilePrefub, projectileSpawnPoint.position, projectileSpawnPoint.rotation);
            // Bullets get 200 units along the turret's up axis plus the ship's velocity, so they
            // keep pace with a moving ship; spaceShip must be set, which Charge does.
            bullet.velocity = (Vector2)(turet.up * 200f) + spaceShip.velocity;

            audio.Play();
            // One shot every 0.15 seconds, about six or seven per second while held.
            yield return new WaitForSeconds(delay);
        }
        
    }

    private Quaternion LookAtCursor()
    {
        mouse_pos = Input.mousePosition;
        mouse_pos.z = 0.23f;
        object_pos = Camera.main.WorldToScreenPoint(transform.position);
        mouse_pos.x = mouse_pos.x - object_pos.x;
        mouse_pos.y = mouse_pos.y - object_pos.y;
        // Atan2 gives the angle from the screen x axis; subtracting 90 makes the turret's up axis
        // point at the cursor. Example: a cursor straight above gives 90 - 90 = 0, no rotation.
        angle = Mathf.Atan2(mouse_pos.y, mouse_pos.x) * Mathf.Rad2Deg - 90;
        quat = Quaternion.Euler(new Vector3(0, 0, angle));

        return quat;

    }
}
