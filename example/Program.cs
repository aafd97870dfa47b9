// The host's part that Unity plays: builds the game's scenes in code, wires their fields, and plays
// them from typed commands, one frame after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each scene is a build action in Engine.buildList. new GameObject adds each object to the list
/// Engine.Frame has just installed, and the builders fill every field the scripts use before Awake
/// and Start run right after the build.
/// </summary>
public static class Game
{
    const string Usage = "usage: Type.Method [number] | wait SECONDS | drive X Z | show";

    public static void Main()
    {
        // Loads scene 0, the menu; the loop ends at end of input or once Application.Quit has set
        // Engine.quit.
        Load(0);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Load(int index)
    {
        // The list is filled only on the first call, so repeated loads, such as the tests make,
        // keep index 0 for the menu and 1 to 3 for the levels.
        if (Engine.buildList.Count == 0)
        {
            Engine.buildList.Add(("Menu", Menu));
            Engine.buildList.Add(("Level1", () => Level(1)));
            Engine.buildList.Add(("Level2", () => Level(2)));
            Engine.buildList.Add(("Level3", () => Level(3)));
        }
        // LoadScene only marks the index as pending; the scene is built at the end of the frame
        // that Frame runs here.
        SceneManager.LoadScene(index);
        Frame();
    }

    // A scene loads at the end of a frame, so a new one gets its first Update before the next command.
    static void Frame()
    {
        // Engine.Frame replaces the objects list only when it builds a pending scene, so a changed
        // reference means a load happened.
        var scene = Engine.objects;
        Engine.Frame(0.1f);
        if (Engine.objects != scene)
        {
            Engine.Frame(0.1f);
        }
    }

    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every word after the first must read as an invariant-culture number; one that fails
        // becomes NaN, which sends the whole line to the usage text, as 'MenuCode.Levels x' does.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        var car = GameObject.FindGameObjectWithTag("Player");
        if (words.Length == 0 || numbers.Any(float.IsNaN))
        {
            Console.WriteLine(Usage);
        }
        else if (words[0] == "wait" && numbers.Length == 1)
        {
            // Each frame is 0.1 s, so 'wait 1.5' runs 15 frames; with the frame that ends every
            // command, it advances 1.6 s in all.
            for (int i = 0; i < Math.Round(numbers[0] * 10); i++)
            {
                Engine.Frame(0.1f);
            }
        }
        else if (words[0] == "drive" && numbers.Length == 2 && car != null)
        {
            // A drive only moves the car, at height 0; with no active Player-tagged object it
            // falls through to Click, which fails, and the usage is printed.
            car.transform.position = new Vector3(numbers[0], 0, numbers[1]);
        }
        else if (words[0] == "show" && numbers.Length == 0)
        {
            Console.WriteLine(SceneManager.GetActiveScene().name);
            foreach (var o in Engine.objects.Where(o => o.activeSelf))
            {
                Console.WriteLine("  " + o.name + ": " + string.Join(", ", o.GetComponents<Component>().Select(c => c.ToString())));
            }
            // Engine.drawn is cleared at the start of each frame, so this lists what GUI drew in
            // the last frame only.
            foreach (var (texture, alpha) in Engine.drawn)
            {
                Console.WriteLine($"  GUI drew {texture.name} at alpha {alpha:0.00}");
            }
        }
        else if (!Click(words[0], numbers.Select(n => (object)(int)n).ToArray()))
        {
            Console.WriteLine(Usage);
        }
        // This frame runs even after the usage text, so every command advances time by at least
        // 0.1 s.
        Frame();
    }

    // Calls a public method of the loaded scene's script of that type, as a button or pedal would.
    static bool Click(string name, object[] arguments)
    {
        var parts = name.Split('.');
        var type = parts.Length == 2 ? typeof(GamePlay).Assembly.GetType(parts[0]) : null;
        var method = type?.GetMethod(parts[1]);
        // The type is found by its plain name in the assembly that holds GamePlay, and only a
        // script of exactly that type on an active object receives the call, whether it is enabled
        // or not.
        var script = Engine.Components<MonoBehaviour>().FirstOrDefault(s => s.GetType() == type);
        // The method must take exactly as many parameters as numbers were given; otherwise nothing
        // is called.
        if (script == null || method == null || method.GetParameters().Length != arguments.Length)
        {
            return false;
        }
        method.Invoke(script, arguments);
        return true;
    }

    static GameObject Make(string name, float x = 0, float z = 0, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector3(x, 0, z);
        made.SetActive(active);
        return made;
    }

    static GameObject[] Many(string name, int count)
    {
        // Names are numbered from 0, so Many("bus", 6) gives "bus 0" to "bus 5", the names the
        // tests look for.
        return Enumerable.Range(0, count).Select(i => Make(name + " " + i)).ToArray();
    }

    static T With<T>(string name) where T : Component, new()
    {
        return Make(name).AddComponent<T>();
    }

    static Material[] Materials(string name)
    {
        // Six materials, indexed like the six buses, so a saved bus choice of 4 selects "door
        // paint 4".
        return Enumerable.Range(0, 6).Select(i => new Material { name = name + " " + i }).ToArray();
    }

    static void Menu()
    {
        var menu = With<MenuCode>("menu");
        // The panel order fixes the numbers MenuFunctionality takes: 0 main, 1 bus choice, 2 level
        // choice, 3 settings, 4 loading, 5 exit.
        menu.menu_items = new[] { "main", "bus choice", "level choice", "settings", "loading", "exit" }.Select(p => Make(p + " panel")).ToArray();
        menu.busses = Many("bus", 6);
        menu.team_name = Many("team name", 6);
        menu.bus_left = Make("left arrow");
        menu.bus_right = Make("right arrow");
        menu.lock_img1 = Make("lock");
        menu.price_box1 = Make("price box");
        menu.next_btn1 = With<Button>("next button").gameObject;
        menu.not_enough_cash = Make("not enough cash", active: false);
        menu.nextLevelButton = Make("play button", active: false);
        menu.tick1 = Make("sound tick");
        menu.tick2 = Make("music tick");
        menu.score1 = With<Text>("score 1");
        menu.score2 = With<Text>("score 2");
        menu.score3 = With<Text>("score 3");
        menu.IntractableBtn = new[] { With<Button>("level 2 button"), With<Button>("level 3 button") };
        foreach (var button in menu.IntractableBtn)
        {
            button.interactable = false;
        }
        menu.Sound = new AudioClip { name = "click" };
        // Music plays from a source on the menu object, while sounds use a separate object, so
        // each can be enabled or disabled on its own.
        menu.music = menu.gameObject.AddComponent<AudioSource>();
        menu.music_sound = With<AudioSource>("sounds");
    }

    static void Level(int number)
    {
        var play = With<GamePlay>("gameplay");
        play.lvl_items = new[] { "start", "playing", "paused", "cleared", "failed", "boarding" }.Select(p => Make(p + " panel")).ToArray();
        play.buses = Many("bus", 6);
        var door = With<MeshRenderer>("door").gameObject;
        door.AddComponent<DoorAnimation>();
        door.AddComponent<Animation>();
        play.doors = new[] { door };
        var players = Enumerable.Range(1, 5).Select(i => With<MeshRenderer>("player" + i).gameObject).ToArray();
        (play.player1, play.player2, play.player3, play.player4, play.player5) = (players[0], players[1], players[2], players[3], players[4]);
        play.Mini_map = Make("mini map");
        play.TimeTxt = With<Text>("time");
        play.scoretxt = With<Text>("score");
        play.door_color = Materials("door paint");
        play.shirt_color1 = Materials("shirt1 colour");
        play.shirt_color2 = Materials("shirt2 colour");
        play.shirt_color3 = Materials("shirt3 colour");
        play.shirt_color4 = Materials("shirt4 colour");
        play.shirt_color5 = Materials("shirt5 colour");
        play.background = play.gameObject.AddComponent<AudioSource>();
        play.Timer = 120;

        // The car starts at the origin, 40 units short of the spot; its Rigidbody is what lets
        // Engine count it as entering the spot's trigger.
        var car = Make("car");
        car.tag = "Player";
        car.AddComponent<Rigidbody>();
        car.AddComponent<Collider>();
        With<ControllerCar>("pedals");

        var spot = Make("spot", 0, 40);
        spot.AddComponent<MeshRenderer>();
        spot.AddComponent<MeshCollider>();
        var env_cam = Make("env cam", active: false);
        var cubes = new[] { Make("cube1", -6, 40), Make("cube2", 6, 40) };
        for (int i = 0; i < 5; i++)
        {
            // In level 1, members 0 and 1 go to cube2 at x 6 and the other three to cube1 at x -6;
            // levels 2 and 3 send all five to cube1. Each member starts at its cube's x and at z
            // 48 + i, so member 3 of level 2 starts at (-6, 0, 51).
            var cube = number == 1 && i < 2 ? cubes[1] : cubes[0];
            var member = Make("member " + i, cube.transform.position.x, 48 + i);
            member.tag = "Members";
            var patrol = member.AddComponent<PatrolBehavior>();
            // With a single point the index always wraps back to 0, so each member walks to its
            // cube at 2 units per second and then stays there; member 0, 8 units away, needs 4 s.
            patrol.points = new[] { cube.transform };
            patrol.speed = 2;
        }
        if (number == 1)
        {
            var script = spot.AddComponent<level1>();
            (script.env_cam, script.cube1, script.cube2) = (env_cam, cubes[0], cubes[1]);
        }
        else if (number == 2)
        {
            var script = spot.AddComponent<Level2>();
            (script.env_cam, script.cube) = (env_cam, cubes[0]);
        }
        else
        {
            var script = spot.AddComponent<level3>();
            (script.env_cam, script.cube) = (env_cam, cubes[0]);
        }
        // The fade object draws this texture every frame, and the tests read its alpha from
        // Engine.drawn.
        With<fadescript>("fade").myGUITexture = new Texture2D { name = "blank" };
    }
}
