/*
 * Plays the player's part from the console: it builds the scene, runs one frame so the scripts'
 * Start methods run, then reads commands from standard input, one per line, until input ends or
 * Application.Quit raises quitting. Each command runs inside Engine.Run, so an exception is
 * printed and the loop goes on, and one frame follows every command. Commands find their targets
 * by name among the objects that are active in the hierarchy.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the Unity player's part. Builds the scene, runs the scripts' Start, then reads
/// a user's actions from standard input, one a line, and runs one frame after each.
/// </summary>
public static class Program
{
    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Scene.Build();
        Engine.Frame();
        for (string line; !quit && (line = Console.ReadLine()) != null;)
        {
            Run(line);
        }
    }

    /// <summary>Runs one command, then one frame.</summary>
    public static void Run(string line)
    {
        // A limit of three keeps spaces in the last part: "type nomEcole Jean Jaures" gives type,
        // nomEcole and "Jean Jaures".
        string[] words = line.Split(' ', 3);
        Engine.Run(() =>
        {
            switch (words[0])
            {
                case "click":
                    string[] call = words[1].Split('.');
                    Type type = typeof(gestion).Assembly.GetType(call[0]);
                    // For "click dataManager.saveEcole" the class is looked up in the scripts'
                    // assembly, and the method runs with no arguments on the first such component
                    // of an active object.
                    type.GetMethod(call[1]).Invoke(Engine.Objects(true).Select(g => g.GetComponent(type)).First(c => c != null), null);
                    break;
                case "press":
                    Active(words[1], words.Length > 2 ? int.Parse(words[2]) : 0).GetComponent<Button>().onClick.Invoke();
                    break;
                case "type":
                    Active(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
                    break;
                case "pick":
                    Active(words[1]).GetComponent<Dropdown>().value = int.Parse(words[2]);
                    break;
                case "wait":
                    // The 1e-6 margin absorbs rounding in the summed 0.02 steps, so "wait 0.2"
                    // runs ten frames, not eleven, before the frame that follows every command.
                    for (double end = Engine.time + double.Parse(words[1]); Engine.time < end - 1e-6;)
                    {
                        Engine.Frame();
                    }
                    break;
                case "show":
                    Transform from = words.Length > 1 ? Active(words[1]).transform : null;
                    foreach (GameObject g in from == null ? Engine.Objects(true) : Engine.Walk(from, true))
                    {
                        // The indent is two spaces per level below the named object, which itself
                        // starts at column zero; with no name, depth counts from the roots.
                        Console.WriteLine(new string(' ', 2 * (Depth(g.transform.parent) - Depth(from?.parent))) + g.name + Describe(g));
                    }
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        });
        Engine.Frame();
    }

    private static GameObject Active(string name, int n = 0) => Engine.Objects(true).Where(g => g.name == name).ElementAt(n);

    private static int Depth(Transform t) => t == null ? 0 : 1 + Depth(t.parent);

    private static string Describe(GameObject g) =>
        g.GetComponent<Text>() is Text t ? " \"" + t.text.Replace("\n", "\\n") + "\""
        : g.GetComponent<InputField>() is InputField i ? " [" + i.text + "]"
        : g.GetComponent<Dropdown>() is Dropdown d && d.options.Count > 0 ? " <" + d.options[d.value].text + ">"
        : g.GetComponent<Canvas>() is Canvas c && !c.enabled ? " (Canvas disabled)" : string.Empty;
}
