/*
 * Covers the mine with a shadow fade after a boss action, then either advances to the next map or
 * replays the current one, fades back in and resumes mining. SetData starts the fade-out and picks
 * the branch from a string, NextMap or ReplayMap regenerates the map behind the shadow, and
 * MineStart closes the popup and opens a map tutorial or saves. Open marks the scene busy and
 * halts party work, and Close undoes both. Each step is chained through a tween finish callback
 * named by a string, so renaming those methods breaks the chain.
 */
using Popup;
using System.Collections.Generic;
using UnityEngine;

public class GMBossActionEndPopup : Popup.GMPopupBase
{
    public UISprite shadowSprite;

    /// <summary>
    /// Maps upper-case stage names to zero-based indices in one run across the four families: a
    /// key's number minus one is its value, so SLIME1 is 0, ANT12 is 11, GOBLIN35 is 34 and BUG66
    /// is 65.
    /// </summary>
    static Dictionary<string, int> bossMap = new Dictionary<string, int>()
    {
        { "SLIME1"  ,   0   }, { "SLIME2"  ,   1   }, { "SLIME3"  ,   2   }, { "SLIME4"  ,   3   },
        { "SLIME5"  ,   4   }, { "SLIME6"  ,   5   }, { "SLIME7"  ,   6   }, { "SLIME8"  ,   7   },
        { "SLIME9"  ,   8   }, { "SLIME10" ,   9   }, { "SLIME11" ,   10  }, { "ANT12"   ,   11  },
        { "ANT13"   ,   12  }, { "ANT14"   ,   13  }, { "ANT15"   ,   14  }, { "ANT16"   ,   15  },
        { "ANT17"   ,   16  }, { "ANT18"   ,   17  }, { "ANT19"   ,   18  }, { "ANT20"   ,   19  }, { "ANT21"   , 20 },
        { "ANT22"   ,   21  }, { "ANT23"   ,   22  }, { "ANT24"   ,   23  }, { "ANT25"   ,   24  },
        { "ANT26"   ,   25  }, { "ANT27"   ,   26  }, { "ANT28"   ,   27  }, { "ANT29"   ,   28  },
        { "ANT30"   ,   29  }, { "ANT31"   ,   30  }, { "ANT32"   ,   31  }, { "ANT33"   ,   32  }, { "ANT34"   , 33 },
        { "GOBLIN35",   34  }, { "GOBLIN36",   35  }, { "GOBLIN37",   36  }, { "GOBLIN38",   37  },
        { "GOBLIN39",   38  }, { "GOBLIN40",   39  }, { "GOBLIN41",   40  }, { "GOBLIN42",   41  },
        { "GOBLIN43",   42  }, { "GOBLIN44",   43  }, { "GOBLIN45",   44  }, { "GOBLIN46",   45  },
        { "GOBLIN47",   46  }, { "GOBLIN48",   47  }, { "GOBLIN49",   48  }, { "GOBLIN50",   49  },
        { "GOBLIN51",   50  }, { "GOBLIN52",   51  },
        { "BUG53"   ,   52  }, { "BUG54"   ,   53  }, { "BUG55"   ,   54  }, { "BUG56"   ,   55  },
        { "BUG57"   ,   56  }, { "BUG58"   ,   57  }, { "BUG59"   ,   58  }, { "BUG60"   ,   59  },
        { "BUG61"   ,   60  }, { "BUG62"   ,   61  }, { "BUG63"   ,   62  }, { "BUG64"   ,   63  },
        { "BUG65"   ,   64  }, { "BUG66"   ,   65  }
    };
    public override void Open()
    {
        gameObject.SetActive(true);
        // The shadow starts clear so SetData can fade it from 0 to fully opaque.
        shadowSprite.alpha = 0;
        // isAction and SetWork(false) are both reverted in Close.
        GMSceneManager.SceneMgr.isAction = true;
        GMData.Player.party.SetWork(false);
    }

    void ReplayMap ()
    {
        // Regenerates the map while the shadow is fully opaque, then fades it back to 0 over one
        // second before MineStart runs.
        GMMapMaker.Instance.PatternNewMap();
        GMData.Player.party.DwarfReposition();
        TweenAlpha tw = TweenAlpha.Begin(shadowSprite.cachedGameObject, 1.0f, 0.0f);
        tw.eventReceiver = this.gameObject;
        tw.callWhenFinished = "MineStart";
    }
    void NextMap ()
    {
        // Matching is case-sensitive and covers only Slime1 to Slime11, each reporting stage1_N to
        // DukeManager; any other stage name goes straight to the map steps.
        switch (GMData.Player.Playdata.StageName)
        {
            case "Slime1":
                DukeManager.Instance.Retention("stage1_1");
                DukeManager.Instance.OPSFisrt("stage1_1");
                break;
            case "Slime2":
                DukeManager.Instance.Retention("stage1_2");
                DukeManager.Instance.OPSFisrt("stage1_2");
                break;
            case "Slime3":
                DukeManager.Instance.Retention("stage1_3");
                DukeManager.Instance.OPSFisrt("stage1_3");
                break;
            case "Slime4":
                DukeManager.Instance.Retention("stage1_4");
                DukeManager.Instance.OPSFisrt("stage1_4");
                break;
            case "Slime5":
                DukeManager.Instance.Retention("stage1_5");
                DukeManager.Instance.OPSFisrt("stage1_5");
                break;
            case "Slime6":
                DukeManager.Instance.Retention("stage1_6");
                DukeManager.Instance.OPSFisrt("stage1_6");
                break;
            case "Slime7":
                DukeManager.Instance.Retention("stage1_7");
                DukeManager.Instance.OPSFisrt("stage1_7");
                break;
            case "Slime8":
                DukeManager.Instance.Retention("stage1_8");
                DukeManager.Instance.OPSFisrt("stage1_8");
                break;
            case "Slime9":
                DukeManager.Instance.Retention("stage1_9");
                DukeManager.Instance.OPSFisrt("stage1_9");
                break;
            case "Slime10":
                DukeManager.Instance.Retention("stage1_10");
                DukeManager.Instance.OPSFisrt("stage1_10");
                break;
            case "Slime11":
                DukeManager.Instance.Retention("stage1_11");
                DukeManager.Instance.OPSFisrt("stage1_11");
                break;
        }

        // Unlike ReplayMap, the current map is cleared before a new pattern is generated; the
        // remaining steps match ReplayMap.
        GMData.Player.Playdata.ClearMap();

        GMMapMaker.Instance.PatternNewMap();
        GMData.Player.party.DwarfReposition();
        TweenAlpha tw = TweenAlpha.Begin(shadowSprite.cachedGameObject, 1.0f, 0.0f);
        tw.eventReceiver = this.gameObject;
        tw.callWhenFinished = "MineStart";
    }

    void MineStart ()
    {
        // The popup is closed before any tutorial opens.
        Popup.Manager.Close();

        // The stage name is upper-cased, so Slime2 matches SLIME2 and opens the MAP1 tutorial;
        // only stages without a tutorial reach the save in the default branch.
        switch (GMData.Player.Playdata.StageName.ToUpper())
        {
            case "SLIME2":
                GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.MAP1, GMDBData.instance._tutorialLoader.MAP1);
                break;
            case "SLIME3":
                GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.MAP2, GMDBData.instance._tutorialLoader.MAP2);
                break;
            case "ANT5":
                GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.MAP3, GMDBData.instance._tutorialLoader.MAP3);
                break;
            case "GOBLIN4":
                GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.MAP4, GMDBData.instance._tutorialLoader.MAP4);
                break;
            case "BUG8":
                GMTutorialManager.OnOpenTermsTutorial(GMTutorialManager.TutorialTermsType.MAP5, GMDBData.instance._tutorialLoader.MAP5);
                break;
            default:
                GMSvData.UserSaveData.Save();
                break;
        }
    }

    public override void Close()
    {
        GMSceneManager.SceneMgr.isAction = false;
        GMData.Player.party.SetWork(true);
        this.gameObject.SetActive(false);
    }

    public override void SetData<T>(T t)
    {
        // Expects a string; Y in either case selects NextMap, and any other text selects
        // ReplayMap.
        string str = t as string;

        // Fades the shadow to fully opaque over one second before the chosen map step runs.
        TweenAlpha tw = TweenAlpha.Begin(shadowSprite.cachedGameObject, 1.0f, 1.0f);
        tw.eventReceiver = this.gameObject;
        tw.callWhenFinished = str.ToUpper().Equals("Y") ? "NextMap" : "ReplayMap";
    }
}
