/*
 * Builds a mining stage from random block patterns and draws the background column behind it.
 * GMMapMaker, a scene singleton, creates PatternCount patterns of two five-by-five layers and
 * pushes each onto a stack. It then shifts itself down and has GMMapBackground tile the top,
 * middle and bottom sprites to the same depth and seat the boss on the bottom piece. The top of
 * the stack is the pattern being mined. PatternRefresh pops it once it is empty, and when no
 * pattern is left RandomBlock opens the boss popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Owns the background GameObject and the current map's sprites. MAP records which map the cached
/// sprites belong to and is updated only at the end of MakeBackGround, so after a map change each
/// cached getter reloads on its next read.
/// </summary>
[Serializable]
public class GMMapBackground
{
  int MAP;
  Sprite _topDecoSprite;
  Sprite _topSprite;
  Sprite _midSprite;
  Sprite _botSprite;
  Sprite _battleSprite;

  /// <summary>
  /// Unloads the previously held sprite before loading the one at path. Only the local copy is
  /// cleared, so the caller must store the returned sprite.
  /// </summary>
  Sprite SpriteLoad(Sprite sprite, string path)
  {
    if( sprite != null )
    {
      Resources.UnloadAsset(sprite);
      sprite = null;
    }
    return Resources.Load<Sprite>(path);
  }
  Sprite TopDecoSprite{
    get{
      // The sprite reloads when nothing is cached or when the player's map differs from MAP; for
      // map 3 the path is StageBackGroundImage/3/bg3_up. The other cached getters follow the same
      // rule with the suffixes _start, _loop and _finish.
      if(_topDecoSprite == null || MAP != GMData.Player.Playdata.MAP )
      {
        string cPath = "StageBackGroundImage/" + GMData.Player.Playdata.MAP +"/bg" + GMData.Player.Playdata.MAP + "_up";
        _topDecoSprite = SpriteLoad(_topDecoSprite, cPath);
      }
      return _topDecoSprite;
    }
  }
  Sprite TopSprite{
    get{
      if(_topSprite == null || MAP != GMData.Player.Playdata.MAP )
      {
        string cPath = "StageBackGroundImage/" + GMData.Player.Playdata.MAP+"/bg" + GMData.Player.Playdata.MAP + "_start";
        _topSprite = SpriteLoad(_topSprite, cPath);
      }
      return _topSprite;
    }
  }
  Sprite MidSprite{
    get{
      if(_midSprite == null || MAP != GMData.Player.Playdata.MAP )
      {
        string cPath = "StageBackGroundImage/" + GMData.Player.Playdata.MAP +"/bg" + GMData.Player.Playdata.MAP + "_loop";
        _midSprite = SpriteLoad(_midSprite, cPath);
      }
      return _midSprite;
    }
  }

  Sprite BotSprite{
    get{
      if(_botSprite == null || MAP != GMData.Player.Playdata.MAP )
      {
        string cPath = "StageBackGroundImage/" + GMData.Player.Playdata.MAP+"/bg" + GMData.Player.Playdata.MAP + "_finish";
        _botSprite = SpriteLoad(_botSprite, cPath);
      }
      return _botSprite;
    }
  }
  public Sprite BattleSprite{
    get{
      // Unlike the other sprites, the boss sprite is unloaded and reloaded on every read, whatever
      // MAP holds.
      string cPath = "StageBackGroundImage/" + GMData.Player.Playdata.MAP+"/bg" + GMData.Player.Playdata.MAP + "_boss";
      _battleSprite = SpriteLoad(_battleSprite, cPath);
      return _battleSprite;
    }
  }

  /// <summary>
  /// Each of these prefab getters loads from Resources again on every read; nothing is cached.
  /// </summary>
  Transform _topPrefab{
    get{
      string cPrefabPath = "Prefab/Stage/" + "TOP";
      return Resources.Load<Transform>(cPrefabPath);
    }
  }
  Transform _midPrefab{
    get{
      string cPrefabPath = "Prefab/Stage/" + "MID";
      return Resources.Load<Transform>(cPrefabPath);
    }
  }
  Transform _botPrefab{
    get{
      string cPrefabPath = "Prefab/Stage/" + "BOT";
      return Resources.Load<Transform>(cPrefabPath);
    }
  }
  [HideInInspector]
  public Transform _bossMonsterTRS;
  [HideInInspector]
  public List<Transform> _dwarfBossPosition = new List<Transform>();
  [HideInInspector]
  public GameObject targetObject;
  public float MaxMapY;
  /// <summary>
  /// Must run before MakeBackGround or Clear, because both use targetObject.
  /// </summary>
  public void Init()
  {
    targetObject = new GameObject();
    targetObject.name = "BackGround";
  }

  public void Clear()
  {
    // Dwarves are detached first because destroying a GameObject also destroys its children.
    GMData.Character[] party = GMData.Player.party.GetPartyList;
    for(int i = 0; i < party.Length; i++)
    {
      if(party[i] != null && party[i].DWARF != null)
      {
        party[i].DWARF._thisTRS.parent = null;
      }
    }
    Transform targetTRS = targetObject.transform;
    // Destroy is deferred to the end of the frame, so childCount stays the same during this loop
    // and every child is visited.
    for(int i = 0; i < targetTRS.childCount; i++ )
    {
      UnityEngine.Object.Destroy(targetTRS.GetChild(i).gameObject);
    }
  }
  /// <summary>
  /// Places the top piece at pos and returns pos.y minus the piece's height; a piece at 80 that is
  /// 30 tall returns 50. The piece's first child receives the decoration sprite.
  /// </summary>
  float MakeTop(Transform targetTRS, Vector3 pos)
  {
    float yPos = pos.y;
    SpriteRenderer newTop = MyUtil.UnityResources.Instantiate<SpriteRenderer>(_topPrefab, targetTRS, pos);
    newTop.sprite = TopSprite;
    yPos -= newTop.bounds.size.y;
    SpriteRenderer Deco = newTop.transform.GetChild(0).GetComponent<SpriteRenderer>();
    Deco.sprite = TopDecoSprite;
    return yPos;
  }

  /// <summary>
  /// Stacks middle pieces downward from pos and adds another only while one more piece plus the
  /// bottom piece still ends above yPos. With pos.y 50, middle height 20, bottom height 30 and yPos
  /// -60, pieces go at 50, 30, 10 and -10, and the method returns -30. The first piece is always
  /// created.
  /// </summary>
  float MakeMid(SpriteRenderer botRenderer, Transform targetTRS, Vector3 pos, float yPos)
  {
    Vector3 MidPos = pos;
    SpriteRenderer newMid = MyUtil.UnityResources.Instantiate<SpriteRenderer>(_midPrefab, targetTRS, pos);
    newMid.sprite = MidSprite;
    while(MidPos.y - botRenderer.bounds.size.y - newMid.bounds.size.y > yPos)
    {
      MidPos.y -= newMid.bounds.size.y;
      newMid = MyUtil.UnityResources.Instantiate<SpriteRenderer>(_midPrefab, targetTRS, MidPos);
      newMid.sprite = MidSprite;
    }
    MidPos.y -= newMid.bounds.size.y;
    return MidPos.y;
  }
  /// <summary>
  /// Sets up the bottom piece's boss anchor for the current stage's boss. When both the monster and
  /// an animator are found, the animator gets that monster's controller and the IDLE state. The
  /// piece's player anchors then replace the previous dwarf positions.
  /// </summary>
  void SetBossMonster(Transform bot)
  {
    GMBotContainer bossContainer = bot.GetComponent<GMBotContainer>();
    _bossMonsterTRS = bossContainer.bossPos;
    GMData.MonsterDB monsterDB = GMDBData.instance._monsterLoader.FindItem(GMMapMaker.CurrentBlockData.stageData.boss.MonsterID);
    Animator animator = _bossMonsterTRS.GetComponentInChildren<Animator>();
    if(monsterDB != null && animator != null)
    {
      animator.runtimeAnimatorController = monsterDB.controller;
      animator.SetInteger("State", (int)GMData.AnimationType.IDLE);
    }

    _dwarfBossPosition.Clear();
    if(bossContainer != null)
    {
      for(int i = 0; i < bossContainer.playerPos.Length; i++)
      {
        _dwarfBossPosition.Add(bossContainer.playerPos[i]);
      }
    }
  }

  /// <summary>
  /// Rebuilds the whole background. The top starts at the camera's orthographicSize plus 40, middle
  /// pieces fill down toward yPos, the bottom piece goes under them, and MaxMapY is set 60 units
  /// below it. MAP is stamped only after the getters have loaded this map's sprites.
  /// </summary>
  public void MakeBackGround(float yPos)
  {
    Clear();
    Transform targetTRS = targetObject.transform;
    targetTRS.localScale = Vector3.one;
    targetTRS.localPosition = Vector3.zero;
    // The bottom piece is created first because MakeMid needs its height to know where to stop.
    SpriteRenderer newBot = MyUtil.UnityResources.Instantiate<SpriteRenderer>(_botPrefab, targetTRS);
    newBot.sprite = BotSprite;
    Transform botTRS = newBot.transform;
    Vector3 pos = Vector3.up * Camera.main.orthographicSize;
    pos.y += 40f;

    pos.y = MakeTop(targetTRS, pos);
    pos.y = MakeMid(newBot, targetTRS, pos, yPos);
    botTRS.position = pos;
    SetBossMonster(botTRS);
    MaxMapY = pos.y - 60f;
    MAP = GMData.Player.Playdata.MAP;
    // Releases assets that are no longer referenced after the rebuild.
    Resources.UnloadUnusedAssets();
  }
}

public class GMMapMaker : MonoBehaviour {
  [Serializable]
  public struct BlockCount{
    public int X, Y, Z;
  }

  /// <summary>
  /// _Instance is set in Awake. The static accessors below return null before that, and also when
  /// the stack is empty.
  /// </summary>
  private static GMMapMaker _Instance = null;
  public static GMMapMaker Instance
  {
    get{
      return _Instance;
    }
  }
  public Transform BossMonsterTRS
  {
    get{
      return makeBackGround._bossMonsterTRS;
    }
  }
  /// <summary>
  /// Each read copies the list into a new array.
  /// </summary>
  public Transform[] BossDwarfPosition
  {
    get{
      return makeBackGround._dwarfBossPosition.ToArray();
    }
  }
  Transform _thisTRS;
  /// <summary>
  /// makeBackGround.Init must come before PatternNewMap, whose InitMap call clears and rebuilds the
  /// background under targetObject.
  /// </summary>
  void Awake()
  {
    _Instance = this;
    _thisTRS = transform;
    makeBackGround.Init();
    PatternNewMap();
  }
  public static GMPattern CurrentPattern
  {
    get{
      // The top of the stack is the pattern pushed last in PatternNewMap, which is the one with
      // the highest index i.
      if(_Instance != null && _Instance._patternStack.Count > 0)
      {
        return _Instance._patternStack.Peek();
      }
      return null;
    }
  }
  /// <summary>
  /// PatternArray lists patterns in pop order, so the entry after CurrentPattern is the one that
  /// becomes current when it is popped. When only one pattern is left, the result is null.
  /// </summary>
  public static GMPattern NextPattern
  {
    get{
      if(PatternArray == null)
      {
        return null;
      }
      for(int i = 0; i < PatternArray.Length; i++ )
      {
        if(PatternArray[i] == CurrentPattern && i +1 < PatternArray.Length)
        {
          return PatternArray[i+1];
        }
      }
      return null;
    }
  }
  public static GMPattern[] PatternArray
  {
    get{
      if(_Instance != null && _Instance._patternStack.Count > 0)
      {
        // Stack.ToArray returns the patterns top first, and each call makes a new array.
        return _Instance._patternStack.ToArray();
      }
      return null;
    }
  }
  public static GMData.BlockData CurrentBlockData
  {
    get{
      if(Instance == null) return null;
      if(GMDBData.instance._blockLoader == null) return null;
      // Looks up the block data for the player's current MAP and StageName. The result is null
      // when no entry is found or when the instance or block loader is missing.
      GMData.BlockData temp = GMDBData.instance._blockLoader.FindBlockData(GMData.Player.Playdata.MAP, GMData.Player.Playdata.StageName);
      if( temp != null)
      {
        return temp;
      }
      return null;
    }
  }
  public GMMapBackground makeBackGround = new GMMapBackground();
  public BlockCount _blockCount;
  public Vector3 _intervalVec = Vector3.zero;
  public Sprite _blockSprite;
  public Transform _blockPrefab;
  public Transform _patternPrefab;
  public Transform _monsterPrefab;
  public Transform _highMonsterPrefab;
  public Transform _gemStonePrefab;
  public Transform _mineralPrefab;
  public Transform _chestPrefab;
  public Transform _dwarfPrefab;
  public Transform _bossMonsterPrefab;
  private Stack<GMPattern> _patternStack = new Stack<GMPattern>();
  float _lastYPos = 0f;

  const int BLOCK_X = 5;
  const int BLOCK_Y = 2;
  const int BLOCK_Z = 5;
  [HideInInspector]
  public int PatternCount = 0;
  /// <summary>
  /// Extra depth added below the last block row before the map is shifted; _blockOffset is
  /// subtracted from it.
  /// </summary>
  public const float lastYPlusValue = 40f;
  public float _blockOffset = 0;
  /// <summary>
  /// Counts the patterns cleared so far. CameraPos uses it and BlockSave stores it.
  /// </summary>
  int _patternDeleteCount = 0;

  public Popup.BossActioinData bossActionData = new Popup.BossActioinData();
  public bool NoMonster = false;
  public float TestLuck = 10f;
  /// <summary>
  /// Detaches the dwarves, destroys every pattern under this object, empties the stack and resets
  /// the cleared count to zero. It runs first in PatternNewMap, so old patterns never stay on the
  /// stack.
  /// </summary>
  public void ClearChidPattern()
  {
    for(int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
    {
      if( GMData.Player.party.GetPartyList[i] != null &&  GMData.Player.party.GetPartyList[i].DWARF != null){
        GMData.Player.party.GetPartyList[i].DWARF._thisTRS.parent = null;
      }
    }
    _patternDeleteCount = 0;
    GMData.Character[] characters = GMData.Player.party.GetPartyList;
    for(int i = 0; i < characters.Length; i++)
    {
      if(characters[i] != null && characters[i].DWARF != null)
      {
        characters[i].DWARF._thisTRS.parent = null;
      }
    }
    for(int i = 0; i < _thisTRS.childCount; i++)
    {
      Transform childTrs = _thisTRS.GetChild(i);
      if(childTrs != null)
      {
        Destroy(childTrs.gameObject);
      }
    }
    _patternStack.Clear();
  }
  /// <summary>
  /// Instantiates the pattern prefab as a child at the given z and pushes its GMPattern, so the
  /// newest pattern becomes CurrentPattern.
  /// </summary>
  public Transform NewPattern(string Name, float zPos)
  {
    Transform makePattern = _patternPrefab;
    Transform tempTRS = MyUtil.UnityResources.Instantiate<Transform>(makePattern, _thisTRS, new Vector3(0, 0, zPos));
    tempTRS.name = Name;
    GMPattern tempComp = tempTRS.GetComponent<GMPattern>();
    _patternStack.Push(tempComp);
    return tempTRS;
  }
  /// <summary>
  /// The parent must carry a GMPattern, because the new block is registered through AddBlock.
  /// </summary>
  public GMBlock NewBlock(Transform parent, Vector3 pos)
  {
    Transform makeBlock = _blockPrefab;
    GMBlock newBlock = MyUtil.UnityResources.Instantiate<GMBlock>(makeBlock, parent, pos);

    GMPattern patternComp = parent.GetComponent<GMPattern>();
    patternComp.AddBlock(newBlock);
    return newBlock;
  }

  public void PatternNewMap()
  {
    ClearChidPattern();
    float yPos = 0;
    GMPatternFloor pFloor = null;
    GMData.BlockData blockData = CurrentBlockData;
    PatternCount = blockData.stageData.patternCount;
    for(int i = 0; i < PatternCount; i++ )
    {
      int monsterID = 0; 
      // Random.Range with integers excludes the upper bound, so monster1 and monster2 are equally
      // likely. The chosen monster's isHeight decides which pattern pool is drawn from.
      if(UnityEngine.Random.Range(0, 2) == 0){
        pFloor = blockData.stageData.monster1.isHeight == true ? 
          GMDBData.instance._patternLoader.GetPattern_HeightMonster() : GMDBData.instance._patternLoader.GetPattern_NormalMonster();
        monsterID = blockData.stageData.monster1.MonsterID;
      } else{
        pFloor = blockData.stageData.monster2.isHeight == true ? 
          GMDBData.instance._patternLoader.GetPattern_HeightMonster() : GMDBData.instance._patternLoader.GetPattern_NormalMonster();
        monsterID = blockData.stageData.monster2.MonsterID;
      }
      GMPatternData curPattern = pFloor.RandomPattern;
      // For i = 0 the name is the pattern's MAP_CODE followed by _01.
      string sName = string.Format("{0}_{1}", curPattern.MAP_CODE, (i + 1).ToString("D2"));
      // Each pattern's z is i times -0.05. Its blocks' local z spans -0.025 to 0.024, so
      // neighbouring patterns never overlap in z.
      Transform newPattern = NewPattern(sName, (float)(i*2*(5*5)) * -0.001f);
      for (int j = 0; j < 2; j++)
      {
        // j = 0 is the low layer and j = 1 the high layer; each array holds 25 types indexed x*5 +
        // y.
        GMPatternData.BLOCK_TYPE[] blockTypes = j == 0 ? curPattern.Block_low : curPattern.Block_high;
        for(int x = 0; x < 5; x++)
        {
          for(int y = 0; y < 5; y++)
          {
            Vector3 Pos = Vector3.zero;
            // For x 1, y 2, j 0 and i 0, the block sits at x = _intervalVec.x and y = 3 ×
            // _intervalVec.z, with local z 0.007. The same cell on the high layer is
            // _intervalVec.y higher, with z -0.018.
            Pos.x = (y * _intervalVec.x) + (-x * _intervalVec.x);
            Pos.y = (y * _intervalVec.z) + (x * _intervalVec.z) + (j* _intervalVec.y) + (i * (_intervalVec.y * 2));
            Pos.z = (-(25*j)+((5*x + y))) * 0.001f;
            GMPatternData.BLOCK_TYPE curBlock = blockTypes[x*5 + y];
            // A MONSTER_HIGH entry in the high layer gets no block, and yPos is not updated for
            // that cell.
            if(curBlock == GMPatternData.BLOCK_TYPE.MONSTER_HIGH && j == 1){
              continue;
            }
            GMBlock thisBlock = NewBlock(newPattern, Pos);
            if(thisBlock != null)
            {
              // NoMonster turns every block into a plain block. Otherwise only the last pattern
              // does so, and only once GMIntro.Start has run and the tutorial flag asks for it.
              if( NoMonster == true ) curBlock = GMPatternData.BLOCK_TYPE.BLOCK;
              else if(i+1 >= PatternCount &&  GMIntro.isIntroSceneStart )
              {
                if( GMTutorialManager.IsLastPatternNoMonster == true ) curBlock = GMPatternData.BLOCK_TYPE.BLOCK;
              }
              thisBlock.Init(curBlock);
              if(curBlock == GMPatternData.BLOCK_TYPE.MONSTER || curBlock == GMPatternData.BLOCK_TYPE.MONSTER_HIGH)
              {
                // Only monster blocks receive the monster ID chosen for this pattern.
                thisBlock.SetMonsterID(monsterID);
              }
            }
            // yPos ends as the y of the last block placed, normally the high-layer cell at x 4, y
            // 4 of the last pattern.
            yPos = Pos.y;
          }
        }
      }
    }
    // A last row at y 100 with offset 0 gives -140. The map is shifted down by that amount, and
    // the background is filled down to the same value.
    yPos += lastYPlusValue - _blockOffset;
    yPos = -yPos;
    InitMap(_patternDeleteCount, yPos);
    GMSceneManager.SceneMgr.PlayScene.InitCameraPos();
    GMSceneManager.SceneMgr.UiScene.attributeRelationship.Refresh(blockData.attribute[0]);
    // The camera starts only when no active object tagged Title is found.
    if(GameObject.FindWithTag("Title") == null || GameObject.FindWithTag("Title").activeSelf == false )
    {
      GMSceneManager.SceneMgr.PlayScene.StartCamera();
    }
  }
  /// <summary>
  /// Takes the same two values that BlockSave records. It stores them, moves this object to yPos
  /// and rebuilds the background down to that depth.
  /// </summary>
  public void InitMap(int patternDeleteCount, float yPos)
  {
    _lastYPos = yPos;
    _patternDeleteCount = patternDeleteCount;
    _thisTRS.localPosition = Vector3.up * yPos;
    makeBackGround.MakeBackGround(_lastYPos);
  }
  /// <summary>
  /// Finds the block's pattern through its parents and removes the block from it. A block outside
  /// any pattern is ignored.
  /// </summary>
  public static void BlockDelete(GMBlock block)
  {
    GMPattern curPattern = block.GetComponentInParent<GMPattern>();
    if( curPattern != null)
    {
      curPattern.DeleteBlock(block);
    }
  }
  /// <summary>
  /// Acts only on an emptied pattern while the stack is non-empty. Every second cleared pattern
  /// moves the camera, so counts 1 to 4 move it at 2 and 4. The stack top is popped rather than the
  /// argument, so callers must pass the current pattern. As in Clear, dwarves are detached before
  /// the pattern is deleted.
  /// </summary>
  public void PatternRefresh(GMPattern pattern)
  {
    if( pattern._blockList.Count <= 0 && _patternStack.Count > 0)
    {
      _patternDeleteCount++;
      if(_patternDeleteCount % 2 == 0)
      {
        CameraPos();
      }
      _patternStack.Pop();
      GMData.Character[] party = GMData.Player.party.GetPartyList;
      for(int i = 0; i < party.Length; i++)
      {
        if(party[i] != null && party[i].DWARF != null)
        {
          party[i].DWARF._thisTRS.parent = null;
        }
      }
      if(pattern != null)
      {
        pattern.DeletePattern();
      }
    }
  }
  /// <summary>
  /// Moves the camera down one block-sprite height per cleared pattern, capped at PatternCount.
  /// With height 10, PatternCount 5 and 4 cleared, the target y is -40; once the count passes
  /// PatternCount, the target is MaxMapY instead.
  /// </summary>
  void CameraPos()
  {
    Vector3 Pos = Vector3.zero;
    Pos.x = 0;
    Pos.y = -(_blockSprite.bounds.size.y * Mathf.Min(_patternDeleteCount, PatternCount));
    Pos.z = -100;

    if(_patternDeleteCount > PatternCount)
    {
      Pos.y = makeBackGround.MaxMapY;
    }
    GMSceneManager.SceneMgr.PlayScene.MoveCamera(Pos);
  }
  /// <summary>
  /// Creates a dwarf for each party member that lacks one, rebuilds it from the member's ID and
  /// sets its animation speed to the member's minerSpeed. The talk and hospital UIs are then
  /// refreshed if present.
  /// </summary>
  public void DwarfRefresh()
  {
    for(int i = 0; i < GMData.Player.party.GetPartyList.Length; i++)
    {
      if(GMData.Player.party.GetPartyList[i] != null)
      {
        if(GMData.Player.party.GetPartyList[i].DWARF == null)
        {
          GMData.Player.party.GetPartyList[i].DWARF = MyUtil.UnityResources.Instantiate<GMDwarf>(_dwarfPrefab);
        }
        GMData.Player.party.GetPartyList[i].DWARF.SetDwarf(GMData.Player.party.GetPartyList[i].ID);
        GMData.Player.party.GetPartyList[i].DWARF._animator.speed = GMData.Player.party.GetPartyList[i].currentStats.minerSpeed;
      }
    }
    if(GMSceneManager.SceneMgr.UiScene._talkUIManager != null)
    {
      GMSceneManager.SceneMgr.UiScene._talkUIManager.OnTalkStart();
    }
    if(GMSceneManager.SceneMgr.UiScene._hospitalUI != null)
    {
      GMSceneManager.SceneMgr.UiScene._hospitalUI.PartyRefresh();
    }
  }
  /// <summary>
  /// Returns a block from the current pattern. With no pattern left, it opens the boss popup and
  /// returns null. isAction makes the popup open only once, and only while the work scene is
  /// active.
  /// </summary>
  public static GMBlock RandomBlock()
  {
    GMPattern pattern = CurrentPattern;
    if( pattern != null )
    {
      return pattern.RandomBlock;
    } else {
      Instance.bossActionData._markParent = GMSceneManager.SceneMgr.UiScene._talkUIManager.transform;
      if(GMSceneManager.SceneMgr.isAction == false && GMSceneManager.SceneMgr.isWorkScene)
      {
        GMSceneManager.SceneMgr.isAction = true;
        Popup.Manager.Open<Popup.BossActioinData>(Popup.POPUP_TYPE.BOSS, Instance.bossActionData);
      }
    }

    return null;
  }
  /// <summary>
  /// Returns block itself if the current pattern holds it, otherwise null. When more than 25
  /// entries remain, the first 25 are skipped.
  /// </summary>
  public static GMBlock FIndBlock(GMBlock block)
  {
    GMPattern pattern = CurrentPattern;
    if(pattern != null)
    {
      int startIndex = pattern._blockList.Count > 25 ? 25 : 0;
      for(int i = startIndex; i < pattern._blockList.Count; i++)
      {
        if(pattern._blockList[i] != null)
        {
          if(pattern._blockList[i] == block){
            return pattern._blockList[i];
          }
        }
      }
    }
    return null;
  }
  /// <summary>
  /// Mines every plain block of the current pattern. When 25 or fewer blocks remain, it also mines
  /// the entries from index 25 on of another pattern: the new current pattern if this damage
  /// emptied and popped the old one, otherwise NextPattern. The loops run from the end so a removal
  /// from the list does not shift entries not yet visited.
  /// </summary>
  public static void TwoLineBlockDamage(GMData.Character character, float dmg)
  {
    if(CurrentPattern != null)
    {
      if(CurrentPattern._blockList.Count > 25)
      {
        for(int i = CurrentPattern._blockList.Count - 1; i >= 0; i--)
        {
          if(CurrentPattern._blockList[i]._blockType == GMPatternData.BLOCK_TYPE.BLOCK)
          {
            CurrentPattern._blockList[i].Mining(character, dmg, false);
          }

        }
      } else {
        // Remembered so that a pop caused by the mining below can be detected.
        GMPattern curPattern = CurrentPattern;
        for(int i = CurrentPattern._blockList.Count - 1; i >= 0; i--)
        {
          if(CurrentPattern._blockList[i]._blockType == GMPatternData.BLOCK_TYPE.BLOCK)
          {
            CurrentPattern._blockList[i].Mining(character, dmg, false);
          }
        }
        if(curPattern != CurrentPattern && CurrentPattern != null)
        {
          if(CurrentPattern._blockList.Count > 25)
          {
            for(int i = CurrentPattern._blockList.Count - 1; i >= 25; i--)
            {
              if(CurrentPattern._blockList[i]._blockType == GMPatternData.BLOCK_TYPE.BLOCK)
              {
                CurrentPattern._blockList[i].Mining(character, dmg, false);
              }
            }
          }
        }else {
          if(NextPattern != null)
          {
            for(int i = NextPattern._blockList.Count - 1; i >= 25; i--)
            {
              if(NextPattern._blockList[i]._blockType == GMPatternData.BLOCK_TYPE.BLOCK)
              {
                NextPattern._blockList[i].Mining(character, dmg, false);
              }
            }
          }
        }
      }
    }
  }
  /// <summary>
  /// Stores the pattern array top first, as Stack.ToArray returns it, together with the count, the
  /// cleared count and the last y.
  /// </summary>
  public void BlockSave()
  {
    GMSvData.MapSvData saveData = new GMSvData.MapSvData();
    saveData.patternCount = PatternCount;
    saveData._patternArray = _patternStack.ToArray();
    saveData._patternDeleteCount = _patternDeleteCount;
    saveData._lastY = _lastYPos;
    GMSvData.UserSaveData.Map.SetSaveData(saveData);
  }

  /// <summary>
  /// LateUpdate runs after every Update in the frame, so the player's state advances once per frame
  /// after the other scripts.
  /// </summary>
  void LateUpdate()
  {
    GMData.Player.Update(Time.deltaTime);
  }
  public void BossRIghtMove()
  {
    Vector3 targetLocalPos = BossMonsterTRS.localPosition;
    // Places the boss at local x 35 and keeps its y and z.
    targetLocalPos.x = 35;
    BossMonsterTRS.localPosition = targetLocalPos;
  }
  public void BossDieAni()
  {
    Animator animator = BossMonsterTRS.GetComponentInChildren<Animator>();
    // Sets the boss animator's State parameter to DIE.
    animator.SetInteger("State", (int)GMData.AnimationType.DIE);
  }
  public void SnakeCamera(float duration, float amount, Action complete = null)
  {
    // Starts the shake from the main camera's current local position and passes complete, if
    // given, on to the shake.
    GMSceneManager.SceneMgr.PlayScene._snakeCamera.Shake(GMSceneManager.SceneMgr.PlayScene._mainCameraTRS.localPosition, duration, amount, complete);
  }
}
