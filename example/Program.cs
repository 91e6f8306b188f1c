// The host's part, on the UnityEngine stand-in: builds the game's two scenes in code as their scene
// files would have them (no art), plays frames, and turns typed commands into input and the events
// that UI buttons and animations send.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    const string Help = "commands: frames N, click X Y, rclick, key NAME, touch PHASE X Y, send OBJECT METHOD, show";

    public static void Main(string[] args)
    {
        // Any argument equal to Android selects that platform; without one, the run behaves as the
        // Windows editor.
        Application.platform = args.Contains("Android") ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor;
        // The builder must be set before LoadScene, which calls it to fill scene 0, the menu.
        Engine.sceneBuilder = Build;
        Engine.LoadScene(0);
        Console.WriteLine(Help);
        string line;
        // Stops once Application.Quit has been called, as the menu's Exit message does, or when
        // standard input ends and ReadLine gives null.
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>
    /// Runs one command; each input command plays one frame with that input.
    /// </summary>
    public static void Run(string line)
    {
        // Runs of spaces split to no empty words, so a blank line has no first word and returns
        // below without playing a frame.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames = 1;
        try
        {
            switch (word.FirstOrDefault())
            {
                case null:
                    return;
                case "frames":
                    // frames N plays N frames with no input; 0 or a negative count plays none.
                    frames = int.Parse(word[1]);
                    break;
                case "click":
                    Input.mouseButtonsDown.Add(0);
                    // The pointer position is not cleared after the frame, so a later rclick acts
                    // at the last click's position.
                    Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0f);
                    break;
                case "rclick":
                    Input.mouseButtonsDown.Add(1);
                    break;
                case "key":
                    Input.keysDown.Add(word[1]);
                    break;
                case "touch":
                    // Phase names are parsed case-sensitively; an unknown name throws
                    // ArgumentException, which is caught below.
                    Input.touches.Add(new Touch { phase = Enum.Parse<TouchPhase>(word[1]), position = new Vector2(float.Parse(word[2]), float.Parse(word[3])) });
                    break;
                case "send":
                    string method = word[2];
                    // Find sees only active objects, so a message to an inactive one is refused
                    // and no frame is played.
                    GameObject target = GameObject.Find(word[1]);
                    if (target == null)
                    {
                        Console.WriteLine("no active object " + word[1]);
                        return;
                    }
                    // The message runs at once, before the frame that follows; a scene load it
                    // asks for happens at the end of that frame.
                    target.SendMessage(method);
                    break;
                case "show":
                    foreach (GameObject g in Engine.activeObjects)
                        Console.WriteLine($"{g.name} {g.transform.position} {g.transform.eulerAngles.z:F0}°: {string.Join(", ", g.GetComponents<Component>().Skip(1))}");
                    return;
                default:
                    Console.WriteLine("unknown command '" + line + "'; " + Help);
                    return;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            Console.WriteLine("cannot read '" + line + "'; " + Help);
            return;
        }
        for (int i = 0; i < frames; i++)
            Engine.PlayFrame();
    }

    /// <summary>
    /// Positions are world positions, so a child made at (0, 0) stays there whatever its parent's
    /// position; active false keeps it and its children out of every frame.
    /// </summary>
    static GameObject Make(string name, float x = 0f, float y = 0f, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0f);
        g.transform.parent = parent?.transform;
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Builds the scene of a build index: 0 is the main menu, 1 the level. 100 pixels make one world unit in the level.
    /// </summary>
    public static void Build(int index)
    {
        // Any index other than 0 builds the level.
        if (index == 0)
        {
            MainMenu menu = Make("Menu").AddComponent<MainMenu>();
            menu.whiteSpots = Make("WhiteSpots").AddComponent<MeshRenderer>();
            menu.blackSpots = Make("BlackSpots").AddComponent<MeshRenderer>();
            menu.lines = Make("Lines").AddComponent<MeshRenderer>();
            menu.menuUI = Make("MenuUI");
            menu.menuBackground = Make("MenuBackground");
            menu.creditsUI = Make("Credits", active: false);
            for (int i = 0; i < 3; i++)
                Make("MenuSprite" + i, 10f * i - 10f, 2f - 2f * i).AddComponent<MenuSprites>();
            Make("Music").AddComponent<FOREVER>();
            return;
        }

        // At orthographic size 3 over 300 pixels, one pixel is 0.01 world units and screen pixel
        // (400, 300) is the world origin, so pixel (500, 350) is world (1, 0.5).
        Make("MainCamera").AddComponent<CameraBehaviour>().gameObject.AddComponent<Camera>().orthographicSize = 3f;
        // Templates hang under this inactive object, so they neither update nor collide;
        // Instantiate copies each one with its own active flag and no parent, so the clones are
        // active.
        GameObject prefabs = Make("Prefabs", active: false);
        LevelManager level = Make("LevelManager").AddComponent<LevelManager>();
        level.spawnPoints = Enumerable.Range(0, 4).Select(i => Make("SpawnPoint" + i, 4.5f, 1.5f - i).transform).ToArray();
        // Makes three enemy templates, with life 1, 2 and 3.
        level.enemies = Enumerable.Range(1, 3).Select(life =>
        {
            GameObject enemy = Make("Virus" + life, 0f, 0f, prefabs);
            enemy.AddComponent<EnemyBehaviour>().life = life;
            enemy.AddComponent<AudioSource>().clip = new AudioClip();
            enemy.AddComponent<CircleCollider2D>().radius = 0.4f;
            Make("VirusSprite", 0f, 0f, enemy).AddComponent<Animator>();
            return enemy;
        }).ToArray();
        level.animDamage = Make("BlackShadow").AddComponent<Animator>();
        level.animLose = Make("LoseScreen").AddComponent<Animator>();
        level.animLose.enabled = false;
        level.scoreUI = Make("ScoreUI").AddComponent<Text>();
        level.scoreEnd = Make("ScoreEnd").AddComponent<Text>();

        GameObject player = Make("Player", -3f, 0f);
        player.AddComponent<PlayerMovement>().originalPosition = Make("OriginalPosition", -3f, 0f).transform;
        player.AddComponent<CircleCollider2D>().radius = 0.4f;
        player.AddComponent<AudioSource>();
        Make("Light", -3f, 0f).AddComponent<LightMovement>().gameObject.AddComponent<Animator>();

        BackgroundMovement background = Make("Background").AddComponent<BackgroundMovement>();
        background.speed = 50f;
        Make("Backdrop0", 0f, 0f, background.gameObject);
        Make("Backdrop1", 16f, 0f, background.gameObject);
        background.pointEnd = Make("PointEnd", -16f).transform;
        background.pointStart = Make("PointStart", 16f).transform;
        // These thin boxes are 100 units tall, far more than the 6 units the screen shows, so they
        // cover every height.
        Make("DeathZone", -4f).AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 100f);
        Make("ColliderBullets", -3.6f).AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 100f);

        level.boss = Make("Boss", 3f, 0f, active: false);
        // Tentacles start inactive under the boss, at (2.5, 1), (2.5, 0) and (2.5, -1).
        level.boss.AddComponent<MonsterBehaviour>().tentacles = Enumerable.Range(0, 3).Select(i => Make("Tentacle" + i, 2.5f, 1f - i, level.boss, false).transform).ToArray();
        GameObject spawner = Make("Spawner", 2.5f, 0f, level.boss);
        spawner.AddComponent<Animator>();
        GameObject bullet = Make("Bullet", 0f, 0f, prefabs);
        bullet.AddComponent<BulletBehaviour>().speed = 6f;
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<AudioSource>().clip = new AudioClip();
        bullet.AddComponent<CircleCollider2D>().radius = 0.1f;
        // A private [SerializeField] field, set the way the engine's scene loading sets it.
        typeof(SpawnBullets).GetField("bullet", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(spawner.AddComponent<SpawnBullets>(), bullet);
    }
}
