using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Starts the game on the engine's stand-in: builds the scene, then reads lines of "keys frames"
// (keys joined by +, or - for none) and runs that many 0.02 second frames with the keys held.
Scene scene = new Scene(Scene.Map);
Console.WriteLine("Type the keys to hold (w a s d uparrow downarrow leftarrow rightarrow e space mouse0 mouse1, joined by +, or -) and a number of frames, e.g. 'd 20' or '- 500'.");
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length != 2 || !int.TryParse(words[1], out int frames)
        || !words[0].Split('+').All(k => k == "-" || Enum.TryParse(k, true, out KeyCode _)))
    {
        Console.WriteLine("? keys frames, e.g. w+d 20");
        continue;
    }
    Input.Hold(words[0].Split('+').Where(k => k != "-").Select(k => Enum.Parse<KeyCode>(k, true)).ToArray());
    Engine.Run(frames);
    Show();
}

void Show()
{
    Transform koala = scene.koala.transform;
    string icon = scene.waterIcon.activeSelf ? "water" : scene.planterIcon.activeSelf ? "planter" : "normal";
    int health = Enumerable.Range(1, 3).Count(i => scene.healthUI.transform.Find("HealthPoint" + i).gameObject.activeSelf);
    ITile tile = scene.koala.interactBox.GetLastCollidedTile();
    Console.WriteLine(Text("TimeText") + "  " + Text("PointsText") + "  " + Text("PointsPerSecText"));
    Console.WriteLine($"koala at {koala.position} facing {koala.eulerAngles.y:F0}°, health points {health}");
    Console.WriteLine($"resource bar {scene.resourceBar.transform.localScale.x:F2}, {icon} icon; fire bar {GameObject.Find("FireProgressBar").transform.localScale.x:F2}");
    Console.WriteLine(tile == null ? "interact box: nothing" : $"interact box: {tile.name} {tile.tileType} {tile.plantGrowth}{(tile.onFire ? " burning" : "")}");
    if (scene.endPanel.activeSelf)
    {
        Console.WriteLine(Text("MainEndText") + " / " + Text("EndTimeText") + " / " + Text("EndPointsText"));
    }
}

string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
