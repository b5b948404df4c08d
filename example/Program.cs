/*
 * Starts one scene chosen on the command line, then runs a text command loop on stdin until end of
 * input. Main maps the scene word to a level and hands it to Scenes.Start, then strips each line
 * of any '#' remark and splits it into words for Run. Run dispatches on the first word: commands
 * drive input and frames through Host, fire messages or tracker changes on scene objects, or print
 * state through Show, Inspect and Format. Any exception raised by a command, such as a missing
 * word, a bad number or an unknown object, is printed with a leading "? " and the loop goes on to
 * the next line.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host: builds a scene, runs its frames through the engine stand-in, loads levels when asked and
/// reads typed commands from stdin, one a line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Returns 2 with a usage line when the first argument is missing or unknown, and 0 when stdin
    /// ends.
    /// </summary>
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "";
        // Only three words are accepted: "race" starts Level1, "fight" starts Fight and "ar"
        // starts AR; anything else, including no argument, gives null.
        string level = scene == "race" ? "Level1" : scene == "fight" ? "Fight" : scene == "ar" ? "AR" : null;
        if (level == null)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- race|fight|ar [mobile]");
            return 2;
        }
        // The second argument must be exactly "mobile"; any other word leaves it false.
        bool mobile = args.Length > 1 && args[1] == "mobile";
        Host.echo = true;
        Scenes.Start(level, mobile);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            int hash = line.IndexOf('#');
            // Everything from the first '#' on is dropped, so "frames 10 # wait" runs as "frames
            // 10", and a line that is only a remark becomes empty.
            if (hash >= 0) line = line.Substring(0, hash);
            // RemoveEmptyEntries lets words be separated by several spaces, and a blank line
            // yields no words and is skipped.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                // The trimmed line goes along with the words so that "send" can read its argument
                // with its inner spaces intact.
                Run(words, line.Trim());
            }
            catch (Exception e)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
        return 0;
    }

    static GameObject Find(string name)
    {
        GameObject go = Host.Find(name);
        // Turns an unknown name into an exception whose message the command loop prints.
        if (go == null) throw new ArgumentException("no object " + name);
        return go;
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way whatever the machine's locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Each case reads its words by position, so a command with too few words throws
    /// IndexOutOfRangeException, which Main prints.
    /// </summary>
    static void Run(string[] w, string line)
    {
        switch (w[0])
        {
            case "frames": Host.Step(int.Parse(w[1])); break;
            case "key": Host.Key(w[1]); break;
            case "hold": Host.Hold(w[1]); break;
            case "release": Host.Release(w[1]); break;
            case "tap": Host.Tap(Find(w[1]).GetComponent<GUITexture>().screenCenter); break;
            case "press":
                Vector2 at = Find(w[1]).GetComponent<GUITexture>().screenCenter;
                // The offset from the element's center is applied only when both x and y are
                // given; "press Brake 10" with one number presses the center.
                if (w.Length > 3) at += new Vector2(Number(w[2]), Number(w[3]));
                Host.Press(at);
                break;
            case "lift": Host.Lift(); break;
            // The z component is always 0, so tilt sets only x and y.
            case "tilt": Host.acceleration = new Vector3(Number(w[1]), Number(w[2]), 0); break;
            case "enter": Host.Enter(Find(w[1]), Find(w[2])); break;
            case "exit": Host.Exit(Find(w[1]), Find(w[2])); break;
            case "contact": Host.Contact(Find(w[1]), Find(w[2])); break;
            case "send":
                // Everything after the message name is its argument, quotes dropped.
                string[] parts = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
                // Splitting into at most four parts keeps the rest intact: "send Car Say "hi
                // there"" sends Say with the argument hi there; with no fourth part the argument
                // is null.
                Find(w[1]).SendMessage(w[2], parts.Length > 3 ? parts[3].Trim().Trim('"') : null);
                break;
            case "quality":
                UserDefinedTargetBuildingBehaviour builder = (UserDefinedTargetBuildingBehaviour)UnityEngine.Object.FindObjectOfType(typeof(UserDefinedTargetBuildingBehaviour));
                // The word is upper-cased and prefixed, so "quality high" selects
                // FRAME_QUALITY_HIGH; an unknown word makes Enum.Parse throw. The builder is only
                // created in the AR scene.
                builder.frameQuality = (ImageTargetBuilder.FrameQuality)Enum.Parse(typeof(ImageTargetBuilder.FrameQuality), "FRAME_QUALITY_" + w[1].ToUpper());
                break;
            case "found":
            case "lost":
                // Every trackable whose name matches gets the update, not just the first: "found"
                // sends TRACKED and "lost" sends NOT_FOUND.
                foreach (TrackableBehaviour t in UnityEngine.Object.FindObjectsOfType(typeof(TrackableBehaviour)))
                    if (t.TrackableName == w[1])
                        t.OnTrackerUpdate(w[0] == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
                break;
            case "show": Show(); break;
            case "inspect": Inspect(Find(w[1])); break;
            case "prefs":
                foreach (var p in Host.Prefs()) Console.WriteLine(p.Key + " = " + Format(p.Value));
                break;
            default: Console.WriteLine("? unknown command " + w[0]); break;
        }
    }

    static void Show()
    {
        // Time is printed with two decimals, such as 3.50.
        Console.WriteLine("screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s:");
        foreach (GameObject go in Host.Objects())
        {
            if (!go.active) continue;
            GUIElement e = go.GetComponent<GUIElement>();
            // Objects that are inactive, have no GUI element, or have a disabled one are left out.
            if (e == null || !e.enabled) continue;
            // Text elements print their quoted text; any other GUI element is cast to GUITexture
            // and prints its color's alpha.
            string what = e is GUIText text ? " \"" + text.text + "\"" : " alpha " + Format(((GUITexture)e).color.a);
            Console.WriteLine("  " + go.name + what);
        }
    }

    static void Inspect(GameObject go)
    {
        Transform t = go.transform;
        Console.WriteLine(go.name + (go.active ? " active" : " inactive") + " position " + t.position + " rotation " + t.localEulerAngles + " scale " + t.localScale);
        foreach (Component c in Host.Components(go))
        {
            Console.WriteLine("  " + c.GetType().Name);
            // Only public instance fields are listed, through reflection; properties and
            // non-public fields are not shown.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
        }
    }

    /// <summary>
    /// The checks run in order and the first match wins: 0.25f prints 0.25 and 2f prints 2 (at most
    /// three decimals), engine objects print their name, or "null" when they convert to false,
    /// quaternions print as Euler angles, strings are quoted, collections print only their count
    /// such as "[4]", and anything else uses ToString.
    /// </summary>
    static string Format(object value)
    {
        if (value is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
        if (value is UnityEngine.Object o) return o ? o.name : "null";
        if (value is Quaternion q) return q.eulerAngles.ToString();
        if (value is string s) return "\"" + s + "\"";
        if (value is ICollection list) return "[" + list.Count + "]";
        return value == null ? "null" : value.ToString();
    }
}
