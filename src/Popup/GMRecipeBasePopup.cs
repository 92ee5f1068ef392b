/*
 * Recipe browser for one grade. Awake puts an inventory slot under every existing cell of both
 * list views. SetData stores the grade, sets the title and resets the type and job selections.
 * Writing SelectedType or SelectedJob redraws the UI through RefreshTypeUI or RefreshJobUI.
 * Material types (ingot, gem, JORMUNGAND) fill list view 0 at once. Other types reveal the job
 * buttons, and list view 1 is filled only after a job is picked. RefreshRecipeList shows known
 * recipes with their item and unknown ones as "???". Clk_Slot opens the matching detail popup.
 * Tutorial step 9 has hooks on picking ingot, opening a material recipe, and tagging recipe 25001.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Popup
{
    /// <summary>
    /// Argument passed to SetData; only the grade is read.
    /// </summary>
    public class RecipeBasePopupData
    {
        public GMData.GRADE grade;
    }
    public class GMRecipeBasePopup : GMPopupBase
    {
        public Transform TypeGridTRS;

        /// <summary>
        /// Backing field for SelectedType. Assign through the property so the UI refreshes.
        /// </summary>
        GMData.RecipeItemType selectedType = GMData.RecipeItemType.NONE;

        /// <summary>
        /// Backing field for SelectedJob. Changing the type does not clear it.
        /// </summary>
        GMData.JOB selectedJob = GMData.JOB.NONE;
        public Transform JobGridTRS;
        public Transform JobClickSpriteTRS;
        

        /// <summary>
        /// One scrolling list of recipe cells. viewUI[0] holds material recipes and viewUI[1] holds
        /// equipment recipes filtered by job.
        /// </summary>
        [System.Serializable]
        public class ItemListViewUI
        {
            public GameObject recipeGroup;
            public UIGrid recipeSlotGrid;
            public UIPanel scrollViewPanel;
            
            public void Open()
            {
                recipeGroup.gameObject.SetActive(true);
            }
            public void Close()
            {
                recipeGroup.gameObject.SetActive(false);
            }
        }
        public ItemListViewUI[] viewUI;
        public Transform slotPrefab;
    


        /// <summary>
        /// Runs once. It instantiates a slot under every cell that exists at that point. Cells
        /// cloned later from child 0 by RefreshRecipeList copy that cell's slot along with it.
        /// </summary>
        private void Awake()
        {
            for(int i = 0; i < viewUI.Length; i++)
            {
                Transform grid = viewUI[i].recipeSlotGrid.transform;

                for(int j = 0; j < grid.childCount; j++)
                {
                    Transform child = grid.GetChild(j);

                    AddMakeSlot(viewUI[i].scrollViewPanel, child);
                }
            }
        }
        
        void AddMakeSlot(UIPanel scrollViewPanel, Transform child)
        {          

            // The slot is set to the scroll panel's depth and sorting order so it draws inside
            // that panel, and is fixed at 100 by 100. Without a panel it is left uninitialized.
            GMInvenSlot slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(slotPrefab, child);

            if (slot != null && scrollViewPanel != null)
            {
                slot.Init(scrollViewPanel.depth, scrollViewPanel.sortingOrder);

                slot.SetSlotLocalSize(new Vector2(100f, 100f));
            }
        }


        /// <summary>
        /// Set by SetData. RefreshRecipeList and Clk_Slot read data.grade, so SetData with a
        /// RecipeBasePopupData must run before a type or a slot is clicked.
        /// </summary>
        RecipeBasePopupData data;

        public UISprite recipeIcon;
        public LocalChange recipeName;
        public override void Close()
        {

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Every list view is hidden on open and reappears only after a type (and, for equipment, a
        /// job) is chosen. Manager.Open&lt;T&gt; calls this before SetData.
        /// </summary>
        public override void Open()
        {
            for(int i = 0; i < viewUI.Length; i++)
            {
                viewUI[i].Close();
            }


            gameObject.SetActive(true);
        }

        /// <summary>
        /// Resetting the type to NONE hides the job row, and resetting the job to NONE hides the
        /// job marker. The list views are already hidden by Open.
        /// </summary>
        public override void SetData<T>(T t)
        {
            data = t as RecipeBasePopupData;           

            if(data != null)
            {
                SetRecipePopupTitleUI(data.grade, recipeIcon, recipeName);
            }  

            SelectedType = GMData.RecipeItemType.NONE;
            SelectedJob = GMData.JOB.NONE;
        }


        /// <summary>
        /// Maps a grade to a recipe icon and title key. Any other grade leaves the icon and text as
        /// they were, but the label is still recolored for that grade.
        /// </summary>
        public static void SetRecipePopupTitleUI(GMData.GRADE grade , UISprite recipeIcon , LocalChange recipeName )
        {
            switch (grade)
            {
                case GMData.GRADE.NORMAL:
                    recipeIcon.spriteName = "RecipeC";
                    recipeName.SetID("UI_SHOP_RECIPE1", LocalChange.LocalTarget.UI);
                    break;
                case GMData.GRADE.SPECIAL:
                    recipeIcon.spriteName = "RecipeU";
                    recipeName.SetID("UI_SHOP_RECIPE2", LocalChange.LocalTarget.UI);
                    break;
                case GMData.GRADE.LEGEND:
                    recipeIcon.spriteName = "RecipeL";
                    recipeName.SetID("UI_SHOP_RECIPE3", LocalChange.LocalTarget.UI);
                    break;
            }

            recipeName.label.color = MyUtil.GMConst.GMConstData.GradeLabelColor(grade);
        }


        /// <summary>
        /// Always hides every view first. When active is true it then shows view 0 for materials or
        /// view 1 otherwise; when false it leaves all of them hidden.
        /// </summary>
        void ItemGridGroupSetActive(bool isMaterial,bool active)
        {
            for(int i = 0; i < viewUI.Length; i++)
            {
                viewUI[i].Close();
            }
            

            if(active)
            {
                if(isMaterial)
                {
                    viewUI[0].Open();                    
                }
                else
                {
                    viewUI[1].Open();                    
                }
            }           
        }

        /// <summary>
        /// The setter redraws even when the value is unchanged.
        /// </summary>
        public GMData.RecipeItemType SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                selectedType = value;
                RefreshTypeUI();
            }
        }
        
        public void Clk_Type(UISprite slot)
        {

            // Compares each enum name with the clicked button's GameObject name, ignoring case, so
            // a button named "Ingot" selects INGOT. The loop steps through the values from NONE to
            // JORMUNGAND by incrementing, so it expects them to be consecutive. If nothing
            // matches, the selection is unchanged.
            for (GMData.RecipeItemType enumType = GMData.RecipeItemType.NONE; enumType <= GMData.RecipeItemType.JORMUNGAND; enumType++)
            {
                if (enumType.ToString().ToUpper().Equals(slot.gameObject.name.ToUpper()))
                {
                    SelectedType = enumType;

					// Picking ingot during tutorial step 9 advances the scene tutorial.
					if(SelectedType == GMData.RecipeItemType.INGOT && GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 9 && GMData.Player.isTutorialOpen)
					{
						GMTutorialManager.OnPlaySceneTutorial();
					}
                    break;
                }
            }
        }


        void RefreshTypeUI()
        {
            // NONE and any type not listed leave an empty string, so no button is highlighted.
            string curSelectedString = string.Empty;
            switch (SelectedType)
            {
                case GMData.RecipeItemType.INGOT:   curSelectedString = "Ingot";  break;
                case GMData.RecipeItemType.GEM:     curSelectedString = "Gem";      break;
                case GMData.RecipeItemType.WEAPON://	WEAPON = 2,	// 무기
                    curSelectedString = "Weapon"; break;
                case GMData.RecipeItemType.HELM://	HELM = 3,	// 모자
                    curSelectedString = "Helm"; break;
                case GMData.RecipeItemType.ARMOR://	ARMOR = 4,	// 갑옷
                    curSelectedString = "Armor"; break;
                case GMData.RecipeItemType.BOOTS://	BOOTS = 5,	// 신발
                    curSelectedString = "Boots"; break;
                case GMData.RecipeItemType.ACCESORY://	ACCESSORY = 6,	//장신구
                    curSelectedString = "Accesory"; break;
                case GMData.RecipeItemType.CARD://	CARD = 7
                    curSelectedString = "Card"; break;
                case GMData.RecipeItemType.JORMUNGAND:
                    curSelectedString = "JORMUNGAND"; break;
            }
           
            // Button names must equal these strings exactly, including case. The match gets
            // "UI_BTN_5" and a white icon (first child); every other button gets "UI_BTN_7" and a
            // black icon.
            for (int i = 0; i < TypeGridTRS.childCount; i++)
            {
                Transform child = TypeGridTRS.GetChild(i);
                if (child.gameObject.name.Equals(curSelectedString))
                {
                    child.GetComponent<UISprite>().spriteName = "UI_BTN_5";
                    child.GetChild(0).GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    child.GetComponent<UISprite>().spriteName = "UI_BTN_7";
                    child.GetChild(0).GetComponent<UISprite>().color = Color.black;
                }

            }

            if (SelectedType == GMData.RecipeItemType.NONE)
            {
                // 타입을 선택하지 않았을경우 아무것도 보이지 말아라.
                JobGridTRS.parent.gameObject.SetActive(false);

            }
            else
            {
                // The job marker is hidden on every type change. The stored job is kept, but the
                // equipment list stays hidden until a job is clicked again.
                JobClickSpriteTRS.gameObject.SetActive(false);
                switch (SelectedType)
                {
                    case GMData.RecipeItemType.INGOT:
                    case GMData.RecipeItemType.GEM:
                    case GMData.RecipeItemType.JORMUNGAND:
                        // 아이템 타입이 재료라면 Job양식은 닫고 얘기뱀을 포함한 재료 아이템만 보여준다.
                        ItemGridGroupSetActive(true, true);
                        JobGridTRS.parent.gameObject.SetActive(false);

                        // Material recipes are listed with no job filter.
                        RefreshRecipeList(viewUI[0].recipeSlotGrid.transform, SelectedType, GMData.JOB.NONE);
                        break;
                    default:
                        // 아이템 타입이 재료가 아니라면 Job양식을 열고 재료 아이템은 닫는다.
                        JobGridTRS.parent.gameObject.SetActive(true);
                        ItemGridGroupSetActive(false, false);

                        break;
                }
            }

        }

        /// <summary>
        /// The setter redraws even when the value is unchanged.
        /// </summary>
        public GMData.JOB SelectedJob
        {
            get
            {
                return selectedJob;
            }
            set
            {
                selectedJob = value;
                RefreshJobUI();
            }
        }

       
        public void Clk_Job(GameObject obj)
        {

            // Checks for name substrings in the order WORKER, WARRIOR, CHEF, THIEF, ignoring case.
            // A button named "Btn_Chef" selects CHEF; no match selects NONE.
            if (obj.name.ToUpper().Contains("WORKER"))
            {
                SelectedJob = GMData.JOB.WORKER;
            }
            else if (obj.name.ToUpper().Contains("WARRIOR"))
            {
                SelectedJob = GMData.JOB.WARRIOR;
            }
            else if (obj.name.ToUpper().Contains("CHEF"))
            {
                SelectedJob = GMData.JOB.CHEF;
            }
            else if (obj.name.ToUpper().Contains("THIEF"))
            {
                SelectedJob = GMData.JOB.THIEF;
            }
            else
            {
                SelectedJob = GMData.JOB.NONE;
            }
        }
        void RefreshJobUI()
        {
            // NONE only hides the marker and leaves the list views as they are.
            if (SelectedJob == GMData.JOB.NONE)
            {
                // 작업자를 선택하지 않았으면 판넬이 안보인다.
                JobClickSpriteTRS.gameObject.SetActive(false);

            }
            else
            {
                // 아이템 타입이 재료가 아니라면 Job양식을 열고 재료 아이템은 닫는다.
                ItemGridGroupSetActive(false, true);

                // Lists equipment recipes for the current type and the chosen job.
                RefreshRecipeList(viewUI[1].recipeSlotGrid.transform, SelectedType, SelectedJob);

                JobClickSpriteTRS.gameObject.SetActive(true);
                // The marker moves to the first job button whose upper-cased name contains the
                // job's enum name, for example "WARRIOR".
                for (int i = 0; i < JobGridTRS.childCount; i++)
                {
                    string gridName = JobGridTRS.GetChild(i).gameObject.name.ToUpper();
                    if (gridName.Contains(SelectedJob.ToString()))
                    {
                        JobClickSpriteTRS.position = JobGridTRS.GetChild(i).position;
                        break;
                    }
                }
            }

        }
     


        /// <summary>
        /// Hides and clears every cell, then shows one cell per recipe of the requested type,
        /// cloning child 0 when more cells are needed. The grid therefore needs at least one child.
        /// The counter l counts only the cells that are shown.
        /// </summary>
        void RefreshRecipeList(Transform gridTRS, GMData.RecipeItemType type, GMData.JOB job)
        {
            // The loader filters by grade, type and job; the loop below also checks the type.
            GMData.GMRecipeData[] recipeData = GMDBData.instance._recipeLoader.GetRecipeData(data.grade, type, job);
			List<Transform> sortList = null;
			// Only during tutorial step 9 does this list exist to collect the cell for recipe
			// 25001.
			if(GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 9)
			{
				sortList = new List<Transform>();
			}

            // Recipe
            for (int i = 0; i < gridTRS.childCount; i++)
            {
                Transform child = gridTRS.GetChild(i);
                // Reset state for each cell: name "???", the "have" label visible, the slot
                // emptied and the cell hidden.
                child.Find("recipe Label").GetComponent<LocalChange>().SetID("???", LocalChange.LocalTarget.UI);
                child.Find("have Label").GetComponent<UILabel>().gameObject.SetActive(true);
                child.GetComponentInChildren<GMInvenSlot>().Empty();
                child.gameObject.SetActive(false);

            }
            int l = 0;
            for(int i = 0; i < recipeData.Length; i++)
            {
                if(recipeData[i].type == type)
                {
                    if (l >= gridTRS.childCount)
                    {
                        MyUtil.UnityResources.Instantiate<Transform>(gridTRS.GetChild(0), gridTRS);
                    }
                    Transform child = gridTRS.GetChild(l);
                    child.gameObject.SetActive(true);

                    LocalChange localChange = child.Find("recipe Label").GetComponent<LocalChange>();


                    // A recipe counts as known when the player's recipe list contains its ID.
                    // Known recipes show the name keyed by recipe ID, hide the "have" label and
                    // fill the slot with the recipe and its first result item.
                    if(GMData.Player.recipe.Contains(recipeData[i].ID))
                    {
                        GMData.ItemData item = GMDBData.instance._itemLoader.FindItem(recipeData[i].result[0].ID);
                        localChange.SetID("ITEM_NAME_" + recipeData[i].ID, LocalChange.LocalTarget.ITEM);

                        child.Find("have Label").GetComponent<UILabel>().gameObject.SetActive(false);
                        
                        GMInvenSlot slot = child.GetComponentInChildren<GMInvenSlot>();
                        if(slot != null)
                            slot.SetRecipeSlot(recipeData[i], item);
						if(recipeData[i].ID == 25001)
						{
							if(sortList != null)
								sortList.Add(child);
						}
                    }
                    else
                    {
                        localChange.SetID("???", LocalChange.LocalTarget.UI);

                        child.Find("have Label").GetComponent<UILabel>().gameObject.SetActive(true);
                        child.GetComponentInChildren<GMInvenSlot>().Empty();
                    }

                    ++l;
                }
               }

            
           

                // The grids are repositioned through Sort after a 0.01 second delay, not within
                // this call.
                Invoke("Sort", (0.01f));
                

            // Each scroll view's SpringPanel is given a fixed target (56 up for view 0, 13 up for
            // view 1) and enabled, which moves the list toward that offset.
            for(int i = 0; i < viewUI.Length; i++)
            {
                SpringPanel sp = viewUI[i].scrollViewPanel.GetComponent<SpringPanel>();

                if(sp != null)
                {
                    if(i == 0)
                        sp.target = Vector3.up * 56f;
                    else
                        sp.target = Vector3.up * 13f;

                    sp.enabled = true;
                }

            }

			// The tagged cells are renamed "RecipeSlot", given a GMTUtorialContainer component,
			// and have their slot's panel depth set to 601.
			if(sortList != null)
			{
				for(int j = 0; j < sortList.Count; j++)
				{
					sortList[j].gameObject.name = "RecipeSlot";
					sortList[j].gameObject.AddComponent<GMTUtorialContainer>();
					sortList[j].GetComponentInChildren<GMInvenSlot>().SetPanelDepth(601, 601);
				}
			}
            
        }

        /// <summary>
        /// Called by name through Invoke in RefreshRecipeList; repositions both grids.
        /// </summary>
        void Sort()
        {
            for (int i = 0; i < viewUI.Length; i++)
            {
                viewUI[i].recipeSlotGrid.Reposition();
            }

        }


        /// <summary>
        /// A single data object is reused for every slot click, and its fields are overwritten each
        /// time.
        /// </summary>
        GMRecipeItemPopupData recipeitemPopupData = new GMRecipeItemPopupData();

        public void Clk_Slot(Transform slot)
        {
            // Does nothing for cells without a slot or whose slot holds no recipe.
            GMInvenSlot islot = slot.GetComponentInChildren<GMInvenSlot>();

            if(islot != null)
            { 
                if(islot.recipe.recipe != null)
                {
                    recipeitemPopupData.recipeData = islot.recipe.recipe;
                    // The detail popup receives the first result's item data and the browser's
                    // grade.
                    recipeitemPopupData.itemDBData = GMDBData.instance._itemLoader.FindItem(recipeitemPopupData.recipeData.result[0].ID);
                    recipeitemPopupData.grade = data.grade;

                    // Equipment types open RECIPE_ITEM and material types open RECIPE_MATERIAL.
                    // CARD and NONE open nothing.
                    switch (islot.recipe.recipe.type)
                    {
                        case GMData.RecipeItemType.WEAPON:		// 무기
                        case GMData.RecipeItemType.HELM:		// 모자
                        case GMData.RecipeItemType.ARMOR:		// 갑옷
                        case GMData.RecipeItemType.BOOTS:		// 신발
                        case GMData.RecipeItemType.ACCESORY:		//장신구
                            Manager.Open<GMRecipeItemPopupData>(POPUP_TYPE.RECIPE_ITEM, recipeitemPopupData);
                            break;
                        case GMData.RecipeItemType.INGOT:
                        case GMData.RecipeItemType.GEM:
							Manager.Open<GMRecipeItemPopupData>(POPUP_TYPE.RECIPE_MATERIAL, recipeitemPopupData);
							// Opening an ingot or gem recipe during tutorial step 9 advances the
							// scene tutorial.
							if(GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 9 && GMData.Player.isTutorialOpen)
							{
								GMTutorialManager.OnPlaySceneTutorial();
							}
							break;
                        case GMData.RecipeItemType.JORMUNGAND:
                            Manager.Open<GMRecipeItemPopupData>(POPUP_TYPE.RECIPE_MATERIAL, recipeitemPopupData);
                            break;
                    }

                    
                }
               
            }
            
        }

     
        
        public void Clk_Close()
        {
            // Pops this popup off the Manager stack.
            Manager.Close();
        }
    }

}
