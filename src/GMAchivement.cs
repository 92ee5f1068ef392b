/*
 * Fills the achievement panel with one slot per achievement entry and shows overall progress. Grid
 * children are reused by index, and new slots are instantiated only when the grid has too few.
 * Progress is the sum of every entry's claimed reward steps divided by ten times the number of
 * entries.
 */
using UnityEngine;

public class GMAchivement : GMUIBase
{
    public Transform slotPrefab;
    public UIGrid grid;
    public UIScrollView view;
    public UIProgressBar progressBar;
    public UILabel progressCnt;

    Transform gridTRS;

    void Awake()
    {
        gridTRS = grid.transform;
    }

    public override void Init()
    {
        var allList = GMData.Player.Playdata.achivement.GetArray;

        // Example: 5 entries whose RewardCount values add up to 12 give a bar value of 12/50 =
        // 0.24 and the label "12/50".
        float maxcount = allList.Length * 10;
        int curPos = 0;

        for (int i = 0; i < allList.Length; i++)
        {
            GMAchivementSlot slot = null;
            // Existing children are rebound to the entry at the same index, so reopening the panel
            // does not create duplicate slots.
            if (gridTRS.childCount <= i)
            {
                slot = MyUtil.UnityResources.Instantiate<GMAchivementSlot>(slotPrefab, gridTRS);
            }
            else
            {
                slot = gridTRS.GetChild(i).GetComponent<GMAchivementSlot>();
            }

            slot.init(this, allList[i]);
            curPos += allList[i].RewardCount;
        }
        // 프로그레스바 표시
        progressBar.value = (float)curPos / maxcount;
        progressCnt.text = curPos + "/" + maxcount;

        grid.Reposition();
    }
    void GoogleAchivement()
    { 

    }
    public void Clk_OtherLib()
    {        
        // The call goes through only on Android; on any other platform the click does nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            GoogleAchivement();
        }
    }

    public override void Exit()
    {
        
    }

    public override bool IsNewIcon()
    {
        return false;
    }

    public override void RefreshUI()
    {
        
    }
}
