/*
 * Drives the game from text commands. Main registers the scene builders, loads the title scene and
 * passes each line to Execute, reading from the file named by the first argument or else from
 * standard input. Execute turns a command into a button click, held axes or a key press, each
 * followed by fixed 0.05-second frames, or it prints the live objects. A bad command prints an
 * error and reading goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Game;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Does the engine's part: loads the title scene, then runs frames by the commands read, one a line.
public static class Program
{
    /// <summary>
    /// Every simulated frame lasts this long; Run turns seconds into a whole count of such frames.
    /// </summary>
    public const float FrameSeconds = 0.05f;

    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene("SceneTitle");
        Console.WriteLine("SceneTitle loaded. Commands: click NAME, move X Z SECONDS, press KEY, wait SECONDS, show");
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        for (string line; (line = input.ReadLine()) != null;)
        {
            // Lines from a file are echoed so each result follows its command; blank lines are not
            // echoed.
            if (args.Length > 0 && line.Trim().Length > 0) Console.WriteLine("> " + line);
            Execute(line);
        }
    }

    public static void Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            switch (words[0])
            {
                case "click":
                    var target = GameObject.Find(words[1]);
                    if (target == null || !target.TryGetComponent(out Button button)) throw new ArgumentException($"no button named '{words[1]}'");
                    button.onClick.Invoke();
                    // One frame runs after a click or key press, so the game gets a frame to
                    // respond before the next command is read.
                    Run(FrameSeconds);
                    break;
                case "move":
                    var (x, z, seconds) = (Number(words[1]), Number(words[2]), Number(words[3]));
                    // The axes are held for the whole time and zeroed after; move 1 0 1 keeps
                    // Horizontal at 1 for 20 frames.
                    Input.SetAxis("Horizontal", x);
                    Input.SetAxis("Vertical", z);
                    Run(seconds);
                    Input.SetAxis("Horizontal", 0f);
                    Input.SetAxis("Vertical", 0f);
                    break;
                case "press":
                    // TryParse ignores case and also accepts numbers, so IsDefined is what rejects
                    // a number that names no key.
                    if (!Enum.TryParse(words[1], true, out KeyCode key) || !Enum.IsDefined(key)) throw new ArgumentException($"no key named '{words[1]}'");
                    Input.PressKey(key);
                    Run(FrameSeconds);
                    break;
                case "wait":
                    Run(Number(words[1]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    throw new ArgumentException($"unknown command '{words[0]}'");
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // A missing word gives IndexOutOfRangeException and a bad number gives
            // FormatException; any other exception leaves Main and ends the program.
            Console.Error.WriteLine("error: " + e.Message);
        }
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same under every locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static void Run(float seconds)
    {
        // 1 second gives 20 ticks, 0.01 rounds to none, and a negative time runs nothing.
        for (int frame = (int)Math.Round(seconds / FrameSeconds); frame > 0; frame--) Engine.Tick(FrameSeconds);
    }

    private static void Show()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (var player in Object.FindObjectsOfType<PlayerController>()) Console.WriteLine($"  player at {player.transform.position}");
        foreach (var collider in Object.FindObjectsOfType<Collider>()) Console.WriteLine($"  {collider.name} at {collider.transform.position}");
        foreach (var transform in Object.FindObjectsOfType<Transform>())
        {
            var parts = new List<string>();
            if (transform.TryGetComponent(out TextMeshProUGUI text)) parts.Add($"text \"{text.text}\"");
            if (transform.TryGetComponent(out Slider slider)) parts.Add($"slider {slider.value}/{slider.maxValue}");
            if (transform.TryGetComponent(out Image image)) parts.Add("sprite " + (image.sprite ? image.sprite.name : "none"));
            if (transform.TryGetComponent(out Button _)) parts.Add("button");
            if (parts.Count > 0) Console.WriteLine($"  ui {transform.name}: {string.Join(", ", parts)} at {(Vector2)transform.position}");
        }
    }
}
