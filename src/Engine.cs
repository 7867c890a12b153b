/*
 * Plays a particle effect while the w force is active, listening to the static onForce and
 * onStopForce events of SpaceShip from OnEnable until OnDisable.
 */
using UnityEngine;

public class Engine : MonoBehaviour {

    [SerializeField]
    private ParticleSystem particle;

    private Direction direction;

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
        direction = Direction.down;

        particle.Stop();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void Activate(Key key)
    {
        if(key == Key.w)
        {
            particle.Play();
        }
    }

    public void DeActivate(Key key)
    {
        // Besides the release of w, the x key also stops the particles, as it does for thrusters.
        if(key == Key.w || key == Key.x)
        {
            particle.Stop();
        }
    }
}
