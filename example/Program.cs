// The start: builds the scene, runs it and passes the taps typed on standard input, one a line
// ("TitleScreen StartButtonPressed", a character's name, a toggle's name), to the game.
// "--debug" starts the scene's debug match instead of the title screen.
using System;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        var session = new Session(Console.Out, args.Contains("--debug"));
        string line;
        while ((line = Console.ReadLine()) != null)
            if (line.Trim().Length > 0 && !line.StartsWith("#"))
                session.Tap(line);
        session.Quit();
    }
}
