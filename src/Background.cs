/*
 * Shifts the material's texture offset each frame from the object's own position, so the backdrop
 * drifts behind movement.
 */
using UnityEngine;

public class Background : MonoBehaviour {

    MeshRenderer mr;
    Material mat;
    Vector2 offset;

    public float parralax = 2f;

	// Use this for initialization
	void Start ()
    {
        mr = GetComponent<MeshRenderer>();
        mat = mr.material;

        offset = mat.mainTextureOffset;

    }
	
	// Update is called once per frame
	void Update ()
    {
        // Example: x 30, scale 15, parralax 2 gives offset 1.
        offset.x = transform.position.x / transform.localScale.x / parralax;
        offset.y = transform.position.y / transform.localScale.y / parralax;

        mat.mainTextureOffset = offset;
	}
}
