/*
 * Static state and entry points for the tutorial. OnOpenTutorial creates the tutorial panel on
 * first use and starts it at a step index, or reuses the existing panel. OnOpenTermsTutorial runs
 * a condition-bound tutorial only while its terms record is incomplete, saving the main-line index
 * and a continuation that the UI's end step restores and invokes. GetTutorialData lazily creates
 * one completion record per terms type in termsList. Outside the intro flow, both openers only run
 * the continuation, if there is one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
 
public static class GMTutorialManager
{
    public class TutorialTermsData
    {
        public TutorialTermsType type;
        public bool COMPLETE;
    }
    static public List<TutorialTermsData> termsList = new List<TutorialTermsData>();
    static public TutorialTermsType termsType = TutorialTermsType.DAILY_IN;
    static public string tutorialEndTEXT = string.Empty;
    
    static public bool IsTutorialPlay = true;
    
    static public void OnOpenTutorial(Transform parent = null, int tutorialIndex = 0)// 튜토리얼 오픈
    {
        if (!GMIntro.isIntroSceneStart) return;

        GMData.Player.isTutorialOpen = true;
        if (playSceneTutorial == null)
        {
            playSceneTutorial = MyUtil.UnityResources.Instantiate<GMTutorialUI>("Prefab/Tutorial Panel",parent);
            playSceneTutorial.StartTutorial(tutorialIndex);
        }
        else
        {
            // On the LV line an existing panel advances from its current step, so tutorialIndex is
            // ignored here.
            if (termsType == TutorialTermsType.LV)
            { playSceneTutorial.NextTutorial(); }
            else
            {
                playSceneTutorial.StartTutorial(tutorialIndex);
            }
        }
    }

    static public void OnOpenTermsTutorial(TutorialTermsType type, int idx, System.Action NextFunc = null)
    {
        if (!GMIntro.isIntroSceneStart)
        {
            if(NextFunc != null)NextFunc();
            return;
        }
        TutorialTermsData data = GetTutorialData(type);
        if (data.COMPLETE == false)
        {
            // The main-line index is saved so the terms end step can put TutorialIndex back after
            // the terms dialogue has moved it.
            Tutorial_LV_Index = TutorialIndex;
            termsType = type;
            termsNextFunc = NextFunc;
          
            // Steps count from 1 here: idx 5 starts the panel at tutorialList[4].
            OnOpenTutorial(GMSceneManager.SceneMgr.UiScene._cam.transform, idx - 1);
        }
        else
        {
            if (NextFunc != null) NextFunc();
        }
    }

    static public TutorialTermsData GetTutorialData(TutorialTermsType type)
    {
        // Linear search; a missing type gets a new incomplete record, so the result is never null
        // and later calls return that same record.
        TutorialTermsData data = termsList.Find(x => x.type == type);
        if (data == null)
        {
            data = new TutorialTermsData();
            data.COMPLETE = false;
            data.type = type;
            termsList.Add(data);
        }
       return data;
    }
    
    static public void OnNextTermsTutorial(TutorialTermsType type)
    {
        TutorialTermsData data = GetTutorialData(type);
        if (!data.COMPLETE && playSceneTutorial != null)
        {
            playSceneTutorial.NextTutorial();
        }
    }

    static public bool IsTiredTutorial
    {
        get
        {
            return !GetTutorialData(TutorialTermsType.TIRED).COMPLETE;
        }
    }

    static public void OnPlaySceneTutorial()
    {
        termsType = TutorialTermsType.LV;
        if (playSceneTutorial == null)
        {
            // With no panel yet, the line resumes one step past the current index, e.g.
            // TutorialIndex 7 starts at step 8; with a panel, OnOpenTutorial just advances it.
            OnOpenTutorial(GMSceneManager.SceneMgr.UiScene._cam.transform, TutorialIndex + 1);
        }
        else
        {
            OnOpenTutorial(GMSceneManager.SceneMgr.UiScene._cam.transform, TutorialIndex);
        }

    }


    //  배틀튜툐리얼 몬스터 체크
    static public bool IsLastPatternNoMonster
    {
        get
        {
            // The flag is read before it is written, so the very first call returns false and
            // every later call returns true, since the value persists in PlayerPrefs.
            string _count = PlayerPrefs.GetString("TUTORIAL_Battle_START", string.Empty);
            PlayerPrefs.SetString("TUTORIAL_Battle_START", "Battle"); 
            return _count.Equals("Battle");
        }
    }

    /// <summary>
    /// Stays -1 until a tutorial starts; the UI reads tutorialList at this index.
    /// </summary>
    static public int TutorialIndex = -1;
    static public int Tutorial_LV_Index = -1;
    /// <summary>
    /// Set by SAVE steps; GMTUtorialContainer compares showID with it, and the UI's end step casts
    /// it to a save type.
    /// </summary>
    static public int TutoriaSaveID = 0;

    static private GMTutorialUI playSceneTutorial = null;

    static public void AddParty(int id,int pos)
    {
        GMData.Character _char = GMData.Player.GetCharacter(id);
        if (_char != null)
        {
            // A character with a negative TIER is evolved before joining the party at pos, and
            // then the map's dwarves are refreshed.
            if (_char.TIER < 0) _char.Evolve();
            GMData.Player.party.Add(_char.ID,pos);
            GMMapMaker.Instance.DwarfRefresh();
        }
    }

    static public System.Action termsNextFunc = null;

    /// <summary>
    /// GMTUtorialContainer.Init loops from 0 to MAX and casts each counter back to this enum, so LV
    /// must stay at 0 and MAX must stay last.
    /// </summary>
    public enum TutorialTermsType : int
    {
        LV = 0,
        MAP1,
        MAP2,
        MAP3,
        MAP4,
        MAP5,
        DAILY_IN,
        DAILY_LOSE,
        DAILY_WIN,
        TIRED,
        MAX
    }

    static public int MiningCount = 0;
}

[System.Serializable]
public class TUTORIAL_MOVE_SLOT
{
    /// <summary>
    /// Start and end points of the hand drag tween in GMTutorialUI.TutorialHandPos.
    /// </summary>
    public Transform dragFrom;
    public Transform dragTo;
}
