/*
 * Drives a fired projectile that destroys itself after lifeTime seconds and is pushed along its up
 * axis every frame. On a trigger hit with a DestroyableObject, plasma removes that one target,
 * while torpedo spawns an effect and removes everything on layer within 15 units of the target.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public BulletType type;

    public LayerMask layer;

    [SerializeField]
    private float damage;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float lifeTime;

    [SerializeField]
    private Rigidbody2D rb2d;

    [SerializeField]
    private GameObject effect;

	// Use this for initialization
	void Start ()
    {
        Destroy(gameObject, lifeTime);
    }

    // Update is called once per frame
    void Update ()
    {
        // Force is added every frame rather than once, so the bullet keeps accelerating until it
        // hits something or expires.
        rb2d.AddForce(transform.up * speed);
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<DestroyableObject>() != null)
        {
            if (type == BulletType.plasma)
            {
                Destroy(gameObject);
                Destroy(other.gameObject);
            }
            else if(type == BulletType.torpedo)
            {
                Instantiate(effect, transform.position, Quaternion.identity);
                Collider2D[] objects = Physics2D.OverlapCircleAll(other.transform.position, 15f, layer);

                foreach (Collider2D obj in objects)
                {
                    Destroy(obj.gameObject);
                }

                Destroy(other.gameObject);
                Destroy(gameObject);
            }
        }
        else if(other.tag != "Ship")
        {
            if (type == BulletType.plasma)
            {
                Destroy(gameObject);
            }
            else if (type == BulletType.torpedo)
            {
                Instantiate(effect, transform.position, Quaternion.identity);
                Destroy(gameObject);
            }
        }
    }
}
