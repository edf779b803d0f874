/*
 * Checks start, new game, continue, sleep and pause by running scripts through Game.Run and
 * searching the text printed by "show", which lists screen paths, texts and the player's place and
 * stats. Sleep walks to the save point at (0, 0) and confirms, which saves the world and starts
 * the wait before the next day. Tests that need a wait set the system's waitTime to 0 first; tests
 * that reboot pass one prefs folder from Game.NewFolder to both boots so the save survives the
 * restart. TimeOfDay reads the day slider, so an unchanged value shows the clock stopped.
 */
using System;
using UnityEngine;
using Xunit;

// Jobs of issue 6: start (J1), new game (J2), continue (J3), sleep (J9), pause (J12).
public class StartTests
{
    // Walks up to the save point (the first tap walks into range), taps it and sleeps.
    static string Sleep() => Game.Run("tap 0 0", "wait 0.4", "tap 0 0", "click okButton", "wait 1.2", "show");

    static float TimeOfDay => CanvasManager.instance.gameUI.timeSlider.value;

    [Fact]
    // J1, and the host test: the host's scenes reach the title with its texts and music.
    public void StartLoadsTheDataAndShowsTheTitleWithItsMusic()
    {
        // The boot output has no error or exception text, the title shows with its music, and the
        // day stays 0 until a game starts.
        string boot = Game.Boot();
        Assert.Contains("sound: bgm_title", boot);
        Assert.DoesNotContain("error", boot);
        Assert.DoesNotContain("exception", boot);
        Assert.True(GameData.instance.CutSceneDic.ContainsKey("CUT_SCENE_1"));
        string s = Game.Run("show");
        Assert.Contains("HomeTitleUI/startGameText \"시작하기\"", s);
        Assert.Contains("HomeTitleUI/tutorialButton [button]", s);
        Assert.Contains("world MainCamera BackgroundCamera", s);
        Assert.DoesNotContain("GameUI", s);
        Assert.Equal(0, WorldManager.instance.Day);
    }

    [Fact]
    public void NewGameRunsTheTutorialTheOpeningCutSceneAndDayOne()
    {
        Game.Boot();
        // Three next clicks reach the last tutorial page, which has no next button; prev goes back
        // to the third page, which has it again.
        string s = Game.Run("click startGameButton", "click nextButton", "click nextButton", "click nextButton", "show");
        Assert.Contains("TutorialUI/pages/p4SavePointText", s);
        Assert.DoesNotContain("TutorialUI/nextButton", s);
        s = Game.Run("click prevButton", "show");
        Assert.Contains("TutorialUI/pages/p3FavorDialogueText", s);
        Assert.Contains("TutorialUI/nextButton [button]", s);

        // CS1_1 is typed letter by letter; skip shows it whole, end chains to CS1_2 without an animation step
        s = Game.Run("click exitButton", "wait 1.2", "show");
        Assert.Contains("sound: bgm_cutscene", s);
        CutScene cut = UnityEngine.Object.FindObjectsOfType<CutScene>()[0];
        Assert.False(cut.bgmSources[0].mute || cut.sfxSources[0].mute);
        Assert.Contains("CutSceneDialogueUI/speakerText \"나\"", s);
        Assert.Contains("CutSceneDialogueUI/contentsSkipButton [button]", s);
        // The first line is typed letter by letter, so 1.2 s after the cut scene opens it isn't
        // shown whole yet.
        Assert.DoesNotContain("여기가 어디지...", s);
        s = Game.Run("click contentsSkipButton", "show");
        Assert.Contains("contentsText \"여기가 어디지...\"", s);
        s = Game.Run("click contentsEndButton", "wait 3", "show");
        Assert.Contains("contentsText \"춥고 배고프다.\"", s);
        // CS1_3 (portrait) advances the animation, whose next state shows CS1_4; CS1_4's end ends the scene
        s = Game.Run("click contentsEndButton", "click contentsSkipButton", "show");
        Assert.Contains("contentsText \"괜찮아요? 저기 쉴 곳이 있어요.\"", s);
        Assert.Contains("portraitImage sprite npc_7_portrait_1", s);
        // After the portrait line the dialogue UI hides for 0.3 s while the animation plays, then
        // comes back with the next line.
        s = Game.Run("click contentsEndButton", "wait 0.3", "show");
        Assert.DoesNotContain("CutSceneDialogueUI/", s);
        s = Game.Run("wait 0.3", "click contentsSkipButton", "show");
        Assert.Contains("contentsText \"...가 보자.\"", s);
        s = Game.Run("click contentsEndButton", "wait 2.2", "show");
        Assert.Contains("sound: bgm_day", s);
        // Day 1 shows D-3, and day 2 shows D-2, with full life and hunger and the player at (0,
        // -1).
        Assert.Contains("GameUI/dayText \"D-3\"", s);
        Assert.Contains("GameUI/lifeText \"100/100\"", s);
        Assert.Contains("GameUI/hungrySlider slider 1", s);
        Assert.Contains("player (0, -1) life 100 ", s);
        Assert.DoesNotContain("CutScene", s);
        Assert.Equal(1, WorldManager.instance.Day);
    }

    [Fact]
    public void TheCutSceneEndsOnceWhetherSkippedByBackOrTheSkipControl()
    {
        Game.Boot();
        // Back, the skip button and back again still end the scene once: one day 1 and no fade
        // left on screen.
        string s = Game.Run("click startGameButton", "click exitButton", "wait 1.2", "back", "click skipButton", "back", "wait 3", "show");
        Assert.Contains("GameUI/dayText \"D-3\"", s);
        Assert.DoesNotContain("FadeInFadeOutUI", s);
        Assert.Equal(1, WorldManager.instance.Day);
    }

    [Fact]
    public void ContinueCountsDownAndAnAdStartsTheNextDayAtOnce()
    {
        string prefs = Game.NewFolder();
        Game.Boot(prefs);
        Game.DayOne();
        Sleep();
        Game.Boot(prefs);
        string s = Game.Run("show");
        // While the wait runs, the start text carries a countdown after a line break.
        Assert.Contains("HomeTitleUI/startGameText \"시작하기\\n00:0", s);
        s = Game.Run("click startGameButton", "show");
        Assert.Contains("PopUpUI/contentsText \"광고를 보고 바로 일어날까요?\"", s);
        // cancel keeps the countdown and asks again
        s = Game.Run("click exitButton", "show");
        Assert.DoesNotContain("PopUpUI", s);
        Assert.Contains("시작하기\\n00:0", s);
        // Accepting the ad wakes the player at once on day 2 with life and hunger full.
        s = Game.Run("click startGameButton", "click okButton", "wait 1.2", "show");
        Assert.Contains("ad: ", s);
        Assert.Contains("GameUI/dayText \"D-2\"", s);
        Assert.Contains("player (0, -1) life 100 hunger 100", s);
        Assert.Equal(2, WorldManager.instance.Day);
    }

    [Fact]
    public void WhenTheWaitEndsOnTheTitleStartFadesStraightIntoTheNextDay()
    {
        Game.Boot();
        Game.DayOne();
        Sleep();
        string s = Game.Run("click titleButton", "show");
        Assert.Contains("sound: bgm_title", s);
        Assert.Contains("HomeTitleUI/startGameText \"시작하기\\n00:0", s);
        // Sets the wake time to now; within 1.1 s the title drops the countdown, and start then
        // fades straight into day 2 with no popup or ad.
        WorldManager.instance.SaveWaitTime(DateTime.Now);
        s = Game.Run("wait 1.1", "show");
        Assert.Contains("HomeTitleUI/startGameText \"시작하기\"", s);
        s = Game.Run("click startGameButton", "show");
        Assert.DoesNotContain("PopUpUI", s);
        Assert.Contains("FadeInFadeOutUI", s);
        s = Game.Run("wait 1.2", "show");
        Assert.DoesNotContain("ad: ", s);
        Assert.Contains("GameUI/dayText \"D-2\"", s);
        Assert.Equal(2, WorldManager.instance.Day);
    }

    [Fact]
    public void SleepingAtTheSavePointSavesAndShowsTheSleepScreen()
    {
        Game.Boot();
        Game.DayOne();
        // out of range the tap walks toward the save point instead of asking
        string s = Game.Run("tap 0 0", "show");
        Assert.DoesNotContain("PopUpUI", s);
        s = Game.Run("wait 0.4", "tap 0 0", "show");
        Assert.Contains("PopUpUI/contentsText \"여기서 잠들까요?\"", s);
        // Nothing is saved until the sleep is confirmed.
        Assert.Null(SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_WORLD_DATA));
        s = Game.Run("click okButton", "wait 1.2", "show");
        Assert.Contains("sound: bgm_night", s);
        Assert.Contains("SleepUI/dayText \"남은 날: 2일\"", s);
        Assert.Contains("SleepUI/timeText \"기상까지 00:0", s);
        Assert.Contains("SleepUI/startAdButton [button]", s);
        Assert.DoesNotContain("SleepUI/startButton", s);
        Assert.DoesNotContain("GameUI", s);
        // The save holds day 1 and a wake time in the future, which is why the sleep screen offers
        // only the ad button.
        var saved = (WorldManager.SaveData)SecurityPlayerPrefs.GetObject(SecurityPlayerPrefs.Keys.OBJECT_WORLD_DATA);
        Assert.Equal(1, saved.day);
        Assert.True(saved.waitTime > DateTime.Now);
        s = Game.Run("click startAdButton", "wait 1.2", "show");
        Assert.Contains("ad: ", s);
        Assert.Contains("GameUI/dayText \"D-2\"", s);
        Assert.Equal(2, WorldManager.instance.Day);
        // the next day the player wakes out of range again and walks up to sleep
        s = Game.Run("wait 0.5", "tap 0 0", "show");
        Assert.DoesNotContain("PopUpUI", s);
        s = Game.Run("wait 0.4", "tap 0 0", "show");
        Assert.Contains("PopUpUI", s);
    }

    [Fact]
    public void CancellingTheSavePopupResumesAndAfterTheWaitSleepStartsWithoutAnAd()
    {
        Game.Boot();
        GameData.instance.GetSystem().waitTime = 0;
        Game.DayOne();
        Game.Run("tap 0 0", "wait 0.4", "tap 0 0");
        // The open popup stops the day clock; cancelling starts it again.
        float t = TimeOfDay;
        Game.Run("wait 0.5");
        Assert.Equal(t, TimeOfDay);
        string s = Game.Run("click exitButton", "wait 0.5", "show");
        Assert.DoesNotContain("PopUpUI", s);
        Assert.True(TimeOfDay > t);
        // Already in range, one tap asks at once; with no wait the sleep screen shows a plain
        // start button and no ad.
        s = Game.Run("tap 0 0", "click okButton", "wait 1.2", "show");
        Assert.Contains("SleepUI/startButton [button]", s);
        Assert.DoesNotContain("SleepUI/startAdButton", s);
        s = Game.Run("click startButton", "wait 1.2", "show");
        Assert.DoesNotContain("ad: ", s);
        Assert.Contains("GameUI/dayText \"D-2\"", s);
    }

    [Fact]
    public void PauseStopsTheDayAndTheTitleButtonDropsTheUnsavedDay()
    {
        Game.Boot();
        GameData.instance.GetSystem().waitTime = 0;
        Game.DayOne();
        Sleep();
        // Day 2 is played a little after the saved sleep, giving unsaved progress for the title
        // button to drop.
        Game.Run("click startButton", "wait 2", "tap -3 0", "wait 0.5");
        Assert.Equal(2, WorldManager.instance.Day);
        string s = Game.Run("click pauseButton", "show");
        Assert.Contains("PauseUI/titleText \"일시정지\"", s);
        float t = TimeOfDay;
        Game.Run("wait 0.5");
        Assert.Equal(t, TimeOfDay);
        s = Game.Run("click exitButton", "wait 0.5", "show");
        Assert.DoesNotContain("PauseUI", s);
        Assert.True(TimeOfDay > t);
        // a panel is open when the app goes to the background; the title closes it too
        s = Game.Run("click settingsButton", "pause", "resume", "show");
        Assert.Contains("PauseUI/TitleButton [button]", s);
        s = Game.Run("click TitleButton", "show");
        Assert.Contains("HomeTitleUI/startGameButton [button]", s);
        Assert.DoesNotContain("PauseUI", s);
        Assert.DoesNotContain("SettingUI", s);
        Assert.DoesNotContain("GameUI", s);
        // Back at the last save: day 1 with the player at (0, -1), and the next start continues as
        // D-2.
        Assert.Contains("player (0, -1)", s);
        Assert.Equal(1, WorldManager.instance.Day);
        s = Game.Run("click startGameButton", "wait 1.2", "show");
        Assert.Contains("GameUI/dayText \"D-2\"", s);
    }
}
