// Starts the game on the engine's stand-in: KEY=VALUE arguments go into PlayerPrefs before the scene
// loads, then each line of standard input is a command (see README.md).
using System;
using UnityEngine;

foreach (var arg in args)
{
    var pair = arg.Split('=', 2);
    PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
}
var host = new Host();
string line;
while ((line = Console.ReadLine()) != null) host.Command(line);
