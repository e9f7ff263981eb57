using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void NewGameHidesStartScreenAndGivesTheNewcomerTitle()
    {
        NewGame(0);
        Assert.False(um.kaishijiemian.activeSelf);
        Assert.Equal("住宅区", Get<BoothManager>().posnameTxt.text);
        Assert.Equal("新人摊主(3天)", um.chenhaotxt.text);
        Assert.Equal(100, gm.kladd);
    }
}
