using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. Builds the first scene (IntroBlack, or the one named as the
/// argument), then runs the commands read from standard input until it ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Install();
        Engine.LoadScene(args.Length > 0 ? args[0] : "IntroBlack");
        // The first frame, so that the screen is drawn before the first command.
        Engine.Step();
        string line;
        while (!Scenes.Quit && (line = System.Console.ReadLine()) != null)
        {
            string output = Commands.Execute(line);
            if (output.Length > 0)
            {
                System.Console.WriteLine(output.TrimEnd());
            }
        }
    }
}
