/*
 * Checks endings, settings, credits, the back key and the localization table through the host's
 * scenes and the text printed by Game.Run. Direct calls into the game print outside Game.Run, so
 * Out swaps Host.Print for a buffer around them. SetDayBeforeLast writes a save one day short of
 * the end and reloads it, so a single sleep or Ending call reaches the final night. Ending tests
 * read EndingManager's recorded ids to prove each ending is kept once and in the order first
 * reached, including across a reboot with the same prefs folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Endings, settings, credits, the back key and the language table, driven through the host's scenes.
public class TitleTests
{
    // Output printed by direct calls into the game (outside Game.Run).
    static string Out(Action action)
    {
        // Host.Print is put back in finally, so a throwing action can't leave later output going
        // to this buffer.
        var old = Host.Print;
        var text = new System.Text.StringBuilder();
        Host.Print = s => text.AppendLine(s);
        try { action(); } finally { Host.Print = old; }
        return text.ToString();
    }


    // The saved world says the day before the last one has passed (the job is the ending, not the days).
    static void SetDayBeforeLast()
    {
        // totalDay - 1 is the day before the last; the empty lists give no rainy days and no
        // special items.
        SecurityPlayerPrefs.SetObject(SecurityPlayerPrefs.Keys.OBJECT_WORLD_DATA, new WorldManager.SaveData
        {
            day = GameData.instance.GetSystem().totalDay - 1, waitTime = DateTime.Now,
            rainyDays = new List<int>(), specialItemList = new List<string>()
        });
        // The save only takes effect once the world reloads it.
        WorldManager.instance.LoadSaveData();
    }

    static float TextY() => CanvasManager.instance.endingUI.textContainer.anchoredPosition.y;

    [Fact]
    public void SleepingAfterTheLastDayPlaysTheNpcEndingWithItsCutSceneThenTheCollectionReplaysIt()
    {
        Game.Boot();
        SetDayBeforeLast();
        // NPC_7 at the ending level makes sleeping after the last day play that NPC's ending, cut
        // scene first.
        NpcManager.instance.NpcPool["NPC_7"].LikeLevel = GameData.instance.GetSystem().npcEndingLikeLevel;
        Game.DayOne();
        string cut = Game.Run("tap 0 0", "wait 0.4", "tap 0 0", "click PopUpUI/okButton", "wait 1.2", "show");
        Assert.Contains("CutSceneDialogueUI/speakerText \"에밀리\"", cut);
        Assert.Contains("portraitImage sprite npc_7_portrait_3", cut);
        Assert.Contains("world CutScene cutscene_2(Clone)", cut);

        string ending = Game.Run("click CutSceneDialougeSkipUI/skipButton", "wait 1.5", "show");
        Assert.Contains("EndingUI/endingText \"에밀리의 손을 잡고 새로운 하루를 시작했다.\"", ending);
        Assert.Contains("world Ending ending_npc_7(Clone)", ending);
        Assert.DoesNotContain("CutScene cutscene_2", ending);
        Assert.Equal(new[] { "ENDING_NPC_7" }, EndingManager.instance.ClearEndingIdList);

        // Slow scroll, faster while held, slow again once let go; held to the end it returns to the title.
        float y0 = TextY();
        Game.Run("wait 1");
        float y1 = TextY();
        Game.Run("hold EndingUI/onPointerDownAndUp", "wait 1");
        float y2 = TextY();
        Game.Run("release EndingUI/onPointerDownAndUp", "wait 1");
        float y3 = TextY();
        // The text moves 30 to 45 units in a second unheld, 250 to 320 while held, and slow again
        // once let go.
        Assert.InRange(y1 - y0, 30, 45);
        Assert.InRange(y2 - y1, 250, 320);
        Assert.InRange(y3 - y2, 30, 45);
        // Held for 4 s the text reaches its end and the game goes back to the title.
        string title = Game.Run("hold EndingUI/onPointerDownAndUp", "wait 4", "show");
        Assert.Contains("sound: bgm_title", title);
        Assert.Contains("HomeTitleUI/startGameButton", title);
        Assert.DoesNotContain("EndingUI", title);
        Assert.DoesNotContain("ending_npc_7", title);

        string list = Game.Run("click endingCollectionButton", "show");
        // Only the seen ending shows its title; locked ones show a blank placeholder.
        Assert.Contains("EndingButtonUI(Clone)[2]/endingTitleText \"End.03 에밀리와 함께\"", list);
        Assert.Contains("EndingButtonUI(Clone)[0]/endingTitleText \"End.01 ...... ...... ...... \"", list);
        Assert.Contains("EndingButtonUI(Clone)[3]/endingTitleText \"End.04 ...... ...... ...... \"", list);
        // A locked ending does nothing; a seen one replays, cut scene first, and skip ends it.
        Assert.DoesNotContain("EndingUI", Game.Run("click EndingButtonUI(Clone)[0]/endingButton", "wait 1.2", "show"));
        string replay = Game.Run("click EndingButtonUI(Clone)[2]/endingButton", "wait 1.2", "show");
        Assert.Contains("cutscene_2(Clone)", replay);
        Assert.DoesNotContain("HomeTitleUI", replay);
        replay = Game.Run("click CutSceneDialougeSkipUI/skipButton", "wait 1.5", "show");
        Assert.Contains("EndingUI/endingText \"에밀리의", replay);
        title = Game.Run("click EndingUI/skipButton", "wait 1.2", "show");
        Assert.Contains("HomeTitleUI/startGameButton", title);
        Assert.DoesNotContain("EndingUI", title);
        Assert.DoesNotContain("EndingCollectionUI", title);
        // Replaying from the collection doesn't record the ending a second time.
        Assert.Single(EndingManager.instance.ClearEndingIdList);
    }

    [Fact]
    public void DeathBeatsLikeLevelsAnNpcEndingWithoutCutSceneAndThePlainOneAreEachRecordedOnceAndKept()
    {
        string prefs = Game.NewFolder();
        Game.Boot(prefs);
        var npc2 = NpcManager.instance.NpcPool["NPC_2"];
        int endingLevel = GameData.instance.GetSystem().npcEndingLikeLevel;
        // Life at 0 during the day: the death ending, though NPC_2 is at the ending level.
        npc2.LikeLevel = endingLevel;
        Game.DayOne();
        WorldManager.instance.Player.DecLife(1000);
        Assert.Contains("world Ending ending_death(Clone)", Game.Run("wait 1.5", "show"));
        Game.Run("back", "wait 1.2");

        // Alive when the last day ends: NPC_2's ending (it has no cut scene), then the plain one.
        npc2.LikeLevel = endingLevel;
        Game.DayOne();
        WorldManager.instance.Ending();
        string ending = Game.Run("wait 1.2", "show");
        Assert.Contains("EndingUI/endingText \"할머니 댁에서 따뜻한 밥을 먹었다.\"", ending);
        Assert.DoesNotContain("CutScene", ending);
        Game.Run("back", "wait 1.2");
        Game.DayOne();
        WorldManager.instance.Ending();
        Assert.Contains("world Ending ending_last_day(Clone)", Game.Run("wait 1.2", "show"));
        Game.Run("back", "wait 1.2");
        Game.DayOne();
        WorldManager.instance.Player.DecLife(1000);
        Game.Run("wait 1.5", "back", "wait 1.2");
        // Dying a second time adds nothing: each ending is recorded once, in the order first
        // reached.
        Assert.Equal(new[] { "ENDING_DEATH", "ENDING_NPC_2", "ENDING_LAST_DAY" }, EndingManager.instance.ClearEndingIdList);

        // Kept across runs: the next start shows the three titles.
        Game.Boot(prefs);
        string list = Game.Run("click endingCollectionButton", "show");
        Assert.Contains("End.01 차가운 거리", list);
        Assert.Contains("End.02 그저 그런 날들", list);
        Assert.Contains("End.03 ...... ...... ...... ", list);
        Assert.Contains("End.04 할머니의 집", list);
    }

    [Fact]
    public void SettingsToggleTheirMarksAreKeptAndSilenceMusicEffectsAndVibration()
    {
        string prefs = Game.NewFolder();
        Game.Boot(prefs);
        string on = Game.Run("click settingButton", "show");
        Assert.DoesNotContain("DisableImage", on);
        // All three settings are turned off; each shows its disabled mark.
        string off = Game.Run("click SFXButton", "click BGMButton", "click VibeButton", "show");
        Assert.Contains("SettingUI/SFXDisableImage", off);
        Assert.Contains("SettingUI/BGMDisableImage", off);
        Assert.Contains("SettingUI/VibeDisableImage", off);

        // The choices survive a reboot: no sound is printed at start-up or on the title.
        string boot = Game.Boot(prefs);
        Assert.DoesNotContain("sound:", boot);
        string screen = Game.Run("click settingButton", "show");
        Assert.DoesNotContain("sound:", screen);
        Assert.Contains("SettingUI/SFXDisableImage", screen);
        Assert.Contains("SettingUI/BGMDisableImage", screen);
        Assert.Contains("SettingUI/VibeDisableImage", screen);
        string day = Game.Run("click SettingUI/ExitButton", "click HomeTitleUI/startGameButton", "click TutorialUI/exitButton", "wait 2");
        // the opening cut scene's own music and effects are muted too
        CutScene cut = UnityEngine.Object.FindObjectsOfType<CutScene>()[0];
        // The opening cut scene's own sources are muted as well.
        Assert.True(cut.bgmSources[0].mute && cut.sfxSources[0].mute);
        Assert.DoesNotContain("sound:", day + Game.Run("click CutSceneDialougeSkipUI/skipButton", "wait 3"));
        // A car hit prints neither vibration nor sound while both are off.
        string hit = Out(() => WorldManager.instance.Player.OnCollisionCar());
        Assert.DoesNotContain("vibrate", hit);
        Assert.DoesNotContain("sound:", hit);

        // Back on in the game: the day's music, effects and vibration come back.
        string back = Game.Run("click GameUI/settingsButton", "click VibeButton", "click SFXButton", "click BGMButton", "show");
        Assert.DoesNotContain("DisableImage", back);
        Assert.Contains("sound: bgm_day", back);
        // The 3 s wait lets the opening finish; then a car hit vibrates and plays its sound again.
        hit = Game.Run("click SettingUI/ExitButton", "wait 3") + Out(() => WorldManager.instance.Player.OnCollisionCar());
        Assert.Contains("vibrate", hit);
        Assert.Contains("sound: sfx_car_hit", hit);
    }

    [Fact]
    public void CreditsLinksOpenTheirUrlsAndExitCloses()
    {
        Game.Boot();
        string screen = Game.Run("click creditsButton", "show");
        // Only some platform buttons are shown, and each link button prints its address when
        // clicked.
        Assert.Contains("CreditsUI/twitterButton", screen);
        Assert.DoesNotContain("appleButton", screen);
        Assert.Contains("https://twitter.com/sampledev", Game.Run("click twitterButton"));
        Assert.Contains("market://details?id=", Game.Run("click googleButton"));
        Assert.DoesNotContain("CreditsUI", Game.Run("click CreditsUI/exitButton", "show"));
    }

    [Fact]
    public void BackClosesTheTopScreenHandsTheKeyDownAndAsksToQuitOnTheTitle()
    {
        Game.Boot();
        // Back closes each screen opened from the title without opening the quit dialog on the
        // same press.
        foreach (string open in new[] { "settingButton", "creditsButton", "endingCollectionButton", "tutorialButton" })
        {
            string screen = Game.Run("click " + open, "back", "show");
            Assert.DoesNotContain("SettingUI", screen);
            Assert.DoesNotContain("CreditsUI", screen);
            Assert.DoesNotContain("EndingCollectionUI", screen);
            Assert.DoesNotContain("TutorialUI", screen);
            Assert.DoesNotContain("ApplicaitonQuitUI", screen);
        }
        // Back on the bare title opens the quit dialog and a second back closes it; exit by button
        // does the same.
        Assert.Contains("ApplicaitonQuitUI/titleText \"종료\"", Game.Run("back", "show"));
        Assert.DoesNotContain("ApplicaitonQuitUI", Game.Run("back", "show"));
        // Exit by its button gives the key back too; the quit button ends the program.
        Game.Run("back", "click ApplicaitonQuitUI/exitButton");
        Assert.Contains("ApplicaitonQuitUI", Game.Run("back", "show"));
        Assert.Contains("quit", Game.Run("click quitButton"));
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void TextsComeFromTheTableUnknownKeysShowThemselvesAndRegisteredScreensRefresh()
    {
        Game.Boot();
        var table = LocalizationManager.instance;
        Assert.Equal("시작하기", table.GetLocalizedValue("HOME_TITLE_UI_GAME_START"));
        // An unknown key comes back as itself rather than empty or null.
        Assert.Equal("NO_SUCH_KEY", table.GetLocalizedValue("NO_SUCH_KEY"));
        Game.Run("back", "back");
        var canvas = CanvasManager.instance;
        canvas.saveWarning.gameObject.SetActive(true);
        canvas.savePointUpgradeUI.gameObject.SetActive(true);
        // The texts are overwritten with "x" so the reload shows that registered screens are
        // refreshed from the table.
        canvas.homeTitleUI.startGameText.text = canvas.applicaitonQuitUI.titleText.text = "x";
        canvas.saveWarning.okText.text = canvas.savePointUpgradeUI.giveButtonText.text = "x";
        table.LoadLocalization();
        Assert.Equal("시작하기", canvas.homeTitleUI.startGameText.text);
        Assert.Equal("종료", canvas.applicaitonQuitUI.titleText.text);
        Assert.Equal(table.GetLocalizedValue("SAVE_WARNING_OK"), canvas.saveWarning.okText.text);
        Assert.Equal(table.GetLocalizedValue("SAVE_POINT_UPGRADE_UI_GIVE"), canvas.savePointUpgradeUI.giveButtonText.text);
    }
}
