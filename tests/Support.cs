using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one program-wide loop: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the example's builders and drives it as the host does.</summary>
public static class Play
{
    public static void Start(string level, bool mobile = false) { Scenes.Start(level, mobile); }

    /// <summary>Runs the race's countdown through to GO and the HUD.</summary>
    public static void Race(bool mobile = false)
    {
        Start("Level1", mobile);
        Host.Step(400);
    }

    /// <summary>Runs the fight's intro through, so the player has control.</summary>
    public static void Fight(bool mobile = false, string level = "Fight")
    {
        Start(level, mobile);
        Host.Step(130);
    }

    public static void Frames(int n) { Host.Step(n); }
    public static void Seconds(float s) { Host.Step(Mathf.FloorToInt(s * 60) + 1); }

    public static GameObject Find(string name) { return Host.Find(name); }
    public static T Get<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

    /// <summary>A tap on the element: it begins this frame and ends the next.</summary>
    public static void Tap(string name)
    {
        Host.Tap(Get<GUITexture>(name).screenCenter);
        Host.Step(2);
    }

    public static void Key(string key, int frames = 1)
    {
        Host.Key(key);
        Host.Step(frames);
    }

    public static void Enter(string a, string b) { Host.Enter(Find(a), Find(b)); Host.Step(1); }

    public static bool Logged(string line) { return Host.log.Contains(line); }
    public static int Count(string line) { return Host.log.Count(l => l == line); }
    public static bool Shown(string name) { GameObject go = Find(name); return go != null && go.active; }
}
