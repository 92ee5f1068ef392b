using GMSceneManager;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootsPastIntoThreeScenes()
    {
        Play.Boot();
        Assert.True(Play.Ready());
        Assert.Equal(20, GMData.Player.alCharacterlList.Count);
    }
    [Fact]
    public void BootsTwice()
    {
        Play.Boot();
        Play.Reboot();
        Assert.Equal(20, GMData.Player.alCharacterlList.Count);
    }
}
