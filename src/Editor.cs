/*
 * Runs the ship editor on a 15 by 15 grid of cells from -7 to 7 on each axis. Each frame, while
 * the cursor is inside the grid, the current tool paints, erases or drags blocks, using point
 * raycasts that store the hit block in temporaryObject. Layouts are saved through XMLSaver as
 * fifteen digit strings and loaded back from them. BuildShip hands every ConstructObject in the
 * scene to the SpaceShip.
 */
using System.Xml.Serialization;
using UnityEngine;

public class Editor : MonoBehaviour {

    public static Editor instance { get; set; }

    public EditorTools editorTools;

    private Vector3 cursorPos;

    public GameObject[] constructPrefabs;

    public GameObject[] samplesPrefabs;

    public GameObject curentPrefab;

    public ConstructObject temporaryObject;

    private XMLSaver XML;

    public SpaceShip spaceShipSystem;

    private void Awake()
    {
        // Set in Awake so other scripts can reach the editor through instance from their Start or
        // Update.
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        editorTools = EditorTools.Brush;

        XML = FindObjectOfType<XMLSaver>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        cursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // 7.5 is half a cell past the outer cells at 7 and -7, so rounded positions stay on the
        // grid; outside it no tool runs.
        if(Mathf.Abs(cursorPos.x) > 7.5f || Mathf.Abs(cursorPos.y) > 7.5f)
        {
            return;
        }

        ApplyTools();
    }

    /// <summary>
    /// A hit on a ConstructObject overwrites temporaryObject for the tool branches to use; a miss
    /// leaves the previous value.
    /// </summary>
    private bool CheckCast()
    {
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

        if (hit && hit.collider.GetComponent<ConstructObject>() != null)
        {
            temporaryObject = hit.collider.GetComponent<ConstructObject>();
            return true;
        }
        return false;
    }

    private void ApplyTools()
    {
        switch (editorTools)
        {
            case EditorTools.Free:
                break;

            case EditorTools.Brush:
                if (Input.GetButtonDown("Fire1"))
                {
                    // A fresh press on a block that has a Thruster turns it instead of painting.
                    if (CheckCast() == true)
                    {
                        if(temporaryObject.transform.GetComponent<Thruster>() != null)
                        {
                            temporaryObject.ChangeDirection();
                        }
                    }
                }

                // While Fire1 is held, each frame over an empty cell spawns the prefab at the
                // rounded cell; once that block lies under the cursor the cast hits it, so each
                // cell fills once.
                if (Input.GetButton("Fire1"))
                {
                    if (CheckCast() == true)
                    {
                        return;
                    }
                    else
                    {
                        Instantiate(curentPrefab, new Vector3(Mathf.Round(cursorPos.x), Mathf.Round(cursorPos.y), 0), Quaternion.identity);
                    }
                }

                // With the brush, Fire2 erases the block under the cursor on every frame it is
                // held.
                if (Input.GetButton("Fire2"))
                {
                    if (CheckCast() == true)
                    {
                        temporaryObject.Destroy();
                    }
                    else
                    {
                        return;
                    }
                }
                break;

            case EditorTools.Erise:

                if(Input.GetButton("Fire1"))
                {
                    if (CheckCast() == true)
                    {
                        temporaryObject.Destroy();
                    }
                }
                break;

            case EditorTools.Move:

                if(Input.GetButtonDown("Fire2"))
                {
                    if (CheckCast() == true)
                    {
                        if (temporaryObject.transform.GetComponent<Thruster>() != null)
                        {
                            temporaryObject.ChangeDirection();
                        }
                    }
                }

                // While held, the cast refreshes temporaryObject; if the cursor leaves the block,
                // the last block hit keeps following the snapped cursor. A press that starts on an
                // empty cell moves nothing.
                if (Input.GetButton("Fire1"))
                {
                    if (CheckCast() == false && Input.GetButtonDown("Fire1"))
                    {
                        temporaryObject = null;
                    }
                }

                if (Input.GetButton("Fire1") && temporaryObject != null)
                {
                    temporaryObject.Move(Mathf.Round(cursorPos.x), Mathf.Round(cursorPos.y));
                }

                break;
        }
    }

    public void ChangeTools(EditorTools tools)
    {
        editorTools = tools;
    }

    public void ChangePrefab(int index)
    {
        curentPrefab = constructPrefabs[index];
    }

    public void SaveConstruction(string newName)
    {
        // One string per x column from -7 to 7, each receiving one character per y cell from
        // bottom to top.
        string[] lines = new string[15];

        int index = 0;

        for (int x = -7; x <= 7; x ++)
        {
            for (int y = -7; y <= 7; y++)
            {
                // The ray starts at z -1 with no direction, giving a point test at the cell
                // centre.
                RaycastHit2D hit = Physics2D.Raycast(new Vector3(x, y, -1f), Vector3.zero);

                if (hit)
                {
                    // Each cell adds its block's objIndex as text, or 0 when empty; the loader
                    // reads the strings back one character per cell.
                    lines[index] += hit.transform.GetComponent<ConstructObject>().objIndex.ToString();
                }
                else
                {
                    lines[index] += "0";
                }
            }

            index++;
        }

        XML.Save(newName, lines);
    }

    public void OpenConstruction()
    {
        XML.Open();
    }

    public void GetOpenConstruction(string openName, string[] openlines)
    {
        // Existing blocks are cleared first so the loaded layout does not overlap them.
        Clear();

        int index = 0;
        EditorUI.instance.UIShowName(openName);

        for (int x = -7; x <= 7; x++)
        {
            string line = openlines[index];
            int iIndex = 0;

            for (int y = -7; y <= 7; y++)
            {
                // Each character is read as one digit; a nonzero digit d spawns constructPrefabs[d
                // - 1], so 0 leaves the cell empty and 3 spawns the third prefab.
                int spawnIndex = (int)char.GetNumericValue(line[iIndex]);

                if (spawnIndex != 0)
                {
                    Instantiate(constructPrefabs[spawnIndex - 1], new Vector3(x, y, 0), Quaternion.identity);
                }

                iIndex++;
            }
            index++;
        }
    }

    public void Clear()
    {
        ConstructObject[] objs = FindObjectsOfType<ConstructObject>();

        foreach(ConstructObject obj in objs)
        {
            obj.Destroy();
        }
    }

    public void BuildShip()
    {
        ConstructObject[] objs = FindObjectsOfType<ConstructObject>();

        // Zero blocks and a single block each stop the build with a different notice number.
        if(objs.Length == 0)
        {
            EditorUI.instance.ShowNotice(1);
            return;
        }

        if(objs.Length == 1)
        {
            EditorUI.instance.ShowNotice(2);
            return;
        }

        // The ship object is activated before SpaceShipInit receives the blocks.
        spaceShipSystem.gameObject.SetActive(true);

        spaceShipSystem.SpaceShipInit(objs);
    }

    public void LoadSample(int index)
    {
        Clear();
        Instantiate(samplesPrefabs[index], Vector3.zero, Quaternion.identity);

        // Only samples 0 and 1 set a displayed name; other indices load without one.
        if(index == 0)
        {
            EditorUI.instance.UIShowName("GalagaShip");
        }
        else if (index == 1)
        {
            EditorUI.instance.UIShowName("GalaxianShip");
        }
    }
}
