/*
 * Relays the editor scene's UI to the rest of the game. Button, slider and field callbacks forward
 * to Editor.instance or GameManager.instance, while the remaining methods set texts, slide the two
 * highlight markers and show or hide the menu, notice and loading panels. Awake stores the
 * component in the static instance, so other code reaches it without a reference, and a later
 * EditorUI's Awake replaces it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorUI : MonoBehaviour
{ 
    public InputField _name;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text noticeText;
    [SerializeField] private RectTransform highliter;
    [SerializeField] private RectTransform toolsHighliter;
    [SerializeField] private GameObject menu;
    [SerializeField] private GameObject noticePanel;
    [SerializeField] private GameObject loadingScreen;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider soundSlider;

    /// <summary>
    /// Set in Awake, so it is null for any caller that runs before this component has awoken.
    /// </summary>
    public static EditorUI instance { get; set; }

    void Awake() {
        instance = this;
    }

    void Start() {

    }

    public void UIShowLoadingScreen() {
        loadingScreen.SetActive(true);
    }

    void Update() {  

    }

    public void UIShowDescription(string desc) {
        descriptionText.text = desc;
    }

    /// <summary>
    /// Maps the number a tool button passes to a tool: 1 Brush, 2 Move, 3 Erise, 4 Free. This order
    /// differs from the enum's own order, and any other number matches no case and leaves the tool
    /// unchanged.
    /// </summary>
    public void UIChangeEditorTool(int toolsIndex) {
        switch(toolsIndex) {
            case 1: 
                Editor.instance.ChangeTools(EditorTools.Brush);
                break;
            case 2:
                Editor.instance.ChangeTools(EditorTools.Move);
                break;
            case 3: 
                Editor.instance.ChangeTools(EditorTools.Erise);
                break;
            case 4:
                Editor.instance.ChangeTools(EditorTools.Free);
                break;
        }
    }
    //метод, вызываемый в событии нажатия кнопки объекта в меню, изменяет текущий достпуный для установки префаб объекта
    public void UIEditorChangePrefab(int index) {
        Editor.instance.ChangePrefab(index);
    }

    //перемещение выделител объекта в меню
    public void UIMoveHighliterPos(RectTransform target) {
        // Only the menu highlighter's y follows the target, so it slides up and down a list. It
        // copies the target's local y as is, so it lines up only when both share a parent
        // coordinate space.
        highliter.localPosition = new Vector3(highliter.localPosition.x, target.localPosition.y, 0f);
    }

    //перемещение выделителя инструмента
    public void UIMoveToolsHighliterPos(RectTransform target) {
        // The tool highlighter is the mirror case: it takes the target's local x and keeps its own
        // y, sliding along a horizontal row.
        toolsHighliter.localPosition = new Vector3(target.localPosition.x, toolsHighliter.localPosition.y, 0f);
    }

    public void UIOnSaveButtonPress() {

        string name;
        // An empty or null name field falls back to a fixed default title, so SaveConstruction
        // always receives a non-empty name.
        if (!string.IsNullOrEmpty(_name.text)) {
            name = _name.text;
        } else {
            name = "Новая поделка";
        }
        Editor.instance.SaveConstruction(name);
    }

    public void UIOnOpenButtonPress() {
        Editor.instance.OpenConstruction();
    }

    public void UIPlayButtonPress() {
        // The loading panel is shown before BuildShip is requested, and nothing in this class
        // hides it again.
        UIShowLoadingScreen();
        Editor.instance.BuildShip();
    }

    public void UIShowName (string name) {   
        _name.text = name;
    }

    public void UIOnMenuButtonClick() {
        if (!menu.activeSelf) {
            menu.SetActive(true);
        } else {
            menu.SetActive(false);
        }
    }

    public void UIOnExitToMenuButtonClick() {
        GameManager.instance.LoadScene("StartScreen");
    }

    public void UIOnExitGameButtonClick() {
        GameManager.instance.ExitGame();
    }



    public void UIOnMapButtonClick() {
        GameManager.instance.LoadScene("Map");
    }

    public void UIOnMusicVolumeValueChange() {

        // normalizedValue maps the slider position to 0..1 whatever its min and max are; for
        // example, a 0..10 slider at 5 sends 0.5.
        GameManager.instance.ApplyMusicValueSetting(musicSlider.normalizedValue);
    }

    public void UIOnSoundsVolumeValueChange() {

        GameManager.instance.ApplySoundsValuesSetting(soundSlider.normalizedValue);
    }

    /// <summary>
    /// Codes 1 and 2 pick fixed messages for an empty or one-part construction, and any other code
    /// shows the text "Null". The panel stays open until UICloseNotice.
    /// </summary>
    public void ShowNotice(int code) {

        string message;

        switch(code) {

            case 1:
                message = "Пусто, не обнаружено ни одной детали будущего космического корабля.";
                break;
            case 2:
                message = "С одной деталькой далеко не улетишь, хотя, если это двигатель - то можно, но смысл...";
                break;
            default:
                message = "Null";
                break;
        }
        noticeText.text = message;
        noticePanel.SetActive(true);
    }

    public void UICloseNotice() {
        noticePanel.SetActive(false);
    }

    public void UIOnSampleButtonClick(int sample) {
        // Passes the sample index straight to the editor without range checks.
        Editor.instance.LoadSample(sample);
    }
}
