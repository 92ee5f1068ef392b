/*
 * Static stack of open popups. Open looks up a popup by type through the UI scene and ignores a
 * popup that is already stacked. It hides the current top, pushes the new popup, raises its panel
 * depth above the base panel by the stack size, moves the lock object under it, and calls its
 * Open. Close pops the top popup. It then either returns the lock object to the base panel and
 * hides it when the stack is empty, or reactivates the popup that is now on top. Init must run
 * before the first Open so the lock object is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Popup
{
    public static class Manager
    {
        public static Stack<GMPopupBase> PopupList = new Stack<GMPopupBase>();

        public static GameObject _lockObj = null;
        public static UIPanel _panel = null;


        public static void Init(GameObject lockObj, UIPanel panel)
        {
           
            _lockObj = lockObj;
            _panel = panel;
           
        }


        public static void Open(POPUP_TYPE type)
        {
            GMPopupBase popup = FindPopup(type);
           
            if(popup != null)
            {
                Open(popup);
            }
            
        }

        public static void Open<T>(POPUP_TYPE type, T data)
        {
            GMPopupBase popup = FindPopup(type);
          
            if(popup != null)
            {
                Open(popup);
                // SetData runs after Open, so a popup's Open sees its previous data.
                popup.SetData(data);
            }
            
        }

        static GMPopupBase FindPopup(POPUP_TYPE type)
        {
            return GMSceneManager.SceneMgr.UiScene.FindPopup(type);
        }

        static void Open(GMPopupBase popup)
        {
            if (popup != null)
            {
                // A popup already anywhere in the stack is not opened again. Open<T> still passes
                // the new data to it through SetData.
                GMPopupBase[] poparr = PopupList.ToArray();
                for (int i = 0; i < poparr.Length; i++)
                {
                    if(poparr[i] == popup)
                    {
                        return;
                    }
                }


                if (PopupList.Count > 0)
                {
                    GMPopupBase old = PopupList.Peek();
                    
                    if (old != null)
                    {
                        old.gameObject.SetActive(false);
                    }
                }


                PopupList.Push(popup);

                if (_panel != null)
                {
                    // With a base depth of 10, the second stacked popup gets depth 12.
                    popup._panel.depth = _panel.depth + PopupList.Count;
                    _lockObj.transform.parent = popup._panel.cachedTransform;
                }

                _lockObj.gameObject.SetActive(true);
                popup.Open();
            }
        }





        /// <summary>
        /// Stack.Pop throws on an empty stack, so this must only be called while a popup is open.
        /// </summary>
        public static void Close()
        {
            GMPopupBase popup = PopupList.Pop();
            popup.Close();
           
            if (PopupList.Count <= 0)
            {
                _lockObj.transform.parent = _panel.cachedTransform;
                _lockObj.gameObject.SetActive(false);
            }
            else
            {
                popup = PopupList.Peek();

                // The new top is reactivated but its Open is not called again. The lock object
                // goes under its transform rather than its panel's transform.
                _lockObj.transform.parent = popup.transform;
                popup.gameObject.SetActive(true);
            }
        }
    }
}
