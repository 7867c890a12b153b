/*
 * Keeps one game manager alive across scene loads: the first instance persists and later copies
 * destroy themselves. It holds the current room, the pause flag and the SpaceShip reference, and
 * uses the build index in OnLevelWasLoaded to find, deactivate or reactivate the ship. Other
 * scripts reach it through instance for audio settings, scene changes, pausing and level endings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance { get; set; }

    public enum Rooms
    {
        editor,
        startScreen,
        game
    }

    public Rooms curentRoom;

    public SpaceShip spaceShipSystem;

    public bool ShipIsReady;

    public bool pause;

    [Range(0f, 1f)]
    public float musicVolume;

    [Range(0f, 1f)]
    public float soundsVolume;

    private AudioSource _audio;

    private void Awake()
    {
        // A copy from a reloaded scene removes itself before it can replace instance.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(instance);
    }

    // Use this for initialization
    void Start ()
    {
        _audio = GetComponent<AudioSource>();
        // The music source ignores listener volume, so AudioListener.volume, used for sound
        // effects, does not scale the music.
        _audio.ignoreListenerVolume = true;
        _audio.ignoreListenerPause = true;
        _audio.volume = musicVolume;

        AudioListener.volume = 0.5f;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void HealtPackPickup(float packValue)
    {
        spaceShipSystem.RefillHealth(packValue);
    }

    /// <summary>
    /// By build index, 1 returns to the start screen and removes any leftover ship, 2 takes the
    /// ship only when arriving from the editor, 3 pauses and deactivates it for the editor, and 4
    /// and 5 reset it to the origin and activate it.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        switch (level)
        {
            case 1:
                curentRoom = Rooms.startScreen;

                SpaceShip ship = FindObjectOfType<SpaceShip>();

                if(ship != null)
                {
                    Destroy(ship.gameObject);
                }
                break;

            case 2:

                if(curentRoom == Rooms.editor)
                {
                    spaceShipSystem = FindObjectOfType<SpaceShip>();
                }
                break;

            case 3:
                pause = true;
                curentRoom = Rooms.editor;

                if (spaceShipSystem != null)
                {
                    spaceShipSystem.DeactivateShip();
                }
                    break;

            case 4:
            case 5:
                // Needs spaceShipSystem to be set already, unlike case 3, which checks for null.
                spaceShipSystem.transform.position = Vector3.zero;
                spaceShipSystem.ActivateShip();
                curentRoom = Rooms.game;
                break;
        }
    }

    public void ApplyMusicValueSetting(float newValue)
    {
        // A volume of exactly zero stops the music; any other value starts it only when it is not
        // already playing.
        if (newValue == 0f)
        {
            _audio.Stop();
        }
        else if(!_audio.isPlaying)
        {
            _audio.Play();
        }
        musicVolume = newValue;

        _audio.volume = musicVolume;
    }

    public void ApplySoundsValuesSetting(float newValue)
    {
        soundsVolume = newValue;

        AudioListener.volume = soundsVolume;
    }

    void PlayMusic()
    {
        _audio.Play();
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void ShipIsPrepared()
    {
        ShipIsReady = true;

        LoadScene("Map");
    }

    public void GameOver()
    {
        pause = true;
        GameUI.instance.UIShowGameOverPanel();
    }

    public void Restart(int setMode)
    {
        pause = false;

        spaceShipSystem.Rise(setMode);
    }

    public void LoadLevel(string level)
    {
        pause = false;
        LoadScene(level);
    }

    public void ExitToMenu()
    {
        // timeScale persists between scenes, so it is reset here to keep a paused game from
        // carrying frozen time into the next scene.
        Time.timeScale = 1f;
        LoadScene("StartScreen");
    }

    public void ExitToEditor()
    {
        Time.timeScale = 1f;
        LoadScene("Editor");
    }

    public void ExitToMap()
    {
        Time.timeScale = 1f;
        GameUI.instance.UIShowLoadingScreen();

        LoadScene("Map");
        spaceShipSystem.HideShip();
    }

    public void Pause()
    {
        // Toggles between frozen time and normal speed, keeping pause in step with timeScale.
        if(!pause)
        {
            Time.timeScale = 0f;
            pause = true;
        }
        else if(pause)
        {
            Time.timeScale = 1f;
            pause = false;
        }
    }

    public void FinishLevel()
    {
        pause = true;
        spaceShipSystem.StopShip();

        GameUI.instance.UIShowFinishLevelPanel();
    }
}
