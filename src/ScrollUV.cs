/*
 * Scrolls the material texture horizontally by one full offset unit every speed seconds.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour
{

    public float speed;

    void Update()
    {
        MeshRenderer mr = GetComponent<MeshRenderer>();

        Material mat = mr.material;

        Vector2 offset = mat.mainTextureOffset;

        offset.x += Time.deltaTime/speed;

        mat.mainTextureOffset = offset;
    }
}
