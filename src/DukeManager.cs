/*
 * Reports gameplay milestones to an analytics plugin. Awake starts the plugin, sets the user ID
 * from DukeUtil.GetUniqueID, opens a session, initialises OneWayManager and records the start
 * time. Update compares that start time against 5, 15, 30 and 60 minute marks. The counter methods
 * keep per-event tallies in PlayerPrefs so that their thresholds hold across launches. Every
 * report goes through Retention or OPSFisrt. OnApplicationPause ends the session when the app
 * pauses and starts a new one when it resumes.
 */
using UnityEngine;

public class DukeManager : MonoBehaviour
{
    /// <summary>
    /// Taken from TimeManager.Now in Awake. Update adds 300, 900, 1800 and 3600 to it, so those
    /// marks read TimeManager.Now as a count of seconds.
    /// </summary>
    private long start_time;

    /// <summary>
    /// Each flag latches once its mark passes, so each time event is sent at most once per
    /// instance. The flags are plain fields, not PlayerPrefs, so every new launch reports the marks
    /// again.
    /// </summary>
    private bool flag_5_minutes = false;
    private bool flag_15_minutes = false;
    private bool flag_30_minutes = false;
    private bool flag_60_minutes = false;

    private static DukeManager _instance = null;
    
    /// <summary>
    /// Lazy singleton. It reuses a DukeManager already in the scene, or else creates a GameObject
    /// named after the type. DontDestroyOnLoad keeps it alive across scene loads.
    /// </summary>
    public static DukeManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(DukeManager)) as DukeManager;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<DukeManager>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }

                DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Init
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        // Uses the ID that DukeUtil creates and saves on first launch, so the same user ID is sent
        // on every later run.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.setUserId(DukeUtil.GetUniqueID());
        
        // Start Session
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();

        // Rewarded video
        OneWayManager.Init();

        // Retention
        start_time = TimeManager.Now;
    }

    void Update()
    {
        // The comparison is strict: with start_time 1000, the 60-minute event fires on the first
        // frame where Now exceeds 4600. If several marks pass in one frame, all of them fire in
        // that frame, from 60 down to 5.
        if (flag_60_minutes == false && ((start_time + 60 * 60) < TimeManager.Now))
        {
            flag_60_minutes = true;

            Retention("60minutes_over");
            OPSFisrt("60minutes_over");
        }

        if (flag_30_minutes == false && ((start_time + 30 * 60) < TimeManager.Now))
        {
            flag_30_minutes = true;

            Retention("30minutes_over");
            OPSFisrt("30minutes_over");
        }

        if (flag_15_minutes == false && ((start_time + 15 * 60) < TimeManager.Now))
        {
            flag_15_minutes = true;

            Retention("15minutes");
            OPSFisrt("15minutes");
        }

        if (flag_5_minutes == false && ((start_time + 5 * 60) < TimeManager.Now))
        {
            flag_5_minutes = true;

            Retention("5minutes");
            OPSFisrt("5minutes");
        }
    }

    public void Level50Play()
    {   
        // Nothing guards against repeats here, so each call sends both events again.
        Retention("Level50play");
        OPSFisrt("Level50play");
    }

    public void Level175Play()
    {   
        Retention("Level175play");
        OPSFisrt("Level175play");
    }

    public void WatchRewardKeyVideo()
    {
        // The count survives restarts. Retention fires on the 20th call and on every call after
        // it, so a count of 25 still sends. OPSFisrt fires on every call.
        int count = PlayerPrefs.GetInt("drwafgold_key_Reward_count", 0);
        count += 1;
        PlayerPrefs.SetInt("drwafgold_key_Reward_count", count);

        if (count >= 20)
        {
            Retention("ad_video_Key_20over");
        }
        OPSFisrt("ad_video_Key_over");
    }

    public void WatchRewardGiftVideo()
    {
        int count = PlayerPrefs.GetInt("drwafgold_Gift_Reward_count", 0);
        count += 1;
        PlayerPrefs.SetInt("drwafgold_Gift_Reward_count", count);

        // The same pattern as the key video: retention from the 20th call onward, and a first-time
        // event on every call.
        if (count >= 20)
        {
            Retention("ad_video_Gift_20over");
        }

        OPSFisrt("ad_video_Gift_over");
    }

    public void GodLevelUp30Over()
    {
        int count = PlayerPrefs.GetInt("drwafgold_god_levelup_30over", 0);

        // The stored 1 acts as a one-shot flag, so this retention event is sent once per install.
        if(count == 0)
        {
            PlayerPrefs.SetInt("drwafgold_god_levelup_30over", 1);
            Retention("god_levelup_30over");
        }
    }

    public void BagSkillLearn20Over()
    {
        int count = PlayerPrefs.GetInt("drwafgold_bag_skill_learn_20over", 0);

        // One-shot, like GodLevelUp30Over: the flag set to 1 blocks every later send.
        if (count == 0)
        {
            PlayerPrefs.SetInt("drwafgold_bag_skill_learn_20over", 1);
            Retention("bag_skill_learn_20over");
        }
    }
    public void SmithyNormal()
    {
        int count = PlayerPrefs.GetInt("drwafgold_smithy_normal", 0);
        count += 1;
        PlayerPrefs.SetInt("drwafgold_smithy_normal", count);

        // Each smithy method sends on every call at or past its own threshold (20, 10 or 5). None
        // of them sends a first-time event.
        if (count >= 20)
        {
            Retention("smithy_normal_20over");
        }
    }
    public void SmithySpecial()
    {
        int count = PlayerPrefs.GetInt("drwafgold_smithy_special", 0);
        count += 1;
        PlayerPrefs.SetInt("drwafgold_smithy_special", count);

        if (count >= 10)
        {
            Retention("smithy_special_10over");
        }
    }
    public void SmithyLegend()
    {
        int count = PlayerPrefs.GetInt("drwafgold_smithy_legend", 0);
        count += 1;
        PlayerPrefs.SetInt("drwafgold_smithy_legend", count);

        if (count >= 5)
        {
            Retention("smithy_legend_5over");
        }
    }

    public void OnHirePartyMember(int _total_member_count)
    {
        int count = PlayerPrefs.GetInt("drwafgold_party_character_6over", 0);

        // Checks the party size passed in by the caller, not a stored count. The flag makes the
        // event one-time, so sizes 6 and then 7 send it only once.
        if (_total_member_count >= 6 && count == 0)
        {
            PlayerPrefs.SetInt("drwafgold_party_character_6over", 1);
            Retention("party_character_6over");
        }
    }

    public void OnPurchase(string _tag, string _order_id, string _product_id, string _product_name, double _price, int _quantity)
    {
        // The tag goes in the third argument position. The currency is fixed to CNY whatever the
        // caller passed.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(_order_id, _product_id, _tag, _price, _quantity, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.CH_CNY, string.Empty);
    }

    public void OPSFisrt(string _tag)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(_tag);
    }

    public void Retention(string _tag)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(_tag);
    }
    
    void OnApplicationPause(bool pauseStatus)
    {
        // Awake starts the first session. After that, each pause ends a session and each resume
        // opens a new one.
        if (pauseStatus)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        }
        else
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
        }
    }    
}
