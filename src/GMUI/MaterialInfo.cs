/*
 * Drives a collapsible material chest panel. Init builds one slot per materialID entry under the
 * grid, keyed by that ID in _slotList, but shows only the first. Refresh(ID, cnt) reveals a slot
 * the first time its material is counted and regrows the grid. Click toggles the chest: a
 * TweenPosition slides the grid between its from position (open) and CloseGridPos (closed), and
 * the box sprite follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GMUI
{
    [Serializable]
    public class MaterialInfo
    {
        public GameObject obj;

        public TweenPosition _tweenPos;
        public Transform _materialPrefab;
        public UIGrid _grid;
        public UISprite _boxSprite;

        private bool _isOpen = false;
        private Transform gridTRS;

        private string[] materialID = new string[]
        {
            "21101", "21102", "21103", "21104", "21105",
            "21106", "21107", "21108", "21109", "21110",
            "21111"
        };

        public Dictionary<string, UILabel> _slotList = new Dictionary<string, UILabel>();

        private MonoBehaviour _mono;
        public void Init(MonoBehaviour mono)
        {
            _mono = mono;
            _slotList.Clear();
            gridTRS = _grid.transform;
            // Slot name, sprite and dictionary key all use the ID, so Refresh by ID finds the
            // label; clearing first keeps a repeated Init from failing on duplicate keys.
            for (int i = 0; i < materialID.Length; ++i)
            {

                Transform matrial = MyUtil.UnityResources.Instantiate<Transform>(_materialPrefab, gridTRS);
                matrial.name = materialID[i];
                UILabel cnt = matrial.GetComponentInChildren<UILabel>();
                matrial.GetComponent<UISprite>().spriteName = materialID[i];

                _slotList.Add(matrial.name, cnt);

                if (i > 0)
                {
                    matrial.gameObject.SetActive(false);
                }
                else
                {
                    if (GMData.Player.Inven.ContainsMaterial(materialID[i]))
                    {
                        // n0 formats with group separators and no decimals for the current
                        // culture, e.g. 12345 as 12,345 under English.
                        cnt.text = string.Format("{0:n0}", GMData.Player.Inven.GetMaterialCount(materialID[i]));
                    }
                    else
                    {
                        cnt.text = "0";
                    }
                }
            }

            // Starts closed: the grid is placed at the closed position, and the tween's target
            // matches it.
            gridTRS.localPosition = CloseGridPos;
            _tweenPos.to = CloseGridPos;
            _grid.Reposition();
            _tweenPos.PlayForward();
            _boxSprite.spriteName = "UI_ICON_boxC";
        }

        private int ActiveItemCount
        {
            get
            {
                int cnt = 0;
                for (int i = 0; i < gridTRS.childCount; ++i)
                {
                    if (gridTRS.GetChild(i).gameObject.activeSelf)
                    {
                        ++cnt;
                    }
                }
                return cnt;
            }

        }

        /// <summary>
        /// Shifts the grid up by its full visible height: with cellHeight 40 and three active slots
        /// it returns (-62, 120, 0), and it grows as Refresh reveals slots.
        /// </summary>
        private Vector3 CloseGridPos
        {
            get
            {
                return new Vector3(-62, _grid.cellHeight * ActiveItemCount, 0);
            }
        }


        /// <summary>
        /// The closed target is recomputed first, because reversing plays toward from while to must
        /// stay current for the next close.
        /// </summary>
        void OnOpenUI()
        {
            _tweenPos.to = CloseGridPos;
            _tweenPos.PlayReverse();
            _isOpen = true;
            _boxSprite.spriteName = "UI_ICON_boxO";
        }

        void OnCloseUI()
        {
            _tweenPos.PlayForward();
            _isOpen = false;

            _mono.StartCoroutine(CloseUI());
        }

        /// <summary>
        /// Waits while the grid is above to.y - 1 and the chest stays closed; if Click reopens it
        /// meanwhile, the closed sprite is not set.
        /// </summary>
        IEnumerator CloseUI()
        {
            float checkY = _tweenPos.to.y - 1;
            while (gridTRS.localPosition.y > checkY && !_isOpen)
            {
                yield return null;
            }

            if (!_isOpen)
            {
                _boxSprite.spriteName = "UI_ICON_boxC";
            }
        }

        public void Click()
        {
            if (_isOpen)
            {
                OnCloseUI();
            }
            else
            {
                Sound.Manager.PlayEffect("Effect_UI_Chest Open");
                OnOpenUI();
            }
        }

        /// <summary>
        /// An unknown ID is ignored. A hidden slot is shown, the grid is repositioned and the
        /// closed target recomputed; a closed chest then snaps to the new closed position so the
        /// added row stays hidden.
        /// </summary>
        public void Refresh(string ID, int cnt)
        {
            UILabel label = null;
            if (_slotList.TryGetValue(ID, out label))
            {
                bool change = false;
                if (!label.cachedTransform.parent.gameObject.activeSelf)
                {
                    change = true;
                }
                label.cachedTransform.parent.gameObject.SetActive(true);

                label.text = string.Format("{0:n0}", cnt);

                if (change)
                {
                    _grid.enabled = true;
                    _grid.Reposition();
                    _tweenPos.to = CloseGridPos;
                    if (!_isOpen)
                    {
                        gridTRS.localPosition = CloseGridPos;
                    }
                }
            }

        }
        /// <summary>
        /// Rewrites every slot's count from the inventory, hidden slots included, without changing
        /// which slots show.
        /// </summary>
        public void Refresh()
        {
            for (int i = 0; i < materialID.Length; ++i)
            {
                UILabel label = null;
                if (_slotList.TryGetValue(materialID[i], out label))
                {
                    int cnt = GMData.Player.Inven.GetMaterialCount(materialID[i]);
                    label.text = string.Format("{0:n0}", cnt);
                }

            }
        }
    }

}
