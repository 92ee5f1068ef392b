/*
 * Saves and restores the scrolling map as encrypted JSON in MapSvData.txt: the current map and
 * stage, pattern bookkeeping, and every pattern with its blocks' type, image, HP, grade, monster
 * and position. Save can only write once SetSaveData has handed in a MapSvData snapshot. Load
 * rebuilds the scene through GMMapMaker instead: it clears existing patterns, creates each pattern
 * and its blocks, then restores each block's state. Both methods key the pattern list with
 * ToString(), which here is the default type name, so old files only match while Save and Load
 * stay on this class.
 */
using GMData;
using Boomlagoon.JSON;
using UnityEngine;

namespace GMSvData
{
    public class MapData : SaveDataBase
    {
        public const string fileName = "MapSvData.txt";

        /// <summary>
        /// Snapshot read by Save; it stays null until SetSaveData is called, and Save then writes
        /// no file.
        /// </summary>
        private MapSvData _mapSvData;

        public MapData()
        {
        }
        public void SetSaveData(MapSvData mapSvData)
        {
            _mapSvData = mapSvData;
        }

        /// <summary>
        /// 맵 데이타를 저장한다.
        /// </summary>
        public override string Save()
        {
            // BlockSave runs before the null check, so GMMapMaker saves its blocks even when no
            // snapshot is set and this method writes nothing.
            GMMapMaker.Instance.BlockSave();

            if (_mapSvData == null)
                return string.Empty;
            JSONArray patternList = new JSONArray();
            // Map number and stage name come from the live player data, not from the snapshot, so
            // they reflect the moment Save is called.
            SaveData.Add("CurrentMap", GMData.Player.Playdata.MAP);
            SaveData.Add("CurrentStage", GMData.Player.Playdata.StageName);

            SaveData.Add("PatternDeleteCount", _mapSvData._patternDeleteCount);
            SaveData.Add("PatternCount", _mapSvData.patternCount);
            SaveData.Add("LastY", _mapSvData._lastY);

            // Walks patterns from last to first, so the file lists them in reverse array order;
            // Load recreates them in file order, e.g. array [A,B,C] is written as C,B,A and
            // NewPattern is called for C first.
            for (int i = _mapSvData._patternArray.Length - 1; i >= 0; --i)
            {
                JSONObject pattern = new JSONObject();

                pattern.Add("NAME", _mapSvData._patternArray[i].name);
                pattern.Add("POS_Z", _mapSvData._patternArray[i].transform.position.z);

                {
                    JSONArray blockList = new JSONArray();

                    for (int j = 0; j < _mapSvData._patternArray[i]._blockList.Count; j++)
                    {
                        GMBlock block = _mapSvData._patternArray[i]._blockList[j];
                        
                        JSONObject jObj = new JSONObject();
                        jObj.Add("BLOCK_TYPE", block._blockType.ToString());
                        jObj.Add("BLOCK_IMAGE_TYPE", block.BLOCK_IMAGE_TYPE.ToString());
                        jObj.Add("HP", block.HP);
                        jObj.Add("MAX_HP", block.MaxHP);
                        // Block positions are local to their pattern's transform; Load passes them
                        // to BlockMake together with the rebuilt pattern as parent.
                        jObj.Add("POS_X", block._thisTRS.localPosition.x);
                        jObj.Add("POS_Y", block._thisTRS.localPosition.y);
                        jObj.Add("POS_Z", block._thisTRS.localPosition.z);
                        jObj.Add("GRADE", block.GRADE);
                        // 0 stands for no monster; Load calls SetMonsterID only for IDs above 0.
                        jObj.Add("MONSTER_ID", block._monster != null ? block._monster.ID : 0);

                        blockList.Add(jObj);
                    }
                    pattern.Add("BLOCK_LIST", blockList);
                }
                patternList.Add(pattern);
            }
            // The pattern list is stored under this object's ToString() key, and Load reads it
            // back with the same call.
            SaveData.Add(ToString(), patternList);
            // The whole object is encrypted before writing, and the encrypted text is also the
            // return value.
            string encrytext = MyUtil.MyEncrypt.Encrypt(SaveData.ToString());
            MyUtil.FileIOTextAssets.Write(fileName, encrytext);
            return encrytext;
        }
        /// <summary>
        /// 맵 데이타를 불러온다.
        /// </summary>
        public override void Load()
        {
            string text = MyUtil.FileIOTextAssets.Read(fileName);
            if (string.IsNullOrEmpty(text))
            {
                // A missing or empty file is replaced by a fresh save of the current state; with
                // no snapshot set, that Save writes nothing.
                Save();
                return;
            }
            text = MyUtil.MyEncrypt.Decrypt(text);
            JSONObject Data = JSONObject.Parse(text);
            // Unparsable data leaves the current map and player fields untouched.
            if (Data == null)
                return;
            // Existing patterns are cleared before any field is restored, so loaded patterns are
            // not stacked on old ones.
            GMMapMaker.Instance.ClearChidPattern();
            GMData.Player.Playdata.MAP = (int)Data.GetNumber("CurrentMap");
            GMData.Player.Playdata.StageName =  Data.GetString("CurrentStage");
            // PatternCount is set before InitMap, which takes the deletion count and last Y; JSON
            // numbers come back as doubles and the int casts truncate them.
            GMMapMaker.Instance.PatternCount = (int)Data.GetNumber("PatternCount");
            GMMapMaker.Instance.InitMap((int)Data.GetNumber("PatternDeleteCount"), (float)Data.GetNumber("LastY"));

            JSONArray patternArray = Data.GetArray(ToString());
            for (int i = 0; i < patternArray.Length; ++i)
            {
                string patternName = patternArray[i].Obj.GetString("NAME");
                float patternZ = (float)patternArray[i].Obj.GetNumber("POS_Z");
                Transform parent = PatternMake(patternName, patternZ);
                JSONArray blockArray = patternArray[i].Obj.GetArray("BLOCK_LIST");
                for (int j = 0; j < blockArray.Length; ++j)
                {

                    JSONObject jObj = blockArray[j].Obj;
                    string blockType = jObj.GetString("BLOCK_TYPE");
                    string imagneType = jObj.GetString("BLOCK_IMAGE_TYPE");
                    float hp = (float)jObj.GetNumber("HP");
                    float maxhp = (float)jObj.GetNumber("MAX_HP");
                    float posX = (float)jObj.GetNumber("POS_X");
                    float posY = (float)jObj.GetNumber("POS_Y");
                    float posZ = (float)jObj.GetNumber("POS_Z");
                    int grade = (int)jObj.GetNumber("GRADE");
                    int monsterID = (int)jObj.GetNumber("MONSTER_ID");
                    GMBlock block = BlockMake(parent, new UnityEngine.Vector3(posX, posY, posZ));
                    // The type is resolved before Init because Init takes it; grade objects are
                    // applied only for MINERAL and GEMSTONE.
                    GMPatternData.BLOCK_TYPE type = ConvertStringToBLOCK_TYPE(blockType);
                    block.Init(type);
                    if (type == GMPatternData.BLOCK_TYPE.MINERAL)
                    {
                        block.SetGradeObjectMineral(grade);
                    }
                    else if (type == GMPatternData.BLOCK_TYPE.GEMSTONE)
                    {
                        block.SetGradeObjectGemStone(grade);
                    }
                    if (monsterID > 0)
                        block.SetMonsterID(monsterID);

                    block.HP = hp;
                    block.MaxHP = maxhp;
                    block.BLOCK_IMAGE_TYPE = ConvertStringToBLOCK_IMAGE_TYPE(imagneType);
                    // HP and MaxHP are set directly, then RefreshHP is called once with both in
                    // place, as a load: a damaged block pays no coin again.
                    block.RefreshHP(true);
                }
            }
            // The flag and the CameraPos message run only after all blocks exist; SendMessage
            // calls a method of that name on the map maker's GameObject.
            GMPlayScene.isCameraLoad = true;
            GMMapMaker.Instance.SendMessage("CameraPos");
        }
        /// <summary>
        /// 패턴 생성
        /// </summary>
        Transform PatternMake(string name, float z)
        {
            return GMMapMaker.Instance.NewPattern(name, z);
        }
        /// <summary>
        /// 블록 생성
        /// </summary>
        GMBlock BlockMake(Transform parent, UnityEngine.Vector3 pos)
        {
            GMBlock block = GMMapMaker.Instance.NewBlock(parent, pos);
            return block;
        }
        /// <summary>
        /// 문자열 블록 타입을 열거형타입으로 변경
        /// </summary>
        GMPatternData.BLOCK_TYPE ConvertStringToBLOCK_TYPE(string str)
        {
            // Tries enum values 0 through 5 and compares their names; a name outside those six, or
            // belonging to a value above 5, falls back to BLOCK, so a new block type beyond 5
            // needs this count raised.
            for (int i = 0, cnt = 6; i < cnt; i++)
            {
                GMPatternData.BLOCK_TYPE blockType = (GMPatternData.BLOCK_TYPE)i;
                if (blockType.ToString().Equals(str))
                    return blockType;
            }
            return GMPatternData.BLOCK_TYPE.BLOCK;
        }
        /// <summary>
        /// 문자열 블록 형태를 열거형타입으로 변경
        /// </summary>
        MyUtil.GMConst.BLOCK_IMAGE_TYPE ConvertStringToBLOCK_IMAGE_TYPE(string str)
        {
            // Same name match over values 0 through 2 inclusive; anything else loads as TYPE_A.
            for (int i = 0; i <= 2; i++)
            {
                MyUtil.GMConst.BLOCK_IMAGE_TYPE blockImageType = (MyUtil.GMConst.BLOCK_IMAGE_TYPE)i;
                if (blockImageType.ToString().Equals(str))
                    return blockImageType;
            }
            return MyUtil.GMConst.BLOCK_IMAGE_TYPE.TYPE_A;
        }
    }

    /// <summary>
    /// Snapshot that MapData.Save reads. It holds references to live GMPattern objects, so their
    /// names, positions and block lists are read at save time.
    /// </summary>
    public class MapSvData
    {
        public int patternCount;

        public GMPattern[] _patternArray;

        public int _patternDeleteCount;
        public float _lastY;
    }

}
