using Xunit;

public class HostTests
{
    [Fact]
    public void BootReachesTheTitleWithItsTextsAndMusic()
    {
        string boot = Game.Boot();
        Assert.Contains("sound: bgm_title", boot);
        string screen = Game.Run("show");
        Assert.Contains("HomeTitleUI/startGameButton [button]", screen);
        Assert.Contains("\"시작하기\"", screen);
        Assert.Contains("player (0, 0) life 100 hunger 100", screen);
    }
}
