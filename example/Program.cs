/*
 * Sets the optional persistent data path from the first argument, builds and starts the scene, and
 * runs the engine for a tenth of a second before it reads input. Each input line then runs one
 * command. After every command except wait and show, the engine takes one step. A failing command
 * prints its message and the loop goes on. The loop stops on quit or at the end of input.
 */
using System.Reflection;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The start: builds the scene, plays it, and reads commands from standard input.
if (args.Length > 0) Application.persistentDataPath = args[0];
var scene = GameScene.Build();
Engine.realTime = true;
scene.Start();
Engine.Run(0.1f);
Console.WriteLine("Ready. Commands: call <Component> <Method> [args], click <path>, type <path> <text>, drag <path> <path>, key <Key>[+<Key>], wait <seconds>, show, quit");
string line;
while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
{
    // The split makes at most three parts, so the last keeps its spaces: "type Form/Name hello
    // world" gives "type", "Form/Name" and "hello world".
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
    try
    {
        switch (parts[0])
        {
            case "call": Commands.Call(scene, parts[1], parts.Length > 2 ? parts[2] : ""); break;
            case "click": Commands.Click(parts[1]); break;
            case "type": Commands.Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
            // Keys joined by '+' are each parsed as a KeyCode and pressed together. An unknown key
            // name throws and is reported below.
            case "key": Input.Press(parts[1].Split('+').Select(Enum.Parse<KeyCode>).ToArray()); break;
            // Drag takes everything after the word "drag", because its two paths are parsed
            // together by Commands.Drag.
            case "drag": Commands.Drag(line.Trim()[4..].Trim()); break;
            case "wait": Engine.Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "show": Console.Write(Commands.Show()); break;
            case "quit": Engine.quitRequested = true; break;
            default: Console.WriteLine("Unknown command: " + parts[0]); break;
        }
        // Wait has already run the engine and show only reads it, so neither takes an extra step.
        if (parts[0] != "wait" && parts[0] != "show") Engine.Step();
    }
    catch (Exception e)
    {
        // The inner exception's message is preferred when there is one. A command with a missing
        // argument fails on parts[1] and ends up here too.
        Console.WriteLine("! " + (e.InnerException ?? e).Message);
    }
}
Console.WriteLine(Engine.quitRequested ? "Quit." : "End of input.");
