/*
 * Drives the game's scene through each job and checks the state that job leaves behind. Each test
 * builds a scene, or takes it already played or dealt, then sets the mouse and runs timed frames
 * through the Play helpers. Results are read straight off the game's objects: camera, lights,
 * canvas, hands, board cells and indicators. Most values are compared with Near or to three
 * decimal places. Only the intro test compares camera, lights and canvas exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// One test for each job of the game, through the scene that the example builds.
/// </summary>
public class JobTests
{
    [Fact]
    public void Intro_darkens_the_scene_frames_the_menu_and_slides_the_menu_in()
    {
        var scene = Scene.Build();
        // After 0.6 seconds of frames the intro must already hold its menu state exactly, since
        // these asserts use exact equality rather than Near.
        scene.Wait(0.6f);
        var gameManager = scene.gameManager;

        Assert.Equal(gameManager.cameraMenuPosition, scene.camera.transform.position);
        Assert.Equal(gameManager.cameraData.minCameraSize, scene.camera.orthographicSize);
        Assert.All(new[] { gameManager.globalLight, gameManager.overheadLight, gameManager.whiteUILight, gameManager.blackUILight },
                   light => Assert.Equal(0, light.intensity));
        Assert.Equal(Vector2.zero, gameManager.canvasRoot.anchoredPosition);
    }

    [Fact]
    public void Play_hides_the_menu_moves_the_camera_to_the_board_and_lights_it()
    {
        // Every value here is compared with Near or to three decimal places, so an animation that
        // ends within rounding of its target still passes.
        var scene = Played();
        var gameManager = scene.gameManager;

        Near(gameManager.cameraGamePosition, scene.camera.transform.position);
        Assert.Equal(gameManager.cameraData.maxCameraSize, scene.camera.orthographicSize, 3);
        Assert.Equal(gameManager.globalLightIntensity, gameManager.globalLight.intensity, 3);
        Assert.Equal(gameManager.overheadLightIntensity, gameManager.overheadLight.intensity, 3);
        Assert.Equal(gameManager.whiteUILightIntensity, gameManager.whiteUILight.intensity, 3);
        Assert.Equal(gameManager.blackUILightIntensity, gameManager.blackUILight.intensity, 3);
        Near(gameManager.canvasHiddenPosition, gameManager.canvasRoot.anchoredPosition);
    }

    [Fact]
    public void Coin_flip_slides_the_box_in_opens_a_side_and_slides_it_back_while_no_tile_can_be_grabbed()
    {
        var scene = Played();
        // The drag runs from (-2, 2.2) onto cell (3, 2), which sits at (3.3, 2.2) because cells
        // are 1.1 apart. It happens while the flip runs, so the Land count must stay at three and
        // no land reaches the board.
        scene.Drag(-2, 2.2f, 3.3f, 2.2f);
        Assert.Equal(3, Object.FindObjectsOfType<Land>().Length);
        // Half a second in, the box must be at the origin with a side opened and the game waiting
        // on the flip. After 1.6 more seconds it must be back at its hidden position, with both
        // the flip wait and the intro over.
        scene.Wait(0.5f);
        var flipBox = scene.gameManager.flipBox;

        Near(Vector3.zero, flipBox.transform.position);
        Assert.NotNull(scene.flipBoxAnimation.openedSide);
        Assert.True(GameManager.GetIsWaitingForFlip());
        scene.Wait(1.6f);
        Near(flipBox.hiddenPosition, flipBox.transform.position);
        Assert.False(GameManager.GetIsWaitingForFlip());
        Assert.False(GameManager.IsPlayingIntro());
    }

    [Fact]
    public void Deal_gives_each_side_a_creature_per_slot_by_rarity_sliding_into_its_own_slot()
    {
        var scene = Dealt();
        var data = scene.gameManager.creatureGenerator.data;
        // Slot order fixes rarity: slot 0 must sum to the common total, slots 1 and 2 to the
        // uncommon total, and slots 3 and 4 to the rare total.
        int[] totals = { data.commonCardTotalPower, data.uncommonCardTotalPower, data.uncommonCardTotalPower, data.rareCardTotalPower, data.rareCardTotalPower };

        foreach (bool white in new[] { true, false })
        {
            var hand = Hand(scene, white);
            var holster = white ? scene.gameManager.whiteTileHolster : scene.gameManager.blackTileHolster;
            Assert.Equal(5, hand.Length);
            for (int i = 0; i < hand.Length; i++)
            {
                Near(holster.dockedCardPositions[i].position, hand[i].transform.position);
                Assert.Equal(white, IsWhite(hand[i]));
                // The power sum over all four edges is compared with the rarity total of the
                // card's slot.
                Assert.Equal(totals[i], new[] { Creature.CreatureEdge.Top, Creature.CreatureEdge.Bottom, Creature.CreatureEdge.Left, Creature.CreatureEdge.Right }
                                            .Sum(edge => hand[i].GetPowerValue(edge)));
            }
        }
    }

    [Fact]
    public void A_placed_creature_takes_the_cell_opens_its_neighbours_and_flips_a_weaker_opponent()
    {
        var scene = Dealt();
        // The four numbers after the cell are the top, bottom, left and right powers, the order
        // the land-buff test reads back. White's right edge is 3 and black at (4, 2) has a left
        // edge of 4, so 4 beats 3 and white turns black.
        var white = Place(scene, Hand(scene, true)[0], 3, 2, 5, 5, 5, 3);
        Assert.Same(white, At(3, 2));
        Assert.True(((EmptyTile)At(3, 3)).GetIsAvailable());
        Assert.True(((EmptyTile)At(3, 1)).GetIsAvailable());

        Place(scene, Hand(scene, false)[0], 4, 2, 5, 5, 4, 5);
        // The flip is checked only after 0.1 seconds of frames, so it need not land in the same
        // frame as the placement.
        scene.Wait(0.1f);
        Assert.False(IsWhite(white));
    }

    [Fact]
    public void Lands_are_placed_from_a_pool_and_raised_by_the_same_type()
    {
        var scene = Dealt();
        PlaceLand(scene, Land.LandType.Forest, 2, 2);
        var land = Assert.IsType<Land>(At(2, 2));
        Assert.Equal(Land.LandType.Forest, land.landType);
        Assert.False(land.levelTwoGold.activeSelf);

        // A second Forest land dropped on the same cell raises the existing land to level two
        // instead of adding a new one.
        PlaceLand(scene, Land.LandType.Forest, 2, 2);
        Assert.True(land.levelTwoGold.activeSelf);
    }

    [Fact]
    public void A_land_buffs_every_edge_of_an_adjacent_creature_of_its_type()
    {
        var scene = Dealt();
        PlaceLand(scene, Land.LandType.Forest, 2, 2);
        // The creature's powers 1, 2, 3 and 4 must read 2, 3, 4 and 5, so the adjacent Forest land
        // adds one to every edge.
        var creature = Place(scene, Hand(scene, true)[0], 3, 2, 1, 2, 3, 4, Land.LandType.Forest);

        Assert.Equal(new[] { "2", "3", "4", "5" },
                     new[] { creature.topPowerTextWhite, creature.bottomPowerTextWhite, creature.leftPowerTextWhite, creature.rightPowerTextWhite }.Select(t => t.text));
    }

    [Fact]
    public void Hovering_a_placed_land_shows_its_buff_and_lights_its_border_and_a_dragged_tile_highlights_an_open_cell()
    {
        var scene = Dealt();
        PlaceLand(scene, Land.LandType.Forest, 2, 2);
        // The mouse first moves off the board to (10, 2), then onto (2.2, 2.2), the world position
        // of cell (2, 2). The land there therefore receives a fresh OnMouseEnter.
        scene.Move(10, 2);
        scene.Move(2.2f, 2.2f);
        scene.Wait(0.3f);

        var indicator = At(3, 2).buffIndicator;
        Assert.Equal("+1", indicator.textMeshPro.text);
        Assert.Equal(1, indicator.textMeshPro.transform.localScale.x, 3);
        Assert.True(At(2, 2).borderLightAnimator.GetBool("IsHovering"));

        // The button goes down on a frame where it was up the frame before, so GetMouseButtonDown
        // fires and the collider under (-2, 3.3) gets OnMouseDown. The later Move then drags with
        // the button still held.
        Input.mousePosition = scene.camera.WorldToScreenPoint(new Vector3(-2, 3.3f, 0));
        Input.mouseButtonHeld = true;
        scene.Frame();
        scene.Move(3.3f, 2.2f);
        Assert.True(((EmptyTile)At(3, 2)).spriteRendererAnimator.GetBool("IsHovering"));
    }

    [Fact]
    public void Camera_zooms_with_the_scroll_and_pans_with_a_drag_on_empty_space()
    {
        var scene = Dealt();
        // The mouse rests at (8, 0.5), right of the board's last column at x 6.6, before the
        // scroll, so the zoom is not taken over by a tile.
        scene.Move(8, 0.5f);
        scene.Scroll(3);
        scene.Wait(1);
        Assert.Equal(3, scene.camera.orthographicSize, 2);

        // The pan drag starts on the same empty point, so it moves the camera instead of grabbing
        // anything.
        scene.Drag(8, 0.5f, 6, 1.5f);
        Near(new Vector3(5.3f, 1.2f, 0), scene.camera.transform.position);
    }

    [Fact]
    public void Docked_panels_follow_the_camera_edges_and_scale_with_the_zoom()
    {
        var scene = Dealt();
        scene.Move(8, 0.5f);
        scene.Scroll(3);
        scene.Wait(1);

        var panel = scene.whitePanel.transform;
        float size = scene.camera.orthographicSize;
        // At size 3 the panel scale must be 3 / 6 = 0.5. Its y must then be the camera's bottom
        // edge plus 0.8 × 0.5 = 0.4.
        Assert.Equal(size / 6, panel.localScale.x, 3);
        Assert.Equal(scene.camera.transform.position.y - size + 0.8f * panel.localScale.x, panel.position.y, 3);
    }

    [Fact]
    public void Dock_lids_start_hidden_and_slide_when_shown_or_hidden()
    {
        var scene = Dealt();
        var dock = scene.gameManager.whiteDock;
        // The lid must start exactly at its hidden x. After each 0.4 second slide it only has to
        // be within three decimal places of the target.
        Assert.Equal(dock.lidHiddenPosition.localPosition.x, dock.lidTransform.localPosition.x);

        dock.ShowDock();
        scene.Wait(0.4f);
        Assert.Equal(dock.lidShownPosition.localPosition.x, dock.lidTransform.localPosition.x, 3);
        dock.HideDock();
        scene.Wait(0.4f);
        Assert.Equal(dock.lidHiddenPosition.localPosition.x, dock.lidTransform.localPosition.x, 3);
    }

    [Fact]
    public void Move_in_a_circle_circles_its_object_around_the_origin()
    {
        var scene = Scene.Build();
        scene.Wait(1);

        // After one second the angle is speed × 1 radians, and the expected point is (cos, sin) of
        // it scaled by the radius, so the orbit is taken to start at angle zero.
        float angle = scene.orbiter.speed * 1;
        Near(new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * scene.orbiter.radius, scene.orbiter.transform.position);
    }

    [Fact]
    public void Board_generation_fills_the_rectangle_and_the_listed_cells_and_places_the_monument()
    {
        var scene = Scene.Build();
        var cells = Scene.BoardTiles();

        // The board holds 38 tiles: the 7 by 5 rectangle gives 35, plus the two listed cells and
        // the monument.
        Assert.Equal(7 * 5 + 2 + 1, cells.Length);
        Assert.All(cells, tile => Assert.Same(scene.grid.gridParent, tile.transform.parent));
        // World position is grid position × 1.1, so the monument at (3, 5) must sit at (3.3, 5.5).
        // The two conversions back must return the grid position in both forms.
        Assert.All(cells, tile => Near(tile.GetGridPosition() * 1.1f, tile.transform.position));
        Assert.All(cells, tile => Near(tile.GetGridPosition(), TileUtilities.WorldSpacePositionToTilePosition(tile.transform.position)));
        Assert.All(cells, tile => Near(tile.GetGridPosition(), TileUtilities.WorldSpacePositionToTilePosition(tile.transform.position, 100, 10)));
        Assert.Equal(new Vector2(3, 5), cells.OfType<Monument>().Single().GetGridPosition());
        // Row 5 lies outside the rectangle, so besides the monument its only cells are the two
        // listed empty ones at x 2 and 4.
        Assert.Equal(new[] { new Vector2(2, 5), new Vector2(4, 5) },
                     cells.OfType<EmptyTile>().Select(t => t.GetGridPosition()).Where(p => p.y == 5).OrderBy(p => p.x));
    }

    [Fact]
    public void Delluminate_scene_darkens_the_lights_and_returns_the_camera_to_the_menu_framing()
    {
        var scene = Dealt();
        scene.gameManager.DelluminateScene();
        // After 1.1 seconds the camera must be back at the menu framing at minimum size, and all
        // four lights within three decimal places of zero.
        scene.Wait(1.1f);
        var gameManager = scene.gameManager;

        Near(gameManager.cameraMenuPosition, scene.camera.transform.position);
        Assert.Equal(gameManager.cameraData.minCameraSize, scene.camera.orthographicSize, 3);
        Assert.All(new[] { gameManager.globalLight, gameManager.overheadLight, gameManager.whiteUILight, gameManager.blackUILight },
                   light => Assert.Equal(0, light.intensity, 3));
    }
}
