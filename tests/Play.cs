// Test helpers: the scene that the example builds, driven by its frames and mouse, up to the
// dealt hands, and what the tests read back from it.
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// Waits for the menu, clicks play and waits for the lights to come up.
    /// </summary>
    public static Scene Played()
    {
        var scene = Scene.Build();
        scene.Wait(0.6f);
        scene.Click(3.3f, -12);
        scene.Wait(1.1f);
        return scene;
    }

    /// <summary>
    /// Plays on through the coin flip and the deal.
    /// </summary>
    public static Scene Dealt()
    {
        var scene = Played();
        scene.Wait(2.9f);
        return scene;
    }

    public static Tile At(int x, int y)
    {
        return Scene.BoardTiles().Single(t => t.GetGridPosition() == new Vector2(x, y));
    }

    public static Creature[] Hand(Scene scene, bool white)
    {
        return Scene.Hand(white ? scene.gameManager.whiteTileHolster : scene.gameManager.blackTileHolster);
    }

    /// <summary>
    /// Sets a hand creature up through its public setters and drags it onto a cell.
    /// </summary>
    public static Creature Place(Scene scene, Creature creature, int x, int y, int top, int bottom, int left, int right,
                                 Land.LandType landType = Land.LandType.Lake)
    {
        creature.SetInitialPowerValues(top, bottom, left, right);
        creature.SetLandType(landType);
        scene.Drag(creature.transform.position.x, creature.transform.position.y, x * 1.1f, y * 1.1f);
        return creature;
    }

    public static void PlaceLand(Scene scene, Land.LandType landType, int x, int y)
    {
        Vector3 pool = scene.pools.Single(p => p.landType == landType).transform.position;
        scene.Drag(pool.x, pool.y, x * 1.1f, y * 1.1f);
    }

    public static bool IsWhite(Creature creature) => creature.creatureAnimator.GetBool("IsWhite");

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 2);
        Assert.Equal(expected.y, actual.y, 2);
    }
}
