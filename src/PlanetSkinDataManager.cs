/*
 * Holds inspector-set planet skin entries and lets code look one up by its EPlanetSkin id through
 * a static Instance that survives scene loads.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlanetSkinData
{
    public string name;
    public EPlanetSkin id;
    public Sprite planetSprite;
    [TextArea]
    public string content;
    public int adsCount = 4;
}

public class PlanetSkinDataManager : MonoBehaviour
{
    public static PlanetSkinDataManager Instance;
    [SerializeField] List<PlanetSkinData> planetDataList = new List<PlanetSkinData>();
    Dictionary<EPlanetSkin, PlanetSkinData> planetDataDic = new Dictionary<EPlanetSkin, PlanetSkinData>();

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        Init();
    }

    void Init()
    {
        // If two entries share an id, the first in the list wins and later ones are ignored.
        foreach (var planetData in planetDataList)
        {
            if (!planetDataDic.ContainsKey(planetData.id))
            {
                planetDataDic.Add(planetData.id, planetData);
            }
        }
    }

    /// <summary>
    /// Returns null for an id with no entry, so callers must check the result.
    /// </summary>
    public PlanetSkinData GetPlanetSkinData(EPlanetSkin id)
    {
        if (planetDataDic.ContainsKey(id))
        {
            return planetDataDic[id];
        }

        return null;
    }
}
