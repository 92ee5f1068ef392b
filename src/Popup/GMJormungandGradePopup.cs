/*
 * Difficulty chooser. Its click handlers store EASY, NORMAL or HARD in a static field that
 * outlives the popup and is shared by every instance, and other code reads it through Grade as 0,
 * 1 or 2. The handlers do not read their Transform argument.
 */
using UnityEngine;

namespace Popup
{
    public class GMJormungandGradePopup : GMPopupBase
    {
        private enum GRADE
        {
            EASY,
            NORMAL,
            HARD,
        }

        public Transform clickImageTrs;

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
        }

        public void Clk_Easy(Transform target)
        {
            grade = GRADE.EASY;
        }

        public void Clk_Normal(Transform target)
        {
            grade = GRADE.NORMAL;
        }

        public void Clk_Hard(Transform target)
        {
            grade = GRADE.HARD;
        }

        private void SetUI(Transform target)
        {
        }

        public static int Grade
        {
            get { return (int)grade; }
        }

        /// <summary>
        /// Starts at EASY, so Grade is 0 until a choice is made.
        /// </summary>
        private static GRADE grade = GRADE.EASY;
        public override void SetData<T>(T t)
        {
        }
    }
}
