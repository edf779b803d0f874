/*
 * Drives the game through Game.Boot, Game.DayOne and Game.Run command strings, then reads
 * component state between short waits to check how each view part behaves over time. Track samples
 * a value after each 0.05 s wait following a command, and Between checks that some sample fell
 * strictly inside an interval, which shows a gradual fade rather than an instant switch. Tests
 * that walk or tap the world first enter day 1 and step off the save point, as StartDay1 does.
 * RenderProbe is created after the NPC, so its reading is the position the NPC has while the
 * camera renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J21: the view parts (icons, alpha objects, pixel snap, scroller, font filter, touch effect, typer, animation sounds).
public class ViewTests
{
    // Records where an object is while the camera renders (runs after the objects made before it).
    public class RenderProbe : MonoBehaviour
    {
        public Transform target;
        public Vector3 seen;
        void OnWillRenderObject() => seen = target.position;
    }

    static void StartDay1()
    {
        Game.Boot();
        Game.DayOne();
        Game.Run("wait 0.5", "tap -1 -1.6", "wait 1");
    }

    // Values of f over the frames of a command (its wait sampled in 0.05 s steps).
    static List<float> Track(Func<float> f, string command, float seconds)
    {
        var values = new List<float>();
        Game.Run(command);
        // The command itself gets no sample, and each value is read after its wait, so the first
        // entry is already 0.05 s into the command.
        for (float t = 0; t < seconds; t += 0.05f) { Game.Run("wait 0.05"); values.Add(f()); }
        return values;
    }

    /// <summary>
    /// The 0.01 margin leaves out values at or near either end: samples of only 0 and 1 give false,
    /// while a single 0.4 gives true.
    /// </summary>
    static bool Between(List<float> values, float a, float b) => values.Any(v => v > a + 0.01f && v < b - 0.01f);

    [Fact]
    public void IconsAndAlphaObjectsFadeWhileThePlayerPasses()
    {
        StartDay1();
        var bin = UnityEngine.Object.FindObjectsOfType<ItemSupplier>().First(s => s.name == "SUPPLIER_BIN");
        var icon = bin.interactionIcon.GetComponent<InteractionIcon>().icon.GetComponent<SpriteRenderer>();
        // The tree checked below is whichever AlphaObject-tagged renderer is found first.
        var tree = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().First(r => r.gameObject.tag == "AlphaObject");
        Assert.False(icon.gameObject.activeSelf);

        var alphas = Track(() => icon.color.a, "tap -3 -2.3", 1.5f);
        Assert.True(icon.gameObject.activeSelf);
        Assert.True(Between(alphas, 0, 1));
        // Ending at exactly 1 means the fade-in finished within the 1.5 s sampled.
        Assert.Equal(1f, alphas.Last());

        var treeAlphas = Track(() => tree.color.a, "tap 2 -2", 2.5f);
        Assert.True(Between(treeAlphas, 0.5f, 1));
        // The tree settles at half alpha while the player stays near it, and the icon has turned
        // off again because the player has left the bin.
        Assert.Equal(0.5f, treeAlphas.Last());
        Assert.False(icon.gameObject.activeSelf);

        treeAlphas = Track(() => tree.color.a, "tap 0.5 -3.5", 1.5f);
        Assert.True(Between(treeAlphas, 0.5f, 1));
        Assert.Equal(1f, treeAlphas.Last());

        // out of range and back before the fade-out ends: the icon fades in again and stays
        Game.Run("tap -3 -2.3", "wait 3", "tap -1.5 -2.3", "wait 0.25");
        alphas = Track(() => icon.color.a, "tap -3 -2.3", 1.5f);
        Assert.True(icon.gameObject.activeSelf);
        Assert.True(Between(alphas, 0, 1));
        Assert.Equal(1f, alphas.Last());
    }

    [Fact]
    public void TouchEffectFontFilterScrollerAndPixelSnap()
    {
        Game.Boot();
        var touch = UnityEngine.Object.FindObjectsOfType<TouchEffectUI>().Single().touchEffect;
        // The screen point is taken from the main camera before the tap, and it must equal the
        // touch effect's position exactly.
        Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(3, 1, 0));
        Game.Run("tap 3 1");
        Assert.True(touch.activeSelf);
        Assert.Equal(screen, touch.transform.position);

        Assert.Equal(FilterMode.Point, CanvasManager.instance.GetComponent<FontFilterModePoint>().fonts[0].material.mainTexture.filterMode);

        // speed 0.5 over a tile of 1: back at the same place every 2 s
        var clouds = UnityEngine.Object.FindObjectsOfType<Scroller>().Single().transform;
        float y0 = clouds.position.y;
        Game.Run("wait 1");
        Assert.NotEqual(y0, clouds.position.y, 2);
        Game.Run("wait 1");
        // Comparing to 2 decimals lets small frame-time drift pass while still telling the
        // half-tile shift apart from the return.
        Assert.Equal(y0, clouds.position.y, 2);

        Game.DayOne();
        Game.Run("wait 0.5", "tap -1 -1.6", "wait 0.3");
        var npc = NpcManager.instance.NpcPool["NPC_7"].transform;
        var probe = new GameObject("probe").AddComponent<RenderProbe>();
        probe.target = npc;
        Game.Run("wait 0.02");
        Vector3 cam = GameCamera.instance.transform.position;
        // The transform reads (-6, 2, 0) outside rendering but differs inside it, so the drawn
        // position is offset and then restored. Each axis offset from the camera must be a
        // multiple of 0.01: for example d = 1.23 gives 123, which equals its own rounding.
        Assert.NotEqual(npc.position, probe.seen);
        Assert.Equal(new Vector3(-6, 2, 0), npc.position);
        foreach (float d in new[] { probe.seen.x - cam.x, probe.seen.y - cam.y })
            Assert.Equal(Math.Round(d * 100), d * 100, 2);
    }

    // UITyper.Typing: nothing in the game or the scenes starts it, so it is started here.
    [Fact]
    public void TyperBouncesTypesTheWholeTextAndPulsesWithItsSound()
    {
        Game.Boot();
        var go = new GameObject("typer");
        var text = go.AddComponent<Text>();
        text.text = "ABC";
        var typer = go.AddComponent<UITyper>();
        typer.StartCoroutine(typer.Typing(0.1f));
        var scales = new List<float>();
        var texts = new List<string>();
        string output = "";
        for (int i = 0; i < 40; i++)
        {
            output += Game.Run("wait 0.05");
            scales.Add(go.transform.localScale.x);
            if (texts.LastOrDefault() != text.text) texts.Add(text.text);
        }
        // Changes are recorded only when the text differs from the last entry, so the full text
        // shows first, then typing restarts from one character.
        Assert.Equal(new[] { "ABC", "A", "AB", "ABC" }, texts);
        Assert.Contains(1.3f, scales);
        Assert.Contains(1.05f, scales);
        // Both bounce sizes must be hit exactly on some sample, and the last sample must be back
        // at rest.
        Assert.Equal(1f, scales.Last());
        Assert.Contains("sound: gameSound_synthetic_bar", output);
    }

    // The heart animation of a liked present names its sound (AudioAnimationEvent).
    [Fact]
    public void HeartAnimationPlaysTheSoundItNames()
    {
        StartDay1();
        UnityEngine.Random.InitState(4); // SUPPLIER_BIN: 81 = bread
        Assert.Contains("item ITEM_BREAD", Game.Run("tap -3 -2.3", "wait 2", "tap -4 -3", "wait 0.5", "show"));
        string s = Game.Run("tap 0 -2.4", "wait 1.5", "tap 3 -1", "wait 1.5", "tap 3 2", "wait 1.5", "tap 4 3");
        // Up to five skip-and-next rounds are tried until the present button appears.
        for (int i = 0; i < 5 && !s.Contains("PresentButton [button]"); i++)
            s = Game.Run("click DialogueUI/skipButoon", "click DialogueUI/nextButton", "show");
        // The heart sound must not play before the present is given.
        Assert.DoesNotContain("sfx_heart", s);
        Assert.Contains("sound: sfx_heart", Game.Run("click PresentButton", "wait 1"));
    }
}
