/*
 * Runs the whole program through Program.Main and checks its console text: the example game's
 * result, the menu line that follows it, and how the command-line toggles show in that menu.
 */
using System;
using System.IO;
using Xunit;

// The engine stand-in keeps one scene and one clock, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ExampleTests
{
    [Fact]
    public void TheExampleGameEndsWithRedWinningAndTheMenuBack()
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the build folder one directory at a time until example/game.txt is found.
        while (!File.Exists(Path.Combine(root, "example", "game.txt")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        string text = Run("--rounds", "1", "--seed", "1", Path.Combine(root, "example", "game.txt"));
        // The result must come after position 0, and the menu line must appear after the result,
        // so the menu is shown again once the game ends.
        int win = text.IndexOf("Result: Red Wins the Game!");
        Assert.True(win > 0, text);
        Assert.True(text.IndexOf("Menu: Bee Dance  [Best of 5]  [x] Inputs only on beats  [x] Attacks allowed", win) > win, text);
    }

    [Fact]
    public void TheMenuShowsTheOptionsThatTheTogglesSet()
    {
        // With both toggle flags and one round, the menu must show Best of 1 with both boxes
        // empty.
        string text = Run("--rounds", "1", "--off-beat", "--no-attacks", "--seconds", "0");
        Assert.Contains("Menu: Bee Dance  [Best of 1]  [ ] Inputs only on beats  [ ] Attacks allowed", text);
    }

    static string Run(params string[] args)
    {
        // Console.Out is swapped for a StringWriter and put back in finally, even if Main throws,
        // so later tests write to the real console.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Main(args);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
