using UnityEngine;
using MyUtil.GMConst;
using Sound;


namespace Popup
{
    /// <summary>
    /// Passed to the recipe pop-ups; the base popup reuses one instance, so it is overwritten on
    /// every click.
    /// </summary>
    class GMRecipeItemPopupData
    {
        public GMData.GRADE grade;
        public GMData.GMRecipeData recipeData;
        public GMData.ItemData itemDBData;
    }
    /// <summary>
    /// One option row of the recipe item pop-up, holding its name and value.
    /// </summary>
    [System.Serializable]
    class GMRecipeItemPopupOptionData
    {
        public GameObject group;
        public LocalChange optionLabel;
        public UILabel valueLabel;        
    }
}
