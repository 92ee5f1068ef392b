/*
 * Builds the ordered list of tutorial steps from a CSV TextAsset and records where tagged sections
 * begin. Each row with a Seq of 1 or less becomes a new GMTutorialTalkData with its type, side,
 * target and start values. A row with a higher Seq only appends its script as a new line to the
 * previous step's text. Rows tagged in the DB column store the list count, taken right after their
 * step is added, in one of the section fields.
 */
using UnityEngine;
using System.Collections.Generic;
using GMData;

public class GMTutorialLoader : ScriptableObject
{
    public List<GMTutorialTalkData> tutorialList = new List<GMTutorialTalkData>();
    /// <summary>
    /// Section markers, each holding tutorialList.Count just after its tagged step was added, which
    /// is the tagged step's index plus one. A marker stays 0 when no row carries that tag. Example:
    /// a step tagged MAP2 added as the fifth entry (index 4) sets MAP2 to 5.
    /// </summary>
    public int MAP1;
    public int MAP2;
    public int MAP3;
    public int MAP4;
    public int MAP5;
    public int DAILY_IN;
    public int DAILY_L;
    public int DAILY_W;
    public int TIRED;

    public void LoadData(TextAsset textAsset)
    {
        List<Dictionary<string, object>> data = ZKCSV.Read(textAsset);

        foreach (Dictionary<string, object> dic in data)
        {
            // An empty Seq counts as 1, so such a row always starts a new step. Any other Seq must
            // be integer text.
            string seq = dic["Seq"].ToString();
            if (string.IsNullOrEmpty(seq)) seq = "1";

            int iSeq = int.Parse(seq);
            string script = dic["script"].ToString();
            string left_right = dic["direction"].ToString();
            string start = dic["Start"].ToString();

            GMTutorialTalkData.TYPE type = GMTutorialTalkData.TYPE.TEXT;
            // Matching is case-insensitive through ToUpper, and some cells differ from the enum
            // names: POS maps to TUTORIAL_POS and OBJECTALLOFF to ALL_OFF. A type matching no case
            // keeps TEXT.
            switch (dic["Type"].ToString().ToUpper())
            {
                case "OBJECTALLOFF":
                    type = GMTutorialTalkData.TYPE.ALL_OFF;
                    break;

                case "ON":
                    type = GMTutorialTalkData.TYPE.ON;
                    break;

                case "OFF":
                    type = GMTutorialTalkData.TYPE.OFF;
                    break;

                case "MAP":
                    type = GMTutorialTalkData.TYPE.MAP;
                    break;

                case "WAIT":
                    type = GMTutorialTalkData.TYPE.Wait;
                    break;

                case "TEXT":
                    type = GMTutorialTalkData.TYPE.TEXT;
                    break;

                case "FADEIN":
                    type = GMTutorialTalkData.TYPE.FadeIn;
                    break;

                case "FADEOUT":
                    type = GMTutorialTalkData.TYPE.FadeOut;
                    break;

                case "POPUP":
                    type = GMTutorialTalkData.TYPE.Popup;
                    break;

                case "ID_TEXT":
                    type = GMTutorialTalkData.TYPE.ID_TEXT;
                    break;

                case "BG_ON":
                    type = GMTutorialTalkData.TYPE.BG_ON;
                    break;

                case "BG_OFF":
                    type = GMTutorialTalkData.TYPE.BG_OFF;
                    break;

                case "SCENE":
                    type = GMTutorialTalkData.TYPE.Scene;
                    break;

                case "ADDPARTY":
                    type = GMTutorialTalkData.TYPE.AddParty;
                    break;

                case "WORKSTOP":
                    type = GMTutorialTalkData.TYPE.WorkStop;
                    break;

                case "WORKPLAY":
                    type = GMTutorialTalkData.TYPE.WorkPlay;
                    break;
                
                case "SAVE":
                    type = GMTutorialTalkData.TYPE.SAVE;
                    break;

                case "UIOPEN":
                    type = GMTutorialTalkData.TYPE.UIOpen;
                    break;

                case "UICLOSE":
                    type = GMTutorialTalkData.TYPE.UIClose;
                    break;

                case "CODE":
                    type = GMTutorialTalkData.TYPE.CODE;
                    break;

                case "POS":
                    type = GMTutorialTalkData.TYPE.TUTORIAL_POS;
                    break;

                case "CARTOON":
                    type = GMTutorialTalkData.TYPE.CARTOON;
                    break;
            }

            if (iSeq <= 1)
            {
                GMTutorialTalkData tutoData = new GMTutorialTalkData();
                tutoData.TEXT = script;
                tutoData.type = type;
                // isLeft is true only for LEFT in any case. Any other direction, including an
                // empty one, gives false.
                tutoData.isLeft = left_right.ToUpper().Equals("LEFT");
                tutoData.TargetID = dic["TargetID"].ToString();
                // An empty Start cell leaves Start as string.Empty.
                if (string.IsNullOrEmpty(start) == false)
                    tutoData.Start = start;
                tutorialList.Add(tutoData);

                // DB tags are read only on rows that start a step. On continuation rows the tag is
                // ignored, and so are the parsed type, direction, TargetID and Start.
                string DB = dic["DB"].ToString();

                if (string.IsNullOrEmpty(DB) == false)
                {
                    // Tags are matched case-insensitively, and a later row with the same tag
                    // overwrites the earlier marker.
                    switch (DB.ToUpper())
                    {
                        case "MAP1":
                            MAP1 = tutorialList.Count;
                            break;

                        case "MAP2":
                            MAP2 = tutorialList.Count;
                            break;

                        case "MAP3":
                            MAP3 = tutorialList.Count;
                            break;

                        case "MAP4":
                            MAP4 = tutorialList.Count;
                            break;

                        case "MAP5":
                            MAP5 = tutorialList.Count;
                            break;

                        case "DAILY_IN":
                            DAILY_IN = tutorialList.Count;
                            break;

                        case "DAILY_L":
                            DAILY_L = tutorialList.Count;
                            break;

                        case "DAILY_W":
                            DAILY_W = tutorialList.Count;
                            break;

                        case "TIRED":
                            TIRED = tutorialList.Count;
                            break;
                    }
                }
            }
            else
            {
                // The first row must start a step, because a continuation needs an earlier entry
                // to append to. Continuation rows join with a newline, so "Hello" (Seq 1) then
                // "World" (Seq 2) give TEXT "Hello\nWorld", and a Seq 3 row adds another line. Seq
                // values above 1 are not checked for order.
                string str = tutorialList[tutorialList.Count - 1].TEXT;
                str += "\n" + script;
                tutorialList[tutorialList.Count - 1].TEXT = str;
            }
        }
    }
}

namespace GMData
{
    [System.Serializable]
    public class GMTutorialTalkData
    { 
        /// <summary>
        /// GMTutorialTalkData is serialized, and Unity stores enum fields by their numeric value,
        /// so changing these numbers alters steps already saved in the asset.
        /// </summary>
        public enum TYPE
        {
            MAP = 0,
            TEXT = 1,
            ID_TEXT = 2,
            Wait = 3,
            OFF = 4,
            ON = 5,
            FadeIn = 6,
            FadeOut = 7,
            ALL_OFF = 8,
            Popup = 9,
            BG_ON = 10,
            BG_OFF = 11,
            Scene = 12,
            AddParty = 13,
            WorkStop = 14,
            WorkPlay = 15,
            SAVE = 16,
            UIOpen = 17,
            UIClose = 18,
            CODE = 19,
            TUTORIAL_POS = 20,
            CARTOON = 21,
        }

        /// <summary>
        /// TEXT may hold several lines joined from continuation rows. TargetID and Start are copied
        /// raw from the CSV.
        /// </summary>
        public bool isLeft = false;
        public string TEXT = string.Empty;
        public string TargetID = string.Empty;
        public string Start = string.Empty;
        public TYPE type = TYPE.TEXT;
    }
}
