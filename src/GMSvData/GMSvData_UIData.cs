/*
 * Keeps the daily dungeon state, the sculpt state and a help-message value together in the
 * encrypted UiSvData.txt. Each sub-object writes and reads its own JSONObject, nested under the
 * key returned by its ToString(); for DailySvData that is the default type name, so Save and Load
 * find the same key. DailySvData resets its counters when the saved date is earlier than today's
 * date from UnbiasedTime.
 */
using MyUtil;
using Boomlagoon.JSON;
using System;

namespace GMSvData
{
    public class UIData : SaveDataBase
    {
        public const string fileName = "UiSvData.txt";

        public DailySvData dailyData = new DailySvData();
        public SculptSvData sculptData = new SculptSvData();
        public UIData()
        {


        }
        public override void Load()
        {
            string text = MyUtil.FileIOTextAssets.Read(fileName);
            // With no file, daily data starts from an empty object, which takes its first-run
            // branch, and a save follows; sculpt data is not loaded on this path.
            if (string.IsNullOrEmpty(text))
            {
                dailyData.Load(new JSONObject());
                Save();
                return;
            }
            text = MyUtil.MyEncrypt.Decrypt(text);
            JSONObject Data = JSONObject.Parse(text);
            if (Data == null)
                return;
            dailyData.Load(Data.GetObject(dailyData.ToString()));
            sculptData.Load(Data.GetObject(sculptData.ToString()));
            // HelpMessage is optional, so files written before it existed still load.
            if(Data.ContainsKey("HelpMessage"))
            {
                GMData.Player.helpMessageData.LoadData((int)Data.GetNumber("HelpMessage"));
            }
        }

        public override string Save()
        {
            SaveData.Add(dailyData.ToString(), dailyData.Save());
            SaveData.Add(sculptData.ToString(), sculptData.Save());
            // The value is cast to double for the JSON number, and Load casts it back to int.
            SaveData.Add("HelpMessage", (double)GMData.Player.helpMessageData.GetTypeValue);

            string encrytext = MyUtil.MyEncrypt.Encrypt(SaveData.ToString());
            MyUtil.FileIOTextAssets.Write(fileName, encrytext);
            return encrytext;
        }
    }


    [Serializable]
    public class DailySvData
    {
	    public int PlayCnt;
        public int RefreshCnt = 1;
        public DayOfWeek dayoffweek;
        public bool isClear;
        public float bossLastHP;

        /// <summary>
        /// Cost of another run: once cleared it is 500 per refresh, counting at least one, e.g.
        /// RefreshCnt 3 gives 1500 and 0 gives 500; before clearing it is PlayCnt capped at 10,
        /// e.g. 14 gives 10.
        /// </summary>
        public int NeedCost{
            get
            {
                if( isClear)
                {
                    return UnityEngine.Mathf.Max(1, RefreshCnt) * 500;
                }
                return UnityEngine.Mathf.Min(PlayCnt,10);
            }
        }
        /// <summary>
        /// 일일 던전 정보 불러오기
        /// </summary>
        /// <param name="loadData"></param>
        public void Load(JSONObject loadData)
        {
            // Today's date at midnight; comparing it with the saved date's midnight makes any
            // later calendar day count as a new day, whatever the hour.
            DateTime sysTime = new DateTime(UnbiasedTime.Instance.Now().Year, UnbiasedTime.Instance.Now().Month, UnbiasedTime.Instance.Now().Day);
            if (loadData.ContainsKey("SAVE_TICK"))
            {
                long tick = (long)loadData.GetNumber("SAVE_TICK");
                DateTime dailyTime = new DateTime(tick);
                DateTime makeSysTime =new DateTime(dailyTime.Year, dailyTime.Month, dailyTime.Day);
                // A new day resets the counts and picks a random weekday; Random.Range with ints
                // excludes its max, so 1 to 5 gives Monday to Friday.
                if (sysTime.Ticks > makeSysTime.Ticks)
                {//다음날 정보 
                    PlayCnt = 0;
                    RefreshCnt = 1;
                    isClear = false;
                    dayoffweek = (DayOfWeek)UnityEngine.Random.Range(1, 6);
                    bossLastHP = 0f;
                    Save();
                }
                else
                {
                    // Same day: the saved values come back, and keys missing from older files
                    // leave the current field values.
                    dayoffweek = (DayOfWeek)(int)loadData.GetNumber("DayOfWeek");
                    PlayCnt = (int)loadData.GetNumber("PlayCnt");
                    if (loadData.ContainsKey("RefreshCnt"))
                    {
                        RefreshCnt = (int)loadData.GetNumber("RefreshCnt");
                    }
                    if(loadData.ContainsKey("Clear"))
                    {
                        isClear= loadData.GetBoolean("Clear");
                    }
                    if( loadData.ContainsKey("bossLastHP"))
                    {
                        bossLastHP = (float)loadData.GetNumber("bossLastHP");
                    }
                }
              }
              else
              {
                // A first run uses today's weekday, but a weekend day is swapped for a random
                // Monday to Friday.
                dayoffweek = sysTime.DayOfWeek;
                if( dayoffweek == DayOfWeek.Sunday || dayoffweek == DayOfWeek.Saturday)
                { 
                    dayoffweek = (DayOfWeek)UnityEngine.Random.Range(1, 6);
                }
                PlayCnt = 0;
                Save();
              }
        }
        /// <summary>
        /// 일일 던전 정보 설정
        /// </summary>
        /// <returns></returns>
        public JSONObject Save()
        {
            JSONObject saveData = new JSONObject();
            // Ticks become a double, which can round off low digits, but Load only uses the date
            // part.
            saveData.Add("SAVE_TICK", (double)UnbiasedTime.Instance.Now().Ticks);
            saveData.Add("DayOfWeek", (double)(int)dayoffweek);
            saveData.Add("PlayCnt", (double)PlayCnt);
            saveData.Add("RefreshCnt", (double)RefreshCnt);
            saveData.Add("Clear", isClear);
            saveData.Add("bossLastHP", (double)bossLastHP);
            return saveData;
        }

    }
}
