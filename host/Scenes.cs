// host/: the objects that the game's scenes and prefabs would hold, in build order, with the
// scripts' serialized fields, tags and layers set. Art and sound are blank placeholders.
using System;
using Object = UnityEngine.Object;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public partial class Host
{
    /// <summary>
    /// Asteroids are put on this layer. Projectiles get the mask 1 &lt;&lt; 8 = 256, which selects
    /// that layer alone.
    /// </summary>
    const int AsteroidLayer = 8;
    static readonly string[] BlockNames = { "Hull", "Thruster", "Engine", "PlasmaGun", "TorpedoTube", "Radar" };
    GameObject prefabs, explosion;
    Rigidbody2D plasma, torpedo;
    /// <summary>
    /// blocks[n - 1] holds the prefab of digit n. The editor receives both arrays.
    /// </summary>
    readonly GameObject[] blocks = new GameObject[6], samples = new GameObject[2];

    /// <summary>
    /// With ui the object gets a RectTransform as its transform. x and y are set after parenting,
    /// so they are local to the parent.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool ui = false)
    {
        var g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        g.transform.SetParent(parent?.transform);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>Sets serialized fields by name, as the scene file would.</summary>
    static T Set<T>(T target, params object[] pairs)
    {
        // Pairs alternate field name and value, with private fields included. Each value must
        // already be of the field's type, so damage is given as 1f, not 1. A private field
        // declared in a base class is not found this way.
        for (int i = 0; i < pairs.Length; i += 2)
            target.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, pairs[i + 1]);
        return target;
    }

    static GameObject Panel(string name, GameObject parent)
    {
        // Starts inactive, so Find and Show skip the panel and its children until a script
        // activates it.
        var g = Obj(name, parent, ui: true);
        g.SetActive(false);
        return g;
    }

    static Text Label(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        var label = Obj(name, parent, x, y, true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    Slider MakeSlider(string name, GameObject parent, Action changed)
    {
        var slider = Obj(name, parent, ui: true).AddComponent<Slider>();
        // Starts at 0.5, the same value MakeGameManager gives both volumes. The action is stored
        // so that Host.Set calls it after a set command.
        slider.value = 0.5f;
        onChange[slider.gameObject] = changed;
        return slider;
    }

    static GameObject MakeCamera()
    {
        var g = Obj("Main Camera");
        g.AddComponent<Camera>();
        return g;
    }

    static GameManager MakeGameManager()
    {
        var g = Obj("GameManager");
        var music = g.AddComponent<AudioSource>();
        music.clip = new AudioClip();
        music.Play();
        var manager = g.AddComponent<GameManager>();
        manager.musicVolume = manager.soundsVolume = 0.5f;
        return manager;
    }

    SpaceShip MakeShip(bool standalone)
    {
        var g = Obj("SpaceShip");
        // Tagged CameraTarget. The editor's ship stays inactive, while a standalone ship starts
        // active.
        g.tag = "CameraTarget";
        g.SetActive(standalone);
        g.AddComponent<Rigidbody2D>();
        var ship = g.AddComponent<SpaceShip>();
        ship.explosionEffect = explosion;
        ship.standalone = standalone;
        return ship;
    }

    /// <summary>Prefabs live under one inactive object kept across scenes, out of the game until instantiated.</summary>
    void MakePrefabs()
    {
        // An inactive root makes every prefab inactive in hierarchy, so none appears in Show, Find
        // or GetComponentsInChildren. DontDestroyOnLoad marks the root as kept.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        // Made first because the bullets and MakeShip use explosion. Block likewise needs plasma
        // and torpedo for digits 4 and 5.
        explosion = Obj("Explosion", prefabs);
        explosion.AddComponent<ParticleSystem>();
        // Radius, speed and life time are 0.2, 10 and 2 for plasma, and 0.3, 30 and 5 for the
        // torpedo.
        plasma = Projectile("PlasmaBullet", BulletType.plasma, 0.2f, 10, 2);
        torpedo = Projectile("Torpedo", BulletType.torpedo, 0.3f, 30, 5);
        for (int n = 1; n <= 6; n++) blocks[n - 1] = Block(n, prefabs, 0, 0, 0);
        // Each tuple is (digit, x, y, angle). The GalagaShip has a radar at (0, 2), a plasma gun,
        // two hulls and an engine at (0, -2). Its thrusters sit at (-1, 0) and (1, 0), the right
        // one turned 180, and its torpedo tubes at (-1, -1) and (1, -1).
        samples[0] = SampleShip("GalagaShip", (6, 0, 2, 0), (4, 0, 1, 0), (1, 0, 0, 0), (1, 0, -1, 0), (3, 0, -2, 0),
            (2, -1, 0, 0), (2, 1, 0, 180), (5, -1, -1, 0), (5, 1, -1, 0));
        // The GalaxianShip has four thrusters, the top one at 270 and the bottom one at 90, and an
        // engine at (0, -1). It has a hull at (1, -1) where the GalagaShip has its second torpedo
        // tube.
        samples[1] = SampleShip("GalaxianShip", (2, 0, 2, 270), (4, 0, 1, 0), (1, 0, 0, 0), (3, 0, -1, 0), (2, 0, -2, 90),
            (2, -1, 1, 0), (2, 1, 1, 180), (5, -1, -1, 0), (1, 1, -1, 0));
    }

    Rigidbody2D Projectile(string name, BulletType type, float radius, float speed, float lifeTime)
    {
        var g = Obj(name, prefabs);
        g.AddComponent<SpriteRenderer>();
        var body = g.AddComponent<Rigidbody2D>();
        var collider = g.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = true;
        var bullet = Set(g.AddComponent<Bullet>(), "damage", 1f, "speed", speed, "lifeTime", lifeTime, "rb2d", body, "effect", explosion);
        bullet.type = type;
        bullet.layer = 1 << AsteroidLayer;
        return body;
    }

    /// <summary>A block of digit n (1 hull, 2 thruster, 3 engine, 4 plasma gun, 5 torpedo tube, 6 radar).</summary>
    GameObject Block(int n, GameObject parent, float x, float y, float angle)
    {
        // Blocks carry the Ship tag. The angle is applied as a world angle, which under an
        // unturned parent equals the local one.
        var g = Obj(BlockNames[n - 1], parent, x, y);
        g.tag = "Ship";
        g.transform.eulerAngles = new Vector3(0, 0, angle);
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<BoxCollider2D>();
        Set(g.AddComponent<ConstructObject>(), "objIndex", n, "line", g.AddComponent<LineRenderer>());
        switch (n)
        {
            case 2:
                // The flame sits half a unit along the block's local -x, so it turns with the
                // block.
                var thruster = Set(g.AddComponent<Thruster>(), "particle", Obj("Flame", g, -0.5f).AddComponent<ParticleSystem>());
                // Maps angle to thrust direction: 90 is down, 180 right, 270 up, and 0 or any
                // other value left. The compare is exact, so 45 gives left.
                thruster.direction = angle == 90 ? Direction.down : angle == 180 ? Direction.right : angle == 270 ? Direction.up : Direction.left;
                break;
            case 3:
                Set(g.AddComponent<Engine>(), "particle", Obj("Flame", g, 0, -0.5f).AddComponent<ParticleSystem>());
                break;
            case 4:
                var turret = Obj("Turret", g);
                g.AddComponent<AudioSource>();
                // The muzzle is 0.8 above the turret, which is a child of the block, so turning
                // the turret carries the muzzle.
                Set(g.AddComponent<PlasmaGun>(), "turet", turret.transform, "projectileSpawnPoint", Obj("Muzzle", turret, 0, 0.8f).transform,
                    "projectilePrefub", plasma, "clips", new[] { new AudioClip(), new AudioClip() });
                break;
            case 5:
                g.AddComponent<AudioSource>();
                // The torpedo tube has no turret. Its muzzle is 0.8 above the block itself, and
                // its reload time is 1.
                Set(g.AddComponent<TorpedoTube>(), "projectileSpawnPoint", Obj("Muzzle", g, 0, 0.8f).transform, "projectilePrefub", torpedo, "reloadingTime", 1f);
                break;
            case 6:
                var antenna = Obj("Antenna", g);
                antenna.AddComponent<SpriteRenderer>();
                Set(g.AddComponent<Radar>(), "antena", antenna.transform);
                break;
        }
        return g;
    }

    GameObject SampleShip(string name, params (int n, float x, float y, float angle)[] parts)
    {
        var g = Obj(name, prefabs);
        g.AddComponent<Sample>();
        foreach (var p in parts) Block(p.n, g, p.x, p.y, p.angle);
        return g;
    }

    static void LogoScene() => Obj("Logo").AddComponent<Logo>();

    void StartScreen()
    {
        MakeGameManager();
        MakeCamera();
        var background = Obj("MenuBackground");
        background.AddComponent<MeshRenderer>();
        background.AddComponent<ScrollUV>().speed = 10;
        var ui = Obj("MainUI", ui: true);
        var menu = ui.AddComponent<MainUI>();
        var options = Panel("OptionsPanel", ui);
        var about = Panel("AboutPanel", ui);
        Label("AboutText", about, "About");
        // The sliders are built with handlers bound to this MainUI instance, so menu must exist
        // first.
        Set(menu, "optionsMenu", options, "aboutPanel", about, "mapPanel", Panel("MapPanel", ui), "loadingScreen", Panel("LoadingScreen", ui),
            "musicSlider", MakeSlider("MusicSlider", options, menu.UIOnMusicVolumeValueChange),
            "soundSlider", MakeSlider("SoundSlider", options, menu.UIOnSoundsVolumeValueChange));
    }

    static void MapScene()
    {
        MakeCamera();
        var ui = Obj("MapUI", ui: true);
        Set(ui.AddComponent<MapUI>(), "caption", Label("Caption", ui, "", 0, 300), "loadingScreen", Panel("LoadingScreen", ui));
        for (int i = 1; i <= 2; i++)
        {
            // Buttons stand at x = 200 * i - 300: -100 for mission 1 and 100 for mission 2.
            var button = Obj($"Mission{i}Button", ui, 200 * i - 300, 0, true);
            var text = Label($"Mission{i}Text", button, $"Mission{i}", 0, 40).gameObject;
            text.SetActive(false);
            Set(button.AddComponent<MapButton>(), "text", text);
        }
    }

    void EditorScene()
    {
        MakeCamera().AddComponent<CursorBehsvior>();
        Obj("XMLSaver").AddComponent<XMLSaver>();
        var editor = Obj("Editor").AddComponent<Editor>();
        editor.constructPrefabs = blocks;
        editor.samplesPrefabs = samples;
        editor.spaceShipSystem = MakeShip(false);
        var ui = Obj("EditorUI", ui: true);
        var editorUI = ui.AddComponent<EditorUI>();
        editorUI._name = Obj("NameField", ui, 0, 300, true).AddComponent<InputField>();
        // Block buttons stand at x -400, 60 apart, from y 190 for Block1 down to -110 for Block6.
        // The highlighter starts at (-400, 190), over Block1.
        for (int i = 1; i <= 6; i++) Obj($"Block{i}Button", ui, -400, 250 - 60 * i, true);
        string[] tools = { "Brush", "Move", "Erase", "Free" };
        // Tool buttons stand at y -300 and x -200, -100, 0 and 100. The tools highlighter starts
        // over Brush at (-200, -300).
        for (int i = 0; i < 4; i++) Obj(tools[i] + "Button", ui, 100 * i - 200, -300, true);
        var menu = Panel("Menu", ui);
        var notice = Panel("NoticePanel", ui);
        Set(editorUI, "descriptionText", Label("Description", ui, "", 400), "noticeText", Label("NoticeText", notice, ""),
            "highliter", Obj("Highlighter", ui, -400, 190, true).transform, "toolsHighliter", Obj("ToolsHighlighter", ui, -200, -300, true).transform,
            "menu", menu, "noticePanel", notice, "loadingScreen", Panel("LoadingScreen", ui),
            "musicSlider", MakeSlider("MusicSlider", menu, editorUI.UIOnMusicVolumeValueChange),
            "soundSlider", MakeSlider("SoundSlider", menu, editorUI.UIOnSoundsVolumeValueChange));
    }

    /// <summary>Mission 1 has its asteroids aside and the pack and finish straight ahead; mission 2 has them ahead.</summary>
    void Mission(int n)
    {
        var camera = MakeCamera();
        camera.AddComponent<CameraController>();
        var background = Obj("Background", camera);
        // The background is a child of the camera, so it follows the camera. It is scaled tenfold.
        background.transform.localScale = new Vector3(10, 10, 1);
        background.AddComponent<MeshRenderer>();
        background.AddComponent<Background>();
        var ui = Obj("GameUI", ui: true);
        var gameUI = ui.AddComponent<GameUI>();
        var pause = Panel("PauseMenu", ui);
        gameUI.radar = (RectTransform)Obj("Radar", ui, 400, -250, true).transform;
        gameUI.healthBar = (RectTransform)Obj("HealthBar", ui, 0, 280, true).transform;
        // Sized 140 by 6, so Show lists the health bar with its size.
        gameUI.healthBar.sizeDelta = new Vector2(140, 6);
        Set(gameUI, "velocityText", Label("Velocity", ui, "", -400, 280), "angularVelocityText", Label("AngularVelocity", ui, "", -400, 250),
            "quaternionsText", Label("Rotation", ui, "", -400, 220), "healthText", Label("Health", ui, "", 0, 300),
            "gameoverPanel", Panel("GameOverPanel", ui), "pauseMenuPanel", pause, "finishPanel", Panel("FinishPanel", ui),
            "loadingScreen", Panel("LoadingScreen", ui),
            "musicSlider", MakeSlider("MusicSlider", pause, gameUI.UIOnMusicVolumeValueChange),
            "soundSlider", MakeSlider("SoundSlider", pause, gameUI.UIOnSoundsVolumeValueChange));
        Label("Timer", ui, "00:00:00", 400, 280).gameObject.AddComponent<TimerScript>();
        Obj("Gaper").AddComponent<Gaper>();
        // Mission 1 puts asteroids at (30, 0), (38, 6) and (-30, 20), and mission 2 at (0, 30),
        // (8, 38) and (-20, 40). The second asteroid rotates.
        Asteroid("Asteroid1", n == 1 ? 30 : 0, n == 1 ? 0 : 30);
        Asteroid("Asteroid2", n == 1 ? 38 : 8, n == 1 ? 6 : 38).AddComponent<Rotator>();
        Asteroid("Asteroid3", n == 1 ? -30 : -20, n == 1 ? 20 : 40);
        // The health pack, worth 20, lies at (0, 40) in mission 1 and at (15, 80) in mission 2.
        // The finish is a radius-5 trigger at (0, 150) in both.
        Trigger(Obj("HealthPack", null, n == 1 ? 0 : 15, 40 * n)).AddComponent<HealthPack>().value = 20;
        Trigger(Obj("Finish", null, 0, 150), 5).AddComponent<Finish>();
        // Only for a mission tried on its own: adds a GameManager holding an active ship, plus a
        // GalagaShip sample placed at the origin.
        if (tryScene)
        {
            MakeGameManager().spaceShipSystem = MakeShip(true);
            Object.Instantiate(samples[0], Vector3.zero, Quaternion.identity);
        }
    }

    static GameObject Asteroid(string name, float x, float y)
    {
        var g = Obj(name, null, x, y);
        // Uses layer 8 and a solid radius-3 collider, unlike the trigger colliders of pickups and
        // projectiles.
        g.layer = AsteroidLayer;
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<CircleCollider2D>().radius = 3;
        g.AddComponent<DestroyableObject>();
        return g;
    }

    static GameObject Trigger(GameObject g, float radius = 1)
    {
        var collider = g.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = true;
        return g;
    }
}
