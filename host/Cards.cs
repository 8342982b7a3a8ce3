using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The upgrade list: one ScrollObject card per turret under UIManager's grid.</summary>
public static class Cards
{
    /// <summary>Turrets sold for coins, with their price; the others come from the store.</summary>
    static readonly Dictionary<ETURRET, int> coinPrices = new Dictionary<ETURRET, int>
    {
        { ETURRET.NORMAL_SINGLE, 500 }, { ETURRET.NORMAL_MULTIPLE, 1500 }, { ETURRET.LASER, 3000 },
        { ETURRET.SHOVE, 2500 }, { ETURRET.SPLASH, 4000 }, { ETURRET.Y, 5000 }, { ETURRET.PERCENT, 6000 },
    };

    public static void Build(Transform grid)
    {
        foreach (ETURRET type in Scene.TurretSources.Values)
        {
            GameObject card = Scene.Child(grid, "Card " + type, true);
            card.AddComponent<Text>().text = type.ToString();
            ScrollObject scroll = card.AddComponent<ScrollObject>();
            Prefabs.Set(scroll, "myTurretType", type);
            Prefabs.Set(scroll, "buyPrice", coinPrices.TryGetValue(type, out int price) ? price : 0);
            Prefabs.Set(scroll, "upgradePrice", 100);
            Scene.Fill(scroll, card.transform);
        }
    }
}
