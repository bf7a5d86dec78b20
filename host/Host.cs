// The host program: plays the Unity engine's part for the game. It builds the three scenes in code, as the
// editor's scene files would hold them, runs frames, and turns typed lines into the player's input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Start builds the menu and runs its first frame; after that, each typed line is carried out
    /// in turn until input ends or a script sets Application.quit. An error in one line prints the
    /// message of its innermost exception, and reading goes on.
    /// </summary>
    public static void Main()
    {
        Start();
        // The quit flag is checked before each read, so once a line ends the game, no further line
        // is read.
        for (string line; !Application.quit && (line = Console.ReadLine()) != null;)
            try { Console.Write(Do(line)); }
            catch (Exception e) { Console.WriteLine(e.GetBaseException().Message); }
        if (Application.quit) Console.WriteLine("quit");
    }

    // Registers the scenes by build index and runs the first frame of the menu.
    public static void Start()
    {
        // Quit and axes are reset here so that a second Start, as the tests make, begins clean;
        // held keys are cleared by the frame below.
        Application.quit = false;
        Input.axes.Clear();
        // The array's order gives the build indices: 0 is the menu, 1 the game and 2 the theme
        // picker, so LoadScene(2) builds ThemePicker.
        SceneManager.scenes = new Action[] { Menu, Game, ThemePicker };
        // LoadScene only records the index; the scene is built and its scripts run Start, Update
        // and LateUpdate inside Frame.
        SceneManager.LoadScene(0);
        SceneManager.Frame();
    }

    /// <summary>
    /// The GameObject constructor registers the new object in the loaded scene, and the added
    /// component is returned so callers can still reach the object through its gameObject.
    /// </summary>
    static T Add<T>(string name, string tag = "Untagged", GameObject parent = null) where T : Component, new() =>
        new GameObject(name, tag, parent).AddComponent<T>();

    static void Menu()
    {
        Add<Image>("play", "colouredButton");
        Add<Image>("theme", "colouredButton");
        Add<menucontrol>("menu").bestscore = Add<Text>("bestscore");
    }

    static void ThemePicker()
    {
        Add<Image>("selector", "colouredButton");
        Add<themeSelector>("picker");
    }

    static void Game()
    {
        var ring = Add<RingControl>("player");
        ring.speed = 4;
        ring.ring = Add<SpriteRenderer>("ring", "colouredObject", ring.gameObject).gameObject;
        var wire = Add<EdgeCollider2D>("wire", "String");
        // The five points close a unit square: (0,0) to (1,0) to (1,1) to (0,1) and back, four
        // sides of length 1.
        wire.points = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0) };
        ring.String = wire.gameObject;
        foreach (var name in new[] { "pearl1", "pearl2" })
        {
            var pearl = Add<SpriteRenderer>(name, "pearl").gameObject;
            pearl.AddComponent<ParticleSystem>();
            // This Collider2D is what a "touch pearl" line hands to the ring.
            pearl.AddComponent<Collider2D>();
        }
        Add<ParticleSystem>("energy", "energyemission");
        // The end screen and the pause menu have no component of their own; they are parents, and
        // hiding one hides its children through activeInHierarchy.
        ring.endScreen = new GameObject("endscreen");
        ring.statustext = Add<Text>("status", parent: ring.endScreen);
        ring.gameovertext = Add<Text>("gameover", parent: ring.endScreen);
        ring.pauseMenu = new GameObject("pausemenu");
        ring.pauseButton = Add<Image>("pausebutton", "colouredImages").gameObject;
        ring.currentscore = Add<Text>("score");
        ring.pearlCount = Add<Text>("pearls");
        ring.pearlCount.text = "0";
        ring.plus10 = Add<Text>("plus10");
        ring.plus10.text = "+10";
        ring.vj = Add<VirtualJoystick>("joystick");
        // The joystick's background sits at x 200, and the stub subtracts that position from a
        // screen point, so "down 150 150" becomes the local point (-50, 150).
        var background = ring.vj.gameObject.AddComponent<Image>();
        background.rectTransform.position = new Vector3(200, 0);
        background.rectTransform.sizeDelta = new Vector2(200, 200);
        Add<Image>("knob", parent: ring.vj.gameObject);
    }

    // Carries out one typed line and returns what it prints.
    public static string Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Components are gathered before the action runs, so a line sees the scene as the last
        // frame left it.
        var components = SceneManager.objects.SelectMany(o => o.components).ToList();
        PointerEventData Finger() => new PointerEventData { position = new Vector2(float.Parse(w[1]), float.Parse(w[2])) };
        switch (w.FirstOrDefault())
        {
            case "frames":
                for (int i = int.Parse(w[1]); i-- > 0 && !Application.quit;) SceneManager.Frame();
                break;
            case "call":
                // The "call" line uses the first script in scene order that has a public method of
                // that name. The same word w[2] is converted into every parameter, so "call play
                // 2" calls play(2), and a method with no parameters ignores w[2].
                var script = components.OfType<MonoBehaviour>().First(c => c.GetType().GetMethod(w[1]) != null);
                var method = script.GetType().GetMethod(w[1]);
                method.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(w[2], p.ParameterType)).ToArray());
                break;
            // Only the first handler of each kind gets the pointer event.
            case "down": components.OfType<IPointerDownHandler>().First().OnPointerDown(Finger()); break;
            case "drag": components.OfType<IDragHandler>().First().OnDrag(Finger()); break;
            case "up": components.OfType<IPointerUpHandler>().First().OnPointerUp(Finger()); break;
            case "axis": Input.axes[w[1]] = float.Parse(w[2]); break;
            // A key is held only until the end of the next frame, because Frame clears Input.keys.
            case "key": Input.keys.Add(Enum.Parse<KeyCode>(w[1])); break;
            case "touch":
                // "touch pearl" uses the collider of the first active object tagged "pearl", which
                // is pearl1 because it was created first.
                components.OfType<RingControl>().First().gameObject.SendMessage("OnTriggerEnter2D", GameObject.FindGameObjectWithTag(w[1]).GetComponent<Collider2D>());
                break;
            // "background" sends the pause message to every object but runs no frame.
            case "background": SceneManager.objects.ForEach(o => o.SendMessage("OnApplicationPause", true)); break;
            case "show": return Show();
            default: return "unknown line: " + line + "\n";
        }
        return "";
    }

    // What a player would see: the scene, then a line per active object.
    static string Show()
    {
        var s = "scene " + Application.loadedLevel + "\n";
        foreach (var o in SceneManager.objects.Where(o => o.activeInHierarchy))
            s += o.name + string.Concat(o.components.Select(c => c switch
            {
                Graphic g => (!g.enabled ? " hidden" : g is Text t ? $" \"{t.text?.Replace('\n', ' ')}\"" : " " + g.color) + (g.alpha < 1 ? $" alpha {g.alpha:0.##}" : ""),
                SpriteRenderer r => r.enabled ? " " + r.color : " hidden",
                ParticleSystem p => " particles " + p.startColor + (p.isPlaying ? " playing" : ""),
                RingControl r => $" at ({r.transform.position.x:0.####}, {r.transform.position.y:0.####}) turn {MathF.Atan2(r.ring.transform.rotation.q.Z, r.ring.transform.rotation.q.W) * 360 / MathF.PI:0.#}",
                RectTransform k when o.name == "knob" => $" offset ({k.anchoredPosition.x:0.##}, {k.anchoredPosition.y:0.##})",
                _ => ""
            })) + "\n";
        return s;
    }
}
