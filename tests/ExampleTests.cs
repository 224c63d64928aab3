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
        while (!File.Exists(Path.Combine(root, "example", "game.txt")))
        {
            root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
        }
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Main(new[] { "--rounds", "1", "--seed", "1", Path.Combine(root, "example", "game.txt") });
        }
        finally
        {
            Console.SetOut(console);
        }
        string text = output.ToString();
        int win = text.IndexOf("Result: Red Wins the Game!");
        Assert.True(win > 0, text);
        Assert.True(text.IndexOf("Menu: Bee Dance", win) > win);
    }
}
