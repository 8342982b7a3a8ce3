/*
 * Drives one skin card in the planet skin list: it shows a skin's icon, texts and remaining ad
 * count, and switches between locked, owned and in-use looks. A skin counts as owned once
 * PlayerInfo's watch count for its id reaches adsCount. Watching a rewarded video adds to that
 * count, and selecting a skin saves its id as mySkin and asks PlanetSkinSlotManager to recheck
 * every slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlanetSkinSlot : MonoBehaviour
{
    #region【01_レイアウト項目】
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Image iconOutLineImage;
    [SerializeField]
    private Image outLineImage;

    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text contentText;
    [SerializeField]
    private Text priceText;

    [SerializeField]
    private GameObject buyBtnObj;
    [SerializeField]
    private GameObject useBtnObj;
    [SerializeField]
    private GameObject usedObj;
    #endregion

    /// <summary>
    /// Null until SetData is given data; Check and the ad methods read it without a null check, so
    /// they need SetData to have run first.
    /// </summary>
    private PlanetSkinData myData;
    [SerializeField]
    private Color haveColor = Color.white;
    [SerializeField]
    private Color usedColor = Color.white;
    [SerializeField]
    private Color haveNotColor = Color.white;
    [SerializeField]
    private Color myWhiteColor = Color.white;

    public void SetData(PlanetSkinData data)
    {
        myData = data;
        if(myData != null)
        {
            DataRefresh();
            Check();
        }
    }

    void DataRefresh()
    {
        if(myData != null)
        {
            iconImage.sprite = myData.planetSprite;
            // Remaining videos to watch, e.g. adsCount 3 with 1 watched shows "x2".
            priceText.text = "x" + (myData.adsCount - PlayerInfo.Instance.GetPlanetSkinShowCount(myData.id)).ToString();
            nameText.text = myData.name;
            contentText.text = myData.content;
        }
    }

    /// <summary>
    /// 判断の時　UI刷新
    /// </summary>
    public void Check()
    {
        bool isHave = false;
        // Ownership is derived rather than stored: a watch count at or above adsCount, so an
        // adsCount of 0 makes the skin owned from the start.
        if(PlayerInfo.Instance.GetPlanetSkinShowCount(myData.id) >= myData.adsCount)
        {
            isHave = true;
        }

        if (isHave)
        {
            //1.すでに入手したもので判断
            if(PlayerInfo.Instance.myData.mySkin == myData.id)
            {
                SetUsed();
                // The slot whose id matches mySkin also pushes its sprite to the planet in play
                // and to the preview, so a full SlotRefresh applies the chosen skin.
                GameManager.Instance.myPlanet.SetPlanetSkin(myData.planetSprite);
                UIManager.Instance.previewManager.SetPlanetSkin(myData.planetSprite);
            }
            else
            {
                SetHave();
            }
        }
        else
        {
            SetHaveNot();
        }
    }
    #region【02_UnityEvent】
    /// <summary>
    /// スキンを使う／選ぶ
    /// </summary>
    public void SelectThis()
    {
        PlayerInfo.Instance.myData.mySkin = myData.id;
        PlayerInfo.Instance.SaveData();
        // Rechecking every slot moves the in-use look from the previous skin's slot to this one.
        PlanetSkinSlotManager.Instance.SlotRefresh();
        AudioManager.Instance.PlaySFX("ui_turret_set");
    }
    #endregion

    #region【03_広告】
    public void ShowADS()
    {
        MoPubAdManager.Instance.ShowRewardedVideo(ShowADSSuccess);
    }

    /// <summary>
    /// Callback passed to the rewarded video; records one watch for this skin and updates the count
    /// label before deciding the look.
    /// </summary>
    void ShowADSSuccess()
    {
        PlayerInfo.Instance.WatchPlanetSkinADS(myData.id);
        DataRefresh();
        if (PlayerInfo.Instance.GetPlanetSkinShowCount(myData.id) >= myData.adsCount)
        {
            // Reaching the threshold equips the skin at once; SelectThis ends in a SlotRefresh
            // that also runs Check on this slot.
            SelectThis();
        }
        else
        {
            Check();
        }
    }
    #endregion

    #region【04_View】
    void SetHave()
    {
        outLineImage.color = haveColor;
        iconImage.color = Color.white;
        iconOutLineImage.color = myWhiteColor;
        contentText.color = myWhiteColor;
        nameText.color = myWhiteColor;

        buyBtnObj.SetActive(false);
        useBtnObj.SetActive(true);
        usedObj.SetActive(false);
    }

    void SetHaveNot()
    {
        outLineImage.color = haveNotColor;
        // Tints the icon to 30% brightness while the skin is locked.
        iconImage.color = new Color(0.3f, 0.3f, 0.3f, 1);
        iconOutLineImage.color = haveNotColor;
        contentText.color = haveNotColor;
        nameText.color = haveNotColor;

        buyBtnObj.SetActive(true);
        useBtnObj.SetActive(false);
        usedObj.SetActive(false);
    }

    void SetUsed()
    {
        outLineImage.color = usedColor;
        iconImage.color = Color.white;
        iconOutLineImage.color = myWhiteColor;
        contentText.color = myWhiteColor;
        nameText.color = myWhiteColor;

        buyBtnObj.SetActive(false);
        useBtnObj.SetActive(false);
        usedObj.SetActive(true);
    }
    #endregion
}
