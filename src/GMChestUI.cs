/*
 * Drives one chest slot: SetGrade picks a grade from 0 to 4 and fills the name, tier line, sprite
 * and key cost, SetFree switches between key opening and ad opening, and BoxRefresh sets the
 * buttons from those and the player's key count. Clk_Open and Clk_ADS mark the slot as used by
 * changing its sprite to "check", which also locks its buttons until SetReleaseBox puts the grade
 * sprite back. That sprite name is the only record of the used state, and both isItChecked and
 * BoxRefresh read it. SetGrade must run before the other calls, because boxGrade starts at -1 and
 * is used to index the grade arrays.
 */
using System;
using UnityEngine;
using MyUtil;
using GMData;
public class GMChestUI : MonoBehaviour {
    //추가되는 이미지들
    public Popup.GMChestOpenPopup popup;
    public LocalChange boxName;
    public UISprite _lineSprite;
    public UILabel _countLabel;
    public UISprite _chestSprite;
    public GameObject _keyGroup;
    public GameObject _adsGroup;

    public UISprite[] _btnSprite;
    string[] chestSpriteName = { "UI_Chest_1" , "UI_Chest_2", "UI_Chest_3", "UI_Chest_4", "UI_Chest_5" };
    /// <summary>
    /// Key cost for each grade, stored as MyEncrypt strings and decrypted by NeedKeyCount on every
    /// read.
    /// </summary>
    string[] keyCount = { string.Empty , string.Empty , string.Empty , string.Empty, string.Empty };
    string[] chestName = { "UI_CHEST_1" , "UI_CHEST_2", "UI_CHEST_3", "UI_CHEST_4", "UI_CHEST_5" };
    int boxGrade = -1;
    bool _isFree = false;
    /// <summary>
    /// Static, so every chest slot shares one instance; GRADE is overwritten just before each
    /// achievement Play call.
    /// </summary>
    static ACHIVEMENT.OPEN_CHEST.ChestData chestOpenAchivementData = new ACHIVEMENT.OPEN_CHEST.ChestData();
    private void Awake()
    {
        // Key costs by grade: 0 needs 1, 1 needs 2, 2 needs 3, 3 needs 5 and 4 needs 10.
        keyCount[0] = MyEncrypt.Encrypt(1);
        keyCount[1] = MyEncrypt.Encrypt(2);
        keyCount[2] = MyEncrypt.Encrypt(3);
        keyCount[3] = MyEncrypt.Encrypt(5);
        keyCount[4] = MyEncrypt.Encrypt(10);
    }

    /// <summary>
    /// grade must be 0 to 4. The value is decrypted on every call.
    /// </summary>
    int NeedKeyCount(int grade)
    {
        return MyEncrypt.DecryptInt(keyCount[grade]);
    }

    /// <summary>
    /// Marks the slot as used and switches off every button collider, so the buttons stop taking
    /// clicks.
    /// </summary>
    void SetClickBox()
    {
        _chestSprite.spriteName = "check";
        for(int i = 0; i < _btnSprite.Length; i++)
        {
            _btnSprite[i].spriteName = "UI_BTN_7";
            _btnSprite[i].GetComponent<BoxCollider>().enabled = false;
        }
    }
    /// <summary>
    /// Undoes SetClickBox by restoring the grade sprite; BoxRefresh then re-enables the buttons
    /// under the free and key rules.
    /// </summary>
    public void SetReleaseBox()
    {
        _chestSprite.spriteName = chestSpriteName[boxGrade];
        BoxRefresh();
    }

    public void SetGrade(int grade)
    {
        boxGrade = grade;
        boxName.SetID(chestName[boxGrade], LocalChange.LocalTarget.UI);
        _lineSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(boxGrade);
        _chestSprite.spriteName = chestSpriteName[boxGrade];
        _countLabel.text = NeedKeyCount(boxGrade).ToString();
        BoxRefresh();
    }

    /// <summary>
    /// Only swaps the key and ad groups; the buttons are not re-evaluated until the next
    /// BoxRefresh.
    /// </summary>
    public void SetFree(bool isFree)
    {
        _isFree = isFree;
        _keyGroup.SetActive(!_isFree);
        _adsGroup.SetActive(_isFree);
    }

    /// <summary>
    /// The slot is marked before it is passed to the popup, so the popup receives it already in the
    /// used state.
    /// </summary>
    public void Clk_ADS()
    {
        SetClickBox();
        popup.OnOpenChest_ADS(boxGrade, this);
        // 일일 퀘스트
        GMData.Player.dailyQuestInfo.QuestPlay(DailyQuestData.TYPE.CHEST, 0, string.Empty, 1);
    }

    public bool isItChecked()
    {
        return _chestSprite.spriteName.Equals("check");
    }

    public void BoxRefresh()
    {
        if (_chestSprite.spriteName.Equals("check"))
        {
            for (int i = 0; i < _btnSprite.Length; i++)
            {
                _btnSprite[i].spriteName = "UI_BTN_7";
                _btnSprite[i].GetComponent<BoxCollider>().enabled = false;
            }
        }
        else
        {
            for (int i = 0; i < _btnSprite.Length; i++)
            {
                if (_isFree)
                {
                    _btnSprite[i].spriteName = "UI_BTN_5";
                    _btnSprite[i].GetComponent<BoxCollider>().enabled = true;
                }
                else
                {
                    // Example: grade 3 needs 5 keys, so with 4 keys the button gets UI_BTN_7 and
                    // its collider is switched off.
                    _btnSprite[i].spriteName = (GMData.Player.KEY.Count >= NeedKeyCount(boxGrade)) ? "UI_BTN_5" : "UI_BTN_7";
                    _btnSprite[i].GetComponent<BoxCollider>().enabled = (GMData.Player.KEY.Count >= NeedKeyCount(boxGrade)) ? true : false;
                }

                // Depends only on the key count, so on the free path the label still turns red
                // when keys are short.
                _countLabel.color = (GMData.Player.KEY.Count >= NeedKeyCount(boxGrade)) ? Color.white : Color.red;
            }
        }
    }
    /// <summary>
    /// Keys are spent before popup.BoxAllRefresh, so any refresh it triggers sees the lower key
    /// count.
    /// </summary>
    public void Clk_Open()
    {
        GMData.Player.KEY.Use(NeedKeyCount(boxGrade));
        popup.BoxAllRefresh();
        // Writes the grade into the shared static data right before it is reported.
        chestOpenAchivementData.GRADE = boxGrade;
        GMData.Player.Playdata.achivement.Play<ACHIVEMENT.OPEN_CHEST.ChestData>(GMAchivementLoader.AchivementType.OPEN_CHEST, chestOpenAchivementData);
        SetClickBox();
        popup.OnOpenChest_Key(boxGrade);
        // 일일 퀘스트
        GMData.Player.dailyQuestInfo.QuestPlay(DailyQuestData.TYPE.CHEST, 0, string.Empty, 1);
    }
}
