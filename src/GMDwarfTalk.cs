/*
 * Shows timed speech-bubble conversations between the party's dwarves during the work scene, plus
 * scripted boss dialogue. Update counts down a random idle delay and asks the talk loader to
 * refresh. The loader's callback starts a coroutine that draws a random talk and routes it by type
 * to SetCommon, SetSelf or SetLink, each of which picks speakers from the party and runs a
 * line-by-line coroutine. Two DWARFTalkUI bubbles alternate by line parity, and every coroutine
 * path ends in TalkEnd, which hides them, clears _isPlay and re-arms the delay. _isPlay and
 * talkWaitTime together keep a second talk from starting while one runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Popup;

public class GMDwarfTalk : MonoBehaviour
{
    public Vector2 Offset = Vector2.zero;
    /// <summary>
    /// The talk coroutines index this array by line parity, so it needs at least two entries, 0 and
    /// 1.
    /// </summary>
    public GMUI.DWARFTalkUI[] _talkUI;

    /// <summary>
    /// Scratch list of candidate speakers, rebuilt by SetCommon, SetLink and BossTalkStart; the
    /// dwarves SetLink leaves in it are the pool LinkTalk draws random speakers from.
    /// </summary>
    List<GMData.Character> _dwarfList = new List<GMData.Character>();

    /// <summary>
    /// This class only ever counts _talkTime down, so ChekcedTalkUIDraw picks a talk on its first
    /// pass.
    /// </summary>
    float _talkTime = 0;
    bool _isPlay = false;
    /// <summary>
    /// Seconds each line stays on screen before the next line starts.
    /// </summary>
    const float constWaitTime = 1.8f;
    /// <summary>
    /// Placeholder talkIDs in a line: fixRandTalkID means one random dwarf kept for every such
    /// line, and allRandTalkID means a fresh random dwarf for each line.
    /// </summary>
    const int fixRandTalkID = -9999;
    const int allRandTalkID = -8888;

    [HideInInspector]
    public UIRoot root = null;

    void Start()
    {
        root = NGUITools.GetRoot(gameObject).GetComponent<UIRoot>();
        for (int i = 0; i < _talkUI.Length; ++i)
        {
            _talkUI[i].End();
        }

        OnTalkStart();
    }

	void OnDisable()
	{
		if (_talkUI != null) {
			for (int i = 0; i < _talkUI.Length; ++i) {
				if(_talkUI[i] != null)
				{
					_talkUI[i].End();
				}
			}

			// Clearing _isPlay and re-arming the delay lets Update restart the talk cycle once the
			// object runs again.
			_isPlay = false;
			OnTalkStart();
		}
	}

    //----------------------------------------------------------------------------------------- External Call
	float talkWaitTime = 0;
    public void OnTalkStart()
    {
        // Only arms the delay when no countdown is pending, so calls from TalkEnd or OnDisable
        // don't push back a delay already running; the delay is 4 to 16 seconds.
        if (talkWaitTime <= 0)
        {
            talkWaitTime = Random.Range(4f, 16f);
        }
    }

    //----------------------------------------------------------------------------------------- Update
    void Update()
    {
        // Bubbles follow their speakers every frame, before the early return below can skip the
        // rest.
        for (int i = 0; i < _talkUI.Length; ++i)
            _talkUI[i].PositionUpdate(this);

        // During the intro while the tutorial save ID is below 8, both bubbles are forced off and
        // every talk coroutine is stopped, each frame.
        if(GMIntro.isIntroSceneStart == true && GMTutorialManager.TutoriaSaveID < 8)
        {
            for (int i = 0; i < _talkUI.Length; ++i)
                _talkUI[i].End();

            StopAllCoroutines();
            return;
        }

        if (GMSceneManager.SceneMgr.isWorkScene == true && !_isPlay)
		{
			if(talkWaitTime > 0.0f)
			{
				talkWaitTime -= Time.deltaTime;
				// Fires once as the countdown crosses zero; the value then stays at or below zero,
				// so no further refresh happens until OnTalkStart re-arms it.
				if(talkWaitTime <= 0)
				{
					// The loader calls CheckedTalkUI when the refresh finishes, and CheckedTalkUI
					// checks the work scene again before drawing.
					GMDBData.instance._dwarfTalkLoader.RefreshData(CheckedTalkUI);
				}
			}
		}
    }

    private void CheckedTalkUI()
    {
        if (GMSceneManager.SceneMgr.isWorkScene == true)
			StartCoroutine(ChekcedTalkUIDraw());
    }

    /// <summary>
    /// Hides both bubbles, then loops until a talk is picked; setting _isPlay ends the loop after
    /// one pick. A null RandomText still goes through TalkEnd, so the idle delay is re-armed.
    /// </summary>
    private IEnumerator ChekcedTalkUIDraw() {
        for (int i = 0; i < _talkUI.Length; ++i) {
            _talkUI[i].End();
        }

        while (_isPlay == false) {
            if (GMSceneManager.SceneMgr.isWorkScene == true) {
                _talkTime -= Time.deltaTime;
                if (_talkTime > 0) {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
                else {
                    // Set before dispatch so Update cannot start another talk; the chosen Set
                    // method, or the coroutine it starts, clears it again through TalkEnd.
                    _isPlay = true;
                    GMData.DwarfTalk data = GMDBData.instance._dwarfTalkLoader.RandomText;

                    if (data != null) {
                        switch (data.talkType) {
                            case GMData.DwarfTalk.TYPE.Common:
                                SetCommon(data);
                                break;

                            case GMData.DwarfTalk.TYPE.Self:
                                SetSelf(data);
                                break;

                            case GMData.DwarfTalk.TYPE.Link:
                                SetLink(data);
                                break;
                        }
                    }
                    else {
                        TalkEnd();
                    }
                }
            }

            yield return null;
        }
    }

    public void TalkEnd()
    {
        for (int i = 0; i < _talkUI.Length; ++i)
            _talkUI[i].End();

		_isPlay = false;
		OnTalkStart();
    }
    
    //----------------------------------------------------------------------------------------- Common Call
    void SetCommon(GMData.DwarfTalk data)
    {
        // Needs two different dwarves: each pick is removed from the list, so c2 cannot be c1.
        // With fewer than two dwarves in the party the talk is dropped.
        _dwarfList.Clear();

        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
        {
            if (GMData.Player.party.GetPartyList[i] != null
                && GMData.Player.party.GetPartyList[i].DWARF != null)
                _dwarfList.Add(GMData.Player.party.GetPartyList[i]);
        }

        if (_dwarfList.Count < 2)
        {
            TalkEnd();
            return;
        }

        int rand = Random.Range(0, _dwarfList.Count - 1);

        GMData.Character c1 = _dwarfList[rand];
        _dwarfList.RemoveAt(rand);

        rand = Random.Range(0, _dwarfList.Count - 1);

        GMData.Character c2 = _dwarfList[rand];
        _dwarfList.RemoveAt(rand);

        StartCoroutine(CommonTalk(data, c1, c2));
    }

    /// <summary>
    /// Even lines go to the first speaker in bubble 0 and odd lines to the second in bubble 1, so
    /// four lines run A, B, A, B. Start is called every frame of a line, but its tween guard plays
    /// the bounce once. A speaker that stops working ends the talk after one second; leaving the
    /// work scene ends it at once.
    /// </summary>
    IEnumerator CommonTalk(GMData.DwarfTalk data, GMData.Character firstCharacter, GMData.Character secondCharacter)
    {
        float waitTime = constWaitTime;

        int i = 0;
        while (i < data._textList.Count)
        {
            GMData.Character targetCharacter = (i % 2 == 0) ? firstCharacter : secondCharacter;

            if (targetCharacter.isNotWork == true)
            {
                yield return new WaitForSeconds(1f);
                break;
            }
            else
            {
                _talkUI[(i % 2)].Start(targetCharacter.DWARF._thisTRS, data._textList[i].text, i);

                // 이전 말풍선을 비활성화 한다. 대화 싱크 맞추기.
                if (i > 0)
                    _talkUI[((i + 1) % 2)].Wait();
            }

            if (GMSceneManager.SceneMgr.isWorkScene == true)
            {
                // Each pass subtracts one frame's time and waits about one frame, so a line holds
                // for roughly constWaitTime seconds before i advances.
                waitTime -= Time.deltaTime;
                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
                else
                {
                    waitTime = constWaitTime;
                    ++i;
                }
            }
            else
                break;
        }

        TalkEnd();
    }

    //----------------------------------------------------------------------------------------- Self Call
    void SetSelf(GMData.DwarfTalk data)
    {
        // The speaker is the first party dwarf whose ID matches the first line's talkID; if none
        // matches, the talk ends.
        GMData.Character character = null;
        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
        {
            if (GMData.Player.party.GetPartyList[i] != null
                && GMData.Player.party.GetPartyList[i].DWARF != null
                && data._textList[0].talkID == GMData.Player.party.GetPartyList[i].ID)
            {
                character = GMData.Player.party.GetPartyList[i];
                break;
            }
        }

        if (character != null && character.DWARF != null)
                StartCoroutine(SelfTalk(data, character));
        else
            TalkEnd();
    } 

    /// <summary>
    /// Same timing as CommonTalk, but every line goes to one dwarf in bubble 0, so no dimming of a
    /// second bubble is needed.
    /// </summary>
    IEnumerator SelfTalk(GMData.DwarfTalk data, GMData.Character targetCharacter)
    {
        float waitTime = constWaitTime;

        int i = 0;
        while (i < data._textList.Count)
        {
            if (targetCharacter.isNotWork == true)
            {
                yield return new WaitForSeconds(1f);
                break;
            }
            else
            {
                _talkUI[0].Start(targetCharacter.DWARF._thisTRS, data._textList[i].text, i);
            }

            if (GMSceneManager.SceneMgr.isWorkScene == true)
            {
                waitTime -= Time.deltaTime;
                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(Time.deltaTime);
                }
                else
                {
                    waitTime = constWaitTime;
                    ++i;
                }
            }
            else
                break;
        }

        TalkEnd();
    }

    //----------------------------------------------------------------------------------------- Link Call
    void SetLink(GMData.DwarfTalk data)
    {
        // Compares each dwarf with the line at the same index and takes the first whose ID matches
        // that line's talkID or targetID as the fixed speaker, removing it so LinkTalk's random
        // picks exclude it. If none matches, character stays null and LinkTalk ends at the first
        // line that is not a random placeholder.
        GMData.Character character = null;
        _dwarfList.Clear();

        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
        {
            if (GMData.Player.party.GetPartyList[i] != null
                && GMData.Player.party.GetPartyList[i].DWARF != null)
            {
                _dwarfList.Add(GMData.Player.party.GetPartyList[i]);
            }
        }

        for (int i = 0; i < _dwarfList.Count && i < data._textList.Count; ++i)
        {
            if(_dwarfList[i].ID == data._textList[i].talkID
                || _dwarfList[i].ID == data._textList[i].targetID)
            {
                character = _dwarfList[i];
                _dwarfList.Remove(character);
                break;
            }
        }

        StartCoroutine(LinkTalk(data, character));
    }

    IEnumerator LinkTalk(GMData.DwarfTalk data, GMData.Character idCharacter)
    {
        float waitTime = constWaitTime;

        GMData.Character _fixRandCharacter = null;
        GMData.Character _allRandCharacter = null;
        GMData.Character targetCharacter = null;

        int i = 0;
        while (i < data._textList.Count)
        {
            // The fixed random dwarf is chosen once and removed, so allRandTalkID lines pick from
            // the rest; with an empty list it stays null and the talk ends.
            if (data._textList[i].talkID == fixRandTalkID)
            {
                if (_fixRandCharacter == null)
                {
                    if (_dwarfList.Count > 0)
                        _fixRandCharacter = _dwarfList[Random.Range(0, _dwarfList.Count)];
                    _dwarfList.Remove(_fixRandCharacter);
                }

                targetCharacter = _fixRandCharacter;
            }
            else if (data._textList[i].talkID == allRandTalkID)
            {
                // Falls back to the fixed random dwarf when no one else is left in the list.
                if (_allRandCharacter == null)
                {
                    if (_dwarfList.Count > 0)
                        _allRandCharacter = _dwarfList[Random.Range(0, _dwarfList.Count)];
                    else
                        _allRandCharacter = _fixRandCharacter;
                }

                targetCharacter = _allRandCharacter;
            }
            else 
            {
                targetCharacter = idCharacter;
            }

            // A null speaker ends the talk.
            if (targetCharacter != null)
            {
                if (targetCharacter.isNotWork == true || targetCharacter == null)
                {
                    yield return new WaitForSeconds(1f);
                    break;
                }
                else
                {
                    _talkUI[(i % 2)].Start(targetCharacter.DWARF._thisTRS, data._textList[i].text, i);

                    // 이전 말풍선을 비활성화 한다. 대화 싱크 맞추기.
                    if (i > 0)
                        _talkUI[((i + 1) % 2)].Wait();
                }

                if (GMSceneManager.SceneMgr.isWorkScene == true)
                {
                    waitTime -= Time.deltaTime;
                    if (waitTime > 0)
                    {
                        yield return new WaitForSeconds(Time.deltaTime);
                    }
                    else
                    {
                        waitTime = constWaitTime;
                        ++i;
                        // Clearing the per-line random dwarf forces a fresh pick for the next
                        // line, and ResetTween on the next line's bubble lets its bounce play
                        // again.
                        _allRandCharacter = null;
                        _talkUI[(i % 2)].ResetTween();
                    }
                }
                else
                    break;
            }
            else
            {
                break;
            }
        }

        TalkEnd();
    }

    //----------------------------------------------------------------------------------------- Boss ing
    public void BossTalkStart(bool isStart, int bossID, int talkID)
    {
        // TalkEnd runs first because it clears _isPlay and re-arms the delay; the next two lines
        // then block ambient talk, since Update never counts the huge delay down while _isPlay is
        // true.
        StopAllCoroutines();
        TalkEnd();
        _isPlay = true;
		talkWaitTime = 99999;
        _dwarfList.Clear();

        // Only the first non-null party slot is examined, and it is added only if that character
        // is working.
        for (int i = 0; i < GMData.Player.party.GetPartyList.Length; ++i)
        {
            if (GMData.Player.party.GetPartyList[i] != null)
            {
                if (GMData.Player.party.GetPartyList[i].isNotWork == false)
                    _dwarfList.Add(GMData.Player.party.GetPartyList[i]);

                break;
            }
        }

        GMData.DwarfTalk data = GMDBData.instance._dwarfTalkLoader.FindBossTalkData(isStart, bossID, talkID, 0);

        if (data != null)
        {
            StartCoroutine(BossStartTalkCoroutine(isStart, bossID, talkID, data));
        }
    }

    /// <summary>
    /// Lines whose talkID equals the boss talkID are anchored at the boss and all others at the
    /// party's first character; unlike the ambient talks, this loop doesn't stop for scene or work
    /// state. After the last line the party is taken off work, and one second later a start talk
    /// hands over to the camera move and battle, while an end talk runs EndBossMonster.
    /// </summary>
    IEnumerator BossStartTalkCoroutine(bool isStart, int bossID, int talkID, GMData.DwarfTalk data)
    {
        float waitTime = constWaitTime;

        Transform TalkTarget = null;

        int i = 0;
        while (i < data._textList.Count)
        {
            if (data._textList[i].talkID == talkID)
            {
                TalkTarget = GMMapMaker.Instance.BossMonsterTRS;
            }
            else
            {
                TalkTarget = GMData.Player.party.FirstCharacter.DWARF._thisTRS;
            }

            _talkUI[(i % 2)].Start(TalkTarget, data._textList[i].text, i);

            // 이전 말풍선을 비활성화 한다. 대화 싱크 맞추기.
            if (i > 0)
                _talkUI[((i + 1) % 2)].Wait();

            waitTime -= Time.deltaTime;

            if (waitTime > 0)
            {
                yield return new WaitForSeconds(Time.deltaTime);
            }
            else
            {
                waitTime = constWaitTime;
                ++i;
                _talkUI[(i % 2)].ResetTween();
            }
        }

        TalkEnd();
        yield return null;

        GMData.Player.party.SetWork(false);

        yield return new WaitForSeconds(1f);

        if (isStart)
        {
            // Kept in a field because the CameraIn callback, BattleBossMonster, takes no
            // arguments.
            saveBossID = bossID;
            GMSceneManager.SceneMgr.PlayScene.CameraIn(BattleBossMonster);
        }
        else
        {
            // Uses the ID saved when the fight started, not the bossID passed in.
            EndBossMonster(saveBossID);
        }
    }

	int saveBossID;
	private void BattleBossMonster() {
		
        Popup.Manager.Close();
        GMSceneManager.SceneMgr.BattleScene.OnBattle(saveBossID, 1);
        // TalkEnd already cleared _isPlay, so this lets Update resume ambient talk after 30
        // seconds.
        talkWaitTime = 30;
    }

    private void EndBossMonster(int bossID)
    {
        Popup.Manager.Close();
        Popup.Manager.Open<string>(POPUP_TYPE.BOSS_END_LOCK, "Y");
        GMMapMaker.Instance.BossMonsterTRS.gameObject.SetActive(false);
		talkWaitTime = 30;
    }
}
