using AssemblyCSharpMVpass;
using UnityEngine;
using UnityEngine.UI;

sealed public class MVBanner : MonoBehaviour {
    public Text title;
    public Text InstallButtonText;
    public Sprite IconImage { get; private set; }
    public Image panel;
    public Image iconImage;

    private string unitId = "YOUR_MV_NATIVE_UNIT_ID";
    private string fbPlacementId = string.Empty;
    private MVCampaign campaignForCurrentAdView;
    private MVNativeAdsUnity nativeAd;

    bool is_init_ = false;

    private void Start()
    {
        gameObject.SetActive(false);
    }

    private void OnGUI()
    {
        if (nativeAd != null && IconImage != null) { 
            iconImage.sprite = IconImage; 
        }
    }

    public void InitMVNativeAds() {
        if (is_init_)
        {
            LoadAd();
            return;
        }

        is_init_ = true;

        int width = 10;
        bool isLayoutAdSize = false;
        MVAdCategory adCategory = MVAdCategory.MV_AD_CATEGORY_SPECIAL_TRAFFIC;
        MVTemplate[] templates = new MVTemplate[]{new MVTemplate(){ templateType = MVAdTemplateType.MV_TEMPLATE_NORMAL, adsNum = 10}};
        nativeAd = new MVNativeAdsUnity();
        nativeAd.InitNativeAdsInUnity(unitId, fbPlacementId, width, isLayoutAdSize, adCategory, templates);
        nativeAd.AddAdsTappedCallBackForiOS();
        LoadAd();
    }

    private static TextureFormat imageFormatRGBA32()
    {
        #if UNITY_IOS
        return TextureFormat.ETC2_RGBA8;
        #else
        return TextureFormat.RGBA32;
        #endif
    }

    public void LoadAd()
    {
       
        if (nativeAd != null)
        {
            MVNativeAdsUnity.NativeAdDidLoad = (MVCampaign[] list) => {
                if (list.Length > 0)
                {
                    MVCampaign campaign = list [0];
                    campaignForCurrentAdView = campaign;
                    StartCoroutine(LoadIconImage(campaign.iconUrl));
                    title.text = campaign.appName;
                    InstallButtonText.text = campaign.adCall;
                }
            };

            MVNativeAdsUnity.NativeAdDidFailWithError = (string error) => {
            };

            MVNativeAdsUnity.NativeAdDidClick = (MVCampaign campaign) => {
            };

            MVNativeAdsUnity.NativeAdClickUrlWillStartToJump = (string clickUrl) => {
            };

            MVNativeAdsUnity.NativeAdClickUrlWillDidToJump = (string clickUrl) => {
            };

            MVNativeAdsUnity.NativeAdClickUrlWillDidToJumpError = (string finalUrl, string error) => {
            };

            nativeAd.LoadNativeAdsInUnity();
        }
    }

    public System.Collections.IEnumerator LoadIconImage(string url)
    {
        if (url != null)
        {
            Texture2D texture = new Texture2D(4, 4, imageFormatRGBA32(), false);
            WWW www = new WWW(url);
            yield return www;
            www.LoadImageIntoTexture(texture);
            if (texture != null)
            {
                IconImage = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
    }


    public void PreloadNativeAds(){
        bool isLayoutAdSize = false;
        MVAdCategory adCategory = MVAdCategory.MV_AD_CATEGORY_SPECIAL_TRAFFIC;
        MVTemplate[] templates = new MVTemplate[]{new MVTemplate(){ templateType = MVAdTemplateType.MV_TEMPLATE_NORMAL_WITH_TERMS, adsNum = 1}};

        MVUnity.PreloadNativeAdsInUnity(unitId, fbPlacementId, isLayoutAdSize, adCategory, templates);
    }
}
