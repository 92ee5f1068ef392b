// Coupons: a code typed into GMCouponPopup goes to one of the two coupon servers (the loopback stand-in speaks
// both): granted, expired, wrong, or already used on this device.
using System;
using System.IO;
using System.Threading;
using GMData;
using GMSceneManager;
using Popup;
using Xunit;

public class CouponTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own server and state
    /// folder and Dispose stops them.
    /// </summary>
    readonly CouponServer.Server server = new CouponServer.Server();
    /// <summary>
    /// A fresh GUID keeps the server's state folder apart from the folders of other runs, so
    /// used-coupon records never carry over.
    /// </summary>
    readonly string state = Path.Combine(Path.GetTempPath(), "coupons-" + Guid.NewGuid().ToString("N"));

    public CouponTests()
    {
        // The port is taken from the return value, and both coupon hosts are then mapped to that
        // loopback port.
        int port = server.Start(0, null, state);
        Environment.SetEnvironmentVariable("WWW_HOST_MAP",
            "coupon-server.example=http://127.0.0.1:" + port + ";coupons.example=http://127.0.0.1:" + port);
        Play.Boot();
        Play.Veteran(10001);
        SceneMgr.UiScene.Clk_Option();
        Play.Act("GMOptionPopup.Clk_Coupon");
    }

    public void Dispose()
    {
        server.Stop();
        // The mapping is cleared so that later tests do not send requests to a server that has
        // stopped.
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", null);
        Directory.Delete(state, true);
    }

    /// <summary>Types the code and submits it; game frames run until the server's answer is shown.</summary>
    static GMPopupBase Use(string code)
    {
        Play.Act("GMCouponPopup.label " + code);
        Play.Act("GMCouponPopup.OnSubmit");
        // The server answers on another thread, so frames run with 10 ms sleeps for at most 500
        // rounds (about 5 s) until another popup replaces the coupon popup.
        for (int i = 0; i < 500 && Play.Top() is GMCouponPopup; i++) { Play.Run(GameHost.Step); Thread.Sleep(10); }
        return Play.Top();
    }

    [Fact]
    public void CouponsAreGrantedOnBothServersAndOnlyOncePerDevice()
    {
        Assert.IsType<GMTakeItemPopup>(Use("andwelcome"));
        Assert.Equal(5000, Player.COIN.Count);
        Assert.Equal(3, Player.KEY.Count);
        Manager.Close();
        Assert.IsType<GMTakeItemPopup>(Use("GOLDMINE2025"));
        Assert.Equal(50, Player.DRAGON.Count);
        Assert.Equal(5, Player.POTION.Count);
        Manager.Close();
        // The same code a second time on this device grants nothing and only shows a message.
        Use("GOLDMINE2025");
        Assert.Equal("This coupon has already been used on this device.", Play.Message());
        Assert.Equal(50, Player.DRAGON.Count);
    }

    [Theory]
    [InlineData("ANDOLDGIFT", "UI_TEXT_LATE_CUPON")]
    [InlineData("ANDNOSUCHCODE", "UI_TEXT_WRONG_CUPON")]
    [InlineData("SPRINGKEYS", "This coupon has expired.")]
    public void ExpiredOrWrongCouponsGrantNothing(string code, string message)
    {
        Use(code);
        Assert.Equal(GMLocal.Localize.Text(message), Play.Message());
        // A single sum checks that none of the three balances rose above zero.
        Assert.Equal(0, Player.DRAGON.Count + Player.KEY.Count + Player.COIN.Count);
    }
}
