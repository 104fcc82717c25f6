/*
 * Checks the game's rules on built or dealt scenes by placing creatures and lands with chosen
 * powers and types. It then asserts sides, land levels, open cells, camera bounds and shown buff
 * previews. Flips and chains are read only after set waits, so each wait bounds how long a rule
 * may take to show. Two helpers turn cells into "x,y" strings, so sets of cells compare as sorted
 * string arrays.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The rules that the jobs rest on, related cases together.
/// </summary>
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
            // Powers are generated 50 times per rarity so that a random split outside the range or
            // off the total is likely to show.
            for (int i = 0; i < 50; i++)
            {
                var powers = generator.GenerateCreaturePowers(rarity);
                Assert.Equal(total, powers.Sum());
                Assert.All(new[] { powers.top, powers.bottom, powers.left, powers.right }, p => Assert.InRange(p, min, max));
            }
        }
    }

    [Fact]
    public void A_side_draws_four_lands_of_each_type_then_only_mountains()
    {
        var scene = Dealt();
        var gameManager = scene.gameManager;
        // Two more hands on top of the dealt one give white 15 cards, 5 per hand.
        gameManager.CreateHand(gameManager.whiteTileHolster, Creature.CreatureSide.White);
        gameManager.CreateHand(gameManager.whiteTileHolster, Creature.CreatureSide.White);
        var landTypes = Hand(scene, true).Select(c => c.landType).ToArray();

        Assert.Equal(15, landTypes.Length);
        Assert.All(new[] { Land.LandType.Mountain, Land.LandType.Forest, Land.LandType.Lake },
                   landType => Assert.Equal(4, landTypes.Take(12).Count(t => t == landType)));
        Assert.All(landTypes.Skip(12), t => Assert.Equal(Land.LandType.Mountain, t));
    }

    [Fact]
    public void A_weaker_facing_edge_flips_but_a_tie_and_a_same_side_neighbour_do_not()
    {
        var scene = Dealt();
        var black = Hand(scene, false);
        var white = Place(scene, Hand(scene, true)[0], 3, 2, 5, 5, 5, 5);
        // Black at (2, 2) shows a right edge of 5 against white's left edge of 5, and a tie must
        // not flip.
        Place(scene, black[0], 2, 2, 5, 5, 5, 5);
        scene.Wait(0.1f);
        Assert.True(IsWhite(white));

        // The weak creature's left edge of 6 beats white's right edge of 5, so white turns black.
        var weak = Place(scene, black[1], 4, 2, 1, 1, 6, 1);
        scene.Wait(0.1f);
        Assert.False(IsWhite(white));
        // The 9s face weak's right edge of 1, but weak is black like the newcomer, so no flip
        // happens even after 0.6 seconds.
        Place(scene, black[2], 5, 2, 9, 9, 9, 9);
        scene.Wait(0.6f);
        Assert.False(IsWhite(weak));
    }

    [Fact]
    public void A_flip_chain_goes_on_from_the_flipped_creature_with_its_new_side_one_step_per_wait()
    {
        var scene = Dealt();
        var black = Hand(scene, false);
        var far = Place(scene, black[0], 2, 2, 1, 1, 1, 1);
        var near = Place(scene, black[1], 3, 2, 1, 1, 9, 1);
        // White's left edge of 9 beats near's right edge of 1. Once near is white, its own left
        // edge of 9 faces far's right edge of 1.
        Place(scene, Hand(scene, true)[0], 4, 2, 1, 1, 9, 1);
        // After 0.2 seconds only the first step has happened. The second flip needs another 0.5
        // seconds.
        scene.Wait(0.2f);
        Assert.True(IsWhite(near));
        Assert.False(IsWhite(far));

        scene.Wait(0.5f);
        Assert.True(IsWhite(far));
    }

    [Fact]
    public void Land_buffs_count_when_facing_edges_are_compared()
    {
        var scene = Dealt();
        var white = Place(scene, Hand(scene, true)[0], 4, 2, 5, 5, 5, 5);
        PlaceLand(scene, Land.LandType.Forest, 2, 2);
        // Black's right edge of 5 plus the Forest buff of 1 gives 6, which beats white's left edge
        // of 5.
        Place(scene, Hand(scene, false)[0], 3, 2, 1, 1, 1, 5, Land.LandType.Forest);
        scene.Wait(0.1f);

        Assert.False(IsWhite(white));
    }

    [Fact]
    public void A_land_rises_to_level_three_then_a_matching_land_is_used_up_another_type_lowers_it_and_at_one_they_swap()
    {
        var scene = Dealt();
        // Three Forest drops on one cell place the land and then raise it to level three, which
        // also lights the gold icon.
        for (int i = 0; i < 3; i++)
        {
            PlaceLand(scene, Land.LandType.Forest, 3, 2);
        }
        var land = (Land)At(3, 2);
        Assert.True(land.levelThreeGold.activeSelf && land.iconGold.activeSelf);
        // A fourth Forest drop keeps level three and adds no land, so the count stays at four:
        // three in the pool plus the board's one.
        PlaceLand(scene, Land.LandType.Forest, 3, 2);
        Assert.True(land.levelThreeGold.activeSelf);
        Assert.Equal(4, Object.FindObjectsOfType<Land>().Length);

        // Each Mountain drop lowers the Forest land by one: level three to two, then two to one.
        PlaceLand(scene, Land.LandType.Mountain, 3, 2);
        Assert.True(land.levelTwoGold.activeSelf && !land.levelThreeGold.activeSelf && !land.iconGold.activeSelf);
        PlaceLand(scene, Land.LandType.Mountain, 3, 2);
        Assert.False(land.levelTwoGold.activeSelf);
        // A Mountain dropped on a level-one Forest replaces it with a new Mountain land and
        // destroys the old one.
        PlaceLand(scene, Land.LandType.Mountain, 3, 2);
        var swapped = (Land)At(3, 2);
        Assert.Equal(Land.LandType.Mountain, swapped.landType);
        Assert.True(land == null);
        // West neighbour (2, 2) must now link east to the new land, so the swap also updates
        // neighbour links.
        Grid.TryGetAdjacentTiles(At(2, 2), out var adjacentTiles);
        Assert.Same(swapped, adjacentTiles.eastTile);
    }

    [Fact]
    public void A_land_dropped_in_empty_space_or_on_a_pool_is_removed()
    {
        var scene = Dealt();
        // Drops at (-5, 5) in empty space and at (-2, 1.1) leave the Land count at three, so
        // neither dropped land stays.
        scene.Drag(-2, 2.2f, -5, 5);
        Assert.Equal(3, Object.FindObjectsOfType<Land>().Length);

        scene.Drag(-2, 2.2f, -2, 1.1f);
        Assert.Equal(3, Object.FindObjectsOfType<Land>().Length);
    }

    [Fact]
    public void Only_the_beginning_cells_start_open_and_a_creature_opens_just_the_hidden_cells_at_the_offsets()
    {
        var scene = Dealt();
        // Only the three beginning cells of row 2 start open.
        Assert.Equal(new[] { "2,2", "3,2", "4,2" }, OpenCells());

        PlaceLand(scene, Land.LandType.Forest, 2, 2);
        Assert.Equal(new[] { "3,2", "4,2" }, OpenCells());
        var creature = Place(scene, Hand(scene, true)[0], 3, 2, 1, 1, 1, 1);
        // A land closes only its own cell. The creature at (3, 2) opens the hidden cells (3, 1)
        // and (3, 3), while (2, 2) and (4, 2) are not reopened.
        Assert.Equal(new[] { "3,1", "3,3", "4,2" }, OpenCells());

        // The links run both ways: the creature sees its neighbours, and (4, 2) and (3, 3) see the
        // creature as their west and south tile.
        Grid.TryGetAdjacentTiles(creature, out var adjacentTiles);
        Assert.Same(At(2, 2), adjacentTiles.westTile);
        Assert.Same(At(3, 3), adjacentTiles.northTile);
        Grid.TryGetAdjacentTiles(At(4, 2), out var eastNeighbour);
        Assert.Same(creature, eastNeighbour.westTile);
        Grid.TryGetAdjacentTiles(At(3, 3), out var northNeighbour);
        Assert.Same(creature, northNeighbour.southTile);
    }

    [Fact]
    public void A_second_grab_is_refused_and_a_creature_dropped_off_the_open_cells_goes_back_to_its_slot()
    {
        var scene = Dealt();
        var hand = Hand(scene, true);
        Vector3 slot = hand[0].transform.position;
        // One frame with the button up lets the card's collider get OnMouseEnter. The next frame,
        // with the button held, sends OnMouseDown to start the grab.
        Input.mousePosition = scene.camera.WorldToScreenPoint(slot);
        scene.Frame();
        Input.mouseButtonHeld = true;
        scene.Frame();
        // Registering a second tile mid-grab must not replace the first. Hand[1] also keeps its
        // collider enabled.
        GrabManager.RegisterCurrentlyGrabbedTile(hand[1]);
        Assert.True(GrabManager.IsGrabbing(hand[0]));
        Assert.True(hand[1].clickCollider.enabled);
        Input.mouseButtonHeld = false;
        scene.Frame();

        // One drop at the origin and one at (10, 2) both miss the open cells, and each must return
        // the card to its holster parent, slot position and docked scale.
        foreach (var (x, y) in new[] { (0f, 0f), (10f, 2f) })
        {
            scene.Drag(slot.x, slot.y, x, y);
            Assert.Same(scene.gameManager.whiteTileHolster.tileParent, hand[0].transform.parent);
            Near(slot, hand[0].transform.position);
            Assert.Equal(hand[0].dockedScale, hand[0].transform.localScale);
        }
    }

    [Fact]
    public void The_zoom_stays_between_the_sizes_the_pan_in_bounds_and_nothing_pans_while_grabbing_or_in_the_intro()
    {
        var scene = Scene.Build();
        scene.Wait(0.6f);
        // During the intro a drag over empty space must leave the camera exactly at the menu
        // position. The click then starts play, and four seconds let its transition finish.
        scene.Drag(8, -14, 6, -13);
        Assert.Equal(scene.gameManager.cameraMenuPosition, scene.camera.transform.position);
        scene.Click(3.3f, -12);
        scene.Wait(4);

        scene.Move(8, 0.5f);
        // A scroll of 20 must stop at size 3 instead of going further.
        scene.Scroll(20);
        scene.Wait(1);
        Assert.Equal(3, scene.camera.orthographicSize, 2);
        scene.Drag(8, 0.5f, -30, -30);
        // At size 3 the half-height is 3 and the half-width is 3 × aspect. The clamped corner
        // therefore puts the view's left edge at x 3.3 and its top edge at y 8.2.
        var corner = new Vector3(3.3f + 3 * scene.camera.aspect, 8.2f - 3, 0);
        Near(corner, scene.camera.transform.position);
        Vector3 slot = Hand(scene, true)[0].transform.position;
        // This drag starts on a hand card, so it is a grab, and the camera must stay at the
        // corner.
        scene.Drag(slot.x, slot.y, 12, 5);
        Near(corner, scene.camera.transform.position);

        // Scrolling fully out must stop at size 6 and bring the camera back to the game position.
        scene.Scroll(-20);
        scene.Wait(1);
        Assert.Equal(6, scene.camera.orthographicSize, 2);
        Near(scene.gameManager.cameraGamePosition, scene.camera.transform.position);
    }

    [Fact]
    public void A_land_previews_only_on_neighbours_it_can_buff_the_monument_on_all_and_nothing_while_menus_are_open()
    {
        var scene = Scene.Build();
        scene.Wait(0.6f);
        // Hovering the monument at (3.3, 5.5) while the menu is up must show no buff previews.
        scene.Move(3.3f, 5.5f);
        scene.Wait(0.3f);
        Assert.Empty(ShownBuffs());
        scene.Click(3.3f, -12);
        scene.Wait(4);

        var white = Hand(scene, true);
        Place(scene, white[0], 2, 2, 1, 1, 1, 1, Land.LandType.Forest);
        Place(scene, white[1], 2, 3, 1, 1, 1, 1);
        Place(scene, white[2], 4, 2, 1, 1, 1, 1);
        PlaceLand(scene, Land.LandType.Forest, 3, 2);
        scene.Move(10, 2);
        scene.Move(3.3f, 2.2f);
        scene.Wait(0.3f);
        // Only the Forest creature at (2, 2) and the cell (3, 3) show +1. The creature at (4, 2)
        // gets no preview.
        Assert.Equal(new[] { "2,2 +1", "3,3 +1" }, ShownBuffs());

        scene.Move(3.3f, 5.5f);
        scene.Wait(0.3f);
        // The monument previews +2 on each of its three cells, whatever they hold.
        Assert.Equal(new[] { "2,5 +2", "3,4 +2", "4,5 +2" }, ShownBuffs());
    }

    /// <summary>
    /// Formats a tile's grid position as "x,y", so cell (3, 2) becomes "3,2".
    /// </summary>
    private static string Cell(Tile tile) => $"{tile.GetGridPosition().x},{tile.GetGridPosition().y}";

    private static string[] OpenCells()
    {
        // Open cells are sorted as strings, which for these one-digit coordinates matches x-then-y
        // order.
        return Scene.BoardTiles().OfType<EmptyTile>().Where(t => t.GetIsAvailable()).Select(Cell).OrderBy(p => p).ToArray();
    }

    private static string[] ShownBuffs()
    {
        // Each shown indicator is named by the tile it is parented to, followed by its text, as in
        // "2,2 +1", then sorted so the comparison ignores order.
        return Scene.ShownIndicators().Select(i => Cell(i.transform.parent.GetComponent<Tile>()) + " " + i.textMeshPro.text).OrderBy(s => s).ToArray();
    }
}
