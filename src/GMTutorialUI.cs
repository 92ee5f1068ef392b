/*
 * Plays the tutorial as a script of steps taken from the tutorial loader's list at
 * GMTutorialManager.TutorialIndex. StartTutorial jumps to an index and NextTutorial increments it;
 * both then call SetUI, which carries out the step according to its type. Text steps wait for
 * FinishEffect and a screen touch, and fades, map titles and hand tweens advance from their tween
 * callbacks. CODE steps call a method of this object by name through SendMessage, and that method
 * or its coroutine decides when to advance. Most other steps advance at once, so a run of them
 * executes recursively within one call. UI objects lent to the tutorial are reparented and later
 * restored through OpenUIOriginalParent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GMTutorialUI : MonoBehaviour 
{    
    /// <summary>
    /// Portrait on one side of the dialogue: a null sprite hides its panel, and a white or gray
    /// tint marks the speaker and the listener.
    /// </summary>
    [System.Serializable]
    public class CharacterInfo
    {
        public UIPanel Panel;
        public UI2DSprite ui2dSprite;
        public void SetCharacter(Sprite characterSprite)
        {
            if (characterSprite != null)
            {
                ui2dSprite.sprite2D = characterSprite;
                Show();
            }
            else
            {
                Hide();
            }
        }
        public void Hide()
        {
            Panel.gameObject.SetActive(false);
        }
        public void Show()
        {
            Panel.gameObject.SetActive(true);
        }
        public void DeActive()
        {
            ui2dSprite.color = Color.gray;
        }
        public void Active()
        {
            ui2dSprite.color = Color.white;
        }
    }
    public Sprite[] spriteList;

    public UILabel MapTypeText;

    public UILabel textLabel;
    /// <summary>
    /// Set only by FinishEffect and cleared at every step; while it is false, a touch completes the
    /// typing instead of advancing.
    /// </summary>
    public TypewriterEffect typeEffect; bool typeEffectFinish = false;
    public GameObject NextArrow;

    public CharacterInfo leftCharacter;
    public CharacterInfo rightCharacter;

    public UIPanel fadeInOutPanel;

    public Transform objectGroupTRS;
    public Transform bgGroupTRS;

    public Transform tutorialTouch;
    public GameObject handPosObject;
    public UI2DSprite cartoonImage;

    /// <summary>
    /// Records each lent object's parent on its first UIOpen only, so a repeated open does not
    /// overwrite it with the tutorial's own panel.
    /// </summary>
    Dictionary<GameObject,Transform> OpenUIOriginalParent = new Dictionary<GameObject, Transform>();

    /// <summary>
    /// Static so that DwarfPartyChecked, which is called without an instance, can tell that a party
    /// check step is waiting.
    /// </summary>
    static bool tutorialPartyChecked = false;


    /// <summary>
    /// Seconds left before a touch may advance a text step; Update counts it down, and
    /// Clk_ScrrenTouch sets it to 0.6 after each advance.
    /// </summary>
    float talkTouchTime = 1.0f;

    /// <summary>
    /// Re-read on every access, so it always follows the current TutorialIndex, including after
    /// nested NextTutorial calls.
    /// </summary>
    GMData.GMTutorialTalkData currentDB { get { return GMDBData.instance._tutorialLoader.tutorialList[GMTutorialManager.TutorialIndex]; } }
    
    public void StartTutorial(int tutorialID)
    {
        typeEffectFinish = false;
        GMTutorialManager.TutorialIndex = tutorialID;
        SetUI();
        typeEffect.Finish();
        typeEffect.ResetToBeginning();
        NextArrow.SetActive(false);
    }

    public void NextTutorial()
    {
        typeEffectFinish = false;
        typeEffect.Finish();
        // The index moves before SetUI, so currentDB already returns the new step.
        GMTutorialManager.TutorialIndex++;
        SetUI();
        NextArrow.SetActive(false);
    }
   
    public void SetUI()
    {
        switch (currentDB.type)
        {
            case GMData.GMTutorialTalkData.TYPE.TEXT:
                textLabel.text = currentDB.TEXT;
                typeEffect.ResetToBeginning();
                SetUI_TEXT(); break;
            case GMData.GMTutorialTalkData.TYPE.ID_TEXT:
                textLabel.text = string.Format(currentDB.TEXT, GMData.Player.Playdata.NickName);
                typeEffect.ResetToBeginning();
                SetUI_TEXT(); break;
            case GMData.GMTutorialTalkData.TYPE.Wait:
                // TargetID holds the delay in seconds, parsed with the invariant culture; empty
                // counts as 0, and "1.5" advances after one and a half seconds.
                string waitID = currentDB.TargetID;
                if (string.IsNullOrEmpty(waitID)) waitID = "0";
                float wait = float.Parse(waitID, System.Globalization.CultureInfo.InvariantCulture);
                Invoke("NextTutorial", wait); break;
            case GMData.GMTutorialTalkData.TYPE.MAP:
                SetUI_Map();
                break;
            case GMData.GMTutorialTalkData.TYPE.Popup:
                // Popup shows the object but does not advance; some later touch or code step has
                // to move the script on.
                SetUI_OnOff(objectGroupTRS, currentDB.TargetID, true, false); break;
            case GMData.GMTutorialTalkData.TYPE.OFF:
            case GMData.GMTutorialTalkData.TYPE.ON:
                SetUI_OnOff(objectGroupTRS, currentDB.TargetID, currentDB.type == GMData.GMTutorialTalkData.TYPE.ON); break;
            case GMData.GMTutorialTalkData.TYPE.BG_ON:
            case GMData.GMTutorialTalkData.TYPE.BG_OFF:
                SetUI_OnOff(bgGroupTRS, currentDB.TargetID, currentDB.type == GMData.GMTutorialTalkData.TYPE.BG_ON); break;
            case GMData.GMTutorialTalkData.TYPE.FadeIn:
            case GMData.GMTutorialTalkData.TYPE.FadeOut:
                // SCREEN fades the full-screen panel in black and SCREEN_WHITE fades it in white;
                // any other ID is looked up as a child of objectGroupTRS.
                if (currentDB.TargetID.ToUpper().Equals("SCREEN"))
                {
                    fadeInOutPanel.GetComponentInChildren<UISprite>().color = Color.black;
                    SetUI_FadeInOut(fadeInOutPanel.gameObject, currentDB.type == GMData.GMTutorialTalkData.TYPE.FadeOut);
                }
                else if (currentDB.TargetID.ToUpper().Equals("SCREEN_WHITE"))
                {
                    fadeInOutPanel.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1);
                    SetUI_FadeInOut(fadeInOutPanel.gameObject, currentDB.type == GMData.GMTutorialTalkData.TYPE.FadeOut);
                }
                else
                {
                    Transform fadeTRS = objectGroupTRS.Find(currentDB.TargetID);
                    if (fadeTRS != null) SetUI_FadeInOut(fadeTRS.gameObject, currentDB.type == GMData.GMTutorialTalkData.TYPE.FadeOut);
                }
               
                break;
            case GMData.GMTutorialTalkData.TYPE.ALL_OFF:
                // Clears both portraits, the map title, every child of both groups and the
                // cartoon, then advances.
                leftCharacter.SetCharacter(null);
                rightCharacter.SetCharacter(null);
                MapTypeText.gameObject.SetActive(false);
                for (int i = 0; i < objectGroupTRS.childCount; i++) objectGroupTRS.GetChild(i).gameObject.SetActive(false);
                for (int i = 0; i < bgGroupTRS.childCount; i++) bgGroupTRS.GetChild(i).gameObject.SetActive(false);
                cartoonImage.gameObject.SetActive(false);
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.Scene:
                // Unity completes the scene load on a later frame, so the step that follows starts
                // while the current scene is still loaded.
                UnityEngine.SceneManagement.SceneManager.LoadScene(currentDB.TargetID);
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.AddParty:
                // TargetID is the character ID and TEXT is the party slot; both are parsed as
                // integers.
                GMTutorialManager.AddParty(int.Parse(currentDB.TargetID),int.Parse(currentDB.TEXT));
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.WorkStop:
                GMData.Player.party.SetWork(false);
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.WorkPlay:
                GMData.Player.party.SetWork(true);
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.SAVE:
                GMTutorialManager.TutoriaSaveID = int.Parse(currentDB.TargetID);
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.UIOpen:
                // The UI Panel holder is shown without advancing, so UIOpen waits for the player,
                // while UIClose advances at once.
                SetUI_OnOff(objectGroupTRS, "UI Panel", true, false);
                SetUI_UIOpen(currentDB.TargetID);
                break;
            case GMData.GMTutorialTalkData.TYPE.UIClose:
                SetUI_OnOff(objectGroupTRS, "UI Panel", false, false);
                SetUI_UIClose(currentDB.TargetID);
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.CODE:
                // Calls the method named by TargetID on this GameObject, such as PART_ZERO or
                // FoodEffect; each of those methods decides when to advance.
                SendMessage(currentDB.TargetID);
                break;
            case GMData.GMTutorialTalkData.TYPE.TUTORIAL_POS:
                TutorialHandPos(currentDB.TargetID);
                NextTutorial();
                break;
            case GMData.GMTutorialTalkData.TYPE.CARTOON:
                CartoonPlay(currentDB.TargetID);
                break;
        }
    }

    void SetUI_FadeInOut(GameObject targetObj, bool isIn)
    {
        // isIn is true for FadeOut steps, which tween alpha to 1; FadeIn steps tween it to 0.
        float isinoutValue = isIn ? 1.0f : 0;
        TweenAlpha fadeTween = TweenAlpha.Begin(targetObj, 1.0f, isinoutValue);
        // After the one-second tween, NextTutorial is called on this object.
        fadeTween.callWhenFinished = "NextTutorial";
        fadeTween.eventReceiver = this.gameObject;
    }

    void SetUI_TEXT()
    {
        typeEffectFinish = false;
        
        // TargetID names the speaker's sprite; the speaking side turns white and the other side
        // gray, and an unknown name hides the speaking side's portrait.
        if (currentDB.isLeft)
        {
            leftCharacter.SetCharacter(GetSprite(currentDB.TargetID));
            leftCharacter.Active();
            rightCharacter.DeActive();
        }
        else
        {
            rightCharacter.SetCharacter(GetSprite(currentDB.TargetID));
            rightCharacter.Active();
            leftCharacter.DeActive();
        }
    }

    void SetUI_OnOff(Transform group, string objName, bool isActive, bool isAutoNext = true)
    {
        // A missing object is skipped, but the step still advances when isAutoNext is true.
        Transform tmpTrs = group.Find(objName);
        if(tmpTrs != null) tmpTrs.gameObject.SetActive(isActive);
        if(isAutoNext) NextTutorial();
    }

    void SetUI_UIOpen(string uiName)
    {
        GameObject obj = GMTUtorialContainer.FindItem(uiName);
        if (obj != null)
        {
            if (OpenUIOriginalParent.ContainsKey(obj) == false)
            {
                OpenUIOriginalParent.Add(obj, obj.transform.parent);
            }
            // The object moves under the tutorial's UI Panel and takes layer 5. Turning it off and
            // on again makes it rerun its OnDisable and OnEnable under the new parent.
            obj.transform.parent = objectGroupTRS.Find("UI Panel");
            MyUtil.MyObject.SetObjectLayer(obj.transform, 5, true);
            obj.gameObject.SetActive(false);
            obj.gameObject.SetActive(true);
            // The touch marker is placed on the lent object.
            tutorialTouch.position = obj.transform.position;
        }
    }

    void SetUI_UIClose(string uiName)
    {
        GameObject obj = GMTUtorialContainer.FindItem(uiName);
        if (obj != null)
        {
            // The active state is carried across the move back; an object without a recorded
            // parent is left inactive.
            bool isActive = obj.activeSelf;
            obj.SetActive(false);
            Transform originTRS = null;
            if (OpenUIOriginalParent.TryGetValue(obj, out originTRS))
            {
                obj.transform.parent = originTRS;
                // The layer comes from the original parent, not from the layer the object had
                // before it was opened.
                MyUtil.MyObject.SetObjectLayer(obj.transform, originTRS.gameObject.layer, true);
                obj.SetActive(isActive);
            }
        }
   }
    
    Sprite GetSprite(string ID)
    {
        // Matches on the sprite asset name; no match returns null, which hides the portrait.
        for (int i = 0; i < spriteList.Length; i++)
        {
            if (spriteList[i].name.Equals(ID))
            {
                return spriteList[i];
            }
        }
        return null;
    }
    
    void SetUI_Map()
    {
        MapTypeText.gameObject.SetActive(true);
        // The title fades in over one second. OffMap then starts a fade-out after a two-second
        // delay and advances at once, so the next step runs while the title is still showing.
        MapTypeText.alpha = 0;
        MapTypeText.text = currentDB.TEXT;
        TweenAlpha fadeTween = TweenAlpha.Begin(MapTypeText.gameObject, 1.0f, 1.0f);
        fadeTween.delay = 0;
        fadeTween.eventReceiver = this.gameObject;
        fadeTween.callWhenFinished = "OffMap";
        rightCharacter.Hide();
        leftCharacter.Hide();
    }

    void OffMap()
    {
        TweenAlpha fadeTween = TweenAlpha.Begin(MapTypeText.gameObject, 1.0f, 0);
        fadeTween.delay = 2;
        // The receiver and callback are cleared because Begin reuses the existing TweenAlpha,
        // which would otherwise call OffMap again.
        fadeTween.eventReceiver = null;
        fadeTween.callWhenFinished = string.Empty;
        NextTutorial();
    }

    public void TutorialHandPos(string target)
    {
        Transform from = null;
        Transform to = null;
        // 10001 drags from the party tutorial slot to its target; 12077 drags from the tutorial
        // item slot to the skill slot.
        if(target.ToUpper().Equals("10001") )
        {
            from = GMSceneManager.SceneMgr.UiScene.GetPartyUI.tutorialSlot_10001.dragFrom;
            to = GMSceneManager.SceneMgr.UiScene.GetPartyUI.tutorialSlot_10001.dragTo;
        }
        else if (target.Equals("12077"))
        {
            from = GMInvenSlot.tutorialItemSlot;
            to = GMSceneManager.SceneMgr.UiScene.GetInventoryUI.characterInfoUI.tutorialSlot_skillSlot.dragTo; ;
        }
        
        // The hand moves over one second and is then hidden; the TUTORIAL_POS step advances
        // without waiting for the tween.
        TweenTransform tween = TweenTransform.Begin(handPosObject, 1.0f, from, to);
        tween.eventReceiver = this.gameObject;
        tween.callWhenFinished = "TutorialHandPosFinish";
    }

    void TutorialHandPosFinish()
    {
        handPosObject.SetActive(false);
    }

    public void Clk_ScrrenTouch()
    {
        // The first touch completes the typing. After FinishEffect, a touch on a text step
        // advances only when talkTouchTime has run out, so two advances are at least 0.6 seconds
        // apart.
        if (typeEffectFinish)
        {
            if (currentDB != null)
            {
                if (currentDB.type == GMData.GMTutorialTalkData.TYPE.TEXT || currentDB.type == GMData.GMTutorialTalkData.TYPE.ID_TEXT)
                {
                    if (talkTouchTime <= 0)
                    {
                        NextTutorial();
                        talkTouchTime = 0.6f;
                    }
                }
            }
        }
        else
        {
            typeEffect.Finish();
        }
    }

    /// <summary>
    /// Allows the current text step to advance on touch and shows the next arrow.
    /// </summary>
    public void FinishEffect()
    {
        typeEffectFinish = true;
        NextArrow.SetActive(true);
    }


    public void CartoonPlay(string cartoonImageName)
    {
        // Loads the image by name from a cartoon folder under Resources; it stays shown until an
        // ALL_OFF step.
        cartoonImage.sprite2D = Resources.Load<Sprite>(string.Format("cartoon/{0}", cartoonImageName));
        cartoonImage.gameObject.SetActive(true);
        NextTutorial();
    }



    /// <summary>
    /// Waits until the party UI is active, removes 10001 and 10101 from the party, refreshes the
    /// party UI and advances.
    /// </summary>
    void PART_ZERO()  {     this.StartCoroutine(PartyUIOpenCoroutine());    }
    IEnumerator PartyUIOpenCoroutine()
    {
        while (GMSceneManager.SceneMgr.UiScene.GetPartyUI.gameObject.activeSelf == false) yield return null;
        GMData.Player.party.SUB(10001);
        GMData.Player.party.SUB(10101);
        GMSceneManager.SceneMgr.UiScene.GetPartyUI.RefreshUI();
        NextTutorial();
    }


    void PartyChecked() { this.StartCoroutine(DwarfPartyCheckedCoroutine()); }
    IEnumerator DwarfPartyCheckedCoroutine()
    {
        // Polls slots 0 and 1 every frame and advances only when 10101 is in slot 0 and 10001 is
        // in slot 1.
        tutorialPartyChecked = true;
        GMData.Character[] partyArray = GMData.Player.party.GetPartyList;
        while (true)
        {
            if (partyArray[0] != null && partyArray[0].ID == 10101 && partyArray[1] != null && partyArray[1].ID == 10001) break;
            yield return null;
        }
        tutorialPartyChecked = false;
        NextTutorial();
    }


    /// <summary>
    /// While a check is pending, putting 10001 anywhere but slot 1, or 10101 anywhere but slot 0,
    /// shows a localized hint. Because &amp;&amp; binds tighter than ||, each ID is paired with its
    /// own slot.
    /// </summary>
    static public void DwarfPartyChecked(int addCharacterID,int partyIDX)
    {
        if (tutorialPartyChecked && GMTutorialManager.IsTutorialPlay)
        {
            if (addCharacterID == 10001 && partyIDX != 1 || addCharacterID == 10101 && partyIDX != 0)
            {
                Popup.Manager.Open <string>(Popup.POPUP_TYPE.TextOk, GMLocal.Localize.Text("UI_TEXT_PARTY_TUTORIAL"));
            }
        }
    }

    // 배틀씬 이동
    void BattleSceneChange()
    {
        // Closes the UI, starts the tutorial battle and stops party work before advancing.
        GMSceneManager.SceneMgr.UiScene.CloseUI();
        GMSceneManager.SceneMgr.BattleScene.OnTutorialBattle();
        GMData.Player.party.SetWork(false);
        NextTutorial();
    }

    /// <summary>
    /// Shows the battle start popup without advancing; BattleOneTurn likewise only starts a turn
    /// and leaves the advance to a later call.
    /// </summary>
    void BattleStartPopup()
    {
        Popup.GMAnimationPopup.OnBattleStart();
    }

    void BattleOneTurn()
    {
        GMSceneManager.SceneMgr.BattleScene._battleManager.TurnStart();

    }

    void SkillTouchChecked()
    {
        GMSceneManager.SceneMgr.BattleScene._battleManager.skillInfoUI.SetDwarf(GMSceneManager.SceneMgr.BattleScene._battleManager.currentPlayer as GMBattleCharacter_Dwarf);
        NextTutorial();
    }

    void BattleSlotPanelChangeON()
    {
        // Raises the slot's face panel to depth and sorting order 601; BattleSlotPanelChangeOFF
        // sets them back to depth 2 and order 0.
        GMBattleCharacterSlot slot = GMTUtorialContainer.FindItem("Battle Character Face X 86_P (4)").GetComponent<GMBattleCharacterSlot>();
        if(slot != null)
        {
            UIPanel panel = slot.FACE.parent.GetComponent<UIPanel>();
            panel.sortingOrder = panel.depth = 601;
            NextTutorial();
            // Turning the slot off and on again makes it rerun OnDisable and OnEnable after the
            // panel change.
            slot.gameObject.SetActive(false);
            slot.gameObject.SetActive(true);
        }
    }

    void BattleSlotPanelChangeOFF()
    {
        GMBattleCharacterSlot slot = GMTUtorialContainer.FindItem("Battle Character Face X 86_P (4)").GetComponent<GMBattleCharacterSlot>();
        if (slot != null)
        {
            UIPanel panel = slot.FACE.parent.GetComponent<UIPanel>();
            panel.depth = 2;
            panel.sortingOrder = 0;
            NextTutorial();
        }
    }


    void TutorialeEndChecked()
    {
        GMTutorialManager.tutorialEndTEXT = this.currentDB.TEXT;
        GMData.Player.isTutorialOpen = false;
        // Only the listed save points mark the intro as played and write the user data; any other
        // save ID just ends the tutorial.
        switch ((TUTORIAL_SAVE_TYPE)GMTutorialManager.TutoriaSaveID)
        {
            case TUTORIAL_SAVE_TYPE.BATTLE_COMPLETE:
            case TUTORIAL_SAVE_TYPE.THIEF_ADD:
            case TUTORIAL_SAVE_TYPE.MYINFO:
            case TUTORIAL_SAVE_TYPE.RECIPE_END:
            case TUTORIAL_SAVE_TYPE.SHOP_COMPLETE:
            case TUTORIAL_SAVE_TYPE.TUTORIAL_END:
                // The intro counts as played once the user's data is written: an earlier quit plays it again.
                GMIntro.IsIntro = false;
                GMSvData.UserSaveData.Save();
                break;
        }
    }

    void TutorialEndCheckedTerms()
    {
        // Marks the running terms tutorial complete, restores the main-line index saved in
        // OnOpenTermsTutorial, runs the continuation, then saves.
        GMTutorialManager.TutorialTermsData data = GMTutorialManager.GetTutorialData(GMTutorialManager.termsType);
        if(data != null) 
        {
            data.COMPLETE = true;
            GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
        }
       
        // The index is restored before termsNextFunc runs, so the continuation already sees the
        // main-line position.
        GMTutorialManager.TutorialIndex = GMTutorialManager.Tutorial_LV_Index;
        if (GMTutorialManager.termsNextFunc != null)
        {
            GMTutorialManager.termsNextFunc();
        }

        GMData.Player.isTutorialOpen = false;
        if(GMTutorialManager.termsType == GMTutorialManager.TutorialTermsType.TIRED)
        {
            GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
        }

        GMSvData.UserSaveData.Save();
    }
    void FoodEffect()
    {
        Transform trs = Resources.Load<Transform>("MineEffect/P_11021");
        if (trs != null)
        {
            // Works on party slots 0 and 1: each one gets the effect at its dwarf and 100 health
            // and stamina. If the prefab does not load, nobody recovers, but the step still
            // advances.
            for (int i = 0; i < 2; i++)
            {
                Vector3 spotPosition = GMData.Player.party.GetPartyList[i].DWARF._thisTRS.position;
                Transform effectTRS = MyUtil.UnityResources.Instantiate<Transform>(trs);
                effectTRS.position = spotPosition;
                GMData.Player.party.GetPartyList[i].RecoveryHealth(100);
                GMData.Player.party.GetPartyList[i].RecoveryStamina(100);
            }
        }

        NextTutorial();
    }

    void TakeRecipe()
    {
        // Grants a fixed set of recipe IDs, then advances.
        GMData.Player.recipe.AddItem(25001);
        GMData.Player.recipe.AddItem(25002);
        GMData.Player.recipe.AddItem(25013);

        GMData.Player.recipe.AddItem(25223);
        GMData.Player.recipe.AddItem(25203);
        GMData.Player.recipe.AddItem(25244);
        GMData.Player.recipe.AddItem(25265);

        GMData.Player.recipe.AddItem(25031);
        GMData.Player.recipe.AddItem(25040);
        GMData.Player.recipe.AddItem(25049);
        GMData.Player.recipe.AddItem(25058);

        NextTutorial();
    }

    /// <summary>
    /// The skill card that the card step points at (GMInvenSlot, TutorialHandPos "12077").
    /// </summary>
    void TakeSkillCard()
    {
        GMData.Player.TakeItem(12077);
        NextTutorial();
    }

    void TakeEvolveItem()
    {
        // Advances without giving anything.
        NextTutorial();
    }

    /// <summary>
    /// A CODE step that names this does nothing, so the script stays on that step until some other
    /// call advances it; ActionWait behaves the same way.
    /// </summary>
    void NextWait() { }

    void CheckedLevelUp()
    {
        this.StartCoroutine(CheckedLevelUpCoroutine());
    }
    IEnumerator CheckedLevelUpCoroutine()
    {
        // Polls the first worker every frame and advances on the frame its LEVEL reaches 15.
        GMData.Character char10001 = GMData.Player.WorkerList[0];
        while(char10001.LEVEL < 15)
        {
            yield return null;
        }
        NextTutorial();
    }

    void Resurrection()
    {
          GMData.Character[] partyList = GMData.Player.party.GetPartyList;
            for (int i = 0; i < partyList.Length; i++)
            {
                if (partyList[i] != null)
                {
                    // Only characters with a running hospital timer have it cut to 0.1.
                    if(partyList[i].hospital_HP_Time > 0) partyList[i].hospital_HP_Time = 0.1f;
                }
            }
        NextTutorial();
    }

    void RecoveryStamina()
    {
        Transform trs = Resources.Load<Transform>("MineEffect/P_11021");
        if (trs != null)
        {
            GMData.Character[] _char = GMData.Player.party.GetPartyList;
            // Each filled slot that has a dwarf gets the effect and full stamina up to maxStats.
            // If the prefab fails to load, nobody recovers, but the step still advances.
            for(int i =0; i < _char.Length;i++)
            {
                if (_char[i] != null && _char[i].DWARF != null)
                {
                    Vector3 spotPosition = _char[i].DWARF._thisTRS.position;
                    Transform effectTRS = MyUtil.UnityResources.Instantiate<Transform>(trs);
                    effectTRS.position = spotPosition;
                    _char[i].RecoveryStamina(_char[i].maxStats.Stamina);
                }
            }
        }

        NextTutorial();
    }

    void ActionWait()
    {

    }




    void Update()
    {
        // Counts talkTouchTime down, stopping at most one frame below zero.
        if (talkTouchTime > 0) talkTouchTime -= Time.deltaTime;
    }
}
