using UnityEngine;

public class MapButton : MonoBehaviour
{
    [SerializeField] private GameObject text;

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UIShowText() {
        text.SetActive(true);
    }

    public void UIHideText() {
        text.SetActive(false);
    }
}
