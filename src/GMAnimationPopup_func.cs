/*
 * Sits on a child object of a GMAnimationPopup and forwards its calls to that parent: closing,
 * stepping the child's animator by this object's name, starting the close countdown and opening
 * the reward list. BattleStart instead begins the battle or a tutorial step, then closes the
 * popup.
 */
using UnityEngine;
using Popup;

public class GMAnimationPopup_func : MonoBehaviour
{
    public void Close()
    {
        transform.parent.GetComponent<GMAnimationPopup>().Clk_Close();
    }

    /// <summary>
    /// Picks the parent's animator by this object's name (Levelup, Win, Lose or Battle_Start) and
    /// sets its State parameter; any other name changes nothing.
    /// </summary>
    public void SetState(int state)
    {
        GMAnimationPopup popup = transform.parent.GetComponent<GMAnimationPopup>();


        if (gameObject.name.Equals("Levelup"))
            popup.levelUP.SetInteger("State", state);
        else if (gameObject.name.Equals("Win"))
        {
            popup.Win.SetInteger("State", state);
        }
        else if(gameObject.name.Equals("Lose"))
        {
            popup.Lose.SetInteger("State", state);
        }
        else if (gameObject.name.Equals("Battle_Start"))
        {
            popup.BattleStart.SetInteger("State", state);
        }
    }

    public void OnTimer(int time)
    {
        // SendMessage reaches GMAnimationPopup.OnCloseTimer on the parent, which shows the number
        // and starts a one-second countdown.
        transform.parent.SendMessage("OnCloseTimer", time);
    }

    public void Open_Level()
    {
        transform.parent.GetComponent<GMAnimationPopup>().OpenItemList_Levelup();
    }
    
    public void Open_Win()
    {
        transform.parent.GetComponent<GMAnimationPopup>().OpenItemList_Win();
    }

    public void BattleStart ()
    {
        // Outside the tutorial the battle is readied with a one-second argument; during the
        // tutorial, save ID 4 runs the scene tutorial instead, and any other ID readies the battle
        // as usual.
        if (GMTutorialManager.IsTutorialPlay == false)
        {
            GMSceneManager.SceneMgr.BattleScene.StartCoroutine(GMSceneManager.SceneMgr.BattleScene._battleManager.BattleReady(1f));
        }
        else
        {
            if (GMTutorialManager.TutoriaSaveID == 4)
            {
                GMTutorialManager.OnPlaySceneTutorial();
            }
            else
            {
                GMSceneManager.SceneMgr.BattleScene.StartCoroutine(GMSceneManager.SceneMgr.BattleScene._battleManager.BattleReady(1f));
            }
        }
        Popup.Manager.Close();
    }
}
