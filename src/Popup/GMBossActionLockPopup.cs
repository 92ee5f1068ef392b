/*
 * Blocks the scene while open: Open marks it busy, hides the direct child named lock Sprite and
 * shows the popup, Close clears the flag, and SetData ignores its argument.
 */
using UnityEngine;

namespace Popup
{
    public class GMBossActionLockPopup : GMPopupBase
    {
        public override void Close()
        {
            GMSceneManager.SceneMgr.isAction = false;            
            this.gameObject.SetActive(false);
        }

        public override void Open()
        {
            GMSceneManager.SceneMgr.isAction = true;
            this.transform.Find("lock Sprite").gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }        

        public override void SetData<T>(T t)
        {            
        }
    }
}
