// The host, doing the engine's part: builds the two scenes in code (art is blank placeholders named
// after their field) and turns typed commands into presses, clicks and frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the engine's part for the game scripts. Each command becomes a press, a handler call or
/// both, followed by whole frames of Step seconds, and then the active scene is printed. Scenes are
/// rebuilt from code on every load, so clicks and loaded are reset whenever a builder runs.
/// </summary>
public static class Program
{
    /// <summary>
    /// Length in seconds of every frame that Click, Tap and Wait run. The tests also wait in
    /// multiples of it.
    /// </summary>
    public const float Step = 0.02f;
    /// <summary>
    /// Clickable objects and their handlers. Only the current scene's objects are keys, since Begin
    /// clears the map whenever a scene is built.
    /// </summary>
    static readonly Dictionary<GameObject, Action> clicks = new();
    /// <summary>
    /// Set by Begin when a scene builder runs inside a frame, so Frame can tell that a scene was
    /// just loaded.
    /// </summary>
    static bool loaded;

    static Program()
    {
        // The order sets the build indexes: MainMenu is 0 and Game is 1. Load(0) and the
        // LoadScene(1) handlers rely on this.
        SceneManager.buildSettings.Add(("MainMenu", MainMenu));
        SceneManager.buildSettings.Add(("Game", Game));
    }

    public static void Main()
    {
        // Lets float.TryParse accept "0.5" and makes Screen print positions with a dot, whatever
        // the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load(0);
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // Splits into at most two parts, so everything after "click " is kept as the name,
            // spaces included.
            var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "click") Click(words[1]);
            else if (words.Length == 1 && words[0] == "tap") Tap();
            else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out var seconds)) Wait(seconds);
            else
            {
                // An unknown or malformed command prints the help and skips the screen dump.
                Console.WriteLine("Commands: click NAME, tap, wait SECONDS");
                continue;
            }
            Console.WriteLine(Screen());
        }
    }

    /// <summary>
    /// LoadScene only records the index. The scene is built at the end of the zero-length frame,
    /// and Frame then adds a second frame that runs Start on the new objects.
    /// </summary>
    public static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Frame(0);
    }

    public static bool Click(string name)
    {
        // Only objects active in the hierarchy count. Items of a hidden shop panel, or a button
        // from an unloaded scene, therefore give the "No button" message and false.
        var button = clicks.Keys.FirstOrDefault(b => b.name == name && b.activeInHierarchy);
        if (button == null)
        {
            Console.WriteLine($"No button {name} on screen");
            return false;
        }
        // The press comes before the handler and the frame. Scripts that read Input.GetKeyDown in
        // that frame see the click as a mouse press too.
        Input.Press(KeyCode.Mouse0);
        // A handler that loads a scene only marks it; the scene is built at the end of the frame
        // that follows.
        clicks[button]();
        Frame(Step);
        return true;
    }

    public static void Tap()
    {
        Input.Press(KeyCode.Mouse0);
        Frame(Step);
    }

    public static void Wait(float seconds)
    {
        // Starting at half a step rounds to the nearest whole frame and keeps float drift from
        // adding one. Wait(1) runs t = 0.01, 0.03 … 0.99, which is 50 frames, while Wait(0.01)
        // runs none.
        for (var t = Step / 2; t < seconds; t += Step) Frame(Step);
    }

    /// <summary>
    /// Gives one line per Transform of an active object, in creation order, indented two spaces per
    /// parent level. Objects under an inactive parent are left out.
    /// </summary>
    public static string Screen() => string.Join("\n", Object.FindObjectsOfType<Transform>().Select(t =>
    {
        var o = t.gameObject;
        var line = $"{new string(' ', Depth(t) * 2)}{o.name} ({t.position.x:0.00}, {t.position.y:0.00})";
        if (o.GetComponent<SpriteRenderer>() is { sprite: { } sprite }) line += " sprite " + sprite.name;
        if (o.GetComponent<Text>() is { } text) line += $" text \"{text.text}\"";
        if (o.GetComponent<AudioSource>() is { isPlaying: true } audio) line += " playing " + audio.clip.name;
        // Appends only those of IsSwing and IsDie that are set true; a flag that was never set
        // reads as false.
        if (o.GetComponent<Animator>() is { } animator) line += string.Concat(new[] { "IsSwing", "IsDie" }.Where(animator.GetBool).Select(f => " " + f));
        return line;
    }));

    static int Depth(Transform t) => t.parent == null ? 0 : Depth(t.parent) + 1;

    // A loaded scene's first frame runs at once: in Unity it comes before any input.
    static void Frame(float seconds)
    {
        // Cleared first so that only a build inside this frame sets it. The extra zero-length
        // frame then finds input already cleared by the first one.
        loaded = false;
        Engine.Frame(seconds);
        if (loaded) Engine.Frame(0);
    }

    /// <summary>
    /// Builds the menu: the shared background, music, the play and shop buttons, and two shop
    /// panels that are hidden at the end.
    /// </summary>
    public static void MainMenu()
    {
        Begin();
        Sprite standart = Blank("standart"), nightStandart = Blank("nightStandart"), desert = Blank("desert");
        var backGround = Obj("BackGround", null, "BackGround");
        Art(backGround, standart);
        Music(null);
        var canvas = Obj("Canvas", null).transform;
        var buttons = canvas.gameObject.AddComponent<ButtonsScript>();
        Button("PlayButton", canvas, () => buttons.LoadScene(1));
        var skinShop = Obj("SkinShop", canvas);
        var backGroundShop = Obj("BackGroundShop", canvas);
        Button("SkinsButton", canvas, () => buttons.Show(skinShop));
        Button("BackGroundsButton", canvas, () => buttons.Show(backGroundShop));
        foreach (var skin in new[] { "Standart", "Flappy" }) Container<ChangeSkin>(skinShop, skin, (s, light) => s.Choose(light));
        Button("CloseSkinShop", skinShop.transform, () => buttons.Hide(skinShop));
        foreach (var item in new[] { "Standart", "NightStandart", "Desert" })
        {
            var change = Container<ChangeBackGround>(backGroundShop, item, (s, light) => s.Choose(light));
            // All three background items share the one BackGround object and the same three
            // sprites.
            change.backGround = backGround;
            change.standart = standart;
            change.nightStandart = nightStandart;
            change.desert = desert;
        }
        Button("CloseBackGroundShop", backGroundShop.transform, () => buttons.Hide(backGroundShop));
        // The panels are hidden only after their children are built, so their contents exist but
        // can be neither clicked nor found until a panel is shown.
        skinShop.SetActive(false);
        backGroundShop.SetActive(false);
    }

    public static void Game()
    {
        Begin();
        var scene = Obj("GameScene", null).transform;
        // Half-second clips: an AudioSource playing one reports isPlaying for 0.5 s of game time.
        AudioClip wing = Clip("wing", 0.5f), die = Clip("die", 0.5f), pointSong = Clip("pointSong", 0.5f);
        Art(Obj("BackGround", scene, "BackGround"), Blank("standart"));
        // Both skins are built alike: tagged Player, with a body, a 0.5 by 0.5 box, an animator, a
        // sound source and scripts sharing the clips. ToArray creates them at once.
        var birds = new[] { "BirdStandart", "BirdFlappy" }.Select(name =>
        {
            var bird = Obj(name, scene, "Player");
            bird.AddComponent<Rigidbody2D>();
            Box(bird, 0.5f, 0.5f);
            bird.AddComponent<Animator>();
            bird.AddComponent<AudioSource>();
            var fly = bird.AddComponent<FlyScript>();
            fly.wing = wing;
            fly.die = die;
            bird.AddComponent<PointScript>().pointSong = pointSong;
            return bird;
        }).ToArray();
        // Only BirdStandart starts active, so FindWithTag("Player") finds it unless the other bird
        // is activated.
        birds[1].SetActive(false);

        var groundArt = Blank("ground");
        GameObject Ground(Transform prefab)
        {
            var ground = Obj("Ground", scene);
            // The first piece gets itself as its Ground field; the second piece gets the first.
            Serialized(ground.AddComponent<GroundMove>(), "Ground", prefab ?? ground.transform);
            ground.AddComponent<DieScript>();
            // A 10 by 1 box whose centre sits 5 below the piece's position.
            Box(ground, 10, 1, -5);
            Art(ground, groundArt);
            return ground;
        }
        var groundPrefab = Ground(null);
        Ground(groundPrefab.transform);
        // Once inactive, the first piece takes no Update and no collisions, so the second is the
        // only ground in play.
        groundPrefab.SetActive(false);

        var spawner = Obj("Spawner", scene).AddComponent<SpawnPillarScript>();
        var pillar = Obj("Pillar", scene);
        pillar.AddComponent<MoveScript>();
        pillar.AddComponent<DieScript>();
        Box(pillar, 1, 3);
        Art(pillar, Blank("pillar"));
        var pointZone = Obj("PointZone", scene, "pointZone");
        pointZone.AddComponent<MoveScript>();
        Box(pointZone, 0.5f, 20);
        // The templates go into the spawner's private fields and are hidden below, so they neither
        // move nor collide themselves.
        Serialized(spawner, "Pillar", pillar.transform);
        Serialized(spawner, "PointZone", pointZone.transform);
        pillar.SetActive(false);
        pointZone.SetActive(false);

        var canvas = Obj("Canvas", scene).transform;
        var buttons = canvas.gameObject.AddComponent<ButtonsScript>();
        var back = canvas.gameObject.AddComponent<BackToMenu>();
        var pointText = Obj("PointText", canvas).AddComponent<Text>();
        foreach (var bird in birds) bird.GetComponent<PointScript>().pointText = pointText;
        // The ButtonCanvas lambda captures this before it is assigned. It reads it only when
        // clicked, after the GameManager below exists.
        StartGame start = null;
        var menuButton = Button("MenuButton", canvas, back.GoMenu);
        var restartButton = Button("RestartButton", canvas, () => buttons.LoadScene(1));
        var buttonCanvas = Button("ButtonCanvas", canvas, () => start.TapToStart());
        restartButton.SetActive(false);

        start = Obj("GameManager", scene).AddComponent<StartGame>();
        start.birdStandart = birds[0];
        start.birdFlappy = birds[1];
        start.menuButton = menuButton;
        start.restartButton = restartButton;
        start.buttonCanvas = buttonCanvas;
        start.standartTheme = Blank("standartTheme");
        start.nightTheme = Blank("nightTheme");
        start.desertTheme = Blank("desertTheme");
        Music(scene);
        var playerSound = Obj("PlayerSound", scene);
        playerSound.AddComponent<AudioSource>();
        var sound = playerSound.AddComponent<PlayerSoundScript>();
        sound.wing = wing;
        sound.die = die;
    }

    static void Begin()
    {
        // The previous scene's objects are gone, so their handlers are dropped.
        clicks.Clear();
        loaded = true;
    }

    static GameObject Obj(string name, Transform parent, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent);
        return o;
    }

    static GameObject Button(string name, Transform parent, Action onClick)
    {
        var button = Obj(name, parent);
        // An object becomes a button just by being a key here; no UI component is needed.
        clicks[button] = onClick;
        return button;
    }

    // A shop item: a button holding the item's name and its highlight (only Standart's shown).
    static T Container<T>(GameObject shop, string item, Action<T, GameObject> choose) where T : Component, new()
    {
        // The click target is the container, named after the item plus "Container". It holds the
        // script, an object named after the item, and the highlight tagged "LightContainers".
        var container = Obj(item + "Container", shop.transform);
        var script = container.AddComponent<T>();
        Obj(item, container.transform);
        var light = Obj("LightContainer", container.transform, "LightContainers");
        light.SetActive(item == "Standart");
        clicks[container] = () => choose(script, light);
        return script;
    }

    static void Music(Transform parent)
    {
        var music = Obj("Music", parent);
        music.AddComponent<AudioSource>();
        music.AddComponent<SoundScript>().music = Clip("music", 30);
    }

    static void Box(GameObject o, float width, float height, float y = 0)
    {
        var box = o.AddComponent<Collider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, y);
    }

    static void Art(GameObject o, Sprite sprite) => o.AddComponent<SpriteRenderer>().sprite = sprite;
    /// <summary>
    /// Placeholder art: an empty sprite told apart only by its name, which Screen and the tests
    /// read.
    /// </summary>
    static Sprite Blank(string name) => new Sprite { name = name };
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    // Sets a [SerializeField] private field by name, as Unity's scene loader does.
    static void Serialized(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
}
