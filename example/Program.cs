/*
 * Starts the game the way Unity would, on the engine stand-in: loads scene 0, sets the menu's
 * options through its toggles, presses Start, then steps frames of 1/60 s and plays the inputs of a
 * script, printing what the screen shows.
 *
 *   dotnet run --project example -- [--rounds 1|3|5] [--off-beat] [--no-attacks] [--seed N]
 *                                    [--seconds N] [SCRIPT]
 *
 * Each SCRIPT line is SECONDS NAME VALUE: at that game time, the axis NAME (P1Horizontal,
 * P1Vertical, P1Attack, P1Defend, the same for P2) takes VALUE from -1 to 1, or the key NAME (F12)
 * goes down for 1 and up for 0. # starts a comment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Program
{
    const float FrameTime = 1 / 60f;

    // The game time when the program started; the script's times and the printed times count from it.
    public static float startTime;

    public static int Main(string[] args)
    {
        int rounds = 0;
        bool inputsOnlyOnBeats = true;
        bool attacksAllowed = true;
        int seed = -1;
        float seconds = 600;
        string scriptPath = null;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--rounds": rounds = int.Parse(args[++i]); break;
                case "--off-beat": inputsOnlyOnBeats = false; break;
                case "--no-attacks": attacksAllowed = false; break;
                case "--seed": seed = int.Parse(args[++i]); break;
                case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                default: scriptPath = args[i]; break;
            }
        }
        List<(float seconds, string name, float value)> script = new List<(float, string, float)>();
        if (scriptPath != null)
        {
            foreach (string line in File.ReadAllLines(scriptPath))
            {
                string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 3)
                {
                    script.Add((float.Parse(words[0], CultureInfo.InvariantCulture), words[1], float.Parse(words[2], CultureInfo.InvariantCulture)));
                }
            }
        }

        script = script.OrderBy(input => input.seconds).ToList();
        Console.SetOut(new TimedWriter(Console.Out));
        EngineHost.RegisterScene(0, Scene.Build);
        startTime = Time.time;
        EngineHost.LoadScene(0);
        GameController game = Scene.gameController;
        if (rounds == 1) game.ToggleNumRoundsOne(true);
        if (rounds == 3) game.ToggleNumRoundsThree(true);
        if (rounds == 5) game.ToggleNumRoundsFive(true);
        game.ToggleInputsOnlyOnBeats(inputsOnlyOnBeats);
        game.ToggleAttacksAllowed(attacksAllowed);
        if (seed >= 0)
        {
            UnityEngine.Random.InitState(seed);
        }
        ScreenPrinter screen = new ScreenPrinter();
        screen.Draw();

        // The Start button hides the menu and calls StartGame.
        Scene.menu.SetActive(false);
        game.StartGame();
        int next = 0;
        int quits = EngineHost.quitCount;
        int loads = Scene.loads;
        while (Time.time - startTime < seconds && EngineHost.quitCount == quits && Scene.loads == loads)
        {
            for (; next < script.Count && script[next].seconds <= Time.time - startTime + FrameTime; next++)
            {
                if (Enum.TryParse(script[next].name, out KeyCode key))
                {
                    EngineHost.SetKey(key, script[next].value > 0);
                }
                else
                {
                    EngineHost.SetAxis(script[next].name, script[next].value);
                }
            }
            EngineHost.Step(FrameTime);
            screen.Draw();
        }
        return 0;
    }
}

// Prints what the screen shows, as a renderer would: each UI text when it appears, disappears or
// changes (the timer by whole seconds), and while the map screen is shown, the map as text.
class ScreenPrinter
{
    private readonly Dictionary<string, string> _shown = new Dictionary<string, string>();
    private string _map;

    public void Draw()
    {
        // The menu's toggles show what the GameController holds.
        GameController game = Scene.gameController;
        Scene.menu.GetComponent<Text>().text = "Bee Dance  [Best of " + (2 * game.numRoundWinsNeeded - 1) + "]  [" + (game.inputsOnlyOnBeats ? "x" : " ")
            + "] Inputs only on beats  [" + (game.attacksAllowed ? "x" : " ") + "] Attacks allowed  [Start]";
        foreach (Text text in Scene.texts)
        {
            string name = text.gameObject.name;
            bool visible = text.enabled && text.gameObject.activeInHierarchy;
            string shown = !visible ? null : name == "Timer" ? text.text.Split('.')[0] : text.text;
            _shown.TryGetValue(name, out string last);
            if (shown != last)
            {
                _shown[name] = shown;
                Console.WriteLine(visible ? name + ": " + text.text : name + " hidden");
            }
        }
        string map = Scene.mapScreen.gameObject.activeInHierarchy ? MapText() : null;
        if (map != _map && map != null)
        {
            Console.WriteLine("Map (# obstacle, ~ slow, H hive, F flower, 1 and 2 the bees):\n" + map);
        }
        _map = map;
    }

    static string MapText()
    {
        MapGenerator generator = Scene.generator;
        int width = generator.topRightCell.x - generator.botLeftCell.x + 1;
        List<char[]> rows = new List<char[]>();
        for (int y = generator.topRightCell.y; y >= generator.botLeftCell.y; y--)
        {
            char[] row = new char[width];
            for (int x = 0; x < width; x++)
            {
                TileBase tile = Scene.features.GetTile(new Vector3Int(generator.botLeftCell.x + x, y, 0));
                row[x] = tile == null ? '.' : tile.name == "Slow" ? '~' : tile.name == "Hive" ? 'H' : tile.name == "Flower" ? 'F' : '#';
            }
            rows.Add(row);
        }
        for (int i = 0; i < Scene.mapPlayers.Length; i++)
        {
            Transform bee = Scene.mapPlayers[i].transform;
            if (!bee.gameObject.activeInHierarchy)
            {
                continue;
            }
            int x = Mathf.FloorToInt(bee.localPosition.x) - generator.botLeftCell.x;
            int y = generator.topRightCell.y - Mathf.FloorToInt(bee.localPosition.y);
            if (y >= 0 && y < rows.Count && x >= 0 && x < width)
            {
                rows[y][x] = rows[y][x] == '1' ? '*' : (char)('1' + i);
            }
        }
        StringBuilder text = new StringBuilder();
        foreach (char[] row in rows)
        {
            text.Append("  ").Append(row).Append('\n');
        }
        return text.ToString().TrimEnd('\n');
    }
}

// Leads every line with the game time.
class TimedWriter : TextWriter
{
    private readonly TextWriter _console;

    public TimedWriter(TextWriter console)
    {
        _console = console;
    }

    public override Encoding Encoding
    {
        get { return _console.Encoding; }
    }

    public override void Write(char value)
    {
        _console.Write(value);
    }

    public override void WriteLine(string value)
    {
        foreach (string line in (value ?? "").Split('\n'))
        {
            _console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,7:0.00}  {1}", Time.time - Program.startTime, line));
        }
    }
}
