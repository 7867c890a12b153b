/*
 * Map-scene UI whose behaviour depends on GameManager.instance.curentRoom. Start picks the
 * caption, the exit button returns to Editor from the editor or game rooms and to StartScreen from
 * the start screen, and mission loading goes ahead only when the map was not reached from the
 * start screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUI : MonoBehaviour
{   
    [SerializeField] private Text caption;
    [SerializeField] private GameObject loadingScreen;
    public bool brifing = false;

    void Start ()
    {   
        if (GameManager.instance.curentRoom == GameManager.Rooms.editor) {
            caption.text = "Выбирете миссию";
        } else {
            caption.text = "Карта";
        }        
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UIShowLoadingScreen() {
        loadingScreen.SetActive(true);
    }

    public void UIOnExitButtonClick() {

        // Any other room value matches neither branch, and the button then does nothing.
        if (GameManager.instance.curentRoom == GameManager.Rooms.editor || GameManager.instance.curentRoom == GameManager.Rooms.game) {
            GameManager.instance.LoadScene ("Editor");
        } else if (GameManager.instance.curentRoom == GameManager.Rooms.startScreen) {
            GameManager.instance.LoadScene("StartScreen");
        }
    }

    public void UILoadMission (string missionName) {
        UIShowLoadingScreen();
        // The loading panel is already active here, even on the start-screen path, which returns
        // without loading a level.
        if (GameManager.instance.curentRoom == GameManager.Rooms.startScreen) {
            return;
        } else { 
            GameManager.instance.LoadLevel(missionName);
        }
    }
}
