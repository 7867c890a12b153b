/*
 * A single grid block in the ship editor. While active and not stuck, it checks neighbours within
 * 6 units every frame, telling each to draw a line back to it when within 4 units or to clear its
 * line otherwise. ChangeDirection turns the block a quarter turn from its current angle and sends
 * the new Direction through SendMessage to an ApplyDirection method on its components. Vanish
 * hides every child sprite, and Reveal restores them one second later.
 */
using UnityEngine;

public class ConstructObject : MonoBehaviour {

    public int objIndex;

    public bool stuck;

    public bool active;

    [SerializeField]
    private LineRenderer line;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(active && !stuck)
        {
            // The results include this block's own collider, which is skipped; every other result
            // must carry ConstructObject.
            Collider2D[] objects = Physics2D.OverlapCircleAll(transform.position, 6f);
            if(objects.Length > 1)
            {
                for(int i = 0; i< objects.Length; i++)
                {
                    if (objects[i].gameObject == gameObject)
                    {
                        continue;
                    }
                    float distance = Vector3.Distance(objects[i].transform.position, transform.position);
                    // Neighbours between 4 and 6 units away lose their line; closer ones draw from
                    // their own position to this block.
                    if (distance > 4f)
                    {
                        objects[i].GetComponent<ConstructObject>().ClearLine();
                    }
                    else if(distance <= 4f)
                    {
                        objects[i].GetComponent<ConstructObject>().DrawLine(transform.position);
                    }
                }
            }
        }
    }

    public void Move(float x, float y)
    {
        transform.position = new Vector3(x, y, 0f);
    }

    private void OnDrawGizmos()
    {
        
    }

    public void DrawLine(Vector3 pos)
    {
        line.SetVertexCount(2);
        line.SetPosition(0, transform.position);
        line.SetPosition(1, pos);
    }

    public void ClearLine()
    {
        line.SetVertexCount(0);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void ChangeDirection()
    {
        // The angle is truncated to int, so only exact quarter turns match a case; any other angle
        // falls to default and is handled like 90.
        int eulerZ = (int)transform.eulerAngles.z;
        int index;

        switch (eulerZ)
        {
            case 0:
                index = 3;
                gameObject.SendMessage("ApplyDirection", Direction.up);
                break;
            case 270:
                index = 2;
                gameObject.SendMessage("ApplyDirection", Direction.right);
                break;
            case 180:
                index = 1;
                gameObject.SendMessage("ApplyDirection", Direction.down);
                break;
            case 90:
                index = 0;
                gameObject.SendMessage("ApplyDirection", Direction.left);
                break;
            default:
                index = 0;
                gameObject.SendMessage("ApplyDirection", Direction.left);
                break;
        }
       
        // Each case steps the rotation back by 90 degrees: 0 becomes 270, 270 becomes 180, 180
        // becomes 90 and 90 becomes 0.
        transform.eulerAngles = new Vector3(0, 0, 90 * index);
    }

    public void CheckNeibouresObjects()
    {

    }

    public void AppendParrent(Transform parent)
    {
        transform.SetParent(parent);
    }

    public void Vanish()
    {
        SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renders)
        {
            r.enabled = false;
        }

        // Reveal is found by name through Invoke, so renaming it breaks the one-second restore.
        Invoke("Reveal", 1f);
    }

    public void Reveal()
    {
        SpriteRenderer[] renders = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in renders)
        {
            r.enabled = true;
        }
    }
}
