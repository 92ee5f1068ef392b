/*
 * Trade popup that offers material plus coins for a target item in each slot, with a countdown to
 * the next trade refresh. While it is enabled, party work is stopped; Close starts it again.
 * CheckedTime refreshes the trade data once the stored refresh tick has passed, and TimerCoroutine
 * shows the time left, then calls CheckedTime and starts itself again.
 */
using UnityEngine;
using System.Collections;
namespace Popup
{
	public class GMHomeTradeUI : GMPopupBase
	{
		private System.DateTime saveDate = System.DateTime.MinValue;
		
		public LocalChange refreshTime;
		public UILabel textLabel;
		
		[System.Serializable]
		public class TradeList
		{
			public UISprite material;
			public UILabel material_count;
			public UILabel money_count;
			
			public UISprite toItemSprite;
			public UILabel toItemCntLabel;
			
			public GameObject buttonObj;
			public LocalChange buttonMessage;
			
			public void SetUI(int fromID, int fromCnt, int targetID, bool isReward)
			{
				// Example: trading 3 materials costs 3000 coins and yields 3 of the target item.
				int cost = fromCnt * 1000;
				
				material.spriteName = fromID.ToString();
				material_count.text = fromCnt.ToString("n0");
				// Red marks a shortfall of materials or coins.
				material_count.color = GMData.Player.Inven.GetMaterialCount(fromID) >= fromCnt ? Color.white : Color.red;
				
				toItemCntLabel.text = fromCnt.ToString("n0");
				money_count.text = cost.ToString("n0");
				money_count.color = GMData.Player.COIN.Count >= cost ? Color.white : Color.red;
				
				toItemSprite.spriteName = targetID.ToString();

				buttonObj.GetComponent<UISprite>().spriteName = isReward ? "UI_BTN_7" : "UI_BTN_5";
				// A slot already traded has its button collider disabled and shows the purchased
				// text.
				buttonObj.GetComponent<BoxCollider>().enabled = !isReward;

				buttonMessage.SetID(isReward ? "UI_SHOP_PURCHASED" : "UI_BUTN_TRADE", LocalChange.LocalTarget.UI);
			}
		}
		public TradeList[] tradeSlot;
		
		void OnEnable()
		{
			GMData.Player.party.DwarfForceStop (true);
			GMData.Player.party.SetWork(false);
			
			//시간 체크
			CheckedTime();
			
			//리프레쉬 리스트
			StopAllCoroutines();
			StartCoroutine(TimerCoroutine());
		}
		
		void CheckedTime()
		{
			// Once the stored tick is in the past, the trade data is refreshed and saveDate
			// becomes the current hour. Otherwise saveDate is the stored tick truncated to the
			// hour.
			if(GMData.Player.tradeInfo.tradeTimeTick < UnbiasedTime.Instance.Now().Ticks)
			{
				saveDate = new System.DateTime(UnbiasedTime.Instance.Now().Year, UnbiasedTime.Instance.Now().Month, UnbiasedTime.Instance.Now().Day, UnbiasedTime.Instance.Now().Hour, 0, 0);
				
				GMData.Player.tradeInfo.Refresh();
			}
			else
			{
				saveDate = new System.DateTime( GMData.Player.tradeInfo.tradeTimeTick );
				saveDate = new System.DateTime(saveDate.Year, saveDate.Month, saveDate.Day, saveDate.Hour, 0, 0);
			}
			
			Refresh();
		}
		
		IEnumerator TimerCoroutine()
		{
			// Updates the label every frame until the refresh tick passes.
			while ( GMData.Player.tradeInfo.tradeTimeTick >= UnbiasedTime.Instance.Now().Ticks ) {
				System.TimeSpan ts = new System.TimeSpan( GMData.Player.tradeInfo.tradeTimeTick - UnbiasedTime.Instance.Now().Ticks );
				textLabel.text = string.Format("{0}:{1}:{2}", ts.Hours.ToString("D2"), ts.Minutes.ToString("D2"), ts.Seconds.ToString("D2"));

				yield return null;
			}
			
			CheckedTime();
			
			StartCoroutine(TimerCoroutine());
		}
		
		public override void Close()
		{
			GMData.Player.party.DwarfForceStop (false);
			GMData.Player.party.SetWork(true);
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Only activates the object. The setup runs in OnEnable.
		/// </summary>
		public override void Open()
		{
			gameObject.SetActive(true);
		}
		
		public void Refresh()
		{			
			for(int i=0; i<tradeSlot.Length; i++)
			{
				// slotData is indexed by the tradeSlot position, so it needs at least as many
				// entries as tradeSlot.
				int fromid = GMData.Player.tradeInfo.slotData[i].fromID;
				int fromcnt = GMData.Player.tradeInfo.slotData[i].fromCnt;
				
				tradeSlot[i].SetUI(fromid, fromcnt, GMData.Player.tradeInfo.toID, GMData.Player.tradeInfo.slotData[i].reward);
			}
		}
		
		public void Clk_Trade(GameObject button)
		{
			for(int a=0; a<tradeSlot.Length; a++)
			{
				// The clicked button is matched to its slot by reference, and that slot's Reward
				// is called with the target ID.
				if(tradeSlot[a].buttonObj == button)
				{
					GMData.Player.tradeInfo.slotData[a].Reward(GMData.Player.tradeInfo.toID);
				}
			}
			
			// Refreshing every slot updates the counts and colors after the trade.
			Refresh();
		}
		
		public override void SetData<T>(T t)
		{
			
		}
		
		public void Clk_Close()
		{
			Manager.Close();
		}
	}
}
