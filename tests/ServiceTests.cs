/*
 * Plays cloud save, rewarded ads and the device clock check through the host, steering outcomes
 * with static switches on the ad, sign-in and clock classes. Those switches outlive a test, so
 * Dispose puts them back after each one. Ads and Rewards read the outcome from two places: the
 * provider ids printed as "ad: name" lines, and NPC_7's ad-unlocked items. Cloud tests play two
 * boots against one cloud folder to stand for two devices.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.UTime;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Monetization;
using Xunit;

// Cloud save (J17), rewarded ads (J18) and the clock check (J19), played through the host.
public class ServiceTests : IDisposable
{
    /// <summary>
    /// xUnit runs this after each test, so a switch set in one test can't leak into the next.
    /// </summary>
    public void Dispose()
    {
        Monetization.NextResult = ShowResult.Finished;
        RewardBasedVideoAd.NextLoadFails = RewardBasedVideoAd.NextSkipped = false;
        UTime.UtcNowOverride = null;
        PlayGamesPlatform.SignInResult = GooglePlayGames.BasicApi.SignInStatus.Success;
    }

    static string Run(params string[] lines) => Game.Run(lines);
    static string L(string key) => LocalizationManager.instance.GetLocalizedValue(key);
    static string Status => CanvasManager.instance.saveCloudUI.statusText.text;
    /// <summary>
    /// The first tap walks into range, the second asks, OK confirms, and the 2 s wait lets the
    /// sleep screen settle.
    /// </summary>
    static void SleepAtSavePoint() => Run("tap 0 0", "wait 0.4", "tap 0 0", "click PopUpUI/okButton", "wait 2");
    /// <summary>
    /// Provider ids in the order they were printed, so a fallback in one click shows as two
    /// entries.
    /// </summary>
    static string[] Ads(string output) => Regex.Matches(output, @"ad: (\w+)").Select(m => m.Groups[1].Value).ToArray();
    /// <summary>
    /// How many of NPC_7's items have been unlocked by an ad.
    /// </summary>
    static int Rewards => NpcLikeItemADManager.instance.NpcItemAdDictionary["NPC_7"].Values.Count(v => v);
    /// <summary>
    /// The 0.2 s wait lets a reward that comes a frame after the ad be counted.
    /// </summary>
    static string Ad(string content, int n = 0) => Run($"click npcLikeInfoUI/{content}/NpcLikeItemButtonUI(Clone)[{n}]", "wait 0.2");

    /// <summary>
    /// Counts activations of its GameObject, OnEnable firing each time it is switched on.
    /// </summary>
    class Shown : MonoBehaviour { public int count; void OnEnable() => count++; }

    [Fact]
    public void CloudUploadThenDownloadOnAnotherDeviceContinuesFromTheUpload()
    {
        Game.Boot();
        // On a new boot nothing has been uploaded, so the download reports no data.
        Run("click cloudSaveButton", "click downloadButton", "click SaveWarning/okButton");
        Assert.Equal(L("SAVE_CLOUD_UI_NO_DATA"), Status);
        Run("click SaveCloudUI/exitButton");
        Game.DayOne();
        SleepAtSavePoint();
        Run("click SleepUI/titleButton", "click cloudSaveButton");
        var shown = CanvasManager.instance.saveCloudUI.loadingPanel.AddComponent<Shown>();
        Run("click uploadButton");
        Assert.Equal(L("SAVE_CLOUD_UI_UPLOAD_SUCCESS"), Status);
        // The loading panel came up once during the upload and is hidden again afterwards.
        Assert.Equal(1, shown.count);
        Assert.False(shown.gameObject.activeSelf);
        string cloud = Host.CloudFolder;

        // Another device, which has begun its own game (an item seen through an ad, then back to the title).
        Game.Boot();
        // Puts the first boot's cloud folder back, so both boots share one cloud.
        Host.CloudFolder = cloud;
        Game.DayOne();
        Run("click npcListButton");
        Ad("loveContent");
        Assert.Equal(1, Rewards);
        Run("click NpcLikeListUI/exitButton", "click GameUI/pauseButton", "click PauseUI/TitleButton", "click cloudSaveButton", "click downloadButton");
        // Download first asks through the save warning, and nothing changes before OK: the status
        // is still empty.
        Assert.Contains("SaveWarning/okButton [button]", Run("show"));
        Assert.Equal("", Status);
        Run("click SaveWarning/okButton");
        Assert.Equal(L("SAVE_CLOUD_UI_DOWNLOAD_SUCCESS"), Status);
        // The download replaces local progress: this device's ad reward is gone and the next start
        // continues as day 2.
        Assert.Equal(0, Rewards);
        string day = Run("click SaveCloudUI/exitButton", "click startGameButton", "wait 1.5", "show");
        Assert.Contains("GameUI/dayText \"D-2\"", day);
    }

    [Fact]
    public void FailedSignInIsReportedAndNothingIsTransferred()
    {
        Game.Boot();
        Game.DayOne();
        SleepAtSavePoint();
        string save = PlayerPrefs.GetString("OBJECT_WORLD_DATA");
        // A canceled sign-in: upload writes no file, download leaves the local save as it was, and
        // the loading panel doesn't stay up.
        PlayGamesPlatform.SignInResult = GooglePlayGames.BasicApi.SignInStatus.Canceled;
        Run("click SleepUI/titleButton", "click cloudSaveButton", "click uploadButton");
        Assert.Equal(L("SAVE_CLOUD_UI_FAIL"), Status);
        Assert.Empty(Directory.GetFiles(Host.CloudFolder));
        Run("click downloadButton", "click SaveWarning/okButton");
        Assert.Equal(L("SAVE_CLOUD_UI_FAIL"), Status);
        Assert.False(CanvasManager.instance.saveCloudUI.loadingPanel.activeSelf);
        Assert.Equal(save, PlayerPrefs.GetString("OBJECT_WORLD_DATA"));
    }

    [Fact]
    public void AdProvidersTakeTurnsAndASkippedOrFailedAdGoesOnWithoutReward()
    {
        Game.Boot();
        Game.DayOne();
        Run("click npcListButton");
        string[] first = Ads(Ad("loveContent"));
        Assert.Equal(1, Rewards);
        Assert.Single(first);
        // The first ad may come from either provider; if it was Unity, one more ad makes Unity's
        // turn come next.
        if (first[0] == "unity")
        {
            Assert.Equal(new[] { "admob" }, Ads(Ad("loveContent", 1)));
            Assert.Equal(2, Rewards);
        }
        int before = Rewards;
        // Unity is next: skipped, so AdMob plays; the reward comes only when AdMob's ad ends, a frame later.
        Monetization.NextResult = ShowResult.Skipped;
        string skipped = Run("click npcLikeInfoUI/sosoContent/NpcLikeItemButtonUI(Clone)[0]");
        Assert.Equal(new[] { "unity", "admob" }, Ads(skipped));
        Assert.Equal(before, Rewards);
        Run("wait 0.2");
        Assert.Equal(before + 1, Rewards);
        Monetization.NextResult = ShowResult.Failed;
        Assert.Equal(new[] { "admob" }, Ads(Ad("sosoContent", 1)));
        Assert.Equal(before + 2, Rewards);
        // A skipped AdMob ad rewards nothing.
        Assert.Equal(new[] { "unity" }, Ads(Ad("hateContent")));
        RewardBasedVideoAd.NextSkipped = true;
        Assert.Equal(new[] { "admob" }, Ads(Ad("hateContent", 1)));
        Assert.Equal(before + 3, Rewards);
    }

    [Fact]
    public void AdMobThatFailedToLoadIsPassedOver()
    {
        // Set before Boot, so the load at start-up fails and Unity plays both ads, each rewarding.
        RewardBasedVideoAd.NextLoadFails = true;
        Game.Boot();
        Game.DayOne();
        Run("click npcListButton");
        Assert.Equal(new[] { "unity" }, Ads(Ad("loveContent")));
        Assert.Equal(new[] { "unity" }, Ads(Ad("hateContent")));
        Assert.Equal(2, Rewards);
    }

    [Fact]
    public void DeviceClockMoreThan30SecondsAheadQuitsAtTheTitleAndTheSleepScreen()
    {
        // The reference clock 60 s behind makes the device clock 60 s ahead, and boot quits; on
        // the title, a resume from pause checks again.
        UTime.UtcNowOverride = DateTime.UtcNow.AddSeconds(-60);
        Assert.Contains("quit", Game.Boot());
        UTime.UtcNowOverride = null;
        Game.Boot();
        Assert.DoesNotContain("quit", Run("pause", "resume"));
        UTime.UtcNowOverride = DateTime.UtcNow.AddSeconds(-60);
        Assert.Contains("quit", Run("pause", "resume"));

        UTime.UtcNowOverride = null;
        Game.Boot();
        Game.DayOne();
        SleepAtSavePoint();
        UTime.UtcNowOverride = DateTime.UtcNow.AddSeconds(-60);
        Assert.Contains("quit", Run("pause", "resume"));
    }

    [Fact]
    public void ClockCheckToleratesThirtySecondsAndSkipsTheReturnFromAnAd()
    {
        Game.Boot();
        Game.DayOne();
        SleepAtSavePoint();
        // 20 s ahead is within the 30 s allowed; 60 s ahead goes unchecked when the resume follows
        // an ad started from the sleep screen.
        UTime.UtcNowOverride = DateTime.UtcNow.AddSeconds(-20);
        Assert.DoesNotContain("quit", Run("pause", "resume"));
        UTime.UtcNowOverride = DateTime.UtcNow.AddSeconds(-60);
        Assert.DoesNotContain("quit", Run("click SleepUI/startAdButton", "pause", "resume"));
    }
}
