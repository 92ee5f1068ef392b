/*
 * Slides a collapsible home menu up and down with an arrow and a tween, and locks the quest and
 * trade links until the player reaches level 12. The IsCloseUI setter reapplies the link state on
 * every assignment.
 */
using UnityEngine;
using System.Collections;
using Popup;

public class GMHomeUI : MonoBehaviour
{
	[System.Serializable]
	public class LinkGroup
	{
		public UISprite icon;
		public LocalChange local;
		
		public void OnOpen(string menuID)
		{
			// Disabling the collider in OnClose makes a locked link ignore taps; OnOpen restores
			// it.
			icon.GetComponent<BoxCollider>().enabled = true;
			icon.color = Color.white;
			local.SetID(menuID, LocalChange.LocalTarget.UI);
		}
		
		public void OnClose(int openLevel)
		{
			icon.GetComponent<BoxCollider>().enabled = false;
			icon.color = Color.gray;
			local.SetID("UI_SKILL_OPENLEVEL", LocalChange.LocalTarget.UI);
			// The level is mixed into the localized requirement text.
			local.Mix(openLevel.ToString());
		}
	}
	
	public UISprite arrowSprite;
	public TweenPosition tweenPos;
	
	public LinkGroup quest;
	public LinkGroup trade;
	
	private bool isClose = false;
	private bool IsCloseUI
	{
		get
		{
			return isClose;
		}
		
		set
		{
			isClose = value;
			
			if(isClose)
			{
				arrowSprite.spriteName = "UI_ICON_UP";
				tweenPos.PlayForward();
			}
			else
			{
				arrowSprite.spriteName = "UI_ICON_DOWN";
				tweenPos.PlayReverse();
			}
			
			if(GMData.Player.Playdata.LEVEL >= 12)
			{
				quest.OnOpen("UI_TEXT_QUEST");
				trade.OnOpen("UI_TEXT_TRADE");
			}
			else
			{
				quest.OnClose(12);
				trade.OnClose(12);
			}
		}
	}
	
	void Start ()
	{
		// Starts collapsed. Below level 12, a coroutine waits for the unlock.
		IsCloseUI = true;
		
		if(GMData.Player.Playdata.LEVEL < 12)
			StartCoroutine(UpdatecheckedCoroutine());
	}
	
	IEnumerator UpdatecheckedCoroutine()
	{
		// Polls once per frame until the level reaches 12.
		while(GMData.Player.Playdata.LEVEL < 12) 
		{
			yield return null;
		}

		// Assigning the property to itself reruns the setter, so the links unlock without changing
		// the collapsed state.
		IsCloseUI = IsCloseUI;
	}
	
	public void Clk_HomeUI()
	{
		IsCloseUI = !IsCloseUI;
	}
	
	public void Clk_QuestUI()
	{
		Manager.Open(POPUP_TYPE.QUEST);
	}
	
	public void Clk_TradeUI()
	{
		Manager.Open(POPUP_TYPE.TRADE);
	}
}
