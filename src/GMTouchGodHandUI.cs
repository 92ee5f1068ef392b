/*
 * Plays a two-frame touch effect whose sprites depend on the auto click skill level, shakes the
 * camera and then hides itself; each activation replays the effect.
 */
using UnityEngine;
using System.Collections;

public class GMTouchGodHandUI : MonoBehaviour
{
    public static bool touchGodHand = false;
    public UISprite sprite;
    string[] UP = { "touch_lv1_1", "touch_lv2_1", "touch_lv3_1", "touch_lv4_1", "touch_lv5_1", "touch_lv6_1", "touch_lv7_1", "touch_lv8_1" ,"touch_lv9_1", "touch_lv10_1"};
    string[] DOWN = { "touch_lv1_2", "touch_lv2_2", "touch_lv3_2", "touch_lv4_2", "touch_lv5_2", "touch_lv6_2", "touch_lv7_2", "touch_lv8_2", "touch_lv9_2", "touch_lv10_2"};

    void Start()
    {
        // Start runs after the first OnEnable, so the object begins hidden, and deactivating it
        // stops the coroutine started there.
        this.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        StartCoroutine(DownCoroutine());
    }

    IEnumerator DownCoroutine()
    {
        // The index is LEVEL - 1 clamped to 0..9: LEVEL 0 and LEVEL 1 both use the first sprites,
        // and LEVEL 15 uses the tenth.
        int LV = Mathf.Max(0, GMData.Player.AutoClickSkill.LEVEL - 1);
        LV = Mathf.Min(LV, UP.Length - 1);
        this.sprite.spriteName = UP[LV];
        this.sprite.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        this.sprite.spriteName = DOWN[LV];
        yield return new WaitForSeconds(0.1f);
        GMMapMaker.Instance.SnakeCamera(0.5f, 0.5f);
        this.sprite.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
