using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One card of the upgrade list, one per turret. A tap opens the turret's preview, the price button
/// buys the turret (not owned) or levels it up (owned) for coins, and an owned turret is placed on
/// the planet by dragging the card onto one of its eight slots.
/// </summary>
public class ScrollObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region【01_レイアウト項目】
    [SerializeField]
    private ETURRET myTurretType;

    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text priceText;
    [SerializeField]
    private Image buyButtonImage;

    // Coins to buy the turret, and coins per current level to level it up. A price of 0 means the
    // turret is not sold for coins (it comes from the store or, for the ultimate, by itself).
    [SerializeField]
    private int buyPrice;
    [SerializeField]
    private int upgradePrice;
    #endregion

    private const int MaxLevel = 99;

    // A drop farther than this (world units) from the planet's centre is not on the planet.
    private const float dropRange = 2f;

    private bool canDragDrop;

    // The turret in the slot under the pointer while dragging.
    private PlanetObject selectedObj;

    #region【02_購入】
    /// <summary>
    /// The price of the next purchase: the buy price when not owned, the level-up price when
    /// owned, 0 when maxed or not sold for coins.
    /// </summary>
    private int GetPrice()
    {
        if (!PlayerInfo.Instance.GetMyTurretHave(myTurretType))
        {
            return buyPrice;
        }

        int level = PlayerInfo.Instance.GetMyTurretLevel(myTurretType);
        if (level >= MaxLevel)
        {
            return 0;
        }
        return upgradePrice * level;
    }

    /// <summary>
    /// Rewrites the level and price texts and tints the price button by whether the coins cover
    /// it. isBought punches the card, after its own purchase.
    /// </summary>
    public void CheckCanBuyColor(bool isBought)
    {
        bool isHave = PlayerInfo.Instance.GetMyTurretHave(myTurretType);
        int level = PlayerInfo.Instance.GetMyTurretLevel(myTurretType);
        int price = GetPrice();

        levelText.text = (level >= MaxLevel) ? "Lv. Max" : ("Lv. " + level);
        if (isHave && level >= MaxLevel)
        {
            priceText.text = "Max";
        }
        else
        {
            priceText.text = (price > 0) ? price.ToString("N0") : "-";
        }

        // targetCoin is the balance already spent down; myData.coin still counts toward it.
        if (price > 0 && PlayerInfo.Instance.targetCoin >= price)
        {
            buyButtonImage.color = myColor.GetColor(136, 42, 35, 255);
        }
        else
        {
            buyButtonImage.color = myColor.GetColor(64, 57, 56, 255);
        }

        if (isBought)
        {
            transform.DOKill();
            transform.localScale = Vector3.one;
            transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f, 2, 1);
        }
    }

    /// <summary>
    /// Only an owned turret can be dragged onto the planet.
    /// </summary>
    public void RefreshCanDragDrop()
    {
        canDragDrop = PlayerInfo.Instance.GetMyTurretHave(myTurretType);
    }

    /// <summary>
    /// The card's tap: slides to the preview and shows this turret firing.
    /// </summary>
    public void OnClickPreview()
    {
        UIManager.Instance.PreviewTurretOn();
        UIManager.Instance.previewManager.OnTurret(myTurretType);
    }

    /// <summary>
    /// The price button: buys the turret, or levels it up once owned. Refused when the coins are
    /// short, at level 99, or when the turret is not sold for coins.
    /// </summary>
    public void OnClickBuy()
    {
        AudioManager.PlayButtonClick();
        int price = GetPrice();
        if (price <= 0 || PlayerInfo.Instance.targetCoin < price)
        {
            return;
        }

        PlayerInfo.Instance.AddCoin(-price);
        if (PlayerInfo.Instance.GetMyTurretHave(myTurretType))
        {
            PlayerInfo.Instance.LevelUp(myTurretType);
        }
        else
        {
            PlayerInfo.Instance.BuyTurret(myTurretType);
        }

        // RefreshAfterUpgrade needs this turret on show; otherwise the preview opens on it, which
        // shows the new level as well.
        PreviewManager previewManager = UIManager.Instance.previewManager;
        if (UIManager.Instance.IsPreviewOn && previewManager.selectedTurretType == myTurretType)
        {
            previewManager.RefreshAfterUpgrade();
        }
        else
        {
            OnClickPreview();
        }

        UIManager.Instance.AllScrollObjectCheckCanBuy();
        CheckCanBuyColor(true);
    }
    #endregion

    #region【03_ドラッグ】
    /// <summary>
    /// The slot under a screen point: slot 0 straight up from the planet's centre, then one slot
    /// every 45 degrees clockwise, as Planet lays them out; -1 off the planet.
    /// </summary>
    private int GetSlot(Vector2 screenPos)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
        Vector3 dir = worldPos - GameManager.Instance.myPlanet.transform.position;
        dir.z = 0;
        if (dir.magnitude > dropRange)
        {
            return -1;
        }

        // Measured from up toward the right, so the angle grows clockwise.
        float angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
        return (Mathf.RoundToInt(angle / 45f) + 8) % 8;
    }

    /// <summary>
    /// Hides the turret in the slot under the pointer, the one a drop would replace, and shows
    /// the one it left.
    /// </summary>
    private void SelectSlot(Vector2 screenPos)
    {
        PlanetObject po = null;
        int slot = GetSlot(screenPos);
        if (slot >= 0)
        {
            po = GameManager.Instance.myPlanet.planetList[slot];
        }

        if (po == selectedObj)
        {
            return;
        }

        if (selectedObj)
        {
            selectedObj.UnSelectThis();
        }
        selectedObj = po;
        if (selectedObj)
        {
            selectedObj.SelectThis();
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!canDragDrop)
        {
            return;
        }
        SelectSlot(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!canDragDrop)
        {
            return;
        }
        SelectSlot(eventData.position);
    }

    /// <summary>
    /// A drop on the planet puts this turret in that slot. The same turret standing in another
    /// slot comes off first, so it moves; a drop on its own slot changes nothing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!canDragDrop)
        {
            return;
        }

        if (selectedObj)
        {
            selectedObj.UnSelectThis();
        }
        selectedObj = null;

        int slot = GetSlot(eventData.position);
        if (slot < 0)
        {
            return;
        }

        Planet planet = GameManager.Instance.myPlanet;
        PlanetObject slotObj = planet.planetList[slot];
        if (slotObj && slotObj.myTurretType == myTurretType)
        {
            return;
        }

        PlanetObject sameObj = planet.planetList.Find(po => po && po.myTurretType == myTurretType);
        if (sameObj)
        {
            // RemovePlanetObject only empties the slot; the turret object goes here.
            planet.RemovePlanetObject(sameObj);
            Destroy(sameObj.gameObject);
        }

        planet.InsertTurret(myTurretType, slot);
        planet.CustomizeModeOn();
        AudioManager.Instance.PlaySFX("ui_turret_set");

        PlayerInfo.Instance.SaveData();
        UIManager.Instance.CheckPlayButtonCanPress();
    }
    #endregion
}
