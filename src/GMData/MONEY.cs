/*
 * Holds one currency balance and, for DRAGON, a running total spent, both as encrypted strings.
 * Take adds and Use subtracts, and each then refreshes the UI; the POTION type also refreshes the
 * player skill UI.
 */
namespace GMData
{
    using UnityEngine;

    public class MONEY
    {
        private string count = string.Empty;
        private string useCnt = string.Empty;
        private TYPE type = TYPE.COIN;

        public MONEY(TYPE moneyType)
        {
            this.type = moneyType;
            this.UseCount = 0;
        }

        public bool IsHave(int needCount) => 
            (this.Count >= needCount);

        /// <summary>
        /// Adds cnt and caps the result at 0x3b9ac9ff. The UI refresh is skipped when the scene
        /// manager instance or its UI scene is missing.
        /// </summary>
        public void Take(int cnt)
        {
            int num = Mathf.Min(this.Count + cnt, 0x3b9ac9ff);
            this.count = MyUtil.MyEncrypt.Encrypt(num);
            if ((GMSceneManager.SceneMgr.Instance != null) && (GMSceneManager.SceneMgr.UiScene != null))
            {
                GMSceneManager.SceneMgr.UiScene.RefreshUI();
                if (this.type == TYPE.POTION)
                {
                    GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
                }
            }
        }

        /// <summary>
        /// Subtracts cnt and never goes below 0. For DRAGON it also adds cnt to UseCount, under the
        /// same cap as Take, and reports cnt to the DRAGON_USE achievement through the shared
        /// countData.
        /// </summary>
        public void Use(int cnt)
        {
            if (this.type == TYPE.DRAGON)
            {
                this.UseCount = Mathf.Min(this.UseCount + cnt, 0x3b9ac9ff);
                Player.Playdata.countData.count = cnt;
                Player.Playdata.achivement.Play<ACHIVEMENT.CountType.CountTypeData>(GMAchivementLoader.AchivementType.DRAGON_USE, Player.Playdata.countData);
            }
            int num = Mathf.Max(0, this.Count - cnt);
            this.count = MyUtil.MyEncrypt.Encrypt(num);
            GMSceneManager.SceneMgr.UiScene.MoneyRefresh();
            if (this.type == TYPE.POTION)
            {
                GMSceneManager.SceneMgr.UiScene._playerSkillUI.Refresh();
            }
        }

        /// <summary>
        /// An empty stored value is replaced by an encrypted 0 on first read, so a new MONEY
        /// reports 0.
        /// </summary>
        public int Count
        {
            get
            {
                if (string.IsNullOrEmpty(this.count))
                {
                    this.count = MyUtil.MyEncrypt.Encrypt(0);
                }
                return MyUtil.MyEncrypt.DecryptInt(this.count);
            }
        }

        public int UseCount
        {
            get => 
                MyUtil.MyEncrypt.DecryptInt(this.useCnt);
            set
            {
                this.useCnt = MyUtil.MyEncrypt.Encrypt(value);
            }
        }

        public enum TYPE
        {
            DRAGON,
            KEY,
            COIN,
            POTION
        }
    }
}
