using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsLoginWithItsBackdrop()
    {
        TestGame.Isolated(() =>
        {
            string screen = TestGame.Play("screen");
            Assert.Contains("window LoginWin", screen);
            Assert.Contains("spine=denglujiemian_SkeletonData anim=animation", screen);
        });
    }

    [Fact]
    public void LoginOnChannelZeroGoesToTheIntroAndMain()
    {
        TestGame.Isolated(() =>
        {
            string screen = TestGame.Play("tap LoginWin/btn_Login\nwait 3\nscreen");
            Assert.Contains("window FirstGamePlotWin", screen);
            Assert.Contains("window MainWin", screen);
            Assert.Contains("window MainBtnWin", screen);
            Assert.DoesNotContain("window LoginWin", screen);
        });
    }
}
