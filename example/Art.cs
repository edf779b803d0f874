/*
 * Builds blank placeholder sprites, audio clips and animator controllers for every name the game's
 * data or inspector setup refers to. DataNames scans the streaming-assets JSON files for string
 * values under matching property names. Sprites, Clips and Controllers merge those with the fixed
 * lists, drop duplicates and create one asset per name, while Make turns compact state specs into
 * controllers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

// Blank placeholder art: every sprite, clip and animator controller the data files and the inspector strings name.
public static class Art
{
    /// <summary>
    /// Names set only in inspector fields and not in any data file; they are concatenated after the
    /// data names, so Distinct leaves one clip when a name appears in both.
    /// </summary>
    static readonly string[] InspectorClips = { "bgm_title", "bgm_day", "bgm_rain", "bgm_night", "bgm_cutscene", "bgm_ending",
        "sfx_button", "sfx_toast", "sfx_car", "sfx_car_hit", "sfx_pickup", "sfx_supplier", "sfx_punch", "sfx_upgrade_npc",
        "gameSound_synthetic_bar", "sfx_heart" };
    static readonly string[] InspectorSprites = { "player", "npc", "item", "special_item", "supplier", "save_point", "upgrade_npc",
        "tooltip", "icon", "target", "wall", "light", "tree", "car_left_bottom", "car_right_top", "cutscene", "ending" };
    // controller name -> states "name:length[:loop][@time=Method]...", the first being the default
    static readonly Dictionary<string, string[]> Fixed = new Dictionary<string, string[]> {
        ["player"] = new[] { "player_left_bottom_idle:1:loop", "player_awake:1@1=StopAwakeAni", "player_sleep:1:loop", "player_get_item:0.5" },
        ["car"] = new[] { "drive:8:loop@0=UpdateLeftBottom@2=UpdateRightBottom@4=UpdateRightTop@6=UpdateLeftTop" },
    };

    // names found in the data: property names holding sprite, sound and animator file names
    static List<string> DataNames(Func<string, bool> property)
    {
        var names = new List<string>();
        // Only top-level .json files are read, and a file that fails to parse throws and stops the
        // whole scan.
        foreach (var file in Directory.GetFiles(Application.streamingAssetsPath, "*.json"))
            foreach (var p in JToken.Parse(File.ReadAllText(file)).SelectTokens("$..*").OfType<JValue>())
                if (p.Type == JTokenType.String && p.Parent is JProperty prop && property(prop.Name.ToLowerInvariant()) && (string)p != "")
                    names.Add((string)p);
        return names;
    }

    public static Sprite[] Sprites() => DataNames(n => n.Contains("sprite") || n.Contains("portrait"))
        .Concat(InspectorSprites).Distinct().Select(Sprite).ToArray();
    public static AudioClip[] Clips() => DataNames(n => n.Contains("sound")).Concat(InspectorClips).Distinct().Select(Clip).ToArray();
    /// <summary>
    /// Each data animator name gets two one-second looping states, with enable first and so the
    /// default; the fixed player and car controllers are appended after.
    /// </summary>
    public static RuntimeAnimatorController[] Controllers() => DataNames(n => n.Contains("animator")).Distinct()
        .Select(n => Make(n, "enable:1:loop", "disable:1:loop")).Concat(Fixed.Keys.Select(Controller)).ToArray();

    /// <summary>
    /// The third argument is 200 for "npc" and "player" and 100 for every other name.
    /// </summary>
    public static Sprite Sprite(string name) => UnityEngine.Sprite.Create(name, 100f, name == "npc" || name == "player" ? 200f : 100f);
    public static AudioClip Clip(string name) => new AudioClip(name, name.StartsWith("bgm") ? 60f : 1f);
    /// <summary>
    /// Throws KeyNotFoundException for any name other than "player" and "car".
    /// </summary>
    public static RuntimeAnimatorController Controller(string name) => Make(name, Fixed[name]);

    // a cut scene: state i shows the dialogue of step i and waits for "index" to become i + 1; the last state ends it
    public static RuntimeAnimatorController CutScene(string name, int steps, string bgm)
    {
        var c = new RuntimeAnimatorController(name);
        // Makes steps + 1 states. With steps = 2, step0 and step1 show dialogue and move on when
        // index reaches 1 and 2, and step2 only ends the scene.
        for (int i = 0; i <= steps; i++)
        {
            var s = c.AddState("step" + i, 1f, false);
            if (i == 0) s.AddEvent(0f, "PlayBGM", bgm);
            s.AddEvent(0.5f, i < steps ? "ShowDialogue" : "EndCutScene");
            if (i < steps) s.GoTo(global::CutScene.ANIMATOR_INDEX, i + 1, "step" + (i + 1));
        }
        return c;
    }

    static RuntimeAnimatorController Make(string name, params string[] states)
    {
        var c = new RuntimeAnimatorController(name);
        foreach (var spec in states)
        {
            // "player_awake:1@1=StopAwakeAni" splits into a head "player_awake:1", giving a
            // one-second non-looping state, and one event calling StopAwakeAni at time 1. Any
            // third head field, whatever its text, makes the state loop.
            var parts = spec.Split('@');
            var head = parts[0].Split(':');
            var s = c.AddState(head[0], float.Parse(head[1], System.Globalization.CultureInfo.InvariantCulture), head.Length > 2);
            foreach (var e in parts.Skip(1))
            {
                var te = e.Split('=');
                s.AddEvent(float.Parse(te[0], System.Globalization.CultureInfo.InvariantCulture), te[1]);
            }
        }
        return c;
    }
}
