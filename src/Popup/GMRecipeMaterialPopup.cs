/*
 * Lets the player choose how many of a recipe material to make, shows the total price against
 * current coins, and on confirm hands that count to the smithy fill inherited from
 * GMRecipeSubPopup. SetData must run first: it fills the shared recipe view, seeds the count
 * control with the unit price and writes the localized name of the first result item. Each count
 * button changes saleCountUI and then recolors the total.
 */
using UnityEngine;

namespace Popup
{
    public class GMRecipeMaterialPopup : GMRecipeSubPopup
    {
        public LocalChange descLabel;
        public SaleCountUI saleCountUI = new SaleCountUI();

        public override void SetData<T>(T t)
        {
            base.SetData(t);
            // Calling Clk_Up1 right after Init adds one to the count and colors the total, so the
            // popup opens with a price already checked against coins.
            saleCountUI.Init(data.recipeData.Price);
            Clk_Up1();

            // Reads result[0], so the recipe needs at least one result entry.
            string itemName = GMLocal.Localize.Text(GMDBData.instance._itemLoader.FindItem(data.recipeData.result[0].ID).itemLocalID);
            itemName = GMLocal.Localize.TextItem(itemName);
            descLabel.Mix(new string[] { itemName, });
        }

        private void RefreshSaleCntUI()
        {
            saleCountUI.RefreshSaleCntUI(data.recipeData.Price);
            // White when the total fits the coins, red otherwise: price 50 × count 3 = 150 against
            // 120 coins shows red.
            saleCountUI.allSalePrice.color = (data.recipeData.Price * saleCountUI.saleCnt <= GMData.Player.COIN.Count) ? Color.white : Color.red;
        }

        public void Clk_Up100()
        {
            saleCountUI.AddSaleCnt(100, 999);
            RefreshSaleCntUI();
        }

        public void Clk_Up10()
        {
            saleCountUI.AddSaleCnt(10, 999);
            RefreshSaleCntUI();
        }

        public void Clk_Up1()
        {
            saleCountUI.AddSaleCnt(1, 999);
            RefreshSaleCntUI();
        }

        public void Clk_Down100()
        {
            saleCountUI.SubSaleCnt(100);
            RefreshSaleCntUI();
        }

        public void Clk_Down10()
        {
            saleCountUI.SubSaleCnt(10);
            RefreshSaleCntUI();
        }

        public void Clk_Down1()
        {
            saleCountUI.SubSaleCnt(1);
            RefreshSaleCntUI();
        }

        public override void Clk_MakeGO()
        {
            AutoFill(saleCountUI.saleCnt);
            Clk_Close();
            Manager.Close();

            // Tutorial save step 9 resumes the scene tutorial once the slots are filled and the
            // popup is closed.
            if( GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 9)
            {
                GMTutorialManager.OnPlaySceneTutorial();
            }
        }
    }
}
