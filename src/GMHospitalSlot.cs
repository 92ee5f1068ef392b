/*
 * One row of the hospital list, showing a character's face, tier frame and either injury or
 * exhaustion recovery time. SetHospital or SetExhausted picks the mode, then SetCommonUI stores
 * the character and activates the row, which fires OnEnable and starts the countdown label;
 * LateUpdate drives the cooldown fill.
 */
using UnityEngine;
using System.Collections;

public class GMHospitalSlot : MonoBehaviour 
{
	public UISprite stateIcon;
	public UI2DSprite _faceSprite;
	public UILabel _timeLabel;
	public UISprite _coolTimeSprite;
	public UISprite _line;
    public UISprite _bg;

	bool _isExhausted = false;
	public GMData.Character _character = null;
	
	void SetCommonUI(GMData.Character character)
	{
		_character = character;
		_faceSprite.sprite2D = MyUtil.GMConst.GMConstData.GetCharacterFaceSprite(character.ID,character.TIER);
		_line.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(character.TIER);
        _bg.spriteName = MyUtil.GMConst.GMConstData.GetTierBGSpriteName_C(character.TIER);
		// The character must be stored before activation, since OnEnable only starts the label
		// loop when _character is not null.
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// For example, 125 seconds left shows 02:05. After one second it waits while the battle scene
	/// or another UI is open, then starts a fresh copy of itself instead of looping.
	/// </summary>
	IEnumerator LabelTimeUpdate()
	{
        int min = 0;
        int sec = 0;
        if (_isExhausted)
        {
            min = (int)(_character.hospital_ST_Time / 60);
            sec = (int)(_character.hospital_ST_Time % 60);
        }
        else
        {
            min = (int)(_character.hospital_HP_Time / 60);
            sec = (int)(_character.hospital_HP_Time % 60);
        }
        _timeLabel.text = min.ToString("D2") + ":" + sec.ToString("D2");
        yield return new WaitForSeconds(1f);
        
        while (GMSceneManager.SceneMgr.BattleScene.gameObject.activeSelf 
            || GMSceneManager.SceneMgr.UiScene._currentUI != null)
        {
            yield return null;
        }

        StartCoroutine(LabelTimeUpdate());
	}
	
	void OnEnable()
	{
		StopAllCoroutines();
		if( _character != null) StartCoroutine(LabelTimeUpdate());
	}
	
	void LateUpdate ()
	{
        // Fill is remaining time over the maximum, so the bar drains from 1 toward 0.
        if (_isExhausted)
            _coolTimeSprite.fillAmount = _character.hospital_ST_Time / _character.maxStats.wipeOut;
        else
            _coolTimeSprite.fillAmount = _character.hospital_HP_Time / _character.maxStats.injuryTime;
	}
	
	public void SetHospital(GMData.Character character)
	{
		_isExhausted = false;
		stateIcon.spriteName = "UI_ICON_Damage";
		
		SetCommonUI(character);
	}
	
	public void SetExhausted(GMData.Character character)
	{
		_isExhausted = true;
		stateIcon.spriteName = "UI_ICON_Exhausted";
		SetCommonUI(character);
	}
	
	public void Close()
	{
		_character = null;
		gameObject.SetActive(false);
	}
}
