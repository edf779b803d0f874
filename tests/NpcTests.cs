/*
 * Drives the game through Game.Run with host commands such as tap at world coordinates, wait
 * seconds, click a UI path, show and back. Each test checks the returned text alongside Npc and
 * Player state read from the managers. Every test first calls Start for a fresh world on day one.
 * Shortcuts skip play: Night moves WorldManager's private time by reflection, and some tests set
 * item ids or like levels directly.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// NPC talk, quests and the like list (jobs J6, J7, J11), driven through the host's scenes.
public class NpcTests
{
    static string R(params string[] lines) => Game.Run(lines);
    /// <summary>
    /// Indexes the pool directly, so an id the pool lacks throws rather than giving null.
    /// </summary>
    static Npc N(string id) => NpcManager.instance.NpcPool[id];
    static Player P => WorldManager.instance.Player;
    /// <summary>
    /// The game UI's time slider serves as the clock; comparing two readings shows whether time ran
    /// between them.
    /// </summary>
    static float Clock => CanvasManager.instance.gameUI.timeSlider.value;

    static void Start()
    {
        Game.Boot();
        Game.DayOne();
    }

    // Taps an NPC in range, skips its typing and reads on.
    static string Talk(string at) => R("tap " + at, "click DialogueUI/skipButoon", "click DialogueUI/nextButton");

    static void Night()
    {
        // The private field is found by name, so a rename makes GetField return null and SetValue
        // throw. Time is set to 59.9, and the 4-second wait runs on from there.
        typeof(WorldManager).GetField("time", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(WorldManager.instance, 59.9f);
        R("wait 4");
    }

    [Fact]
    public void TalkStopsTimeTypesLinesThenMenuLikeTalkPresentsAndTalksRunOut()
    {
        Start();
        // Taps and waits bring the player in range before the last tap starts talking to the NPC
        // at (-10, -2). Click paths must match the scene's object names as spelled, skipButoon
        // included.
        R("tap 0 -2", "wait 1", "tap -9 -1", "wait 3", "tap -10 -2");
        float clock = Clock;
        string typing = R("wait 0.2", "show");
        Assert.Contains("DialogueUI/skipButoon [button]", typing);
        // While lines are still typing, the clock must not move.
        Assert.Equal(clock, Clock);
        string menu = R("click DialogueUI/skipButoon", "click DialogueUI/nextButton", "show");
        Assert.Contains("DialogueSelectUI/LikeButton [button]", menu);
        Assert.Contains("world Item ITEM_FLOWER (-9, -3)", menu);
        R("click DialogueSelectUI/LikeButton", "click DialogueFavorUI/skipButoon", "click DialogueFavorUI/nextButton");
        // The like talk raises NPC_2's LikeExp to 50, and half a second later the clock runs
        // again.
        Assert.Equal(50, N("NPC_2").LikeExp);
        R("wait 0.5");
        Assert.True(Clock > clock);

        Talk("-10 -2");
        // With nothing in hand, Present shows a line and then brings back the select menu instead
        // of ending the talk.
        R("click DialogueSelectUI/PresentButton", "click DialoguePresentUI/skipButoon");
        Assert.Contains("\"줄 물건이 없다.\"", R("show"));
        Assert.Contains("DialogueSelectUI/PresentButton [button]", R("click DialoguePresentUI/nextButton", "show"));
        // Leaves the talk, then taps and waits until the flower lying at (-9, -3) is in the
        // player's hand.
        R("click DialogueSelectUI/LeaveButton", "tap -9 -2", "wait 1", "tap -9 -3", "wait 0.2", "tap -9.5 -1", "wait 1");
        Assert.Equal("ITEM_FLOWER", P.GetItemId());

        Talk("-10 -2");
        R("click DialogueSelectUI/PresentButton", "click DialoguePresentUI/skipButoon", "click DialoguePresentUI/nextButton");
        // The flower gift takes NPC_2 from 50 to 30 and empties the hand. Afterwards the tooltip
        // and interaction icon are hidden, and a tap no longer opens the dialogue.
        Assert.Equal(30, N("NPC_2").LikeExp);
        Assert.Null(P.GetItemId());
        Assert.False(N("NPC_2").toolTip.activeSelf);
        Assert.False(N("NPC_2").interactionIcon.activeSelf);
        Assert.DoesNotContain("DialogueUI", R("tap -10 -2", "show"));
    }

    [Fact]
    public void PunchNpcPunchesOnLikeTalkAndFistGiftsNoneGiftIsHandedBackAndTimeGoesOn()
    {
        Start();
        // After Night, the NPC at (8, 2) answers the like talk with a punch sound and the
        // under-attack UI, and the player's life reads 90.
        Night();
        R("tap 0 -2", "wait 1", "tap 7 0.5", "wait 3");
        Talk("8 2");
        string punch = R("click DialogueSelectUI/LikeButton", "show");
        Assert.Contains("sound: sfx_punch", punch);
        Assert.Contains("UnderAttackUI", punch);
        Assert.Equal(90f, P.Life);
        R("click DialogueFavorUI/skipButoon", "click DialogueFavorUI/nextButton");

        // A nail gift shows the fist image, takes the nail and drops life to 80, a second 10-point
        // loss.
        P.SetItemId("ITEM_NAIL");
        Talk("8 2");
        Assert.Contains("fistImage", R("click DialogueSelectUI/PresentButton", "show"));
        R("click DialoguePresentUI/skipButoon", "click DialoguePresentUI/nextButton");
        Assert.Equal(80f, P.Life);
        Assert.Null(P.GetItemId());

        // SPECIAL_LETTER given to NPC_4 comes back to the hand with LikeExp left at 0, and the
        // clock still runs after the talk.
        P.SetItemId("SPECIAL_LETTER");
        R("tap 5 1.5", "wait 1.5");
        Talk("4 3");
        R("click DialogueSelectUI/PresentButton", "click DialoguePresentUI/skipButoon", "click DialoguePresentUI/nextButton");
        Assert.Equal("SPECIAL_LETTER", P.GetItemId());
        Assert.Equal(0, N("NPC_4").LikeExp);
        float clock = Clock;
        R("wait 1");
        Assert.True(Clock > clock);
    }

    [Fact]
    public void GiftsCarryExpOverToTheTopLevelWhereThePopupMovesTheNpcToTheEndingLevel()
    {
        Start();
        R("tap 0 -2", "wait 0.5", "tap 3 -2", "wait 1.5", "tap 3 1.5", "wait 1.5");
        // Flower then bread leave NPC_4 at level 2 with 0 exp. The next tap brings up a popup, and
        // OK lifts NPC_4 to level 3, which HasEndingLikeLevel then reports.
        foreach (string item in new[] { "ITEM_FLOWER", "ITEM_BREAD" })
        {
            P.SetItemId(item);
            Talk("4 3");
            R("click DialogueSelectUI/PresentButton", "click DialoguePresentUI/skipButoon", "click DialoguePresentUI/nextButton");
        }
        Assert.Equal(2, N("NPC_4").LikeLevel);
        Assert.Equal(0, N("NPC_4").LikeExp);
        Assert.Contains("지호와(과) 마지막을 함께할까요?", R("tap 4 3", "show"));
        R("click PopUpUI/okButton");
        Assert.Equal(3, N("NPC_4").LikeLevel);
        Assert.True(NpcManager.instance.HasEndingLikeLevel());
        // OK gave the back key back to the game: it pauses at once
        Assert.Contains("PauseUI/exitButton", R("click DialogueUI/skipButoon", "click DialogueUI/nextButton", "back", "show"));
        // The first back resumes from the pause. The like list then shows the level-3 NPC's level
        // as 3 and its exp as MAX LEVEL.
        R("back", "click GameUI/npcListButton", "click NpcLikeListUI/buttonContent/NpcButtonUI(Clone)[4]");
        string info = R("show");
        Assert.Contains("npcLikeInfoUI/likeLevel \"3\"", info);
        Assert.Contains("npcLikeInfoUI/likeExp \"MAX LEVEL\"", info);
    }

    [Fact]
    public void QuestIsAcceptedAskedAgainWithoutATalkAndCompletedByItsItem()
    {
        Start();
        R("tap 0 -2", "wait 1", "tap -6 0.5", "wait 3");
        Assert.Contains("\"들꽃 한 송이만 구해줄래?\"", R("tap -6 2", "click DialogueUI/skipButoon", "show"));
        R("click DialogueUI/nextButton");
        Assert.True(P.IsInQuestList("QUEST_FLOWER"));
        // Accepting sets DialogueMaxCount to 2, and asking again without the flower leaves it at
        // 2, so the reminder costs no talk.
        Assert.Equal(2, N("NPC_7").DialogueMaxCount);
        Assert.Contains("\"아직 꽃이 없구나.\"", R("tap -6 2", "click DialogueUI/skipButoon", "show"));
        R("click DialogueUI/nextButton");
        Assert.Equal(2, N("NPC_7").DialogueMaxCount);

        // With the flower in hand the same tap completes the quest: medicine appears at (-6, 0.5)
        // and the flower leaves the hand.
        P.SetItemId("ITEM_FLOWER");
        string done = R("tap -6 2", "click DialogueUI/skipButoon", "show");
        Assert.Contains("\"예쁘다! 이 약을 줄게.\"", done);
        Assert.Contains("world Item ITEM_MEDICINE (-6, 0.5)", done);
        Assert.True(P.IsInQuestCompleteList("QUEST_FLOWER"));
        Assert.Null(P.GetItemId());
    }

    [Fact]
    public void DialogueQuestEndsAfterTheOtherNpcsAndLikeQuestByTheListedLevels()
    {
        Start();
        // With NPC_2 at level 2, its talk drops the letter at (12, 3), but QUEST_LETTER stays open
        // while NPC_7 is below level 2.
        N("NPC_2").LikeLevel = 2;
        R("tap 0 -2", "wait 1", "tap -9 -1", "wait 3");
        Talk("-10 -2");
        Assert.Contains("world SpecialItem SPECIAL_LETTER (12, 3)", R("show"));
        Talk("-10 -2");
        Assert.False(P.IsInQuestCompleteList("QUEST_LETTER"));
        // Once NPC_7 is also at level 2, the next talk drops bread at (-10, -0.5) and completes
        // the quest.
        N("NPC_7").LikeLevel = 2;
        Assert.Contains("world Item ITEM_BREAD (-10, -0.5)", Talk("-10 -2") + R("show"));
        Assert.True(P.IsInQuestCompleteList("QUEST_LETTER"));

        R("tap 0 -1.6", "wait 3");
        Night();
        R("tap 9 -1.6", "wait 3.5");
        // Asking the NPC at (10, -3) before talking to the NPCs at (8, 2) and (4, 3) gives a
        // different line than asking after; only the later ask completes QUEST_TALK.
        Talk("10 -3");
        Assert.Contains("\"아직 다 못 만났나?\"", R("tap 10 -3", "click DialogueUI/skipButoon", "show"));
        R("click DialogueUI/nextButton", "tap 8.5 0.5", "wait 1.5");
        Talk("8 2");
        R("tap 5 1.5", "wait 1.5");
        Talk("4 3");
        R("tap 8.5 0.5", "wait 1.5", "tap 9 -2", "wait 1.5");
        Assert.Contains("\"다들 잘 지낸다니 다행이군.\"", R("tap 10 -3", "click DialogueUI/skipButoon", "show"));
        Assert.True(P.IsInQuestCompleteList("QUEST_TALK"));
    }

    [Fact]
    public void LikeListShowsNpcsInfoSortedItemsAdRevealAndDialogueLog()
    {
        Start();
        R("tap 0 -2", "wait 1", "tap -6 0.5", "wait 3");
        Talk("-6 2");
        float clock = Clock;
        // Opening the like list holds the clock still.
        string list = R("click GameUI/npcListButton", "wait 0.5", "show");
        Assert.Equal(clock, Clock);
        Assert.Contains("NpcButtonUI(Clone)[4] [button] sprite npc_4_head", list);
        Assert.Equal(0f, CanvasManager.instance.npcLikeListUI.buttonContent.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color.r);
        Assert.Contains("npcLikeInfoUI/portraitImage sprite npc_7_portrait_1", list);
        Assert.Contains("npcLikeInfoUI/likeExp \"0 / 100\"", list);
        Assert.Contains("loveContent/NpcLikeItemButtonUI(Clone)[0] [button] sprite item_blind", list);
        Assert.Contains("sosoContent/NpcLikeItemButtonUI(Clone)[1] [button]", list);
        Assert.Contains("hateContent/NpcLikeItemButtonUI(Clone)[1] [button]", list);
        Assert.DoesNotContain("loveContent/NpcLikeItemButtonUI(Clone)[2]", list); // every plain item is sorted
        // Unrevealed items show item_blind. Clicking one plays an ad and reveals it, here as
        // item_bread_ui.
        string ad = R("click NpcLikeListUI/npcLikeInfoUI/loveContent/NpcLikeItemButtonUI(Clone)[0]", "wait 0.2", "show");
        Assert.Contains("ad: ", ad);
        Assert.Contains("loveContent/NpcLikeItemButtonUI(Clone)[0] [button] sprite item_bread_ui", ad);

        Assert.Contains("dialogueLogText \"에밀리 : 들꽃 한 송이만 구해줄래?\\n\"", R("click NpcLikeListUI/dialogueLogButton", "show"));
        Assert.Contains("dialogueLogText \"아직 나눈 대화가 없다.\"",
            R("click NpcLikeListUI/buttonContent/NpcButtonUI(Clone)[2]", "show"));
        // Closing the list lets the clock run again, and reopening it shows the bread revealed.
        R("click NpcLikeListUI/exitButton", "wait 0.5");
        Assert.True(Clock > clock);
        Assert.Contains("[button] sprite item_bread", R("click GameUI/npcListButton", "show"));

        // a save from before ITEM_NAIL and NPC_4 were in the data: their entries start unrevealed
        var ads = NpcLikeItemADManager.instance.NpcItemAdDictionary;
        ads["NPC_7"].Remove("ITEM_NAIL");
        ads.Remove("NPC_4");
        NpcLikeItemADManager.instance.Save();
        SecurityPlayerPrefs.Save();
        // Booting on the same prefs folder makes the new world load the trimmed, saved dictionary
        // instead of a fresh one. The list must then show no error or exception, with the missing
        // entries as item_blind.
        Game.Boot(Host.PrefsFolder);
        Game.DayOne();
        list = R("click GameUI/npcListButton", "show") + R("click NpcLikeListUI/buttonContent/NpcButtonUI(Clone)[4]", "show");
        Assert.DoesNotContain("error", list);
        Assert.DoesNotContain("exception", list);
        Assert.Contains("hateContent/NpcLikeItemButtonUI(Clone)[1] [button] sprite item_blind", list);
    }

    [Fact]
    public void LikeExpCarriesOverCapsAtTheTopLevelAndLossStaysInTheLevel()
    {
        Start();
        // Traced from (1, 0): +30 and +50 give 80; -20 gives 60; -100 stops at 0 rather than
        // dropping a level; +130 gives (2, 0), so nothing past the top level is kept.
        Npc npc = N("NPC_3");
        npc.LikeIncExp(30);
        npc.LikeIncExp(50);
        Assert.Equal((1, 80), (npc.LikeLevel, npc.LikeExp));
        npc.LikeDecExp(20);
        Assert.Equal((1, 60), (npc.LikeLevel, npc.LikeExp));
        npc.LikeDecExp(100);
        Assert.Equal((1, 0), (npc.LikeLevel, npc.LikeExp));
        npc.LikeIncExp(130);
        Assert.Equal((2, 0), (npc.LikeLevel, npc.LikeExp));
        N("NPC_2").LikeIncExp(50);
        N("NPC_7").LikeIncExp(50);
        // NpcLikeExpDec(10) takes NPC_2 from 50 to 40, while NPC_7 stays at 50.
        NpcManager.instance.NpcLikeExpDec(10);
        Assert.Equal((40, 50), (N("NPC_2").LikeExp, N("NPC_7").LikeExp));
    }

    [Fact]
    public void QuestListsTakeEachQuestOnceAndDialogueQuestsTrackTheirNpcs()
    {
        Start();
        // A quest is accepted only once; the second acceptQuest returns false.
        Assert.True(P.acceptQuest("QUEST_TALK"));
        Assert.False(P.acceptQuest("QUEST_TALK"));
        Assert.True(P.IsInQuestList("QUEST_TALK"));
        Assert.False(P.IsInDialogueQuest("NPC_7", out _));
        // NPC_1 is reported once, naming QUEST_TALK, then false, and NPC_7 is not part of the
        // quest. OtherNpcDialogue turns true only after NPC_4 is also met.
        Assert.True(P.IsInDialogueQuest("NPC_1", out string quest));
        Assert.Equal("QUEST_TALK", quest);
        Assert.False(P.IsInDialogueQuest("NPC_1", out _));
        Assert.False(P.OtherNpcDialogue("QUEST_TALK"));
        P.IsInDialogueQuest("NPC_4", out _);
        Assert.True(P.OtherNpcDialogue("QUEST_TALK"));
        // QuestClear moves the quest to the completed list, after which it cannot be accepted
        // again.
        P.QuestClear("QUEST_TALK");
        Assert.True(P.IsInQuestCompleteList("QUEST_TALK"));
        Assert.False(P.IsInQuestList("QUEST_TALK"));
        Assert.False(P.acceptQuest("QUEST_TALK"));
        // Both level checks fail at the start; setting only NPC_7 to level 2 is enough for
        // QUEST_LETTER's AND check.
        Assert.False(NpcManager.instance.NpcLikeLevelOrCheck("QUEST_FLOWER"));
        Assert.False(NpcManager.instance.NpcLikeLevelAndCheck("QUEST_LETTER"));
        N("NPC_7").LikeLevel = 2;
        Assert.True(NpcManager.instance.NpcLikeLevelAndCheck("QUEST_LETTER"));
    }
}
