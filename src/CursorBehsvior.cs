/*
 * Tracks the cursor in world space each frame and, depending on the cursor mode, which Start sets
 * to Free, casts a point ray under the mouse when Fire1 is pressed.
 */
using UnityEngine;

public class CursorBehsvior : MonoBehaviour
{
    private CursorMode cursorMode;

    private Vector3 cursorPos;

    // Use this for initialization
    void Start()
    {
        cursorMode = CursorMode.Free;
    }

    // Update is called once per frame
    void Update()
    {
        cursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        switch (cursorMode)
        {
            case CursorMode.Free:

            if (Input.GetButtonDown("Fire1"))
            {
                    // A zero direction turns the 2D raycast into a point test that hits only a
                    // collider under the cursor.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            }

            break;

            case CursorMode.Editor:
            {
                if (Input.GetButtonDown("Fire1"))
                {
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                    // In Editor mode the press splits on whether the point lies on a
                    // ConstructObject or on empty space while the Editor singleton has a prefab
                    // chosen.
                    if (hit && hit.collider.GetComponent<ConstructObject>() != null)
                    {
                        
                    }
                    else if(!hit && Editor.instance.curentPrefab != null)
                    {
                        
                    }
                }

                if (Input.GetButtonUp("Fire1"))
                {
                    
                }
            }
            break;
        }
    }
}
