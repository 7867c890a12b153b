/*
 * Start-screen menu. The options and about panels are toggled, and opening one closes the other.
 * The create and map buttons show the loading screen and load the Editor or Map scene by name, and
 * the two sliders forward normalised volume to GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainUI : MonoBehaviour
{
    [SerializeField] private GameObject optionsMenu;
    [SerializeField] private GameObject aboutPanel;
    [SerializeField] private GameObject mapPanel;
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider soundSlider;


	// Use this for initialization
	void Start ()
    {

    }

	// Update is called once per frame
	void Update ()
    {

    }

    public void UIShowLoadingScreen() {
        loadingScreen.SetActive(true);
    }

    // выйти
    public void UIExitGameButtonClick()
    {
        Application.Quit();
    }
    // закрыть меню настроек
    public void UIOnCloseOptionsButtonClick()
    {
        optionsMenu.SetActive(false);
    }
    // нажатие на кнопку опций
    public void UIOnOptionsButtonClick()
    {
        // The about panel is closed unconditionally before options toggles, and UIAboutButtonClick
        // does the reverse, so these buttons never leave both panels open.
        aboutPanel.SetActive(false);
        if (!optionsMenu.activeSelf)
        {
            optionsMenu.SetActive(true);
        }
        else
        {
            optionsMenu.SetActive(false);
        }
    }
    // нажатие на кнопку информация об игре
    public void UIAboutButtonClick()
    {
        optionsMenu.SetActive(false);
        if (!aboutPanel.activeSelf)
        {
            aboutPanel.SetActive(true);
        }
        else
        {
            aboutPanel.SetActive(false);
        }
    }

    public void UIOnCreateShipButtonClick()
    {
        // The loading panel is activated before the scene load is requested, so it covers the
        // switch until the new scene replaces this one.
        UIShowLoadingScreen();
        SceneManager.LoadScene("Editor");
    }

    public void UIOnMapButtonClick() {
        UIShowLoadingScreen();
        SceneManager.LoadScene("Map");
    }

    public void UIOnMusicVolumeValueChange() {

        GameManager.instance.ApplyMusicValueSetting(musicSlider.normalizedValue);
    }

    public void UIOnSoundsVolumeValueChange() {

        GameManager.instance.ApplySoundsValuesSetting(soundSlider.normalizedValue);
    }
}
