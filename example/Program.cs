// The start: it does the Unity player's part. It builds the scenes (Scenes.cs), loads Splash, runs the
// frames and takes typed commands, one a line, until quit or the end of input. PlayerPrefs are loaded
// from and saved to a file in the working folder.
using System;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const string PrefsFile = "PlayerPrefs.txt";

    public static void Main()
    {
        Scenes.Register();
        Host.LoadPrefs(PrefsFile);
        Host.Load("Splash");

        string line;

        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }

        Host.SavePrefs(PrefsFile);
    }

    /// <summary>
    /// Runs one typed command; a wrong one is said and nothing else happens.
    /// </summary>
    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        if (words.Length == 0)
        {
            return;
        }

        string rest = string.Join(" ", words.Skip(1));

        switch (words[0])
        {
            case "load" when words.Length > 1:
                Host.Load(rest);
                return;
            case "wait" when words.Length == 2 && float.TryParse(words[1], out float seconds):
                Host.Wait(seconds);
                return;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key):
                Host.Key(key);
                Host.Step();
                return;
            case "axis" when words.Length == 3 && float.TryParse(words[2], out float value):
                Host.Axis(words[1], value);
                return;
            case "mouse" when words.Length == 4 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y) && (words[3] == "down" || words[3] == "up"):
                Host.Mouse(x, y, words[3] == "down");
                return;
            case "touch" when words.Length == 4 && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y) && Enum.TryParse(words[3], true, out TouchPhase phase):
                Host.Touch(x, y, phase);
                return;
            case "click" when words.Length > 2:
                Click(words.Skip(1).ToArray());
                return;
            case "show":
                Show();
                return;
            case "prefs":
                Console.WriteLine(string.Join(Environment.NewLine, Host.PrefsLines()));
                return;
        }

        Console.WriteLine("Unknown command: " + line + " (load, wait, key, axis, mouse, touch, click, show, prefs, quit)");
    }

    /// <summary>
    /// What a UI button's OnClick does: a method of the named active object, with an int or a string
    /// argument; then a frame runs. The longest leading words that name an object name it.
    /// </summary>
    private static void Click(string[] words)
    {
        for (int nameLength = words.Length - 1; nameLength > 0; nameLength--)
        {
            GameObject target = GameObject.Find(string.Join(" ", words.Take(nameLength)));

            if (target == null)
            {
                continue;
            }

            string method = words[nameLength];
            string argument = string.Join(" ", words.Skip(nameLength + 1));
            object value = argument.Length == 0 ? null : int.TryParse(argument, out int number) ? number : argument;

            if (!Host.Message(target, method, value))
            {
                Console.WriteLine(target.name + " has no method " + method);
                return;
            }

            Host.Step();
            return;
        }

        Console.WriteLine("No active object named in: " + string.Join(" ", words));
    }

    /// <summary>
    /// The scene, its active panels, the text of every active label and what every active image shows.
    /// </summary>
    private static void Show()
    {
        Console.WriteLine("Scene: " + Host.SceneName);
        Console.WriteLine("Panels: " + string.Join(", ", GameObject.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("Panel")).Select(t => t.name)));

        foreach (TextMeshProUGUI label in GameObject.FindObjectsOfType<TextMeshProUGUI>())
        {
            Console.WriteLine("  " + label.name + ": " + label.text);
        }

        foreach (Image image in GameObject.FindObjectsOfType<Image>().Where(i => i.sprite != null || i.fillAmount < 1f))
        {
            Console.WriteLine("  " + image.name + ": " + (image.sprite != null ? image.sprite.name : "filled " + image.fillAmount.ToString("0.00")));
        }

        foreach (RawImage image in GameObject.FindObjectsOfType<RawImage>().Where(i => i.texture != null))
        {
            Console.WriteLine("  " + image.name + ": " + image.texture.name);
        }

        if (GameObject.Find("Player") != null)
        {
            Console.WriteLine("  Player at " + GameObject.Find("Player").transform.position);
        }
    }
}
