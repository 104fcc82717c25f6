/*
 * Produces random edge powers for a creature of a given rarity. The rarity picks a target total
 * and a per-edge min and max from CreatureGeneratorData. Each of the four edges gets a random
 * starting value. Single points are then added to or removed from random edges until the four sum
 * exactly to the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureGenerator : MonoBehaviour
{
    public CreatureGeneratorData data;

    public Creature.CreaturePowers GenerateCreaturePowers(CreatureRarity rarity)
    {
        // A rarity outside the three cases hits default and returns all four powers as 0.
        Creature.CreaturePowers creaturePowers = new Creature.CreaturePowers();

        switch (rarity)
        {
            case CreatureRarity.Rare:
                GenerateValues(ref creaturePowers, data.rareCardTotalPower,
                                data.minRarePowerValue, data.maxRarePowerValue);
                break;
            case CreatureRarity.Uncommon:
                GenerateValues(ref creaturePowers, data.uncommonCardTotalPower,
                                data.minUncommonPowerValue, data.maxUncommonPowerValue);
                break;
            case CreatureRarity.Common:
                GenerateValues(ref creaturePowers, data.commonCardTotalPower,
                                data.minCommonPowerValue, data.maxCommonPowerValue);
                break;
            default:
                break;
        }

        return creaturePowers;
    }

    private void GenerateValues(ref Creature.CreaturePowers creaturePowers, int totalPower, int minPowerValue, int maxPowerValue)
    {
        // Each direction is drawn once in random order, so every edge gets exactly one starting
        // value.
        List<string> directionsLeftToGeneratePower = new List<string>
        {
            "up", "down", "left", "right"            
        };

        while (directionsLeftToGeneratePower.Count > 0)
        {
            string randomDirection = directionsLeftToGeneratePower[Random.Range(0, directionsLeftToGeneratePower.Count)];
            // Unity's integer Random.Range excludes the upper bound, so starting values run from
            // min to max - 1; min 1 and max 5 give 1 to 4.
            int randomPower = Random.Range(minPowerValue, maxPowerValue);

            switch (randomDirection)
            {
                case "up":
                    creaturePowers.top = randomPower;
                    break;
                case "down":
                    creaturePowers.bottom = randomPower;
                    break;
                case "left":
                    creaturePowers.left = randomPower;
                    break;
                case "right":
                    creaturePowers.right = randomPower;
                    break;
            }

            directionsLeftToGeneratePower.Remove(randomDirection);
        }

        // The starting sum decides whether points are added or removed. If it already equals
        // totalPower, nothing changes.
        int currentPowerSum = creaturePowers.Sum();
        if (currentPowerSum < totalPower)
        {
            // Each pass adds one point to a random edge, but only if that edge is below
            // maxPowerValue, so no edge ends above max. This sum can only be reached when
            // totalPower is at most four times maxPowerValue.
            while (creaturePowers.Sum() < totalPower)
            {
                // The list is rebuilt on every pass, so all four edges are equally likely each
                // time, including one already at the cap.
                List<string> validDirectionsToIncreasePower = new List<string>
                {
                    "up", "down", "left", "right"
                };

                // For example, 2,2,2,2 with total 10 and max 4 needs two successful passes and
                // could end as 3,2,3,2.
                string randomValidDirection = validDirectionsToIncreasePower[Random.Range(0, validDirectionsToIncreasePower.Count)];

                switch (randomValidDirection)
                {
                    case "up":
                        if (creaturePowers.top < maxPowerValue)
                        {
                            creaturePowers.top += 1;
                            validDirectionsToIncreasePower.Remove(randomValidDirection);
                        }
                        break;
                    case "down":
                        if (creaturePowers.bottom < maxPowerValue)
                        {
                            creaturePowers.bottom += 1;
                            validDirectionsToIncreasePower.Remove(randomValidDirection);
                        }
                        break;
                    case "left":
                        if (creaturePowers.left < maxPowerValue)
                        {
                            creaturePowers.left += 1;
                            validDirectionsToIncreasePower.Remove(randomValidDirection);
                        }
                        break;
                    case "right":
                        if (creaturePowers.right < maxPowerValue)
                        {
                            creaturePowers.right += 1;
                            validDirectionsToIncreasePower.Remove(randomValidDirection);
                        }
                        break;
                }
            }
        }
        else if (currentPowerSum > totalPower)
        {
            // Mirrors the raise loop, taking one point per pass from a random edge above
            // minPowerValue. This sum can only be reached when totalPower is at least four times
            // minPowerValue.
            while (creaturePowers.Sum() > totalPower)
            {
                List<string> validDirectionsToDecreasePower = new List<string>
                {
                    "up", "down", "left", "right"
                };

                string randomValidDirection = validDirectionsToDecreasePower[Random.Range(0, validDirectionsToDecreasePower.Count)];
                switch (randomValidDirection)
                {
                    case "up":
                        if (creaturePowers.top > minPowerValue)
                        {
                            creaturePowers.top -= 1;
                            validDirectionsToDecreasePower.Remove(randomValidDirection);
                        }
                        break;
                    case "down":
                        if (creaturePowers.bottom > minPowerValue)
                        {
                            creaturePowers.bottom -= 1;
                            validDirectionsToDecreasePower.Remove(randomValidDirection);
                        }
                        break;
                    case "left":
                        if (creaturePowers.left > minPowerValue)
                        {
                            creaturePowers.left -= 1;
                            validDirectionsToDecreasePower.Remove(randomValidDirection);
                        }
                        break;
                    case "right":
                        if (creaturePowers.right > minPowerValue)
                        {
                            creaturePowers.right -= 1;
                            validDirectionsToDecreasePower.Remove(randomValidDirection);
                        }
                        break;
                }
            }
        }
    }

    public enum CreatureRarity
    {
        Rare, Uncommon, Common
    }
}
