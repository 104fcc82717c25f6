/*
 * Stores tuned buff amounts and colors, the land level cap, the flip wait time and reveal tile
 * offsets as an asset, which GameManager's static getters read from its assigned instance.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameData", menuName = "ScriptableObjects/GameData", order = 1)]
public class GameData : ScriptableObject
{
    //Creatures
    public int monumentBuffAmount;

    public int landBuffAmountLevelOne;
    public int landBuffAmountLevelTwo;
    public int landBuffAmountLevelThree;

    public Color monumentBuffColor;
    public Color mountainBuffColor;
    public Color forestBuffColor;
    public Color lakeBuffColor;

    public int maxLandLevel;
    public float flipWaitTime;
    public List<Vector2> onPlaceCreatureRevealTiles;
}
