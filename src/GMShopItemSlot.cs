/*
 * Renders one shop entry and turns a click on it into a purchase request. SetShopSlot stores the
 * shop data and derives a ShopPopType from shopType, then dispatches on the division to a setter.
 * Every setter starts from Base, which resets the sprite, title and colours and hides the sale
 * badge and mask. Each setter then toggles the result, price and mask labels from the division and
 * the player's purchase records. Clk_ShopSlot ignores clicks while the mask is visible; otherwise,
 * by pop type, it either starts the purchase on the shop UI at once or opens a confirm popup whose
 * OK calls the shop's PurchaseStart. Real-money prices are read from a connector's package table
 * under a SKU string chosen by GetSku.
 */
using UnityEngine;
using System;

public class GMShopItemSlot : MonoBehaviour
{

    /// <summary>
    /// Chooses how a click is confirmed. Cash buys immediately, Item and Card open shop-item
    /// popups, and NonStop opens a plain yes/no text popup. None matches no case in Clk_ShopSlot.
    /// </summary>
    public enum ShopPopType
    {
        None,
        Cash,
        Item,
        NonStop,
        Card,
    }

    [System.NonSerialized]
    public GMData.SHOP_DIVISION _division = GMData.SHOP_DIVISION.MATERAIL;
    [System.NonSerialized]
    public GMData.ShopData _shopData;


    public LocalChange resultLabel;
    public UISprite itemSprite;
    public LocalChange title;
    public LocalChange priceTxt;
    public UILabel obj_price_label_;
    public LocalChange priceDracon;
    public UISprite halfSale;
    public LocalChange maskTxt;

    /// <summary>
    /// Set by SetShopSlot. Before that call it holds None, so a click only records _isToday on the
    /// shop.
    /// </summary>
    private ShopPopType pType;
    private bool _isPopup = false;


    [System.NonSerialized]
    public bool _isToday = false;

    /// <summary>
    /// Hold the refresh countdown computed by SetFree for the free entries.
    /// </summary>
    private TimeSpan ts;
    private double sec;

    public void SetShopSlot(GMData.ShopData data, GMData.SHOP_DIVISION division, bool isToday=false, bool isPopup=false)
    {
        // The pop type follows shopType rather than division. For example, PACKAGE_1 in the
        // PACKAGE division becomes Item.
        this.pType = this.GetPopType (data);
        this._shopData = data;
        this._division = division;
        this._isPopup = isPopup;
        this._isToday = isToday;
        switch (division)
        {
            case GMData.SHOP_DIVISION.SALE:
                // In the SALE division, the today entry is shown at half price and every other
                // entry as a free item with a refresh timer.
                if (isToday) SetHalfDiscount(data);
                else SetFree(data);
                break;
            case GMData.SHOP_DIVISION.CASH:
                SetDragon(data);
                break;
            case GMData.SHOP_DIVISION.KEY:
            case GMData.SHOP_DIVISION.EXCHANGE:
                Set_Key_Coin(data);
                break;
			case GMData.SHOP_DIVISION.PACKAGE:
				// PACKAGE shop types outside these six reach no setter, so only the stored fields
				// above change.
				if (data.shopType == GMData.SHOP_TYPE.PACKAGE_1 
				 || data.shopType == GMData.SHOP_TYPE.PACKAGE_2 
				 || data.shopType == GMData.SHOP_TYPE.PACKAGE_3) 
					SetPackage (data);
				else if (data.shopType == GMData.SHOP_TYPE.PREMIUM_1
				      || data.shopType == GMData.SHOP_TYPE.PREMIUM_2
				      || data.shopType == GMData.SHOP_TYPE.PREMIUM_3)
					SetPremium (data);
                break;
            case GMData.SHOP_DIVISION.RECIPE:
            case GMData.SHOP_DIVISION.MATERAIL:
                Set_Rcp_Mat(data);
                break;
            case GMData.SHOP_DIVISION.SKILL_BOOK:
                SetSkillPac(data);
                break;
        }
    }
    public void Clk_ShopSlot()
    {
        // The mask is shown for purchased, locked or cooling-down entries, so those clicks do
        // nothing.
        if (maskTxt.gameObject.activeSelf == true)
            return;

        GMShop shop = GMSceneManager.SceneMgr.UiScene.GetShopUI;
        Popup.ShopItemData _shopItemData = new Popup.ShopItemData();
        Popup.YesOrNoTextData _yesOrNoData = new Popup.YesOrNoTextData();

        // Recorded before the switch, so every pop type passes the today flag to the shop.
        shop._selectedIsToday = this._isToday;

        switch (this.pType)
        {
            // Cash skips any popup and hands the entry and its DRAGON price straight to
            // PurchaseStart.
            case ShopPopType.Cash:
                shop._selectedShopData = _shopData;
                shop._selectedPerPrice = _shopData.DRAGON;
                shop.PurchaseStart ();
                break;
            case ShopPopType.Item:
                shop._selectedShopData = _shopData;
                shop._selectedPerPrice = _shopData.DRAGON;
                _shopItemData.shopItemSlot = this;
                _shopItemData.shopData = this._shopData;
                _shopItemData.isToday = this._isToday;
                _shopItemData.OK = shop.PurchaseStart;
                _shopItemData.NO = null;
                Popup.Manager.Open<Popup.ShopItemData>(Popup.POPUP_TYPE.YesOrNoShopItem, _shopItemData);
                break;
            case ShopPopType.Card:
                // Card leaves the shop's selected data and per-price as they were. The popup
                // receives the entry only through _shopItemData.
                _shopItemData.shopItemSlot = this;
                _shopItemData.shopData = this._shopData;
                _shopItemData.isToday = this._isToday;
                _shopItemData.OK = shop.PurchaseStart;
                _shopItemData.NO = null;
                Popup.Manager.Open<Popup.ShopItemData>(Popup.POPUP_TYPE.YesOrNoShopCardPac, _shopItemData);
                break;
            case ShopPopType.NonStop:
                shop._selectedShopData = _shopData;
                // NonStop selects the entry up front, then asks with the localized purchase prompt
                // before PurchaseStart runs.
                shop._selectedPerPrice = _shopData.DRAGON;
                _yesOrNoData.OK = shop.PurchaseStart;
                _yesOrNoData.NO = null;
                _yesOrNoData.text = GMLocal.Localize.Text ("UI_SHOP_PURCHASE_ASK");
                Popup.Manager.Open<Popup.YesOrNoTextData>(Popup.POPUP_TYPE.YesOrNoText, _yesOrNoData);
                break;
        }
    }

    /// <summary>
    /// Colours go back to white and the mask and badge are hidden, so a reused slot does not keep
    /// the grey purchased look from an earlier entry.
    /// </summary>
    private void Base(GMData.ShopData data)
    {
        this.itemSprite.spriteName = data.Name;
        this.itemSprite.color = Color.white;
        this.halfSale.color = Color.white;
        this.title.SetID(data.Name,LocalChange.LocalTarget.UI);

        this.halfSale.gameObject.SetActive(false);
        this.maskTxt.gameObject.SetActive(false);
    }

    private void SetHalfDiscount(GMData.ShopData data) 
    {
        this.Base(data);
        // The quantity line is shown only when RESULT is positive.
        if (data.RESULT <= 0)
            resultLabel.gameObject.SetActive(false);
        else
            resultLabel.gameObject.SetActive(true);

        this.title.SetID("UI_SHOP_FREE3",LocalChange.LocalTarget.UI);
        this.resultLabel.SetID("UI_SHOP_QUAN",LocalChange.LocalTarget.UI);
        // The custom format groups thousands, so 12345 becomes "12,345". A value of 0 formats to
        // an empty string.
        this.resultLabel.Mix(new string[1] { string.Format("{0:#,###}",data.RESULT)});

        this.priceTxt.gameObject.SetActive(false);
        this.priceDracon.gameObject.SetActive(true);
        // Integer division halves the DRAGON price and drops any remainder. For example, 75 shows
        // as 37.
        this.priceDracon.SetID(string.Format("{0:#,###}", data.DRAGON/2),LocalChange.LocalTarget.UI);

        this.halfSale.gameObject.SetActive(true);

        // Card-type entries swap to a language-specific sprite: the _KOR variant for Korean and
        // the _USD variant otherwise.
        if (this.pType == ShopPopType.Card)
        {
            if (GMLocal.Localize.LanguageType == GMData.LANGUAGE_TYPE.KOR)
                this.itemSprite.spriteName = data.Name + "_KOR";
            else
                this.itemSprite.spriteName = data.Name + "_USD";
        }

        // A today buy count of exactly 1 greys the entry and shows the purchased mask instead of
        // the price.
        if (GMData.Player.shop.Today.BuyCount == 1)
        {
            this.resultLabel.gameObject.SetActive(false);
            this.maskTxt.gameObject.SetActive(true);
            this.itemSprite.color = Color.gray;
            this.halfSale.color = Color.gray;
            this.priceDracon.gameObject.SetActive(false);

            maskTxt.SetID("UI_SHOP_PURCHASED",LocalChange.LocalTarget.UI);
        }
    }

    private void SetFree(GMData.ShopData data) 
    {
        this.Base(data);
        // The countdown comes from the player's item or card refresh time, depending on which free
        // type this is.
        if (data.shopType == GMData.SHOP_TYPE.FREE_N_BOX)
            ts = GMData.Player.shop.Item.RefreshTime;
        else if (data.shopType == GMData.SHOP_TYPE.FREE_R_SKILL)
            ts = GMData.Player.shop.Card.RefreshTime;
        sec = ts.TotalSeconds;

        // A countdown of zero or less means the free entry can be taken now, so the mask is
        // removed.
        if (sec <= 0)
        {
            this.resultLabel.SetID("UI_SHOP_FREE",LocalChange.LocalTarget.UI);
            this.itemSprite.color = Color.white;
            this.maskTxt.gameObject.SetActive(false);
        }
        else
        {
            // Shows the countdown as hh:mm:ss. TimeSpan.Hours excludes whole days, so 1 day
            // 2:03:04 shows as 02:03:04.
            this.resultLabel.SetID(ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2"),LocalChange.LocalTarget.UI);
            this.itemSprite.color = Color.gray;
            this.maskTxt.gameObject.SetActive(true);
            // The mask is shown with empty text. It only greys the entry and blocks clicks.
            this.maskTxt.SetID(string.Empty,LocalChange.LocalTarget.UI);
        }

        this.priceTxt.gameObject.SetActive(false);
        this.priceDracon.gameObject.SetActive(false);
    }

    private void SetDragon(GMData.ShopData data) 
    {
        this.Base(data);
        this.resultLabel.SetID("UI_SHOP_QUAN",LocalChange.LocalTarget.UI);
        this.resultLabel.Mix(new string[1] { string.Format("{0:#,###}",data.RESULT)});
        // The quantity text is tinted cyan for this division.
        this.resultLabel.label.color = new Color(0f,1f,1f,1f);

        this.obj_price_label_.gameObject.SetActive( true );

        this.priceDracon.gameObject.SetActive(false);


		string sku = GetSku( data.shopType );
		// The real-money price comes from the package table under this entry's SKU, followed by a
		// currency suffix.
		this.obj_price_label_.text = Belbevio.XsollaConnector.Instance.vc_packages_[sku].price_.ToString() + " 元";
    }

	/// <summary>
	/// Maps the six DRAGON, three PACKAGE and three PREMIUM shop types to their store SKUs. Any
	/// other type returns string.Empty.
	/// </summary>
	private string GetSku(GMData.SHOP_TYPE _shoptype)
	{
		switch (_shoptype) 
		{
			case GMData.SHOP_TYPE.DRAGON_1:
				return "com.meldeto.dwarflikegold.coin1";
			case GMData.SHOP_TYPE.DRAGON_2:
				return "com.meldeto.dwarflikegold.coin2";
			case GMData.SHOP_TYPE.DRAGON_3:
				return "com.meldeto.dwarflikegold.coin3";
			case GMData.SHOP_TYPE.DRAGON_4:
				return "com.meldeto.dwarflikegold.coin4";
			case GMData.SHOP_TYPE.DRAGON_5:
				return "com.meldeto.dwarflikegold.coin5";
			case GMData.SHOP_TYPE.DRAGON_6:
				return "com.meldeto.dwarflikegold.coin6";
			case GMData.SHOP_TYPE.PACKAGE_1:
				return "com.meldeto.dwarflikegold.package_1";
			case GMData.SHOP_TYPE.PACKAGE_2:
				return "com.meldeto.dwarflikegold.package_2";
			case GMData.SHOP_TYPE.PACKAGE_3: 
				return "com.meldeto.dwarflikegold.package_3"; 
			case GMData.SHOP_TYPE.PREMIUM_1:
				return "com.meldeto.dwarflikegold.pre_package_1";
			case GMData.SHOP_TYPE.PREMIUM_2:
				return "com.meldeto.dwarflikegold.pre_package_2";
			case GMData.SHOP_TYPE.PREMIUM_3:
				return "com.meldeto.dwarflikegold.pre_package_3";
		}
		return string.Empty;
	}

    private void Set_Key_Coin(GMData.ShopData data)
    {
        this.Base(data);
        this.resultLabel.SetID("UI_SHOP_QUAN",LocalChange.LocalTarget.UI);
        this.resultLabel.Mix(new string[1] { string.Format("{0:#,###}", data.RESULT)});

        this.priceTxt.gameObject.SetActive(false);
        this.priceDracon.gameObject.SetActive(true);

        // Key and exchange entries show the full DRAGON price, unlike the halved sale price.
        this.priceDracon.SetID(string.Format("{0:#,###}", data.DRAGON),LocalChange.LocalTarget.UI);
    }

    private void SetPackage(GMData.ShopData data) 
    {
        // Purchase state: 0 means buyable, 1 means already bought, and 2 means locked until the
        // previous package is bought. For example, PACKAGE_3 with Package3 count 0 and Package2
        // count 1 gives 0, while both counts at 0 give 2. PACKAGE_1 can only reach 0 or 1.
        int buyState = 0;
        Base(data);
        this.resultLabel.gameObject.SetActive (true);

        this.obj_price_label_.gameObject.SetActive( true );
        this.priceDracon.gameObject.SetActive(false);


		string sku = GetSku( data.shopType );
		this.obj_price_label_.text = Belbevio.XsollaConnector.Instance.vc_packages_[sku].price_.ToString() + " 元";

        if (data.shopType == GMData.SHOP_TYPE.PACKAGE_3)
        {
            if (GMData.Player.shop.Package3.BuyCount == 1) 
                buyState = 1;
            else if (GMData.Player.shop.Package2.BuyCount == 1) 
                buyState = 0;
            else 
                buyState = 2;
        }
        else if (data.shopType == GMData.SHOP_TYPE.PACKAGE_2)
        {
            if (GMData.Player.shop.Package2.BuyCount == 1)
                buyState = 1;
            else if (GMData.Player.shop.Package1.BuyCount == 1)
                buyState = 0;
            else 
                buyState = 2;
        }
        else if (data.shopType == GMData.SHOP_TYPE.PACKAGE_1)
        {
            if (GMData.Player.shop.Package1.BuyCount == 1)
                buyState = 1;
            else 
                buyState = 0;
        }

        if (buyState == 0)
        {
            this.maskTxt.gameObject.SetActive(false);
            this.itemSprite.color = Color.white;
            this.obj_price_label_.gameObject.SetActive( true );
        }
        else if (buyState == 1)
        {
            this.maskTxt.gameObject.SetActive(true);
            this.itemSprite.color = Color.gray;
            this.obj_price_label_.gameObject.SetActive( false );

            maskTxt.SetID("UI_SHOP_PURCHASED",LocalChange.LocalTarget.UI);
        }
        else if (buyState == 2)
        {
            this.maskTxt.gameObject.SetActive(true);
            this.itemSprite.color = Color.gray;
            this.obj_price_label_.gameObject.SetActive( false );
            // The locked state picks its mask text by package. No case is listed for PACKAGE_1.
            if (data.shopType == GMData.SHOP_TYPE.PACKAGE_2)
                maskTxt.SetID("UI_SHOP_PACKAGE2_MASK",LocalChange.LocalTarget.UI);
            else if (data.shopType == GMData.SHOP_TYPE.PACKAGE_3)
                maskTxt.SetID("UI_SHOP_PACKAGE3_MASK",LocalChange.LocalTarget.UI);
        }
        // Inside a popup the price label stays hidden whatever the purchase state.
        if (this._isPopup)
        {
            this.obj_price_label_.gameObject.SetActive( false );
        }
    }
    private void SetPremium(GMData.ShopData data) 
    {
        bool isBought = false;

        Base(data);
        this.resultLabel.gameObject.SetActive (true);

        this.obj_price_label_.gameObject.SetActive( true );
        this.priceDracon.gameObject.SetActive(false);


		string sku = GetSku( data.shopType );
		this.obj_price_label_.text = Belbevio.XsollaConnector.Instance.vc_packages_[sku].price_.ToString() + " 元";

        if (data.shopType == GMData.SHOP_TYPE.PREMIUM_1)
        {
            // Premium entries count as bought for any nonzero buy count, whereas packages check
            // for exactly 1.
            if (GMData.Player.shop.Premium1.BuyCount == 0)
                isBought = false;
            else 
                isBought = true;
        }
        else if (data.shopType == GMData.SHOP_TYPE.PREMIUM_2)
        {
            if (GMData.Player.shop.Premium2.BuyCount == 0)
                isBought = false;
            else 
                isBought = true;
        }
        else if (data.shopType == GMData.SHOP_TYPE.PREMIUM_3)
        {
            if (GMData.Player.shop.Premium3.BuyCount == 0)
                isBought = false;
            else 
                isBought = true;
        }

        if (isBought)
        {
            this.maskTxt.gameObject.SetActive(true);
            this.itemSprite.color = Color.gray;
            this.obj_price_label_.gameObject.SetActive( false );

            maskTxt.SetID("UI_SHOP_PURCHASED",LocalChange.LocalTarget.UI);
        }
        else
        {
            this.maskTxt.gameObject.SetActive(false);
            this.itemSprite.color = Color.white;
            this.obj_price_label_.gameObject.SetActive( true );
        }

        if (this._isPopup)
        {
            this.obj_price_label_.gameObject.SetActive( false );
        }
    }
    private void Set_Rcp_Mat(GMData.ShopData data) 
    {
        this.Base (data);
        this.resultLabel.gameObject.SetActive (false);

        // The price label is only touched when it is assigned.
        if (this.obj_price_label_ != null)
            this.obj_price_label_.gameObject.SetActive( false );

        this.priceDracon.gameObject.SetActive (true);

        this.priceDracon.SetID(string.Format("{0:#,###}", data.DRAGON),LocalChange.LocalTarget.UI);

        // Inside a popup the DRAGON price is hidden.
        if (this._isPopup)
        {
            this.priceDracon.gameObject.SetActive( false );
        }
    }

    private void SetSkillPac(GMData.ShopData data) 
    {
        Base(data);

        this.resultLabel.gameObject.SetActive (false);

        this.priceTxt.gameObject.SetActive (false);
        this.priceDracon.gameObject.SetActive (true);

        // The price is written without digit grouping, so 1500 shows as "1500".
        this.priceDracon.SetID(data.DRAGON.ToString(),LocalChange.LocalTarget.UI);
        // Skill book entries always use the language-specific sprite, whatever their pop type.
        if (GMLocal.Localize.LanguageType == GMData.LANGUAGE_TYPE.KOR)
            this.itemSprite.spriteName = data.Name + "_KOR";
        else
            this.itemSprite.spriteName = data.Name + "_USD";

        if (this._isPopup)
        {
            this.priceDracon.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Maps each listed shop type to its click behaviour. Any unlisted type returns None, so clicks
    /// on it only record the today flag.
    /// </summary>
    private ShopPopType GetPopType(GMData.ShopData data){
		switch (data.shopType) 
		{
			case GMData.SHOP_TYPE.FREE_N_BOX:
			case GMData.SHOP_TYPE.FREE_R_SKILL:
			case GMData.SHOP_TYPE.KEY:
			case GMData.SHOP_TYPE.KEY_GROUP:
			case GMData.SHOP_TYPE.KEY_BOX:
			case GMData.SHOP_TYPE.COIN_1:
			case GMData.SHOP_TYPE.COIN_2:
			case GMData.SHOP_TYPE.COIN_3:
			case GMData.SHOP_TYPE.RECIPE_NORMAL:
			case GMData.SHOP_TYPE.RECIPE_SPECIAL:
			case GMData.SHOP_TYPE.RECIPE_LEGEND:
				return ShopPopType.NonStop;
			case GMData.SHOP_TYPE.PACKAGE_1:
			case GMData.SHOP_TYPE.PACKAGE_2:
			case GMData.SHOP_TYPE.PACKAGE_3:
			case GMData.SHOP_TYPE.PREMIUM_1:
			case GMData.SHOP_TYPE.PREMIUM_2:
			case GMData.SHOP_TYPE.PREMIUM_3:
			case GMData.SHOP_TYPE.INGOT_BOX_NORMAL:
			case GMData.SHOP_TYPE.INGOT_BOX_HIGH:
			case GMData.SHOP_TYPE.INGOT_BOX_BEST:
			case GMData.SHOP_TYPE.GEM_BOX_NORMAL:
			case GMData.SHOP_TYPE.GEM_BOX_HIGH:
			case GMData.SHOP_TYPE.GEM_BOX_BEST:
				return ShopPopType.Item;
			case GMData.SHOP_TYPE.DRAGON_1:
			case GMData.SHOP_TYPE.DRAGON_2:
			case GMData.SHOP_TYPE.DRAGON_3:
			case GMData.SHOP_TYPE.DRAGON_4:
			case GMData.SHOP_TYPE.DRAGON_5:
			case GMData.SHOP_TYPE.DRAGON_6:
				return ShopPopType.Cash;
			case GMData.SHOP_TYPE.SKILL_BOOK_NORMAL:
			case GMData.SHOP_TYPE.SKILL_BOOK_HIGH:
			case GMData.SHOP_TYPE.SKILL_BOOK_WORKER:
			case GMData.SHOP_TYPE.SKILL_BOOK_WARRIOR:
			case GMData.SHOP_TYPE.SKILL_BOOK_CHEF:
			case GMData.SHOP_TYPE.SKILL_BOOK_THIEF:
				return ShopPopType.Card;
		}
		return ShopPopType.None;
    }
}
