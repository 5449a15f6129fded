// Starts the game as the engine would: scene 0, then typed commands, one a line, until Exit or the end
// of input. `--mobile` runs it as on a phone. The player prefs are kept in a file beside the program.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

Application.isMobilePlatform = args.Contains("--mobile");
PlayerPrefs.Open(Path.Combine(AppContext.BaseDirectory, "playerprefs.txt"));
Host host = new Host();
Console.Write(host.Start());
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
        Console.WriteLine("> " + line);
    Console.Write(host.Run(line));
}
