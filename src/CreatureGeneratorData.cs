/*
 * Per-rarity settings for CreatureGenerator: the exact sum the four edge powers must reach, and
 * the range each edge is kept within.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CreatureGeneratorData", menuName = "ScriptableObjects/CreatureGeneratorData", order = 1)]
public class CreatureGeneratorData : ScriptableObject
{
    public int rareCardTotalPower;
    public int minRarePowerValue;
    public int maxRarePowerValue;

    public int uncommonCardTotalPower;
    public int minUncommonPowerValue;
    public int maxUncommonPowerValue;

    public int commonCardTotalPower;
    public int minCommonPowerValue;
    public int maxCommonPowerValue;
}
