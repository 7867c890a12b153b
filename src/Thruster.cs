/*
 * A thruster block that lights its particles when SpaceShip raises onForce with its response key,
 * and stops them on onStopForce for that key or x. Its direction arrives through ApplyDirection,
 * sent by the block's ChangeDirection, and the key is then chosen from that direction and the
 * block's height.
 */
using UnityEngine;

public class Thruster : MonoBehaviour {

    public Direction direction;

    public Key responseKey;

    [SerializeField]
    private ParticleSystem particle;

    public int torqueForce;

    void OnEnable()
    {
        SpaceShip.onForce += Activate;
        SpaceShip.onStopForce += DeActivate;
    }

    private void OnDisable()
    {
        SpaceShip.onForce -= Activate;
        SpaceShip.onStopForce -= DeActivate;
    }
    // Use this for initialization
    void Start ()
    {
        particle.Stop();
	}

    private void Update()
    {
        
    }

    private void ApplyDirection(Direction newDirection)
    {
        direction = newDirection;

        ApplyResponseKey();
    }

    public void ApplyResponseKey()
    {
        // The y position, truncated to int, works as a lever arm: a sideways thruster off the
        // centre line picks a turning key, and one on the line picks a straight key. Example:
        // facing left, y 2 gives e, y -2 gives q and y 0 gives a.
        torqueForce = (int)transform.position.y;


        if (direction == Direction.left)
        {
            if (torqueForce > 0)
            {
                responseKey = Key.e;
            }

            if (torqueForce < 0)
            {
                responseKey = Key.q;
            }

            if (torqueForce == 0)
            {
                responseKey = Key.a;
            }
        }
        else if(direction == Direction.right)
        {
            if (torqueForce > 0)
            {
                responseKey = Key.q;
            }

            if (torqueForce < 0)
            {
                responseKey = Key.e;
            }

            if (torqueForce == 0)
            {
                responseKey = Key.d;
            }
        }
        else if(direction == Direction.up)
        {
            responseKey = Key.s;
        }
        else if(direction == Direction.down)
        {
            responseKey = Key.w;
        }
    }

    public void Activate(Key key)
    {
        if(responseKey == key)
        {
            particle.Play();
        }
    }

    public void DeActivate(Key key)
    {
        if (responseKey == key || key == Key.x)
        {
            particle.Stop();
        }
    }
}
