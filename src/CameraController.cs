using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform target;

	// Use this for initialization
	void Start ()
    {
        // Requires an object tagged CameraTarget in the scene at start.
        target = GameObject.FindGameObjectWithTag("CameraTarget").GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        // LateUpdate runs after the target has moved this frame, so the camera does not lag one
        // frame behind.
        transform.position = target.position;
	}
}
