using System.Linq;
using Xunit;

public class RuleTests
{
    [Fact]
    public void Generated_powers_sum_to_the_rarity_total_and_stay_in_its_range()
    {
        var scene = Scene.Build();
        var generator = scene.gameManager.creatureGenerator;
        var data = generator.data;
        var rarities = new[]
        {
            (CreatureGenerator.CreatureRarity.Common, data.commonCardTotalPower, data.minCommonPowerValue, data.maxCommonPowerValue),
            (CreatureGenerator.CreatureRarity.Uncommon, data.uncommonCardTotalPower, data.minUncommonPowerValue, data.maxUncommonPowerValue),
            (CreatureGenerator.CreatureRarity.Rare, data.rareCardTotalPower, data.minRarePowerValue, data.maxRarePowerValue),
        };
        foreach (var (rarity, total, min, max) in rarities)
        {
            for (int i = 0; i < 50; i++)
            {
                var powers = generator.GenerateCreaturePowers(rarity);
                Assert.Equal(total, powers.Sum());
                Assert.All(new[] { powers.top, powers.bottom, powers.left, powers.right }, p => Assert.InRange(p, min, max));
            }
        }
    }
}
