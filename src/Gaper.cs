/*
 * Logs a message on every SpaceShip force start and stop event, subscribing in OnEnable and
 * unsubscribing in OnDisable.
 */
using UnityEngine;

public class Gaper : MonoBehaviour {

	void OnEnable ()
    {
        SpaceShip.onForce += Hear;
        SpaceShip.onStopForce += Hear;
    }

    private void OnDisable()
    {
        SpaceShip.onForce -= Hear;
        SpaceShip.onStopForce -= Hear;
    }

    private void Hear(Key key)
    {
        Debug.Log("ok");
    }
}
