/*
 * A grid tile with four edge powers, a black or white side and a land type. Its effective power on
 * any edge is its base value plus buffs from adjacent lands of the same type, and the shown
 * numbers are refreshed every frame. When placed, it reveals nearby empty tiles and starts a flip
 * chain through a static queue shared by all creatures. An opposite-side neighbor whose facing
 * edge is weaker is queued and flipped after a wait, and each flipped creature then queues its own
 * weaker neighbors. Dropped in empty space, it returns to its dock position and scale.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Creature : Tile
{
    /// <summary>
    /// Names of the animator triggers and bool used for flipping, placing and side state.
    /// </summary>
    private string kFlipWhiteToBlack = "FlipWhiteToBlack";
    private string kFlipBlackToWhite = "FlipBlackToWhite";
    private string kPlaceBlack = "PlaceBlack";
    private string kPlaceWhite = "PlaceWhite";
    private string kIsWhite = "IsWhite";

    public Animator creatureAnimator;
    public Land.LandType landType;

    public string UISortingLayerName;
    public Transform flipTransform;

    /// <summary>
    /// Y angles of flipTransform for each side, applied instantly by SetInitialCreatureSide.
    /// </summary>
    public float blackRotation;
    public float whiteRotation;

    public Vector3 dockedScale;

    [Header("Black Side Icons")]
    public GameObject mountainIconBlackSide;
    public GameObject forestIconBlackSide;
    public GameObject lakeIconBlackSide;

    [Header("White Side Icons")]
    public GameObject mountainIconWhiteSide;
    public GameObject forestIconWhiteSide;
    public GameObject lakeIconWhiteSide;

    [Header("Text")]
    public TextMeshPro topPowerTextWhite;
    public TextMeshPro topPowerTextBlack;
    public TextMeshPro bottomPowerTextWhite;
    public TextMeshPro bottomPowerTextBlack;
    public TextMeshPro leftPowerTextWhite;
    public TextMeshPro leftPowerTextBlack;
    public TextMeshPro rightPowerTextWhite;
    public TextMeshPro rightPowerTextBlack;

    private static int sideCounter = 1;
    private static int landCounter = 1;
    /// <summary>
    /// Shared by every creature. A placement pushes creatures here, and the placed creature's
    /// RunFlipQueue drains it, including entries added by flipped creatures.
    /// </summary>
    private static Queue<Creature> flipQueue = new Queue<Creature>();

    /// <summary>
    /// Defaults to 0, which is neither Black nor White, so Flip and OnReleasedFromGrab do nothing
    /// until SetInitialCreatureSide runs.
    /// </summary>
    private CreatureSide creatureSide;

    private Vector3 dockPosition;
    private Transform dockTransform;

    private CreaturePowers creaturePowers = new CreaturePowers();

    private void Update()
    {
        // Recomputed each frame so the numbers follow buffs from neighboring lands as tiles
        // change.
        UpdateText();
    }

    public void SetDockParentTransform(Transform dockTransform)
    {
        this.dockTransform = dockTransform;
    }

    public void SetDockPosition(Vector3 position)
    {
        dockPosition = position;
    }

    public void SetInitialCreatureSide(CreatureSide creatureSide)
    {
        this.creatureSide = creatureSide;

        // Sets the animator bool and snaps the rotation directly, without playing a flip
        // animation.
        creatureAnimator.SetBool(kIsWhite, creatureSide == CreatureSide.White);
        flipTransform.localRotation = Quaternion.Euler(
            new Vector3(flipTransform.localRotation.eulerAngles.x,
                        creatureSide == CreatureSide.White ? whiteRotation : blackRotation,
                        flipTransform.localRotation.eulerAngles.z));
    }

    public void SetLandType(Land.LandType landType)
    {
        this.landType = landType;

        // Shows the one icon pair for the type on both faces. A land type other than the three
        // listed leaves the icons as they were.
        switch (landType)
        {
            case Land.LandType.Mountain:
                mountainIconBlackSide.SetActive(true);
                mountainIconWhiteSide.SetActive(true);

                forestIconBlackSide.SetActive(false);
                forestIconWhiteSide.SetActive(false);

                lakeIconBlackSide.SetActive(false);
                lakeIconWhiteSide.SetActive(false);
                break;
            case Land.LandType.Forest:
                mountainIconBlackSide.SetActive(false);
                mountainIconWhiteSide.SetActive(false);

                forestIconBlackSide.SetActive(true);
                forestIconWhiteSide.SetActive(true);

                lakeIconBlackSide.SetActive(false);
                lakeIconWhiteSide.SetActive(false);
                break;
            case Land.LandType.Lake:
                mountainIconBlackSide.SetActive(false);
                mountainIconWhiteSide.SetActive(false);

                forestIconBlackSide.SetActive(false);
                forestIconWhiteSide.SetActive(false);

                lakeIconBlackSide.SetActive(true);
                lakeIconWhiteSide.SetActive(true);
                break;
        }
    }

    public void SetInitialPowerValues(CreaturePowers creaturePowers)
    {
        // CreaturePowers is a class, so this keeps a reference to the caller's object, not a copy.
        this.creaturePowers = creaturePowers;
    }

    public void SetInitialPowerValues(int up, int down, int left, int right)
    {
        // Writes into the current powers object, which may be one passed to the other overload.
        creaturePowers.top = up;
        creaturePowers.bottom = down;
        creaturePowers.left = left;
        creaturePowers.right = right;
    }

    public int GetPowerValue(CreatureEdge edge)
    {
        int value = 0;

        switch (edge)
        {
            case CreatureEdge.Top:
                value = creaturePowers.top;
                break;
            case CreatureEdge.Bottom:
                value = creaturePowers.bottom;
                break;
            case CreatureEdge.Left:
                value = creaturePowers.left;
                break;
            case CreatureEdge.Right:
                value = creaturePowers.right;
                break;
        }

        // The same buff total is added to every edge. A top of 3 next to two matching lands with
        // buff 1 each reads 5.
        return value + TotalBuffs();
    }

    public override void OnReleasedFromGrab()
    {
        // Plays the placement animation for the current side before the base release handling.
        if (creatureSide == CreatureSide.White)
        {
            creatureAnimator.SetTrigger(kPlaceWhite);
        }
        else if (creatureSide == CreatureSide.Black)
        {
            creatureAnimator.SetTrigger(kPlaceBlack);
        }

        base.OnReleasedFromGrab();
    }


    public override void SetIsPlaced()
    {
        base.SetIsPlaced();
        // Reveals empty tiles at GameManager's offsets around this grid position, then starts the
        // flip chain from this creature.
        Grid.RevealEmptyTilesAround(GetGridPosition(), GameManager.GetRevealTileOffsets());

        StartCoroutine(RunFlipQueue());
    }

    public override void OnReleaseInEmptySpace()
    {
        sortingGroup.sortingLayerName = UISortingLayerName;
        transform.parent = dockTransform;
        transform.localPosition = dockPosition;
        transform.localScale = dockedScale;
    }

    private int TotalBuffs()
    {
        // Only the four orthogonal neighbors count, and only if TryGetAdjacentTiles succeeds. Each
        // adjacent Land of this creature's landType adds its buff, and any other tile adds
        // nothing.
        int buffAmount = 0;

        Grid.AdjacentTiles adjacentTiles;
        if (Grid.TryGetAdjacentTiles(this, out adjacentTiles))
        {
            if (adjacentTiles.northTile != null)
            {
                if (adjacentTiles.northTile is Land land && land.landType == landType)
                {
                    buffAmount += land.GetBuffAmount();
                }
            }
            if (adjacentTiles.southTile != null)
            {
                if (adjacentTiles.southTile is Land land && land.landType == landType)
                {
                    buffAmount += land.GetBuffAmount();
                }
            }
            if (adjacentTiles.eastTile != null)
            {
                if (adjacentTiles.eastTile is Land land && land.landType == landType)
                {
                    buffAmount += land.GetBuffAmount();
                }
            }
            if (adjacentTiles.westTile != null)
            {
                if (adjacentTiles.westTile is Land land && land.landType == landType)
                {
                    buffAmount += land.GetBuffAmount();
                }
            }
        }

        return buffAmount;
    }

    private void UpdateText()
    {
        topPowerTextBlack.text = GetPowerValue(CreatureEdge.Top).ToString();
        topPowerTextWhite.text = GetPowerValue(CreatureEdge.Top).ToString();
        bottomPowerTextBlack.text = GetPowerValue(CreatureEdge.Bottom).ToString();
        bottomPowerTextWhite.text = GetPowerValue(CreatureEdge.Bottom).ToString();
        leftPowerTextBlack.text = GetPowerValue(CreatureEdge.Left).ToString();
        leftPowerTextWhite.text = GetPowerValue(CreatureEdge.Left).ToString();
        rightPowerTextBlack.text = GetPowerValue(CreatureEdge.Right).ToString();
        rightPowerTextWhite.text = GetPowerValue(CreatureEdge.Right).ToString();
    }

    protected IEnumerator RunFlipQueue()
    {
        // Seeds the shared queue with this creature's beatable neighbors.
        QueueFlips();

        while (flipQueue.Count > 0)
        {
            // Each dequeued creature flips, then after GetFlipWaitTime its own beatable neighbors
            // join the queue. Conversion spreads outward one step at a time until no flip is won.
            Creature queuedToFlip = flipQueue.Dequeue();
            queuedToFlip.Flip();

            yield return new WaitForSeconds(GameManager.GetFlipWaitTime());
            // The creature has just changed side, so it now targets neighbors of its new opposite
            // side.
            queuedToFlip.QueueFlips();
        }
    }

    private void QueueFlips()
    {
        Grid.AdjacentTiles adjacentTiles;
        if (Grid.TryGetAdjacentTiles(this, out adjacentTiles))
        {
            // Each neighbor is tested with the edge that faces it: north uses Top, south Bottom,
            // east Right and west Left.
            if (CanConvertAndQueueTile(adjacentTiles.northTile, CreatureEdge.Top))
            {
                flipQueue.Enqueue(adjacentTiles.northTile as Creature);
            }
            if (CanConvertAndQueueTile(adjacentTiles.southTile, CreatureEdge.Bottom))
            {
                flipQueue.Enqueue(adjacentTiles.southTile as Creature);
            }
            if (CanConvertAndQueueTile(adjacentTiles.eastTile, CreatureEdge.Right))
            {
                flipQueue.Enqueue(adjacentTiles.eastTile as Creature);
            }
            if (CanConvertAndQueueTile(adjacentTiles.westTile, CreatureEdge.Left))
            {
                flipQueue.Enqueue(adjacentTiles.westTile as Creature);
            }
        }
    }

    private bool CanConvertAndQueueTile(Tile tile, CreatureEdge edge)
    {
        if (tile != null)
        {
            // Only a creature on the other side that is not already waiting qualifies. The
            // Contains check keeps a creature from being queued twice.
            if (tile is Creature creature && creature.creatureSide != creatureSide && !flipQueue.Contains(creature))
            {
                return ConvertsOtherCreature(creature, edge);
            }
        }
        return false;
    }

    /// <summary>
    /// A flip needs this edge's buffed power to be strictly greater than the touching edge of the
    /// neighbor, so ties do not flip. This Right 5 against a neighbor's Left 5 fails, while 6
    /// succeeds.
    /// </summary>
    private bool ConvertsOtherCreature(Creature otherCreature, CreatureEdge edge)
    {
        switch (edge)
        {
            case CreatureEdge.Top:
                return GetCreaturePowerAtEdge(CreatureEdge.Top) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Bottom);
            case CreatureEdge.Bottom:
                return GetCreaturePowerAtEdge(CreatureEdge.Bottom) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Top);
            case CreatureEdge.Left:
                return GetCreaturePowerAtEdge(CreatureEdge.Left) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Right);
            case CreatureEdge.Right:
                return GetCreaturePowerAtEdge(CreatureEdge.Right) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Left);
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns the same buffed value as GetPowerValue.
    /// </summary>
    public int GetCreaturePowerAtEdge(CreatureEdge edge)
    {
        int value = 0;

        switch (edge)
        {
            case CreatureEdge.Top:
                value = creaturePowers.top;
                break;
            case CreatureEdge.Bottom:
                value = creaturePowers.bottom;
                break;
            case CreatureEdge.Left:
                value = creaturePowers.left;
                break;
            case CreatureEdge.Right:
                value = creaturePowers.right;
                break;
        }

        return value + TotalBuffs();
    }

    private void Flip()
    {
        // Toggles the side and fires the matching trigger; the visible flip is left to the
        // animator.
        if (creatureSide == CreatureSide.Black)
        {
            creatureAnimator.SetTrigger(kFlipBlackToWhite);
            creatureSide = CreatureSide.White;
        }
        else if (creatureSide == CreatureSide.White)
        {
            creatureAnimator.SetTrigger(kFlipWhiteToBlack);
            creatureSide = CreatureSide.Black;
        }
    }

    override protected void OnMouseDown()
    {
        // Detaches an unplaced, grabbable creature from its dock parent as the grab begins; placed
        // creatures keep their parent.
        if (canBeGrabbed && !isPlaced)
        {
            transform.parent = null;
        }

        base.OnMouseDown();
    }

    public class CreaturePowers
    {
        public int top;
        public int bottom;
        public int left;
        public int right;

        public int Sum()
        {
            return top + bottom + left + right;
        }
    }

    public enum CreatureSide
    {
        Black = 1, White = 2
    }

    public enum CreatureEdge
    {
        Top, Bottom, Left, Right
    }
}
