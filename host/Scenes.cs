// The scenes and prefabs the game loads, built as templates, filled by the generic filler, with by hand only
// what no filler can know: which prefab a field holds, list entries, array sizes, names, tags and assets.
using System;
using System.Collections.Generic;
using System.Linq;
using GMBattle;
using GMUI;
using Popup;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    public const string First = "INTRO";

    /// <summary>
    /// The order matters here. Reset empties every filler table, the clip lookup is set, and the
    /// filler tables are filled before MakePrefab is set and before the first Template call. Each
    /// Template fills its objects at once and reads those tables as it goes. Prefabs comes last
    /// because it writes into the battle template built just above it.
    /// </summary>
    public static void Register()
    {
        Filler.Reset();
        EngineHost.SetClips(Clips.Of);
        Sizes();
        // The filler calls this when a field names a prefab, and caches the result per component
        // type, so each prefab template is built and filled once.
        Filler.MakePrefab = t =>
        {
            var g = Filler.Child(null, t.Name);
            Place(g, t);
            // A UISprite prefab also gets a child named Count carrying a UILabel. It is added
            // before FillAll, so the fill finds it there.
            if (t == typeof(UISprite)) Filler.Child(g, "Count").AddComponent<UILabel>();
            FillAll(g);
            if (t == typeof(GMCharacterListSlot))   // the face the player drags into a party slot, in the hired row's group
            {
                // The face, its Panel and the group's UIPanel are added after the first fill. The
                // second FillAll gives those new components their fields. Fields the first pass
                // already set are mostly left alone, because Fill gives values to empty fields.
                var group = g.GetComponent<GMCharacterListSlot>().useSlotData.groupObject;
                Filler.Child(Filler.Child(group, "Face").AddComponent<GMDragObject>().gameObject, "Panel").AddComponent<UIPanel>();
                group.AddComponent<UIPanel>();
                FillAll(g);
            }
            return g;
        };
        // GMIntro is placed through Filler.Add, so a GMIntro field anywhere in this template is
        // pointed at this component instead of a new blank one.
        var intro = Template<GMLogo>("UI Root (Intro)", g => { g.AddComponent<UIRoot>(); Filler.Add<GMIntro>(g); });
        // LogoObject is sized 2 in Sizes. The filler names each element's object after the field
        // and its index, and that name is used as the Resources path of its sprite.
        foreach (var logo in intro.GetComponent<GMLogo>().LogoObject) logo.sprite2D = Resources.Load<Sprite>(logo.name);   // the logo art
        // The loader runs on every load of INTRO, so each load makes a fresh tutorial root.
        EngineHost.RegisterScene(First, () =>
        {
            var tutorialRoot = new GameObject("UI Root (Tutorial)");   // the intro tutorial lives on into PLAY
            tutorialRoot.AddComponent<UIRoot>();
            Object.DontDestroyOnLoad(tutorialRoot);
            // The field is set on the template before Live copies it, so the live GMIntro gets
            // this load's tutorial root.
            intro.GetComponent<GMIntro>().tutorialPanelTRS = tutorialRoot.transform;
            Live(First, intro);
        });

        var play = Template<GMPlayScene>("PLAY", g =>
        {
            Place(Filler.Child(g, "GMCoinManager"), typeof(GMCoinManager));
            var cam = g.AddComponent<Camera>();
            cam.orthographicSize = 115f;
            // This is the tag Unity's Camera.main looks for. The camera and the AudioListener sit
            // on the scene root itself.
            g.tag = "MainCamera";
            g.AddComponent<AudioListener>();
            var s = g.GetComponent<GMPlayScene>();
            s._mainCamera = cam;
            s._mainCameraTRS = g.transform;
        });
        // Every load of a registered scene instantiates a new copy of its template, so a template
        // is never changed by play.
        EngineHost.RegisterScene("PLAY", () => Live("PLAY", play));

        var ui = Template<GMUIScene>("UI Root", UIScene);
        EngineHost.RegisterScene("UI", () => Live("UI", ui));

        var battle = Template<GMBattleScene>("BATTLE", BattleScene);
        EngineHost.RegisterScene("BATTLE", () => Live("BATTLE", battle));

        // The battle template is passed so Prefabs can assign its battleEffect array once the
        // effect prefabs exist.
        Prefabs(battle);
    }

    static void Sizes()
    {
        var s = Filler.Sizes;
        // Sizes sets the length of an array field the filler finds null. GMShop.saleSlots = 3
        // gives three blank slots, each a filled child object.
        s["GMLogo.LogoObject"] = 2;
        s["GMShop.saleSlots"] = 3; s["GMShop.dragonSlots"] = 6; s["GMShop.keySlots"] = 3; s["GMShop.exchageSlots"] = 3;
        s["GMShop.packageSlots"] = 6; s["GMShop.recipeSlots"] = 3; s["GMShop.skillSlots"] = 6; s["GMShop.materialSlots"] = 6;
        s["GMBotContainer.playerPos"] = 5;
        s["GMHotkey_Mine._skill"] = 5;
        s["PartyInfo._selectSlot"] = 5; s["PartyAllList.menuSprite"] = 4;
        s["GMPlayerSkillUI.slotList"] = 3; s["GMChestOpenPopup.chest"] = 5; s["GMUIScene.helpMessage"] = 3;
        s["CoinManagerData._coinPrefab"] = 4; s["BattleManager._player"] = s["BattleManager._monster"] = 2;
        s["BattleUI.awaiterPlayer"] = s["BattleUI.awaiterMonster"] = 4;
        // A "Type.*" key covers every other field of that type and its subtypes. With
        // "GMSlotBase.*" = "panel", each other GMSlotBase field's object is created under the
        // object panel holds. The panel field itself is left out, because GroupOf returns null for
        // the group's own name.
        var u = Filler.Inside;   // what the code hides by switching its group off
        u["GMSlotBase.*"] = "panel";
        u["PartyListSLotData.*"] = "groupObject";
        foreach (var f in new[] { "_name", "_levelLabel", "_animator" }) u["PartySelectSlotData." + f] = "_CharacterGroup";
        foreach (var f in new[] { "mapSlotSprite", "mapName", "monLv", "stageInfo" }) u["GMMinimapNormalSlot." + f] = "openGroup";
        u["DWARFTalkUI.*"] = "talkPanel";
        u["CharacterInfo.ui2dSprite"] = "Panel";
        u["GMUIScene.UITItleLocal"] = "UITItleObject";
        u["GMBattleCharacterSlot._dieIcon"] = u["GMBattleCharacterSlot._dieLabel"] = "_dieObject";
        u["GMAnimationPopup.LocalChange_lv"] = "levelUP";
        u["GMUIScene.miningTouchArea"] = "_MinningArea";
        u["GMAchivementSlot.buttonSprite"] = u["GMAchivementSlot.buttonLabel"] = "buttonGroup";
        // The shop tabs' slot arrays are made inside their tab objects. Fill handles ungrouped
        // fields first, so tapContents1 to 3 exist before these arrays look them up.
        foreach (var f in new[] { "saleSlots", "dragonSlots", "keySlots", "exchageSlots" }) u["GMShop." + f] = "tapContents1";
        u["GMShop.packageSlots"] = "tapContents2";
        foreach (var f in new[] { "recipeSlots", "skillSlots", "materialSlots" }) u["GMShop." + f] = "tapContents3";
        u["GMHomeQuestUI.slotList"] = "dailyObj"; u["GMHomeQuestUI.smithySlot"] = "smithyObj";
        u["ItemListViewUI.recipeSlotGrid"] = "recipeGroup";
        foreach (var f in new[] { "timerLabel", "hpbar", "hpLabel", "countLabel" }) u["GMSculptUI." + f] = "LockObject";
        // LockObject is an array group, and the filler puts grouped objects under its first
        // element, so it needs at least one element.
        s["GMSculptUI.LockObject"] = 1;
        // The battle arrays are declared with a base type. TypeOf makes the player elements
        // GMBattleCharacter_Dwarf, which Clips.Of needs for the skill and tag clips.
        Filler.TypeOf["BattleManager._player"] = typeof(GMBattleCharacter_Dwarf);
        Filler.TypeOf["BattleManager._monster"] = typeof(GMBattleCharacter_Monster);
        // "slot:GMMinimapNormalSlot" adds one child named slot carrying that component, filled.
        // UIScene later takes this slot into the normal bot's slotList.
        Filler.Kids["GMMinimapBot_Normal.slotGrid"] = "slot:GMMinimapNormalSlot";
        Filler.Kids["GMMinimapData.lockObj"] = "Label:LocalChange";
        s["GMMinimapBot_Raid.daySlot"] = 7; s["GMDwarfTalk._talkUI"] = 2; s["GMChestUI._btnSprite"] = 1;
        s["GMMineralMiniGamePopup._clickCountObj"] = 3; s["GMGemMinigamePopup.blockSlot"] = 6;
        // A bare count makes that many empty children, named by index; "6" gives children 0 to 5.
        Filler.Kids["GMMiniGamePopupBase._itemGrid"] = Filler.Kids["GMChestListPopup._grid"] = "6";
        Filler.Kids["GMAnimationPopup.itemGrid"] = "8";
        Filler.Kids["GMTakeItemPopup.grid"] = "10";
        // Parent puts each of these objects in a group child of its own, and that group child also
        // carries a UIWidget.
        Filler.Parent["GMNotifyUI._msgUI"] = Filler.Parent["GMNotifyUI._recoveryUI"] = typeof(UIWidget);   // a notice slides across its parent's width
        foreach (var f in new[] { "_coinArea", "_dragonArea", "_mineralArea" }) Filler.Kids["GMMineralMiniGamePopup." + f] = "icon:UISprite";
        Filler.Kids["GMSculpt.DwarfPosList"] = "5:UnityEngine.SpriteRenderer";
        Filler.TypeOf["GMMiniampButton.costLabelObject"] = typeof(LocalChange); Filler.TypeOf["TradeList.buttonObj"] = typeof(UISprite);
        s["GMHomeQuestUI.slotList"] = 6; s["GMHomeQuestSlot.slotParent"] = 2; s["GMHomeQuestSmithySlot.rewardSlotTRS"] = 3; s["GMHomeTradeUI.tradeSlot"] = 3;
        Filler.Kids["GMHospitalUI.grid"] = "5:GMHospitalSlot";
        Filler.Kids["GMMinimapBot_Sculpt.gridTrs"] = "6:GMMinimapBot_SculptSlot";   // one per reward of the day
        // This builds twenty entries of the form "0/line Sprite:UISprite,0/Panel", so each
        // numbered child gets a sprite child and an empty Panel child.
        Filler.Kids["GMAdsUI.slotListTRS"] = string.Join(",", Enumerable.Range(0, 20).Select(i => i + "/line Sprite:UISprite," + i + "/Panel"));
        s["GMSkillCardPopup.skillList"] = s["GMPartyInfoPopup.skillSlot"] = s["PartyListSLotData_USE.SkillIcon"] = 4;   // a dwarf's four skills
        var jobs = new[] { "矿工", "战士", "厨师", "盗墓人" };   // one slot per dwarf, named by its id, in the roster's order
        // The dwarf stats table is read and sorted by where each row's Job falls in jobs. A job
        // missing from jobs gets -1 and sorts first; OrderBy keeps the table order within a job.
        // Each row then yields five paths under "Slot <ID>".
        Filler.Kids["GMCharacterFindPopup.slotGridTRS"] = string.Join(",", ZKCSV.Read(Resources.Load<TextAsset>("Table/GMDwarfStatsLoader"))
            .OrderBy(d => Array.IndexOf(jobs, d["Job"].ToString())).Select(d => "Slot " + d["ID"]).SelectMany(n => new[] { n + "/lock Sprite",
                n + "/bg Sprite:UISprite", n + "/bg Sprite:UnityEngine.BoxCollider", n + "/line Sprite:UISprite", n + "/face:UI2DSprite" }));
        foreach (var f in new[] { "POWER", "STAMINA", "LUCK", "ATTACK", "HP", "DEF" }) Filler.Kids["GMPartyInfoPopup.label_" + f] = "card:UILabel";   // the card bonus
        s["GMCardPacOpenPopup.skCardListPanel"] = 10; s["GMBattleCharacterSlot.conditionSprite"] = 7;
        s["MoneyInfoUI._KeyLabel"] = s["MoneyInfoUI._DragonLabel"] = s["MoneyInfoUI._CoinLabel"] = 1;
        Filler.Kids["GMSmithy.slotParent"] = "9";
        // This makes three children named "+", "empty" and "item", and only the last one carries a
        // UISprite.
        Filler.Kids["EquipmentSlot.itemSlotTRS"] = "+,empty,item:UISprite";
        // AddKids reuses a child that already exists, so both labels end up under the same cell
        // object.
        Filler.Kids["ItemListViewUI.recipeSlotGrid"] = "cell/recipe Label:LocalChange,cell/have Label:UILabel";
        Filler.Kids["GMRecipeBasePopup.JobGridTRS"] = "WORKER,WARRIOR,CHEF,THIEF";
        // Each item type gets a UISprite child, and an icon child under it that carries its own
        // UISprite.
        Filler.Kids["GMRecipeBasePopup.TypeGridTRS"] = string.Join(",", new[] { "Ingot", "Gem", "Weapon", "Helm", "Armor", "Boots", "Accesory", "Card", "JORMUNGAND" }
            .Select(n => n + ":UISprite," + n + "/icon:UISprite"));
        s["GMRecipeBasePopup.viewUI"] = 2;
        // With Transform as the holder type, the group child is created but given no added
        // component.
        Filler.Parent["GMRecipeBasePopup.JobGridTRS"] = Filler.Parent["BattleUI._nextMonster"] = typeof(Transform);
        Filler.Parent["GMInvenItemPopup.AttackValueLabel"] = Filler.Parent["GMInvenItemPopup.PowerValueLabel"] = typeof(UILabel);
        // Self fields are wired to the component's own object. _thisTRS becomes that object's
        // transform, not a new child.
        Filler.Self.Add("GMDwarf._thisTRS");
        Filler.Self.Add("GMBattleCharacter._thisTRS");
        Filler.Self.Add("GMBattleCharacter._animator");   // the clips' events go to the object's own scripts
        Filler.Self.Add("GMChest._animator");
        // A bare field name matches that field in any declaring type. Prefab checks the
        // "Type.field" key first, and only then the bare name.
        var p = Filler.PrefabOf;
        foreach (var f in new[] { "slotPrefab", "invenSlotPrefab", "itemSlotPrefab" }) p[f] = typeof(GMInvenSlot);
        p["GMAchivement.slotPrefab"] = typeof(GMAchivementSlot);
        p["_slotPrefab"] = typeof(GMCharacterListSlot);
        p["_cashSkillListSlotPrefab"] = typeof(GMMyInfoSkillSlot_Cash);
        p["_coinSkillListSlotPrefab"] = typeof(GMMyInfoSkillSlot);
        // The UISprite prefab built for this gets the Count label child, as MakePrefab adds it.
        p["_materialPrefab"] = typeof(UISprite);
        p["cardOpenPopup"] = typeof(GMCardOpenPopup);
        p["cardPacOpenPopup"] = typeof(GMCardPacOpenPopup);
        p["_coinPrefab"] = typeof(GMCoin);
    }

    // ---- scenes ----

    static void UIScene(GameObject root)
    {
        var s = root.GetComponent<GMUIScene>();
        // The root already carries GMUIScene from Template. Its UIRoot and popup panel are added
        // here, before the FillAll below.
        s._uiRoot = root.AddComponent<UIRoot>();
        var popups = Filler.Child(root, "Popup Panel");
        popups.tag = "PopupList";
        s._popupPanel = popups.AddComponent<UIPanel>();
        var screens = new Dictionary<UILinker.TYPE, Type>
        {
            { UILinker.TYPE.MyInfo, typeof(GMMyInfo) }, { UILinker.TYPE.Inventory, typeof(GMInventory) },
            { UILinker.TYPE.Party, typeof(GMParty) }, { UILinker.TYPE.Smithy, typeof(GMSmithy) },
            { UILinker.TYPE.Achivement, typeof(GMAchivement) }, { UILinker.TYPE.Shop, typeof(GMShop) },
            { UILinker.TYPE.Mimimap, typeof(GMMinimap) }, { UILinker.TYPE.ADS, typeof(GMAdsUI) },
        };
        // Each screen is placed on its own child, named after the screen's type, and linked by its
        // UILinker type.
        foreach (var e in screens)
            s._uiList.Add(new UILinker { type = e.Key, ui = (GMUIBase)Place(Filler.Child(root, e.Value.Name), e.Value) });
        // bottom menu buttons, unlocked by the tutorial steps that use them
        var buttons = new[] { "Party Btn Sprite", "Inventory Btn Sprite", "MyInfo Btn Sprite", "Smithy Btn Sprite", "Shop Btn Sprite" };
        // Each step is paired by index with its button. Party Btn Sprite gets showID 2, and Shop
        // Btn Sprite gets 11.
        var steps = new[] { 2, 3, 8, 9, 11 };
        for (int i = 0; i < buttons.Length; i++)
        {
            var b = Filler.Child(root, buttons[i]);
            var c = b.AddComponent<GMTUtorialContainer>();
            c.showID = steps[i];
            c.lockObject = Filler.Child(b, "lock Sprite");
            s._bottomButton.Add(b);
        }
        s.sculptTouchArea = Filler.Child(root, "Sculpt Touch Area");
        s.sculptTouchArea.AddComponent<BoxCollider>();
        // Everything below reads fields this fill creates: party slots, equip slots, skill slots,
        // help messages and the minimap. So the fill must come first.
        FillAll(root);
        var party = root.GetComponentInChildren<GMParty>();
        for (int i = 0; i < 5; i++)   // party slots side by side: a dragged face lands in the one it is dropped on
        {
            // INDEX counts from 1, so slot 0 gets INDEX 1. The x positions 0 to 4 keep the slots
            // apart.
            party.PartyInfo._selectSlot[i].PartySelectSlotData.INDEX = i + 1;
            party.PartyInfo._selectSlot[i].transform.localPosition = new Vector3(i, 0, 0);
            // The drag component goes on the object of the slot's _animator and is filled at once,
            // since FillAll has already run.
            Filler.Fill(party.PartyInfo._selectSlot[i].PartySelectSlotData._animator.gameObject.AddComponent<GMDragObject_CharacterChange>());   // its face
        }
        var parts = new[] { GMData.ITEM_PART.Weapon, GMData.ITEM_PART.Helm, GMData.ITEM_PART.Armor, GMData.ITEM_PART.Boots, GMData.ITEM_PART.Accessory, GMData.ITEM_PART.Accessory };
        var equip = root.GetComponentInChildren<GMInventoryCharacterInfo>().equipSlot;
        var slotNames = new[] { "Weapon", "Helm", "Armor", "Boots", "Ring1", "Ring2" };   // the names GMCharacter reads a slot's part from
        // Parts and names are paired with the equip slots by index. The last two slots both take
        // Accessory and differ only in name.
        for (int i = 0; i < equip.Length; i++) { equip[i].parts = parts[i]; equip[i].itemSlotTRS.name = slotNames[i]; }
        var character = root.GetComponentInChildren<GMCharacter>();   // each tab's panel inside the group the tab switches
        // The skill and stats panels are moved under the objects the tabs switch. SetParent with
        // false keeps their local position.
        character.inventoryCharacter.skill.transform.SetParent(character.SkillGroup.transform, false);
        character.inventoryCharacter.stats.transform.SetParent(character.StatusGroup.transform, false);
        // Both level labels get the same text ID.
        s.playerInfo.Level.ID = root.GetComponentInChildren<GMMyInfo>().lvLocal.ID = "UI_PLAYER_LEVEL";
        var skills = s._playerSkillUI.slotList;
        var kinds = new[] { GMData.PLAYER_SKILL.AUTO_CLICK, GMData.PLAYER_SKILL.GAME_SPEED_UP, GMData.PLAYER_SKILL.RESURRECTION_PSTN };
        // slotList is sized 3 in Sizes, which matches the three skill kinds. Each slot's
        // _continuEffect object also gets a UILabel.
        for (int i = 0; i < skills.Length; i++) { skills[i]._cashSkillType = kinds[i]; skills[i]._continuEffect.AddComponent<UILabel>(); }
        var hints = new[] { GMData.HelpMessageData.TYPE.LEVEL, GMData.HelpMessageData.TYPE.SKILL, GMData.HelpMessageData.TYPE.EQUIP };
        // helpMessage is sized 3 in Sizes, one message for each hint type.
        for (int i = 0; i < s.helpMessage.Length; i++) s.helpMessage[i].TYPE = hints[i];
        var map = root.GetComponentInChildren<GMMinimap>();
        // The bots are built by hand after the root's fill, in the order Raid, Normal, Sculpt, and
        // each is given its minimap type.
        map.BottomUI = new GMMinimapBot[] { Bot<GMMinimapBot_Raid>(map, GMMinimap.MINI_TYPE.DRAGON),
            Bot<GMMinimapBot_Normal>(map, GMMinimap.MINI_TYPE.NORMAL), Bot<GMMinimapBot_Sculpt>(map, GMMinimap.MINI_TYPE.SCULPT) };
        Place(Filler.Child(root, "GMHomeUI"), typeof(GMHomeUI));
        for (int i = 0; i < 5; i++) Place(Filler.Child(root, "Dwarf Gauge " + i), typeof(GMDwarfGauge));
        // The bots were added after FillAll(root), so their fields stay empty until this loop.
        foreach (var b in map.BottomUI) FillAll(b.gameObject);
        var sculpt = map.BottomUI.OfType<GMMinimapBot_Sculpt>().Single();
        // This collects the six sculpt slots that Kids creates under gridTrs.
        sculpt.slotList = sculpt.gridTrs.GetComponentsInChildren<GMMinimapBot_SculptSlot>();
        var normal = map.BottomUI.OfType<GMMinimapBot_Normal>().Single();
        // This adds the single slot child that Kids creates under slotGrid.
        normal.slotList.Add(normal.slotGrid.GetComponentInChildren<GMMinimapNormalSlot>());
        var inv = root.GetComponentInChildren<GMInventory>();
        inv.itemListGridTRS.gameObject.AddComponent<UIGrid>();
        inv.itemListGridTRS.gameObject.AddComponent<UIPanel>();   // the scroll view's panel: a dragged item draws above it
        inv.itemListGridTRS.localPosition = new Vector3(0, -3, 0);   // below the character: a drop there equips nothing
        // The grid gets forty children, named 0 to 39, each with a filled GMDragInvenItem.
        Filler.AddKids(inv.itemListGridTRS.gameObject, "40:GMDragInvenItem");
        var shop = root.GetComponentInChildren<GMShop>();
        // The shop gets its own loader instance, filled from the shop table asset.
        shop.shopLoader = ScriptableObject.CreateInstance<GMShopLoader>();
        shop.shopLoader.LoadData(Resources.Load<TextAsset>("Table/GMShopLoader"));
        var jobs = new[] { GMData.JOB.WORKER, GMData.JOB.WARRIOR, GMData.JOB.CHEF, GMData.JOB.THIEF };
        for (int i = 0; i < jobs.Length; i++)   // the legend packs, on the package tab
        {
            // The four legend slots go under the package tab, named 1 to 4. Each takes its job and
            // a product id ending in the same number, and is filled once these fields are set.
            var legend = Filler.Child(shop.tapContents2, "Legend Slot " + (i + 1)).AddComponent<GMLegendItemSlot>();
            legend.job = jobs[i];
            legend.sku_ = "com.meldeto.dwarflikegold.lg_package_" + (i + 1);
            Filler.Fill(legend);
        }
        root.AddComponent<GMPauseProcess>();
        // This is the collider added to the sculpt touch area above.
        s.sculptUI.touchBoxcollider = s.sculptTouchArea.GetComponent<BoxCollider>();


        // Each POPUP_TYPE that has a class in popupTypes gets a separate template root with no
        // parent, and types without an entry are skipped. Several types share a class, such as the
        // four legend popups.
        foreach (POPUP_TYPE t in Enum.GetValues(typeof(POPUP_TYPE)))
        {
            Type c;
            if (!popupTypes.TryGetValue(t, out c)) continue;
            var p = Filler.Child(null, t.ToString());
            var popup = (GMPopupBase)Place(p, c);
            popup._popupType = t;
            if (c == typeof(GMCouponPopup)) p.AddComponent<LorralioCoupon>();
            // These popups get a "lock Sprite" child before FillAll, so the fill sees it.
            if (c == typeof(GMBossActionLockPopup) || c == typeof(GMBossActionPopup) || typeof(GMMiniGamePopupBase).IsAssignableFrom(c))
                Filler.Child(p, "lock Sprite");
            FillAll(p);
            // Popup runs after FillAll because it reads fields the fill created.
            Popup(p);
            s._popupPrefab.Add(p.transform);
        }
    }

    /// <summary>A popup's own values and its animators' event receivers.</summary>
    static void Popup(GameObject p)
    {
        var ani = p.GetComponent<GMAnimationPopup>();
        if (ani != null)
            foreach (var a in new[] { ani.levelUP, ani.Win, ani.Lose, ani.BattleStart })
            {
                a.name = a == ani.levelUP ? "Levelup" : a == ani.BattleStart ? "Battle_Start" : a.name;   // the names GMAnimationPopup_func checks
                a.gameObject.AddComponent<GMAnimationPopup_func>();
            }
        if (ani != null) ani.LocalChange_lv.ID = "UI_PLAYER_LEVEL";
        var mineral = p.GetComponent<GMMineralMiniGamePopup>();
        if (mineral == null) return;
        mineral._barSprite.width = 550;   // the arrow runs from 2 to 550
        // The bar width and the three area widths set the ranges in which the popup's arrow moves
        // and lands.
        mineral._coinArea.width = mineral._dragonArea.width = mineral._mineralArea.width = 60;
        mineral.dwarfMoveSpeed = 200f;
        // The dwarf animator's object gets GMMiniGameDwarfAniFunc, so Clips.Of plays the swing
        // clip there while State is 1. Placing it records it for later fills.
        Filler.Fill(Filler.Add<GMMiniGameDwarfAniFunc>(mineral._dwarfAnimator.gameObject));
    }

    static GMMinimapBot Bot<T>(GMMinimap map, GMMinimap.MINI_TYPE type) where T : GMMinimapBot
    {
        // Each bot is placed on a child of the minimap, named after its type.
        var b = Filler.Add<T>(Filler.Child(map.gameObject, typeof(T).Name));
        b.type = type;
        return b;
    }

    /// <summary>
    /// POPUP_TYPE values missing from this map get no popup template at all.
    /// </summary>
    static readonly Dictionary<POPUP_TYPE, Type> popupTypes = new Dictionary<POPUP_TYPE, Type>
    {
        { POPUP_TYPE.YesOrNo, typeof(GMYesNoPopup) }, { POPUP_TYPE.TextOk, typeof(GMMessagePopup) },
        { POPUP_TYPE.GameEnd, typeof(GMExitPopup) }, { POPUP_TYPE.MakeSuccess, typeof(GMMakeSuccessPopup) },
        { POPUP_TYPE.MakeLoading, typeof(GMMakeLoadingPopup) }, { POPUP_TYPE.Party_Info, typeof(GMPartyInfoPopup) },
        { POPUP_TYPE.YesOrNoText, typeof(GMYesNoTextPopup) }, { POPUP_TYPE.YesOrNoSkillCard, typeof(GMSkillCardPopup) },
        { POPUP_TYPE.YesOrNoShopItem, typeof(GMShopItemPopup) }, { POPUP_TYPE.YesOrNoShopCardPac, typeof(GMShopCardPopup) },
        { POPUP_TYPE.ChestPopup, typeof(GMChestOpenPopup) }, { POPUP_TYPE.CHESTListPopup, typeof(GMChestListPopup) },
        { POPUP_TYPE.CardPacOpen, typeof(GMCardPacOpenPopup) }, { POPUP_TYPE.RecipeTake, typeof(GMTakeRecipePopup) },
        { POPUP_TYPE.Notice, typeof(GMNoticePopup) }, { POPUP_TYPE.BOSS, typeof(GMBossActionPopup) },
        { POPUP_TYPE.ANIMATION_POPUP, typeof(GMAnimationPopup) }, { POPUP_TYPE.MINI_GAME, typeof(GMMineralMiniGamePopup) },
        { POPUP_TYPE.INVEN_ITEM_INFO, typeof(GMInvenItemPopup) }, { POPUP_TYPE.INVEN_MATERIAL_INFO, typeof(GMInvenMaterialPopup) },
        { POPUP_TYPE.RECIPE_BASE, typeof(GMRecipeBasePopup) }, { POPUP_TYPE.RECIPE_ITEM, typeof(GMRecipeItemPopup) },
        { POPUP_TYPE.RECIPE_MATERIAL, typeof(GMRecipeMaterialPopup) }, { POPUP_TYPE.COUNT_POPUP, typeof(GMCountPopup) },
        { POPUP_TYPE.BOSS_END_LOCK, typeof(GMBossActionEndPopup) }, { POPUP_TYPE.GEM_MINIGAME, typeof(GMGemMinigamePopup) },
        { POPUP_TYPE.ITEM_TAKE, typeof(GMTakeItemPopup) }, { POPUP_TYPE.FIND_CHARACTER, typeof(GMCharacterFindPopup) },
        { POPUP_TYPE.JORMUNGAND_GRADE, typeof(GMJormungandGradePopup) }, { POPUP_TYPE.INVENTORY_BUY, typeof(GMInventoryBuyPopup) },
        { POPUP_TYPE.LOCK, typeof(GMBossActionLockPopup) }, { POPUP_TYPE.OPTION, typeof(GMOptionPopup) },
        { POPUP_TYPE.COUPON, typeof(GMCouponPopup) }, { POPUP_TYPE.TEXT_OK_CALLBACK, typeof(GMTextCallBackPopup) },
        { POPUP_TYPE.CARD_LOADING, typeof(GMMakeLoadingPopup) }, { POPUP_TYPE.ITEM_TAKE_MESSAGE, typeof(GMTakeItemMessagePopup) },
        { POPUP_TYPE.LEGEND_POPUP_1, typeof(GMShopLegendInfoPopup) }, { POPUP_TYPE.LEGEND_POPUP_2, typeof(GMShopLegendInfoPopup) },
        { POPUP_TYPE.LEGEND_POPUP_3, typeof(GMShopLegendInfoPopup) }, { POPUP_TYPE.LEGEND_POPUP_4, typeof(GMShopLegendInfoPopup) },
        { POPUP_TYPE.QUEST, typeof(GMHomeQuestUI) }, { POPUP_TYPE.TRADE, typeof(GMHomeTradeUI) }, { POPUP_TYPE.ANDVARY, typeof(GMAndvaryUI) },
    };

    static void BattleScene(GameObject root)
    {
        root.AddComponent<UIRoot>();
        // The fill must come first, because _battleManager._ui and its awaiter slots only exist
        // after it.
        FillAll(root);
        var ui = root.GetComponent<GMBattleScene>()._battleManager._ui;
        ui.stealMsg.gameObject.AddComponent<UIWidget>();   // the banner the steal tween fades
        // awaiterPlayer is sized 4 in Sizes, so index 3 is its last slot.
        var face = ui.awaiterPlayer[3];   // the slot the tutorial lifts
        face.name = "Battle Character Face X 86_P (4)";
        face.gameObject.AddComponent<GMTUtorialContainer>();
        face.gameObject.AddComponent<UIPanel>();
    }

    // ---- prefabs ----

    static void Prefabs(GameObject battle)
    {
        // Each Register makes a template loadable under that Resources path. That is why the
        // Resources.Load calls below can find TOP and BOT.
        Register("Prefab/UI Root - Loading", Template<GMLoadingUI>("UI Root - Loading", g => g.AddComponent<UIRoot>()));
        Register("Prefab/AudioSource", Plain("AudioSource", typeof(AudioSource)));
        Register("Prefab/Tutorial Panel", Template<GMTutorialUI>("Tutorial Panel", TutorialPanel));
        Register("Prefab/MapMaker", Template<GMMapMaker>("MapMaker", MapMaker));
        Register("Prefab/Stage/TOP", Plain("TOP", typeof(SpriteRenderer)));
        Filler.Child(Resources.Load<GameObject>("Prefab/Stage/TOP"), "Deco").AddComponent<SpriteRenderer>();
        Register("Prefab/Stage/MID", Plain("MID", typeof(SpriteRenderer)));
        Register("Prefab/Stage/BOT", Template<GMBotContainer>("BOT", g => g.AddComponent<SpriteRenderer>()));
        // The Boss child, with its Animator, goes under the object of the BOT container's bossPos.
        Filler.Child(Resources.Load<GMBotContainer>("Prefab/Stage/BOT").bossPos.gameObject, "Boss").AddComponent<Animator>();
        // The sculpt sprites load from the paths Sculpt/1 to Sculpt/4.
        Register("Prefab/Sculpt", Template<GMSculpt>("Sculpt", g => g.GetComponent<GMSculpt>().scluptSpriteList =
            Enumerable.Range(1, 4).Select(i => Resources.Load<Sprite>("Sculpt/" + i)).ToArray()));

        // A single SpawnPool root holds one GMSpawn per pool name. Each spawn's _prefab is a
        // filled template carrying the listed type.
        var pool = Filler.Child(null, "SpawnPool");
        var pools = new Dictionary<string, Type>
        {
            { "MiningEffect", typeof(GMMiningEffect) }, { "Touch Particle", typeof(GMParticleEffect) },
            { "Dwarf exhausted", typeof(GMDwarfExhausted) }, { "Material", typeof(GMMaterial) },
            { "Exclamation mark", typeof(GMExclamationMark) }, { "Damage Number", typeof(GMBattleDamageLabel) },
            { "Cri Number", typeof(GMBattleDamageLabel) }, { "Miss Number", typeof(GMBattleMissLabel) },
            { "Touch_battle", typeof(ParticleSystem) },
        };
        foreach (var e in pools)
        {
            var sp = Filler.Child(pool, e.Key).AddComponent<GMSpawn>();
            sp.SpawnpoolName = e.Key;
            sp._prefab = Plain(e.Key, e.Value).transform;
        }
        Register("Prefab/SpawnPool", pool);

        // The list starts with two fixed names and adds each distinct non-empty baEffect and
        // baUIEffect from the skill table. Each name is registered as a ParticleSystem prefab
        // under MineEffect/.
        var effects = new List<string> { "P_11021", "P_Fail" };
        foreach (var d in ZKCSV.Read(Resources.Load<TextAsset>("Table/GMDwarfSkillLoader")))
            foreach (var k in new[] { "baEffect", "baUIEffect" })
                if (d[k].ToString() != "" && !effects.Contains(d[k].ToString())) effects.Add(d[k].ToString());
        foreach (var name in effects) Register("MineEffect/" + name, Plain(name, typeof(ParticleSystem)));
        // battleEffect keeps the order of the effects list. It is set on the battle template, so
        // every live BATTLE copy gets the array.
        battle.GetComponent<GMBattleScene>().battleEffect = effects.Select(n => Resources.Load<Transform>("MineEffect/" + n)).ToArray();
    }

    static void TutorialPanel(GameObject g)
    {
        var t = g.GetComponent<GMTutorialUI>();
        t.objectGroupTRS = Filler.Child(g, "objectGroupTRS").transform;
        var id = Filler.Child(t.objectGroupTRS.gameObject, "ID Input");
        Filler.Add<GMTutorialID_Input>(id);
        // ID Input and UI Panel start switched off. FillAll switches them on while filling and off
        // again afterwards.
        id.SetActive(false);
        Filler.Child(t.objectGroupTRS.gameObject, "UI Panel").SetActive(false);
        t.fadeInOutPanel = Filler.Child(g, "fadeInOutPanel").AddComponent<UIPanel>();
        Filler.Child(t.fadeInOutPanel.gameObject, "Sprite").AddComponent<UISprite>();
        var text = Filler.Child(Filler.Child(t.objectGroupTRS.gameObject, "Talk"), "textLabel");   // the text box: ON Talk rows show it, ObjectAllOff hides it
        t.textLabel = text.AddComponent<UILabel>();
        t.typeEffect = text.AddComponent<TypewriterEffect>();
        // The wiring component goes on the panel root, next to GMTutorialUI.
        g.AddComponent<TypewriterWiring>();
    }

    /// <summary>The scene's event wiring of the typewriter's end to GMTutorialUI.FinishEffect, made on each copy.</summary>
    public class TypewriterWiring : MonoBehaviour
    {
        /// <summary>
        /// The callback is added in Awake, so each copy's list points at that copy's own
        /// GMTutorialUI.
        /// </summary>
        void Awake() { var t = GetComponent<GMTutorialUI>(); t.typeEffect.onFinished.Add(t.FinishEffect); }
    }

    static void MapMaker(GameObject g)
    {
        var m = g.GetComponent<GMMapMaker>();
        m._blockSprite = Resources.Load<Sprite>("Sprite/block");
        m._intervalVec = new Vector3(10f, 10f, 5f);
        // Each of these prefabs is a separate filled root, not a child of the MapMaker.
        m._blockPrefab = Template<GMBlock>("Block", b => b.AddComponent<SpriteRenderer>()).transform;
        m._patternPrefab = Template<GMPattern>("Pattern").transform;
        m._monsterPrefab = Template<GMMonster>("Monster").transform;
        m._highMonsterPrefab = Template<GMMonster>("High Monster").transform;
        // The chest is a GMMonster template that also carries GMChest. Clips.Of plays the chest
        // light clip for it, and Self wires GMChest._animator to its own object.
        m._chestPrefab = Template<GMMonster>("Chest", c => Filler.Add<GMChest>(c)).transform;
        m._gemStonePrefab = Plain("GemStone", typeof(SpriteRenderer)).transform;
        m._mineralPrefab = Plain("Mineral", typeof(SpriteRenderer)).transform;
        m._bossMonsterPrefab = Template<GMMonster>("Boss Monster").transform;
        m._dwarfPrefab = Template<GMDwarf>("Dwarf", d =>
        {
            var body = Filler.Child(d, "Body");
            // The animator sits on the Body child, next to GMDwarfAniFunc, so Clips.Of gives it
            // the dwarf clips. The field is set by hand before the template's fill.
            d.GetComponent<GMDwarf>()._animator = body.AddComponent<Animator>();
            Filler.Add<GMDwarfAniFunc>(body);
        }).transform;
    }

    // ---- helpers ----

    /// <summary>A filled template root carrying T (and what build adds); prefabs and scenes are copies of it.</summary>
    static GameObject Template<T>(string name, Action<GameObject> build = null) where T : Component
    {
        // T is placed and build runs before FillAll. The filler then finds those components in the
        // template instead of making blanks for their fields.
        var g = Filler.Child(null, name);
        Filler.Add<T>(g);
        if (build != null) build(g);
        FillAll(g);
        return g;
    }

    static GameObject Plain(string name, Type t)
    {
        var g = Filler.Child(null, name);
        Place(g, t);
        FillAll(g);
        return g;
    }

    static Component Place(GameObject g, Type t)
    {
        // This calls Filler.Add<T> by reflection for a type known only at run time, so the
        // component is recorded like one added by hand.
        return (Component)typeof(Filler).GetMethod("Add").MakeGenericMethod(t).Invoke(null, new object[] { g });
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive objects. Inactive objects are
    /// switched on for the fill, and only those are switched back off afterwards.
    /// </summary>
    static void FillAll(GameObject g)
    {
        var off = new List<GameObject>();
        Activate(g.transform, off);
        foreach (var c in g.GetComponentsInChildren<Component>()) Filler.Fill(c);
        foreach (var o in off) o.SetActive(false);
    }

    static void Activate(Transform t, List<GameObject> off)
    {
        // Only objects inactive by their own flag are recorded, and the walk goes down every
        // child.
        if (!t.gameObject.activeSelf) { off.Add(t.gameObject); t.gameObject.SetActive(true); }
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i), off);
    }

    static void Register(string path, GameObject g) { EngineHost.RegisterPrefab(path, g); }

    static void Live(string scene, GameObject template)
    {
        Console.WriteLine("[scene] " + scene);
        // The copy's name is set back to the template's name, so its paths match the template's.
        var g = Object.Instantiate(template);
        g.name = template.name;
    }
}
