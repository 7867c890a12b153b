/*
 * In-game HUD and menu controller. SpaceShip pushes velocity, rotation and health into it through
 * the static instance, it spins the radar image every frame, and its buttons forward restart, exit
 * and volume actions to GameManager. Escape and the resume button both call GameManager.Pause and
 * then match the pause panel to GameManager.instance.pause, so the panel reflects whatever state
 * Pause leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{
    [SerializeField] private Text velocityText;
    [SerializeField] private Text angularVelocityText;
    [SerializeField] private Text quaternionsText;
    [SerializeField] private Text healthText;
    [SerializeField] private GameObject gameoverPanel;
    [SerializeField] private GameObject pauseMenuPanel;
    [SerializeField] private GameObject finishPanel;
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider soundSlider;



    public RectTransform radar;
    public RectTransform healthBar;
    /// <summary>
    /// The health value that fills the whole bar. SpaceShip.ActivateShip sets it before its first
    /// health update because UIUpdateHealh divides by it.
    /// </summary>
    public float fullHealthValue = 0;

    
    public static GameUI instance { get; set; }

    void Awake () {
        instance = this;
    }

	void Start () {

	}
	
	void Update () {

        if (Input.GetKeyDown(KeyCode.Escape)) {
            GameManager.instance.Pause();
            UIShowPauseMenu();
        }
	}

    public void UIShowLoadingScreen() {
        loadingScreen.SetActive(true);
    }

    public void UIOnMusicVolumeValueChange() {

        GameManager.instance.ApplyMusicValueSetting(musicSlider.normalizedValue);
    }

    public void UIOnSoundsVolumeValueChange() {

        GameManager.instance.ApplySoundsValuesSetting(soundSlider.normalizedValue);
    }

    void LateUpdate() {
        // The angle comes from the absolute Time.time rather than an accumulated step, so the turn
        // stays in step after slow frames. The negative sign makes it clockwise.
        radar.rotation = Quaternion.Euler(0f, 0f, -180f * Time.time); // 180гегри в секунды
    }

    public void UIUpdateInfo(Vector2 vel, float angVel, Quaternion quat) {
        velocityText.text = vel.ToString();
        angularVelocityText.text = angVel.ToString();
        quaternionsText.text = quat.ToString();
    }

    public void UIUpdateHealh (float hp) {
        healthText.text = hp.ToString();
        // The fraction is floored to whole percent and scaled to a 140-unit-wide, 6-unit-tall bar.
        // For example, hp 25 of 80 gives 0.3125, then about 0.31, then a width of about 43.4.
        float size = hp / fullHealthValue;

        Debug.Log(140 * (size - (size % 0.01)));

        healthBar.sizeDelta = new Vector2 ((float)(140 * (size - (size % 0.01))), 6f);
    }

    public void UIShowGameOverPanel() {
        gameoverPanel.SetActive(true);
    }

    public void UIShowFinishLevelPanel () {
        finishPanel.SetActive(true);
    }

    public void UIResumeButtonClick() {
        GameManager.instance.Pause();
        UIShowPauseMenu();
    }

    public void UIExitToMapButtonClick() {
        GameManager.instance.ExitToMap();
    }

    public void UIOnRestartButtonClick() {
        gameoverPanel.SetActive(false);
        // The game-over restart passes 0 and the finish-panel restart passes 1. Each closes its
        // own panel first.
        GameManager.instance.Restart(0);
    }

    public void UIOnFinishedRestartButtonClick() {
        finishPanel.SetActive(false);
        GameManager.instance.Restart(1);
    }

    public void UIOnReturnButtonClick() {
        GameManager.instance.ExitToEditor();
    }

    public void UIOnExitToMenuButtonClick() {
        GameManager.instance.ExitToMenu();
    }

    public void UIOnExitGameButtonClick() {
        GameManager.instance.ExitGame();
    }

    void UIShowPauseMenu() {

        // Panel visibility copies GameManager's pause flag as Pause left it.
        if (GameManager.instance.pause) {
            pauseMenuPanel.SetActive(true);
        } else {
            pauseMenuPanel.SetActive(false);
        }
    }
}
