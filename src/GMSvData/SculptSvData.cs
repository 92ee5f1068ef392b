/*
 * Keeps the daily sculpt state: an attribute, a clear count kept as an encrypted string, and a
 * refresh tick. Load keeps the saved values only if the saved day is today. Otherwise it picks a
 * random attribute and resets the count. Play stamps the tick one hour ahead, which Load undoes
 * before comparing days, and Save writes all three values back.
 */
using System;

namespace GMSvData {

    [System.Serializable]
    public class SculptSvData {
        /// <summary>
        /// Holds the ticks of the last Play, or of the moment of the last reset. A value of 0 or
        /// less means unset, and dateTime then returns the current time.
        /// </summary>
        long refreshTick;
        public string clearCount = string.Empty;

        public GMData.Attribute attribute;
        /// <summary>
        /// Writes 0 through the property, so clearCount holds an encrypted zero instead of its
        /// initial empty string.
        /// </summary>
        public SculptSvData() {
            clearCnt = 0;
        }
        public int clearCnt {
            get { return MyUtil.MyEncrypt.DecryptInt(clearCount); }
            set { clearCount = MyUtil.MyEncrypt.Encrypt(value); }
        }
        public DateTime dateTime {
            get {
                if (refreshTick <= 0) {
                    return UnbiasedTime.Instance.Now();
                }
                return new DateTime(refreshTick);
            }
        }

        /// <summary>
        /// If SAVE_TICK is missing, nothing changes and the constructor defaults stay in place.
        /// </summary>
        public void Load(Boomlagoon.JSON.JSONObject loadData) {
            DateTime dt = new DateTime(UnbiasedTime.Instance.Now().Year, UnbiasedTime.Instance.Now().Month, UnbiasedTime.Instance.Now().Day, 0, 0, 0);
            if (loadData.ContainsKey("SAVE_TICK") == false)
                return;
            else {
                long savetick = (long)loadData.GetNumber("SAVE_TICK");
                DateTime saveDatetime = new DateTime(savetick);
                // The saved time is moved back one hour before its date is taken. This matches
                // Play(), which stores now plus one hour. For example, a stored 00:30 becomes 23:30
                // the day before, and 05:00 becomes 04:00 on the same day. A tick of 0 was never
                // played and is left as it is.
                if (savetick > 0)
                    saveDatetime = saveDatetime.AddHours(-1);

                saveDatetime = new DateTime(saveDatetime.Year, saveDatetime.Month, saveDatetime.Day, 0, 0, 0);
                // Resets when the saved day is earlier than today. A tick of 0 becomes day one of
                // year one, so an unplayed record always resets here.
                if (dt.Ticks > saveDatetime.Ticks) {
                    attribute = MyUtil.GMConst.GMConstData.RandomAttribute;
                    refreshTick = UnbiasedTime.Instance.Now().Ticks;
                    clearCnt = 0;
                } else {
                    // Restores the count, and the attribute by its name. An unknown name leaves
                    // the attribute unchanged.
                    clearCnt = (int)loadData.GetNumber("clearCnt");
                    if (loadData.ContainsKey("Attribute")) {
                        string attribString = loadData.GetString("Attribute");
                        switch (attribString) {
                        case "NONE":
                            attribute = GMData.Attribute.NONE;
                            break;
                        case "FIRE":
                            attribute = GMData.Attribute.FIRE;
                            break;
                        case "WATER":
                            attribute = GMData.Attribute.WATER;
                            break;
                        case "WIND":
                            attribute = GMData.Attribute.WIND;
                            break;
                        case "TREE":
                            attribute = GMData.Attribute.TREE;
                            break;
                        default:
                            break;
                        }
                    }
                    // The raw saved tick is kept, not the one shifted back by an hour.
                    refreshTick = savetick;
                }
            }
        }

        /// <summary>
        /// Writes the raw tick, the decrypted count and the enum name. Load's switch reads that
        /// name back for the five listed values.
        /// </summary>
        public Boomlagoon.JSON.JSONObject Save() {
            return new Boomlagoon.JSON.JSONObject()
            {
                { "SAVE_TICK", refreshTick },
                { "clearCnt", clearCnt },
                { "Attribute", attribute.ToString() },
            };
        }

        public void Play() {
            refreshTick = UnbiasedTime.Instance.Now().AddHours(1).Ticks;
        }
    }
}
