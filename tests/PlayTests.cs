/*
 * Checks walking, surviving, items, suppliers, NPC liking and the day cycle by driving the game
 * through Game.Run scripts (tap, wait, click) and reading state from the managers' singletons,
 * with private fields reached by reflection. Every test starts from a fresh Game.Boot, most
 * through StartDay1. Clock writes the world's private time so a test can jump to night instead of
 * waiting it out. Until steps the game in small waits and returns everything it printed, so a test
 * can check sound and vibration lines as well as state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Walking and surviving, items and suppliers, the day cycle (issue 7: J4, J5, J8) and their rules (issue 3).
public class PlayTests
{
    static Player P => WorldManager.instance.Player;
    static CanvasManager UI => CanvasManager.instance;
    /// <summary>
    /// Looks up a non-public instance field on the object's runtime type; GetField gives null for a
    /// wrong name, and the caller's GetValue or SetValue then throws.
    /// </summary>
    static FieldInfo F(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    /// <summary>
    /// The unboxing cast needs the field to hold a float exactly, or it throws
    /// InvalidCastException.
    /// </summary>
    static float Hunger => (float)F(P, "hungry").GetValue(P);
    static string L(string key) => LocalizationManager.instance.GetLocalizedValue(key);
    /// <summary>
    /// Single throws unless exactly one supplier in the scene has this name.
    /// </summary>
    static ItemSupplier Bin => UnityEngine.Object.FindObjectsOfType<ItemSupplier>().Single(s => s.name == "SUPPLIER_BIN");
    /// <summary>
    /// Tests activeSelf, the object's own flag, and not whether its parents are active; an unknown
    /// id throws KeyNotFoundException.
    /// </summary>
    static bool Npc(string id) => NpcManager.instance.NpcPool[id].gameObject.activeSelf;

    // New game: the tutorial and the intro cut scene are skipped; day 1 runs with the player at (0, -1).
    static void StartDay1()
    {
        Game.Boot();
        Game.DayOne();
        Assert.Equal(1, WorldManager.instance.Day);
    }

    /// <summary>
    /// Steps the game 0.05 s at a time until done() holds or the budget runs out, and returns
    /// everything the waits printed. With 5 seconds that is about 100 steps, and the final
    /// assertion fails the test if the condition never came true.
    /// </summary>
    static string Until(Func<bool> done, float seconds)
    {
        string output = "";
        // done() is checked before each step, so a condition that already holds runs no wait at
        // all.
        for (float t = 0; t < seconds && !done(); t += 0.05f) output += Game.Run("wait 0.05");
        Assert.True(done());
        return output;
    }

    // Taps the item the player holds (its tooltip, above the player).
    static string TapHeld() => Game.Run($"tap {P.itemToolTip.transform.position.x} {P.itemToolTip.transform.position.y}");

    // Shortens the day: the clock jumps to a point of the day (the job is what happens there).
    static void Clock(float time) => F(WorldManager.instance, "time").SetValue(WorldManager.instance, time);

    [Fact]
    public void J4_TapWalksFacingTheTappedSide_HungerThenLifeDrain_InjuryMask_CarHit()
    {
        StartDay1();
        var sprite = P.GetComponent<SpriteRenderer>();
        // The tap is to the right of the player at x 0, so the sprite flips; the short wait lets
        // the walk begin.
        Game.Run("tap 3 -1", "wait 0.1");
        Assert.True(sprite.flipX);
        Game.Run("wait 1.5");
        // After 1.6 s in all the player has come to rest within 0.4 of the tapped x.
        Assert.InRange(P.transform.position.x, 2.6f, 3f);
        Game.Run("tap 1.5 -1", "wait 0.1");
        Assert.False(sprite.flipX);
        Game.Run("wait 1");
        Assert.InRange(P.transform.position.x, 1.5f, 1.9f);

        // a car stands at (13.5, 0.5)
        float life = P.Life;
        // Until waits for a drop of more than 10 and the next assertion pins it at exactly 15, so
        // one hit costs 15 and lands only once.
        Game.Run("tap 13 0.5");
        string hit = Until(() => P.Life < life - 10, 5);
        Assert.Contains("vibrate", hit);
        Assert.Contains("sound: sfx_car_hit", hit);
        Assert.Equal(life - 15, P.Life);
        Assert.True(UI.underAttackUI.gameObject.activeSelf);
        // Ten samples 0.05 s apart see only alpha 0 and 1, so the sprite blinks after a hit.
        var alphas = new HashSet<float>();
        for (int i = 0; i < 10; i++) { Game.Run("wait 0.05"); alphas.Add(sprite.color.a); }
        Assert.Equal(new HashSet<float> { 0f, 1f }, alphas);
        life = P.Life;
        // Walking off and back into the car within the next second costs nothing, and the
        // under-attack UI is off again.
        Game.Run("tap 11 0.5", "wait 0.5", "tap 13 0.5", "wait 0.5");
        Assert.Equal(life, P.Life);
        Assert.False(UI.underAttackUI.gameObject.activeSelf);
        // 1.5 s later the blinking is over, and the same walk costs 15 again.
        Game.Run("wait 1.5");
        Assert.Equal(1f, sprite.color.a);
        Game.Run("tap 11 0.5", "wait 0.5", "tap 13 0.5", "wait 0.5");
        Assert.Equal(life - 15, P.Life);

        Game.Run("tap 9 0.5", "wait 1.5");
        // Hunger falls by about 1 each second.
        float hunger = Hunger;
        Game.Run("wait 1");
        Assert.InRange(hunger - Hunger, 0.95f, 1.05f);
        life = P.Life;
        // With hunger emptied, life drains by about 1 each second.
        P.DecHungry(100);
        Game.Run("wait 2");
        Assert.Equal(0, Hunger);
        Assert.InRange(life - P.Life, 0.95f, 1.05f);
        Assert.False(GameCamera.instance.injuryMask.activeSelf);
        // Takes life down to 34; the injury mask is still off 0.1 s later but on after 2.2 s in
        // all.
        P.DecLife(P.Life - 34);
        Game.Run("wait 0.1");
        Assert.False(GameCamera.instance.injuryMask.activeSelf);
        Game.Run("wait 2.1");
        Assert.True(GameCamera.instance.injuryMask.activeSelf);
    }

    [Fact]
    public void J5_ItemsArePickedEatenDroppedAndSupplied_SpecialItemStays()
    {
        StartDay1();
        // From a full 100 life and hunger, these give 80 and 50, so eating the milk shows as life
        // 85 (+5) and hunger up by just under 15.
        P.DecLife(20);
        P.DecHungry(50);
        WorldManager.instance.AppearItem("ITEM_MILK", new Vector2(2.5f, -1));
        // The first tap only walks the player to the item, so nothing is held until the second
        // tap, made in range.
        Game.Run("tap 2.5 -1", "wait 1");
        Assert.Null(P.GetItemId());
        Game.Run("tap 2.5 -1");
        Assert.Equal("ITEM_MILK", P.GetItemId());
        Assert.True(P.itemToolTip.gameObject.activeSelf);
        Assert.Equal("item_milk", P.itemToolTip.spriteRenderer.sprite.name);
        float hunger = Hunger;
        TapHeld();
        // The use popup names the held item through its localized name.
        Assert.Contains(L(GameData.instance.ItemDic["ITEM_MILK"].nameLocalizationId), UI.itemUsePopUpUI.contentsText.text);
        Game.Run("click eatButton");
        Assert.Null(P.GetItemId());
        Assert.False(P.itemToolTip.gameObject.activeSelf);
        Assert.Equal(85, P.Life);
        Assert.InRange(Hunger - hunger, 14.9f, 15f);

        WorldManager.instance.AppearItem("ITEM_WOOD", new Vector2(2, 0.5f));
        Game.Run("wait 0.1", "tap 2 0.5");
        Assert.Equal("ITEM_WOOD", P.GetItemId());
        TapHeld();
        // Wood can't be eaten: a toast says so and the item stays in hand until it is dropped.
        Game.Run("click eatButton");
        Assert.Equal(L("TOAST_POP_UI_CANT_EAT"), UI.toastPopUpUI.contentsText.text);
        Assert.Equal("ITEM_WOOD", P.GetItemId());
        TapHeld();
        Game.Run("click dropButton");
        Assert.Null(P.GetItemId());

        // the bin at (-4, -3) gives 3 items a day
        Game.Run("tap -3 -2", "wait 2");
        // The ids the bin can hand out, taken from game data, so the check doesn't depend on which
        // one the draw picks.
        var bin = GameData.instance.ItemSupplierDic["SUPPLIER_BIN"].supplyItemArrays.Select(s => s.itemId).ToList();
        var icon = Bin.interactionIcon;
        // Three supplies a day, each with the icon showing; after the third the icon hides and
        // another tap gives nothing.
        for (int i = 0; i < 3; i++)
        {
            Assert.True(icon.activeSelf);
            Game.Run("tap -4 -3");
            Assert.Contains(P.GetItemId(), bin);
            TapHeld();
            Game.Run("click dropButton");
        }
        Assert.False(icon.activeSelf);
        Game.Run("tap -4 -3");
        Assert.Null(P.GetItemId());

        WorldManager.instance.AppearSpecialItem("SPECIAL_LETTER");
        // Walks in legs to the special letter at (12, 3) and picks it up; after that no
        // SpecialItem object stays active in the scene.
        Game.Run("tap 3 -1.5", "wait 3", "tap 11 2.2", "wait 3.5", "tap 12 3");
        Assert.Equal("SPECIAL_LETTER", P.GetItemId());
        Assert.False(UnityEngine.Object.FindObjectsOfType<SpecialItem>().Any(s => s.gameObject.activeInHierarchy));
        TapHeld();
        // Special items can be neither eaten nor dropped, and each refusal has its own toast.
        Game.Run("click eatButton");
        Assert.Equal(L("TOAST_POP_UI_CANT_EAT"), UI.toastPopUpUI.contentsText.text);
        TapHeld();
        Game.Run("click dropButton");
        Assert.Equal(L("TOAST_POP_UI_CANT_DROP"), UI.toastPopUpUI.contentsText.text);
        Assert.Equal("SPECIAL_LETTER", P.GetItemId());
    }

    [Fact]
    public void J8_DayFillsTheClock_NightComes_WarningToast_SleeplessNightCosts_RainyDay_DeathAtNightEnd()
    {
        StartDay1();
        // The system's waitTime is set to 0 for this test.
        GameData.instance.GetSystem().waitTime = 0;
        Assert.False(GameCamera.instance.rainMask.activeSelf);
        // The slider rises by 0.01 in 1.2 s, so a full day (slider 1) is 120 s of clock; Clock
        // values are seconds on that scale.
        float clock = UI.gameUI.timeSlider.value;
        Game.Run("wait 1.2");
        Assert.InRange(UI.gameUI.timeSlider.value - clock, 0.0099f, 0.0101f);
        Clock(59);
        Game.Run("wait 0.5");
        // At 59.5 s NPC_7 is still out and NPC_1 not yet.
        Assert.True(Npc("NPC_7") && !Npc("NPC_1"));
        Game.Run("wait 2.5");
        // By 62 s night has come: the night object, every light, and a swapped NPC set; the slider
        // reads 62/120, about 0.517.
        Assert.True(GameCamera.instance.night.activeSelf);
        Assert.True(WorldManager.instance.lightObjects.All(l => l.activeSelf));
        Assert.True(Npc("NPC_1") && Npc("NPC_3") && Npc("NPC_4") && !Npc("NPC_7") && !Npc("NPC_2"));
        Assert.InRange(UI.gameUI.timeSlider.value, 0.5f, 0.52f);

        Clock(89.5f);
        // At 90.5 s a sleep warning is toasted with its sound.
        string toast = Game.Run("wait 1");
        Assert.Contains("sound: sfx_toast", toast);
        Assert.Equal(L("TOAST_POP_UI_SLEEP_WARNING"), UI.toastPopUpUI.contentsText.text);

        float life = P.Life, hunger = Hunger;
        Clock(119.5f);
        // The day ends without sleep: the sleep screen replaces the game UI, and life loses 50;
        // hunger loses 50 plus the half second of drain before the end, about 50.5.
        string night = Game.Run("wait 2");
        Assert.Contains("sound: bgm_night", night);
        Assert.True(UI.sleepUI.gameObject.activeSelf);
        Assert.False(UI.gameUI.gameObject.activeSelf);
        Assert.InRange(life - P.Life, 50f, 50.1f);
        Assert.InRange(hunger - Hunger, 50.4f, 51f);

        // day 2 is rainy in the system's list: rain, rain music, hunger drains 1.5 a second
        string day2 = Game.Run("click startButton", "wait 2");
        // Clicking start on the sleep screen moves the world to day 2.
        Assert.Equal(2, WorldManager.instance.Day);
        Assert.Contains("sound: bgm_rain", day2);
        Assert.True(GameCamera.instance.rainMask.activeSelf);
        hunger = Hunger;
        Game.Run("wait 1");
        Assert.InRange(hunger - Hunger, 1.45f, 1.55f);

        // Leaves 20 life, so the 50 lost when the night ends kills the player and the death ending
        // is recorded and shown.
        P.DecLife(P.Life - 20);
        Clock(119.5f);
        Game.Run("wait 3");
        Assert.Equal(0, P.Life);
        Assert.Contains(MainScene.DeathEnding, EndingManager.instance.ClearEndingIdList);
        Assert.True(UI.endingUI.gameObject.activeSelf);
    }

    [Fact]
    public void RainyDayDraw_KeepsTheListedDays_DrawsTheRestWithoutRepeats()
    {
        Game.Boot();
        var system = GameData.instance.GetSystem();
        // Six days with three rainy.
        system.totalDay = 6;
        system.rainyDayCount = 3;
        var seen = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            // Each reload draws the rainy days anew.
            WorldManager.instance.LoadSaveData();
            var days = (List<int>)F(WorldManager.instance, "rainyDays").GetValue(WorldManager.instance);
            Assert.Equal(3, days.Distinct().Count());
            Assert.Contains(2, days);
            Assert.DoesNotContain(1, days);
            Assert.All(days, d => Assert.InRange(d, 2, 6));
            seen.UnionWith(days);
        }
        // Day 2 is always kept and the other two come from 3 to 6; a given one of those is missed
        // by one draw with odds 3/6, so across 200 draws every day from 3 to 6 shows up all but
        // surely.
        Assert.Equal(new HashSet<int> { 2, 3, 4, 5, 6 }, seen);
    }

    [Fact]
    public void SupplierGivesByWeight_NothingWhenEmpty()
    {
        Game.Boot();
        var arrays = GameData.instance.ItemSupplierDic["SUPPLIER_BIN"].supplyItemArrays;
        // Weights 0, 1 and 3: the first item is never given, and if the bin lists just these three
        // the second comes a quarter of the time, about 300 of the 1200 supplies, inside 200 to
        // 400.
        arrays[0].probability = 0;
        arrays[1].probability = 1;
        arrays[2].probability = 3;
        var bin = Bin;
        var counts = new Dictionary<string, int>();
        for (int i = 0; i < 400; i++)
        {
            // Refills the three-a-day count; a fourth supply in the same round gives null.
            bin.InitSupplyCount();
            for (int j = 0; j < 3; j++)
            {
                string id = bin.SupplyItem();
                counts[id] = counts.GetValueOrDefault(id) + 1;
            }
            Assert.Null(bin.SupplyItem());
        }
        Assert.False(counts.ContainsKey(arrays[0].itemId));
        Assert.InRange(counts[arrays[1].itemId], 200, 400);
    }

    [Fact]
    public void StealingLowersOnlyTheFlaggedNpcsExp_DownToZero_AndToasts()
    {
        StartDay1();
        var grandma = NpcManager.instance.NpcPool["NPC_2"];
        var emily = NpcManager.instance.NpcPool["NPC_7"];
        // Both NPC_2 and NPC_7 start at 50 exp so the steal can show which one is lowered.
        grandma.LikeIncExp(50);
        emily.LikeIncExp(50);
        // Taking the item at (5, -3) costs NPC_2 10 exp, leaves NPC_7 as it was, and toasts.
        Game.Run("tap 4 -1.8", "wait 2", "tap 5 -3");
        Assert.NotNull(P.GetItemId());
        Assert.Equal(40, grandma.LikeExp);
        Assert.Equal(50, emily.LikeExp);
        Assert.Equal(L("TOAST_POP_UI_STEAL"), UI.toastPopUpUI.contentsText.text);
        // 40 - 35 leaves 5, so the next steal's 10 stops at 0 rather than going negative, and the
        // level stays 1.
        grandma.LikeDecExp(35);
        TapHeld();
        Game.Run("click dropButton", "tap 5 -3");
        Assert.Equal(0, grandma.LikeExp);
        Assert.Equal(1, grandma.LikeLevel);
    }
}
