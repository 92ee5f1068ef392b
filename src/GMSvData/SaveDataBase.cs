using UnityEngine;
using Boomlagoon.JSON;


namespace GMSvData
{
    /// <summary>
    /// Each save kind writes and reads its own storage. SaveData collects JSON keys for subclasses
    /// that build a JSON object.
    /// </summary>
    public abstract class SaveDataBase 
    {

        /// <summary>
        /// Save로 쌓인 데이타를 파일로 저장한다.
        /// </summary>
        public abstract string Save();
        public abstract void Load();
        protected JSONObject SaveData = new JSONObject();
    }
}
