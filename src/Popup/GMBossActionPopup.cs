/*
 * Stages the boss entrance as a chain of coroutines that ends by starting the boss talk. SetData
 * stops the party and records which dwarves were working. Open starts ReadyActionCoroutine, which
 * shows exclamation marks and calls SnakeCamera; its callback SnakeEnd starts FadeInOutCoroutine.
 * That coroutine fades shadowSprite in, moves the camera and every party dwarf into the boss
 * layout, fades back out while easing the camera, then runs CameraMove. SetData must come before
 * Open, since the coroutines read Data and _dwarfList, and SceneMgr.isAction stays true from Open
 * until Close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Popup
{
    public class GMBossActionPopup : GMPopupBase
    {
        public UISprite shadowSprite;

        /// <summary>
        /// Filled by an "as" cast in SetData; ReadyActionCoroutine uses its _markParent as the
        /// parent for every exclamation mark.
        /// </summary>
        private BossActioinData Data;

        /// <summary>
        /// Party dwarves whose entry has isNotWork false when SetData runs; cleared and refilled on
        /// each SetData call.
        /// </summary>
        List<GMDwarf> _dwarfList = new List<GMDwarf>();

        public override void SetData<T>(T t)
        {
            Data = t as BossActioinData;
            _dwarfList.Clear();
            // The party is halted before the list is built, and TalkEnd is sent by name to the
            // talk UI's components so any running talk ends.
            GMData.Player.party.DwarfForceStop(true);
            GMData.Player.party.SetWork(false);

            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
            {
                if (GMData.Player.party.GetPartyList[i] != null 
                    && GMData.Player.party.GetPartyList[i].DWARF != null
                    && GMData.Player.party.GetPartyList[i].isNotWork == false)
                {
                    _dwarfList.Add(GMData.Player.party.GetPartyList[i].DWARF);
                }
            }
            // Resetting to transparent lets the fade-in loop in FadeInOutCoroutine run its full
            // course.
            shadowSprite.alpha = 0.0f;
            transform.Find("lock Sprite").gameObject.SetActive(false);
            GMSceneManager.SceneMgr.UiScene._talkUIManager.SendMessage("TalkEnd");
        }

        public override void Close()
        {
            GMSceneManager.SceneMgr.isAction = false;
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
            // Unity cannot start a coroutine on an inactive object, so the SetActive call above
            // must come first.
            StartCoroutine(ReadyActionCoroutine());
            GMSceneManager.SceneMgr.isAction = true;
        }

        IEnumerator ReadyActionCoroutine()
        {
            // After one second, marks appear on the captured dwarves; SnakeCamera gets 0.8 and 2.0
            // and calls SnakeEnd when done, which continues the sequence.
            yield return new WaitForSeconds(1.0f);
            for (int i = 0; i < _dwarfList.Count; i++)
            {
                _dwarfList[i].ExclamationMark(true , Data._markParent);
            }
            GMMapMaker.Instance.SnakeCamera(0.8f, 2.0f, SnakeEnd);
        }

        public void SnakeEnd()
        {
            StartCoroutine(FadeInOutCoroutine());
        }

        IEnumerator FadeInOutCoroutine()
        {
            yield return new WaitForSeconds(1.0f);
            // Fade in at 2 alpha per second, about half a second in all; at 60 fps each step adds
            // roughly 0.033.
            while (shadowSprite.alpha < 1.0f)
            {
                shadowSprite.alpha += Time.deltaTime * 2.0f;
                yield return new WaitForSeconds(Time.deltaTime);
            }

            yield return null;
            // While the screen is covered, the camera y is set 100 below MaxMapY and the boss is
            // moved, so the jump cannot be seen.
            Vector3 pos = GMSceneManager.SceneMgr.PlayScene._mainCameraTRS.localPosition;
            pos.y = GMMapMaker.Instance.makeBackGround.MaxMapY + -100;

            GMSceneManager.SceneMgr.PlayScene._mainCameraTRS.localPosition = pos;
            GMMapMaker.Instance.BossRIghtMove();

            // posNumber walks BossDwarfPosition: FirstCharacter takes slot 0, then each other
            // non-null party dwarf takes the next slot in party order, so the array needs at least
            // that many entries.
            int posNumber = 0;

            GMData.Player.party.FirstCharacter.DWARF._thisTRS.position = GMMapMaker.Instance.BossDwarfPosition[posNumber++].position;
            GMData.Player.party.FirstCharacter.DWARF._animator.SetInteger("State", (int)GMDwarf.STATE.READY);
            GMData.Player.party.FirstCharacter.DWARF._animator.SetBool("SKILL", false);
            GMData.Player.party.FirstCharacter.DWARF.ExclamationMark(false);
            GMData.Player.party.FirstCharacter.DWARF.SetDirectioin(GMDwarf.DIRECTION.RIGHT);
                        
            // Every party dwarf is placed here, not just those in _dwarfList; each is set to
            // READY, SKILL off, mark hidden, facing right.
            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
            {
                if (GMData.Player.party.GetPartyList[i] != null 
                    && GMData.Player.party.GetPartyList[i].DWARF != null 
                    && GMData.Player.party.GetPartyList[i] != GMData.Player.party.FirstCharacter)
                {
                    GMData.Player.party.GetPartyList[i].DWARF._thisTRS.position = GMMapMaker.Instance.BossDwarfPosition[posNumber++].position;
                    GMData.Player.party.GetPartyList[i].DWARF._animator.SetInteger("State", (int)GMDwarf.STATE.READY);
                    GMData.Player.party.GetPartyList[i].DWARF._animator.SetBool("SKILL", false);
                    GMData.Player.party.GetPartyList[i].DWARF.ExclamationMark(false);
                    GMData.Player.party.GetPartyList[i].DWARF.SetDirectioin(GMDwarf.DIRECTION.RIGHT);
                }
            }

            // Fade out at 1 alpha per second while camera y closes a deltaTime*2 fraction of its
            // gap to MaxMapY on each step.
            while (shadowSprite.alpha > 0.0f)
            {
                shadowSprite.alpha -= (Time.deltaTime);
                yield return new WaitForSeconds(Time.deltaTime);
                pos.y = Mathf.Lerp(pos.y, GMMapMaker.Instance.makeBackGround.MaxMapY, Time.deltaTime * 2.0f);
                GMSceneManager.SceneMgr.PlayScene._mainCameraTRS.localPosition = pos;
            }

            // Animator speed is reset to 1 on every party dwarf before the final pan.
            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
            {
                if (GMData.Player.party.GetPartyList[i] != null && GMData.Player.party.GetPartyList[i].DWARF != null)
                {
                    GMData.Player.party.GetPartyList[i].DWARF._animator.speed = 1f;
                }
            }            

            // CameraMove gets a copy of pos, since Vector3 is a struct, so pos still holds the
            // pre-pan value here; the next line snaps y exactly to MaxMapY.
            yield return StartCoroutine(CameraMove(pos));
            pos.y = GMMapMaker.Instance.makeBackGround.MaxMapY;
            GMSceneManager.SceneMgr.PlayScene._mainCameraTRS.localPosition = pos;

            yield return new WaitForSeconds(1.0f);
            GMSceneManager.SceneMgr.UiScene._talkUIManager.BossTalkStart(true, GMMapMaker.CurrentBlockData.stageData.boss.MonsterID, GMMapMaker.CurrentBlockData.stageData.talkID);
        }
        
        private IEnumerator CameraMove(Vector3 pos)
        {
            // Loops while |pos.y| exceeds |MaxMapY| by more than 1, moving y a deltaTime*3
            // fraction toward MaxMapY each step. Example: MaxMapY -500 and y -600 give 600 - 500 =
            // 100, so it loops until y is within 1 of -500; if the difference is 1 or less, no
            // step runs.
            while (Mathf.Abs(pos.y) - Mathf.Abs(GMMapMaker.Instance.makeBackGround.MaxMapY) > 1.0f)
            {
                pos.y = Mathf.Lerp(pos.y, GMMapMaker.Instance.makeBackGround.MaxMapY, Time.deltaTime * 3.0f);
                GMSceneManager.SceneMgr.PlayScene._mainCameraTRS.localPosition = pos;
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Passed to SetData; holds the transform under which exclamation marks are attached.
    /// </summary>
    public class BossActioinData
    {
        public Transform _markParent;        
    }
    
}
