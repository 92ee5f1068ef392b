/*
 * Shared base for recipe popups: SetData takes a GMRecipeItemPopupData and writes title, item
 * name, tier, grade, job, icon and attribute into the serialized widgets, with colors picked by
 * GMConstData from tier, grade and attribute. Subclasses supply Clk_MakeGO, and AutoFill pushes
 * the stored recipe's material amounts into the smithy UI for a chosen make count. Open and Close
 * only toggle the GameObject, while Clk_Close goes through Manager.
 */
using GMData;
using MyUtil.GMConst;
using UnityEngine;

namespace Popup
{
    public abstract class GMRecipeSubPopup : GMPopupBase
    {
        /// <summary>
        /// Set by SetData and read by AutoFill and subclasses; null when SetData received another
        /// type.
        /// </summary>
        protected GMRecipeItemPopupData data;
        //타이틀은 재료인지 아이템인지 기호에 따라 윗넘버 그림, 텍스트가 바뀜
        public UISprite recipeSprite;   //레시피 재료 혹은 레시피 이미지
        public LocalChange recipeName;  //레시피 재료 혹은 레시피 이름

        public LocalChange itemName;    //아이템 이름
        public LocalChange tierLabel;   //티어      
        public LocalChange gradeLabel;  //등급

        public UISprite tierLineSprite;

        public UISprite tierBackSprite;     //background

        public UISprite jobSprite;      //Job 그림
        public UISprite iconSprite;     //아이템 그림
        public UISprite attributeSprite;    //타입 그림
        public LocalChange attributeLabel;  //타입

        public abstract void Clk_MakeGO();

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
        }

        public override void SetData<T>(T t)
        {
            // The as-cast overwrites data even on a type mismatch, leaving it null and the widgets
            // unchanged.
            data = t as GMRecipeItemPopupData;
            if (data != null)
            {
                gameObject.SetActive(true);
                GMRecipeBasePopup.SetRecipePopupTitleUI(data.grade, recipeSprite, recipeName);      //타이틀

                itemName.SetID("ITEM_NAME_" + data.recipeData.ID, LocalChange.LocalTarget.ITEM);        //아이템 이름
                // Item name and tier label both take the tier color from GMConstData.
                itemName.label.color = GMConstData.TierLabelColor(data.recipeData.Tier);

                tierLabel.Mix(new string[] { data.recipeData.Tier.ToString() });      //3성
                tierLabel.label.color = GMConstData.TierLabelColor(data.recipeData.Tier);

                gradeLabel.SetID(GMConstData.GradeLocalID(data.grade), LocalChange.LocalTarget.UI);          //등급
                gradeLabel.label.color = GMConstData.GradeLabelColor(data.grade);

                iconSprite.spriteName = data.itemDBData.spriteName;                         //아이템 이미지
                jobSprite.spriteName = GMConstData.GetJobSpriteName(data.itemDBData.job);   //직종 이미지
                attributeLabel.SetID(GMConstData.AttributeLocalID(data.itemDBData.attribute), LocalChange.LocalTarget.UI);                 //타입
                attributeLabel.label.color = GMConstData.AttributeLabelColor(data.itemDBData.attribute);
                attributeSprite.spriteName = GMConstData.AttributeIconName(data.itemDBData.attribute);      //타입 그림
            }
        }
        public void Clk_Close()
        {
            Manager.Close();
        }

        /// <summary>
        /// 슬롯에 자동으로 채우는 함수
        /// </summary>
        public void AutoFill(int makeCnt)
        {
            GMSceneManager.SceneMgr.UiScene.GetSmithyUI.EmptySlot();

            //Empty Slot에서 레시피 정보를 null로 설정하기 때문에 위치가 중요
            if (data.recipeData == null)
            {
                return;
            }

            // Each nonzero entry of Mix fills slot i with that amount for makeCnt items: Mix = [3,
            // 0, 5] fills slots 0 and 2 and leaves slot 1 empty after EmptySlot.
            for (int i = 0; i < data.recipeData.Mix.Length; i++)
            {
                if (data.recipeData.Mix[i] != 0)
                {
                    GMSceneManager.SceneMgr.UiScene.GetSmithyUI.SetEquiRest(i, data.recipeData.Mix[i], makeCnt);
                }
            }
            // Recipe data and count go to the smithy after the slots are set, then isAuto marks
            // the fill as automatic.
            GMSceneManager.SceneMgr.UiScene.GetSmithyUI.SetRecipeData(makeCnt, data);
            GMSmithy.isAuto = true;
        }
    }

    /// <summary>
    /// Payload for SetData; recipeData also feeds AutoFill and the subclass price logic.
    /// </summary>
    public class GMRecipeItemPopupData
    {
        public GMRecipeData recipeData;
        public ItemData itemDBData;     //3성 기준의 돌격 아이템
        public GRADE grade;
    }
}
