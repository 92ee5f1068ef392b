/*
 * Serializable holder of one option row: its group object, option label and value label.
 */
using UnityEngine;
using MyUtil.GMConst;
using Sound;


namespace Popup
{
    [System.Serializable]
    class GMRecipeItemPopupOptionData
    {
        public GameObject group;
        public LocalChange optionLabel;
        public UILabel valueLabel;        
    }
}
