/*
 * Builds seven skin slots at startup from slotSrc, one for each EPlanetSkin value 0 to 6, and
 * exposes SlotRefresh so that a slot can make all of them re-evaluate their look.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetSkinSlotManager : MonoBehaviour
{
    public static PlanetSkinSlotManager Instance;

    List<PlanetSkinSlot> skinList = new List<PlanetSkinSlot>();

    [SerializeField]
    private Transform contentTrans;
    [SerializeField]
    private GameObject slotSrc;

    void Awake()
    {
        Instance = this;
        // Depends on PlanetSkinDataManager.Instance being set before this Awake runs.
        for (int i = 0; i < 7; i++)
        {
            GameObject singleSlot = Instantiate(slotSrc, contentTrans);
            PlanetSkinSlot skinSlot = singleSlot.GetComponent<PlanetSkinSlot>();
            skinSlot.SetData(PlanetSkinDataManager.Instance.GetPlanetSkinData((EPlanetSkin)i));
            skinList.Add(skinSlot);
        }
    }

    void Start()
    {
        SlotRefresh();
    }

    public void SlotRefresh()
    {
        foreach(var slot in skinList)
        {
            slot.Check();
        }
    }
}
