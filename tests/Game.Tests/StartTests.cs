// Start: logo, intro, the three scenes loaded behind the loading screen and initialised in order.
using System.Collections.Generic;
using System.Reflection;
using GMSceneManager;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunFadesTheLogosThenOpensTheIntroTutorial()
    {
        Play.Boot(false);
        var logos = Play.Find<GMLogo>().LogoObject;
        // Part of the way in, the first logo is still fading and the tutorial has not opened yet.
        Play.Run(1.5f);
        Assert.True(logos[0].alpha > 0f && Play.Find<GMTutorialUI>() == null);
        Assert.True(Play.Until(() => Play.Find<GMTutorialUI>() != null, 15f));
        // By the time the tutorial shows, the second logo is fully transparent, and on a first run
        // the play scene has not been loaded.
        Assert.Equal(0f, logos[1].alpha);
        Assert.Null(SceneMgr.PlayScene);
        Assert.True(Play.Until(() => Play.Screen().Contains("Deep under the mountain"), 5f));
    }

    [Fact]
    public void LaterRunsLoadPlayUiBattleBehindTheLoadingScreenAndInitInOrder()
    {
        Play.Boot(false, "IntroPlay=Y");
        // Reads the private _initialize flag on GMSceneBase through reflection to tell when each
        // scene has finished initialising.
        var inited = typeof(GMSceneBase).GetField("_initialize", BindingFlags.NonPublic | BindingFlags.Instance);
        var labels = new List<string>();
        var order = new List<string>();
        // Polls while the game runs, storing each distinct non-empty loading label and each
        // scene's name the first time its flag is set. It stops once all three scenes are in and
        // the loading UI is gone, or after 30 seconds.
        Play.Until(() =>
        {
            if (GMLoadingUI._loadingUI != null && GMLoadingUI._loadingUI.label.text != "" && !labels.Contains(GMLoadingUI._loadingUI.label.text)) labels.Add(GMLoadingUI._loadingUI.label.text);
            foreach (GMSceneBase sc in new GMSceneBase[] { SceneMgr.PlayScene, SceneMgr.UiScene, SceneMgr.BattleScene })
                if (sc != null && (bool)inited.GetValue(sc) && !order.Contains(sc.name)) order.Add(sc.name);
            return order.Count == 3 && GMLoadingUI._loadingUI == null;
        }, 30f);
        Assert.Equal(new[] { "PLAY", "UI Root", "BATTLE" }, order);
        // The loading screen's last four distinct labels count up one per cent, from 97% to 100%.
        Assert.Equal(new[] { "97%", "98%", "99%", "100%" }, labels.GetRange(labels.Count - 4, 4));
        Assert.Contains("46%", labels);
        Assert.NotNull(GMMapMaker.Instance);
    }
}
