using System;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J10: the save point upgrade NPC, its materials, and the level-up the next morning.
public class UpgradeTests
{
    // From the title into day 1, then a step off the save point (the player starts touching it).
    static void StartDay1()
    {
        Game.Boot();
        Game.DayOne();
        StepOff();
    }

    // Once the wake-up animation is over.
    static void StepOff() => Game.Run("wait 0.5", "tap -1 -1.6", "wait 1");

    // One item from SUPPLIER_BIN (WOOD 40 / NAIL 40 / BREAD 20); seed fixes the draws from here on.
    static string Pull(int seed = -1)
    {
        if (seed >= 0) UnityEngine.Random.InitState(seed);
        return Game.Run("tap -3 -2.3", "wait 2", "tap -4 -3", "wait 0.5", "show");
    }

    // Walks to the upgrade NPC, taps it and reads its lines up to the last one, shown typed out.
    static string Talk(int lines)
    {
        string s = Game.Run("tap -1.5 0.5", "wait 2", "tap -2 1.5", "click skipButton");
        for (int i = 1; i < lines; i++) s += Game.Run("click nextButton", "click skipButton");
        return s + Game.Run("show");
    }

    // Gives the held item and shows the answer typed out.
    static string Give() => Game.Run("click nextButton", "click giveButton", "click skipButton", "show");
    static string Close() => Game.Run("click nextButton", "show");

    // Sleeps at the save point and starts the next day; returns the morning's screen and the hunger when going to sleep.
    static string Sleep(out float hunger)
    {
        GameData.instance.GetSystem().waitTime = 0;
        string s = Game.Run("tap 0 0", "wait 2", "tap 0 0", "show");
        hunger = float.Parse(Regex.Match(s, @"hunger ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        return Game.Run("click PopUpUI/okButton", "wait 1.5", "click SleepUI/startButton", "wait 1.1", "show");
    }

    static float Hunger(string s) => float.Parse(Regex.Match(s, @"hunger ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    static string SavePointSprite() => SavePointUpgradeManager.instance.savePoint.GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void MaterialsDeliveredLevelTheSavePointUpNextMorningUpToTheTop()
    {
        StartDay1();
        Assert.Contains("item ITEM_WOOD", Pull(3)); // 29 wood, 69 nail
        Assert.Contains("\" 나무판자 1개\\n 그리고 못 1개이(가) 필요해. 가져오면 고쳐주지.\"", Talk(3));
        Assert.Contains("item -", Give());
        Assert.Contains("item ITEM_NAIL", Pull());
        Assert.Contains("\" 못 1개이(가) 필요해. 가져오면 고쳐주지.\"", Talk(2));
        Assert.Contains("\"다 됐다. 내일 보면 알 거야.\"", Give());
        Close();
        Assert.Contains("\"내일이면 다 고쳐져 있을 거다.\"", Talk(1));
        Close();
        Assert.Equal("save_point_1", SavePointSprite());

        string day2 = Sleep(out _);
        Assert.Contains("ToastPopUpUI/contentsText \"잠자리가 튼튼해졌다!\"", day2);
        Assert.Contains("GameUI/lifeText \"100/120\"", day2);
        Assert.Contains("/120\"", day2.Substring(day2.IndexOf("hungryText")));
        Assert.Equal("save_point_2", SavePointSprite());
        Assert.Contains("world SavePoint savePoint (0, 0)", day2);
        Assert.Equal(3.5f, (float)typeof(Player).GetField("moveSpeed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(WorldManager.instance.player));
        Assert.Equal(4, NpcManager.instance.NpcPool["NPC_7"].DialogueMaxCount);

        StepOff();
        Assert.Contains("item ITEM_WOOD", Pull(18)); // 12 wood, 9 wood
        Assert.Contains("\" 나무판자 2개이(가) 필요해. 가져오면 고쳐주지.\"", Talk(2));
        Give();
        Assert.Contains("item ITEM_WOOD", Pull());
        Assert.Contains("\" 나무판자 1개이(가) 필요해. 가져오면 고쳐주지.\"", Talk(2));
        Give();
        Close();
        Game.Run("wait 10");
        string day3 = Sleep(out float hunger);
        Assert.Contains("ToastPopUpUI/contentsText \"잠자리가 아늑해졌다!\"", day3);
        Assert.Contains("/140\"", day3.Substring(day3.IndexOf("lifeText")));
        Assert.Equal("save_point_3", SavePointSprite());
        // sleep gives 30% of the level-2 max (120) plus the level-2 recovery 10
        Assert.InRange(Hunger(day3), hunger + 46 - 1.5f, hunger + 46 + 0.5f);
        StepOff();
        Assert.Contains("\"더 고칠 데가 없군.\"", Talk(1));
    }

    // Issue 3 rule: only a held material still needed counts down; nothing held, another item, or a
    // material already delivered gets the "not needed" line and the item stays in hand.
    [Fact]
    public void OnlyAStillNeededMaterialCountsDown()
    {
        StartDay1();
        Talk(3);
        Assert.Contains("\"그건 필요 없어.\"", Give());
        Close();
        Assert.Contains("item ITEM_BREAD", Pull(12)); // 99 bread, 33 wood, 15 wood
        Talk(2);
        Assert.Contains("\"그건 필요 없어.\"", Give());
        Assert.Contains("item ITEM_BREAD", Close());
        Game.Run("tap -1.6 2.1", "click dropButton");
        Assert.Contains("item ITEM_WOOD", Pull());
        Talk(2);
        Assert.Contains("item -", Give());
        Assert.Contains("item ITEM_WOOD", Pull());
        Assert.Contains("\" 못 1개이(가) 필요해. 가져오면 고쳐주지.\"", Talk(2));
        Assert.Contains("\"그건 필요 없어.\"", Give());
        Assert.Contains("item ITEM_WOOD", Close());
    }
}
