using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test for each job in JOBS.md, played as a player plays it.</summary>
public class JobTests
{
    static SpaceShip Ship => Object.FindObjectOfType<SpaceShip>();
    static ConstructObject[] Blocks => Object.FindObjectsOfType<ConstructObject>();
    static string Text(string name) => Play.Find<Text>(name).text;

    [Fact]
    public void Start_LogoForTwoSecondsThenStartScreenWithOneKeptGameManager()
    {
        Assert.StartsWith("scene Logo", Play.Screen(Play.Run("wait 1.9\nshow\n")));
        Assert.StartsWith("scene StartScreen", Play.Screen(Play.Do("wait 0.12\nshow\n")));
        var first = GameManager.instance;
        Play.Do("call MainUI.UIOnCreateShipButtonClick\ncall EditorUI.UIOnExitToMenuButtonClick\nwait 0.02\n");
        Assert.Same(first, Object.FindObjectsOfType<GameManager>().Single());
        Assert.Equal(GameManager.Rooms.startScreen, first.curentRoom);
    }

    [Fact]
    public void StartScreen_PanelsCloseEachOtherAndButtonsLeadOn()
    {
        var screen = Play.Screen(Play.Run(Play.Start + "call MainUI.UIOnOptionsButtonClick\nshow\n"));
        Assert.Contains("  OptionsPanel", screen);
        screen = Play.Screen(Play.Do("call MainUI.UIAboutButtonClick\nshow\n"));
        Assert.Contains("  AboutPanel", screen);
        Assert.DoesNotContain("OptionsPanel", screen);
        screen = Play.Screen(Play.Do("call MainUI.UIOnOptionsButtonClick\ncall MainUI.UIOnCloseOptionsButtonClick\nshow\n"));
        Assert.DoesNotContain("Panel", screen);
        var background = Play.Find<MeshRenderer>("MenuBackground").material;
        float offset = background.mainTextureOffset.x;
        Play.Do("wait 1\n");
        Assert.Equal(offset + 0.1f, background.mainTextureOffset.x, 3);
        Assert.StartsWith("scene Map", Play.Screen(Play.Do("call MainUI.UIOnMapButtonClick\nshow\n")));
        Assert.StartsWith("scene Editor", Play.Screen(Play.Run(Play.Editor + "show\n")));
        Play.Run(Play.Start + "call MainUI.UIExitGameButtonClick\n");
        Assert.True(Player.quit);
    }

    [Fact]
    public void Volume_MusicSliderStopsAndPlaysMusicSoundSliderSetsListener()
    {
        Play.Run(Play.Start + "call MainUI.UIOnOptionsButtonClick\nset MusicSlider 0\n");
        var music = GameManager.instance.GetComponent<AudioSource>();
        Assert.False(music.isPlaying);
        Play.Do("set MusicSlider 0.8\nset SoundSlider 0.3\n");
        Assert.True(music.isPlaying);
        Assert.Equal(0.8f, music.volume);
        Assert.Equal(0.3f, AudioListener.volume);
        Play.Do("call MainUI.UIOnCreateShipButtonClick\ncall EditorUI.UIOnMenuButtonClick\nset MusicSlider 0\n");
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void EditorTools_BrushTurnMoveEraseAndNothingOffTheGrid()
    {
        var screen = Play.Screen(Play.Run(Play.Editor + "call EditorUI.UIEditorChangePrefab 1\ncall EditorUI.UIMoveHighliterPos Block2Button\n" +
            "call EditorUI.UIShowDescription Thruster\nmouse 2.4 -3.6\ndown Fire1\nwait 0.1\nup Fire1\nwait 0.02\nshow\n"));
        Assert.Contains("  Description (400.0, 0.0) \"Thruster\"", screen);
        Assert.Contains("  Highlighter (-400.0, 130.0)", screen);
        var thruster = Object.FindObjectsOfType<Thruster>().Single();
        Assert.Equal(new Vector2(2, -4), (Vector2)thruster.transform.position);
        foreach (var (angle, direction) in new[] { (270, Direction.up), (180, Direction.right), (90, Direction.down), (0, Direction.left) })
        {
            Play.Do("down Fire1\nwait 0.02\nup Fire1\nwait 0.02\n");
            Assert.Equal(angle, thruster.transform.eulerAngles.z);
            Assert.Equal(direction, thruster.direction);
        }
        Play.Do("call EditorUI.UIChangeEditorTool 2\ncall EditorUI.UIMoveToolsHighliterPos MoveButton\nmouse 2 -4\ndown Fire1\nwait 0.04\nmouse 3 3\nwait 0.04\nup Fire1\n");
        Assert.Equal(new Vector2(3, 3), (Vector2)thruster.transform.position);
        Play.Do("wait 0.02\nmouse -3 -3\ndown Fire1\nwait 0.04\nup Fire1\n");
        Assert.Equal(new Vector2(3, 3), (Vector2)thruster.transform.position);
        Assert.Equal(-100, Play.Find<RectTransform>("ToolsHighlighter").localPosition.x);
        Play.Do("call EditorUI.UIChangeEditorTool 1\ncall EditorUI.UIEditorChangePrefab 0\nmouse 9 0\ndown Fire1\nwait 0.1\nup Fire1\n");
        Assert.Single(Blocks);
        Play.Do("mouse 3 3\ndown Fire2\nwait 0.04\nup Fire2\nmouse 0 0\ndown Fire1\nwait 0.04\nup Fire1\n");
        Assert.Equal(1, Blocks.Single().objIndex);
        Play.Do("call EditorUI.UIChangeEditorTool 3\ndown Fire1\nwait 0.04\nup Fire1\n");
        Assert.Empty(Blocks);
    }

    [Fact]
    public void Samples_ReplaceTheGridWithLooseBlocksAndShowTheName()
    {
        Play.Run(Play.Editor + "call EditorUI.UIEditorChangePrefab 0\nmouse 5 5\ndown Fire1\nwait 0.04\nup Fire1\ncall EditorUI.UIOnSampleButtonClick 1\nwait 0.02\n");
        Assert.Equal(9, Blocks.Length);
        Assert.All(Blocks, b => Assert.Null(b.transform.parent));
        Assert.DoesNotContain(Blocks, b => b.transform.position.x == 5);
        Assert.Equal("GalaxianShip", EditorUI.instance._name.text);
        Play.Do("call EditorUI.UIOnSampleButtonClick 0\nwait 0.02\n");
        Assert.Equal("GalagaShip", EditorUI.instance._name.text);
        Assert.Equal(9, Blocks.Length);
    }

    [Fact]
    public void SaveAndOpen_WritesNameAndFifteenLinesAndRebuildsTheGrid()
    {
        Play.Run(Play.Editor + "call EditorUI.UIOnOpenButtonPress\n");
        Assert.Empty(Blocks);
        Assert.Equal("", EditorUI.instance._name.text);
        Play.Do("call EditorUI.UIEditorChangePrefab 0\nmouse -7 -7\ndown Fire1\nwait 0.04\nup Fire1\n" +
            "call EditorUI.UIEditorChangePrefab 2\nmouse 0 1\ndown Fire1\nwait 0.04\nup Fire1\ncall EditorUI.UIOnSaveButtonPress\n");
        var save = XDocument.Load("SpaceEngineer_Data/Saves/Save.xml").Root;
        Assert.Equal("Новая поделка", save.Element("Name").Value);
        var lines = save.Elements("Cunstruction").Select(e => e.Value).ToArray();
        Assert.Equal(15, lines.Length);
        Assert.Equal("100000000000000", lines[0]);
        Assert.Equal("000000003000000", lines[7]);
        Play.Do("call EditorUI.UIOnSampleButtonClick 1\nwait 0.02\ncall EditorUI.UIOnOpenButtonPress\n");
        var cells = Blocks.Select(b => (b.transform.position.x, b.transform.position.y, b.objIndex)).OrderBy(c => c.x).ToArray();
        Assert.Equal(new[] { (-7f, -7f, 1), (0f, 1f, 3) }, cells);
        Assert.Equal("Новая поделка", EditorUI.instance._name.text);
    }

    [Fact]
    public void BuildShip_NoticesThenJoinsBlocksAndOpensTheMap()
    {
        Play.Run(Play.Editor + "call EditorUI.UIPlayButtonPress\n");
        Assert.StartsWith("Пусто", Text("NoticeText"));
        Play.Do("call EditorUI.UICloseNotice\ncall EditorUI.UIEditorChangePrefab 0\nmouse 0 0\ndown Fire1\nwait 0.04\nup Fire1\ncall EditorUI.UIPlayButtonPress\n");
        Assert.StartsWith("С одной деталькой", Text("NoticeText"));
        Assert.DoesNotContain("NoticePanel", Play.Do("call EditorUI.UICloseNotice\nshow\n"));
        var screen = Play.Screen(Play.Do("call EditorUI.UIOnSampleButtonClick 0\nwait 0.02\ncall EditorUI.UIPlayButtonPress\nwait 0.02\nshow\n"));
        Assert.StartsWith("scene Map", screen);
        Assert.Contains("Caption (0.0, 300.0) \"Выбирете миссию\"", screen);
        Assert.Equal(new Vector2(0, 30), (Vector2)Ship.transform.position);
        Assert.Equal(9, Ship.GetComponentsInChildren<ConstructObject>().Length);
        Assert.Equal(0.9f, Ship.rb2d.mass, 4);
        Assert.Equal(90, Ship.maxHealth);
        Assert.Equal(new[] { Key.a, Key.d }, Ship.thrusters.Select(t => t.responseKey).OrderBy(k => k));
        Assert.Equal((120f, 120f, -120f), (Ship.engineForce, Ship.leftThrustForce, Ship.rightThrustForce));
    }

    [Fact]
    public void Map_CaptionExitAndMissionsDependOnWhereItWasReachedFrom()
    {
        var screen = Play.Screen(Play.Run(Play.Start + "call MainUI.UIOnMapButtonClick\nwait 0.02\ncall Mission1Button.UIShowText\ncall MapUI.UILoadMission Mission1\nwait 0.02\nshow\n"));
        Assert.StartsWith("scene Map", screen);
        Assert.Contains("Caption (0.0, 300.0) \"Карта\"", screen);
        Assert.Contains("    Mission1Text (-100.0, 40.0) \"Mission1\"", screen);
        Assert.Contains("  LoadingScreen", screen);
        Assert.DoesNotContain("Mission1Text", Play.Do("call Mission1Button.UIHideText\nshow\n"));
        Assert.StartsWith("scene StartScreen", Play.Screen(Play.Do("call MapUI.UIOnExitButtonClick\nshow\n")));
        screen = Play.Screen(Play.Run(Play.Flight(0, 1) + "call GameUI.UIExitToMapButtonClick\nwait 0.02\nshow\n"));
        Assert.Contains("Caption (0.0, 300.0) \"Карта\"", screen);
        Assert.StartsWith("scene Mission2", Play.Screen(Play.Do("call MapUI.UILoadMission Mission2\nshow\n")));
        Assert.StartsWith("scene Editor", Play.Screen(Play.Do("call GameUI.UIExitToMapButtonClick\nwait 0.02\ncall MapUI.UIOnExitButtonClick\nshow\n")));
    }

    [Fact]
    public void Flight_KeysPushTheShipAndLightItsPartsWhileTheScreenFollows()
    {
        Play.Run(Play.Flight(0, 1) + "wait 0.02\n");
        Assert.Equal(Vector2.zero, (Vector2)Ship.transform.position);
        var engineFlame = Ship.GetComponentInChildren<Engine>().GetComponentInChildren<ParticleSystem>();
        var antenna = Ship.GetComponentInChildren<Radar>().transform.GetChild(0);
        float antennaAngle = antenna.eulerAngles.z, radarAngle = GameUI.instance.radar.eulerAngles.z;
        Play.Do("down W\nwait 0.3\n");
        Assert.True(engineFlame.isPlaying);
        Assert.True(Ship.rb2d.velocity.y > 30);
        Play.Do("up W\nwait 0.4\n");
        Assert.False(engineFlame.isPlaying);
        Assert.Equal(Ship.rb2d.velocity.ToString(), Text("Velocity"));
        Assert.Equal("(0.0, 0.0, 0.0, 1.0)", Text("Rotation"));
        Assert.Equal((Vector2)Ship.transform.position, (Vector2)Camera.main.transform.position);
        Assert.Equal(Camera.main.transform.position.y / 20, Play.Find<MeshRenderer>("Background").material.mainTextureOffset.y, 0);
        Assert.NotEqual(antennaAngle, antenna.eulerAngles.z);
        Assert.NotEqual(radarAngle, GameUI.instance.radar.eulerAngles.z);
        Assert.Equal("00:00:01", Text("Timer"));
        var aThruster = Ship.thrusters.Single(t => t.responseKey == Key.a).GetComponentInChildren<ParticleSystem>();
        Play.Do("down A\nwait 0.1\n");
        Assert.True(aThruster.isPlaying);
        Assert.True(Ship.rb2d.velocity.x > 0);
        Play.Do("up A\ndown W\nwait 3\n");
        Assert.Equal(100, Ship.rb2d.velocity.y);
    }

    [Fact]
    public void Weapons_GunsFireAtTheCursorAndTorpedoBlastsClearTheirLayer()
    {
        Play.Run(Play.Flight(0, 1) + "mouse 30 0\nwait 0.02\n");
        Assert.Equal(268.09f, Ship.GetComponentInChildren<PlasmaGun>().transform.GetChild(0).eulerAngles.z, 2);
        Play.Do("down Fire1\nwait 0.3\nup Fire1\nwait 0.1\n");
        Assert.DoesNotContain(Object.FindObjectsOfType<DestroyableObject>(), a => a.gameObject.name == "Asteroid1");
        Play.Do("wait 2\nmouse -50 -50\ndown Fire1\nwait 0.5\nup Fire1\nwait 0.5\n");
        Assert.Equal(4, Object.FindObjectsOfType<Bullet>().Length);
        Play.Do("down Fire1\nwait 0.1\n" + Play.Escape + "up Fire1\n" + Play.Escape + "wait 2.1\n");
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Play.Run(Play.Flight(0, 2) + "down Fire2\nwait 0.1\nup Fire2\nwait 2\n");
        Assert.Equal(new[] { "Asteroid3" }, Object.FindObjectsOfType<DestroyableObject>().Select(a => a.gameObject.name));
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
    }

    [Fact]
    public void Damage_HitsCostHealthBySpeedAndDeathEndsInGameOverAndRestart()
    {
        Play.Run(Play.Flight(0, 2) + "down W\nwait 0.04\nup W\nwait 0.1\n");
        float speed = Ship.rb2d.velocity.y;
        Play.Do("wait 6\n");
        Assert.Equal(90 - speed, Ship.curentHealth, 3);
        Assert.Equal(Ship.curentHealth.ToString(), Text("Health"));
        float bar = GameUI.instance.healthBar.sizeDelta.x, share = Ship.curentHealth / 90;
        Assert.InRange(bar, 140 * share - 1.4f, 140 * share);
        Play.Run(Play.Flight(1, 2) + "down W\nwait 0.8\nup W\n");
        Assert.Empty(Ship.GetComponentsInChildren<ConstructObject>());
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
        Assert.DoesNotContain("GameOverPanel", Play.Do("wait 1.5\nshow\n"));
        Assert.Contains("  GameOverPanel", Play.Do("wait 0.6\nshow\n"));
        Play.Do("call GameUI.UIOnRestartButtonClick\n");
        Assert.Equal(Vector2.zero, (Vector2)Ship.transform.position);
        Assert.Equal((90f, "90"), (Ship.curentHealth, Text("Health")));
        Assert.Equal(9, Ship.GetComponentsInChildren<ConstructObject>().Length);
    }

    [Fact]
    public void HealthPackAndFinish_PackHealsOnceFinishStopsTheShipAndRestarts()
    {
        Play.Run(Play.Flight(0, 1));
        Ship.curentHealth = 50;
        var screen = Play.Screen(Play.Do("down W\nwait 2.5\nup W\nshow\n"));
        Assert.Equal(70, Ship.curentHealth);
        Assert.DoesNotContain("HealthPack", screen);
        Assert.Contains("  FinishPanel", screen);
        Assert.Equal(Vector2.zero, Ship.rb2d.velocity);
        Assert.DoesNotContain("FinishPanel", Play.Do("call GameUI.UIOnFinishedRestartButtonClick\nshow\n"));
        Assert.Equal((Vector2.zero, 90f), ((Vector2)Ship.transform.position, Ship.curentHealth));
    }

    [Fact]
    public void PauseAndLeaving_EscapePausesAndEachExitDoesWithTheShipWhatItSays()
    {
        var screen = Play.Screen(Play.Run(Play.Flight(0, 1) + Play.Escape + "show\n"));
        Assert.Contains("  PauseMenu", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("PauseMenu", Play.Do(Play.Escape + "show\n"));
        Assert.Equal(1, Time.timeScale);
        Play.Do(Play.Escape + "call GameUI.UIResumeButtonClick\n");
        Assert.Equal(1, Time.timeScale);
        Play.Do(Play.Escape + "call GameUI.UIExitToMapButtonClick\nwait 0.02\n");
        Assert.Equal((new Vector2(0, 30), 1f), ((Vector2)Ship.transform.position, Time.timeScale));
        Assert.False(Ship.GetComponentInChildren<PlasmaGun>().isReady);
        Play.Do("call MapUI.UILoadMission Mission1\ndown W\nwait 0.3\nup W\ncall GameUI.UIOnReturnButtonClick\nwait 0.02\n");
        Assert.Null(Ship);
        Assert.Equal(9, Blocks.Length);
        Assert.Contains(Blocks, b => b.objIndex == 6 && new Vector2(0, 2).Equals((Vector2)b.transform.position));
        var output = Play.Run(Play.Editor + "call EditorUI.UIEditorChangePrefab 0\nmouse 0 0\ndown Fire1\nwait 0.04\nup Fire1\nmouse 1 0\n" +
            "down Fire1\nwait 0.04\nup Fire1\ncall EditorUI.UIPlayButtonPress\nwait 0.02\ncall MapUI.UILoadMission Mission1\ncall GameUI.UIOnReturnButtonClick\nwait 0.02\n");
        Assert.DoesNotContain("error", output);
        Assert.Null(Ship);
        Assert.Equal(2, Blocks.Length);
        var screenMenu = Play.Screen(Play.Do("call EditorUI.UIOnMenuButtonClick\nshow\n"));
        Assert.Contains("  Menu", screenMenu);
        Assert.DoesNotContain("  Menu", Play.Do("call EditorUI.UIOnMenuButtonClick\nshow\n"));
        Assert.StartsWith("scene Map", Play.Screen(Play.Do("call EditorUI.UIOnMapButtonClick\nshow\n")));
        Play.Run(Play.Flight(0, 1) + "call GameUI.UIOnExitToMenuButtonClick\nwait 0.02\n");
        Assert.Equal("StartScreen", Player.scene);
        Assert.Null(Ship);
        Play.Run(Play.Flight(0, 1) + "call GameUI.UIOnExitGameButtonClick\n");
        Assert.True(Player.quit);
        Play.Run(Play.Editor + "call EditorUI.UIOnExitGameButtonClick\n");
        Assert.True(Player.quit);
    }
}
