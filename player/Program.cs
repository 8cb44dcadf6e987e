// Stand-in for the Unity player's start: `dotnet run --project player [-- SCENE]`, then one command
// a line on standard input; the screen is printed after each.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Player.Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!Player.Quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            var error = Player.Command(line);
            if (error != "")
                Console.WriteLine(error);
            Console.WriteLine(Player.Screen());
        }
    }
}
