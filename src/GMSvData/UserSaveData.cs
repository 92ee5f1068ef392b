/*
 * Lazily creates one instance that groups seven SaveDataBase sections in a fixed list, with static
 * properties giving access to each section. Save and Load walk the list in the order it was
 * registered, and Save is blocked in some states. For cloud sync, GetSaveByte packs six section
 * strings into JSON, encrypts it and encodes it as UTF-8. LoadGoogleCloudLoad reverses those steps
 * and writes each section to its own local text file, not into the in-memory sections.
 */
using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using System.Text;

namespace GMSvData {
    [System.Serializable]
    public class UserSaveData {
        private UIData _uiData = new UIData();
        private OptionData _option = new OptionData();
        private MapData _mapData = new MapData();
        private PlaySvData _playData = new PlaySvData();
        private InventoryData _inventoryData = new InventoryData();
        private CharacterData _characterData = new CharacterData();
        private AchivementData _achivement = new AchivementData();

        static UserSaveData _instance = null;
        /// <summary>
        /// The order set in the constructor is the order Save and Load use.
        /// </summary>
        private List<SaveDataBase> _dataList = new List<SaveDataBase>();
        private UserSaveData() {
            _dataList.Add(_uiData);
            _dataList.Add(_option);
            _dataList.Add(_mapData);
            _dataList.Add(_playData);
            _dataList.Add(_inventoryData);
            _dataList.Add(_characterData);
            _dataList.Add(_achivement);
        }

        /// <summary>
        /// Created on first access to any static member that uses it.
        /// </summary>
        static UserSaveData Instance {
            get {
                if (_instance == null)
                    _instance = new UserSaveData();

                return _instance;
            }
        }

        /// <summary>
        /// Skips saving while quitting without save, while a tutorial is open, or while
        /// SceneMgr.isAction is set. The return values of the section Save calls are ignored here.
        /// </summary>
        public static void Save()
        {
            if (Popup.GMOptionPopup.AppQuitNOSAVE || GMData.Player.isTutorialOpen)
                return;
            if (GMSceneManager.SceneMgr.isAction)
                return;
            for (int i = 0; i < Instance._dataList.Count; ++i) {
                Instance._dataList[i].Save();
            }
        }

        /// <summary>
        /// Runs with none of the guards that Save applies.
        /// </summary>
        public static void Load() {
            for (int i = 0; i < Instance._dataList.Count; ++i) {
                Instance._dataList[i].Load();
            }
        }

        public static MapData Map { get { return Instance._mapData; } }
        public static OptionData Option { get { return Instance._option; } }
        public static InventoryData Inventory { get { return Instance._inventoryData; } }
        public static CharacterData CharacterData { get { return Instance._characterData; } }
        public static UIData UIData { get { return Instance._uiData; } }
        public static PlaySvData playData { get { return Instance._playData; } }
        public static AchivementData achivementData { get { return Instance._achivement; } }



        /// <summary>
        /// Returns on null or empty input. After decrypting and parsing, each key that is present
        /// overwrites its mapped file. An absent key leaves that file as it was.
        /// </summary>
        public static void LoadGoogleCloudLoad(byte[] bytes)
        {
            if (bytes == null)
                return;

            string str = UTF8Encoding.UTF8.GetString(bytes);
            if (string.IsNullOrEmpty(str))
                return;

            str = MyUtil.MyEncrypt.Decrypt(str);

            var clouddata = JSONObject.Parse(str);
            if(clouddata != null)
            {
                string savedata = string.Empty;
                if(clouddata.ContainsKey("UIData")) {
                    savedata = clouddata.GetString("UIData");
                    MyUtil.FileIOTextAssets.Write("UiSvData.txt", savedata);
                }
                if(clouddata.ContainsKey("PlaySvData")) {
                    savedata = clouddata.GetString("PlaySvData");
                    MyUtil.FileIOTextAssets.Write("PlaySvData.txt", savedata);
                }
                if(clouddata.ContainsKey("InventoryData")) {
                    savedata = clouddata.GetString("InventoryData");
                    MyUtil.FileIOTextAssets.Write("itemSvData.txt", savedata);
                }
                if(clouddata.ContainsKey("CharacterData")) {
                    savedata = clouddata.GetString("CharacterData");
                    MyUtil.FileIOTextAssets.Write("characterSvData.txt", savedata);
                }
                if(clouddata.ContainsKey("AchivementData")) {
                    savedata = clouddata.GetString("AchivementData");
                    MyUtil.FileIOTextAssets.Write("AchivementData.txt", savedata);
                }
                if(clouddata.ContainsKey("Map")) {
                    savedata = clouddata.GetString("Map");
                    MyUtil.FileIOTextAssets.Write("MapSvData.txt", savedata);
                }
            }
        }

        /// <summary>
        /// Builds the payload again on every read. Empty section strings are left out, so loading
        /// this payload later leaves the files for those sections untouched.
        /// </summary>
        public static byte[] GetSaveByte
        {
            get {
                JSONObject jsonObj = new JSONObject();
                string savedata = string.Empty;
                savedata = UIData.Save();
                if(!string.IsNullOrEmpty(savedata))
                    jsonObj.Add("UIData", savedata);

                savedata = playData.Save();
                if (!string.IsNullOrEmpty(savedata))
                    jsonObj.Add("PlaySvData", savedata);

                savedata = Inventory.Save();
                if (!string.IsNullOrEmpty(savedata))
                    jsonObj.Add("InventoryData", savedata);

                savedata = CharacterData.Save();
                if (!string.IsNullOrEmpty(savedata))
                    jsonObj.Add("CharacterData", savedata);

                savedata = achivementData.Save();
                if (!string.IsNullOrEmpty(savedata))
                    jsonObj.Add("AchivementData", savedata);

                savedata = Map.Save();
                if (!string.IsNullOrEmpty(savedata))
                    jsonObj.Add("Map", savedata);

                // Option is saved, but its result is not added to the payload, and
                // LoadGoogleCloudLoad has no Option key.
                Option.Save();

                // Encrypts first and then encodes as UTF-8, the reverse of the decode and decrypt
                // order in LoadGoogleCloudLoad.
                string encrypted = MyUtil.MyEncrypt.Encrypt(jsonObj.ToString());

                return System.Text.UTF8Encoding.UTF8.GetBytes(encrypted);
            }
        }
    }
}
