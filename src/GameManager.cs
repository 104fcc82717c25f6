/*
 * Coordinates the scene: it builds each side's hand of creature tiles, runs the intro lighting and
 * camera tweens, and exposes one-shot event flags and static accessors that other components poll.
 * Awake stores the first instance in a static field, and the static methods read through it,
 * falling back to a default or doing nothing when it is null. Light intensities are tweened into
 * private float fields, and Update copies them to the Light2D components while isTweening is set.
 * The coin flip runs through FlipBox, which calls SetIsWaitingForFlip and SetPlayerOne back on
 * this class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public GameData gameData;
    public CameraData cameraData;
    public Creature creaturePrefab;
    public Dock whiteDock;
    public Dock blackDock;
    public CreatureGenerator creatureGenerator;
    public TileHolster whiteTileHolster;
    public TileHolster blackTileHolster;
    public FlipBox flipBox;

    public RectTransform canvasRoot;
    public Vector2 canvasHiddenPosition;
    public float canvasRevealTime;
    public Ease canvasRevealEase;
    public Ease canvasHideEase;


    [Header("Intro Lighting")]
    public bool playIntro;
    public float globalLightIntensity;
    public Light2D globalLight;
    public float overheadLightIntensity;
    public Light2D overheadLight;
    public float UILightIntensity;
    public Light2D whiteUILight;
    public float whiteUILightIntensity;
    public Light2D blackUILight;
    public float blackUILightIntensity;

    public Vector3 cameraMenuPosition;
    public Vector3 cameraGamePosition;

    public float introLightTime;
    public Ease introLightEaseDarken;
    public Ease introLightEaseLighten;

    /// <summary>
    /// Assigned by SetPlayerOne after the flip, and playerTwo always gets the opposite side.
    /// </summary>
    private Creature.CreatureSide playerOne;
    private Creature.CreatureSide playerTwo;

    /// <summary>
    /// Set by the first Awake to run. Static accessors called before that take their null branch.
    /// </summary>
    private static GameManager instance;
    /// <summary>
    /// True from FlipBox.Flip until its return tween ends, and while it is true
    /// CanGrabCreatureOrLandTile returns false.
    /// </summary>
    private bool isWaitingForFlip;

    private bool isPlayingIntro;
    /// <summary>
    /// Targets for DOTween.To. The tweens write only these fields, so Update must copy them onto
    /// the lights.
    /// </summary>
    private float globalLightIntensityTween;
    private float overheadLightIntensityTween;
    private float whiteUILightIntensityTween;
    private float blackUILightIntensityTween;
    private bool isTweening;
    /// <summary>
    /// Read through IsTweeningCamera. It is set while the intro camera tweens run and cleared when
    /// IlluminateScene's move ends or when SetPlayerOne runs.
    /// </summary>
    private bool isTweeningCamera;
    private bool isNavigatingMenus;
    /// <summary>
    /// Counts of land types left per side, starting at four of each. Nothing in this class refills
    /// them, so after twelve draws for a side GenerateRandomLandType returns Mountain every time.
    /// </summary>
    private Dictionary<Creature.CreatureSide, RandomLandTable> randomLandTables = new Dictionary<Creature.CreatureSide, RandomLandTable> { { Creature.CreatureSide.Black, new RandomLandTable(4, 4, 4) }, { Creature.CreatureSide.White, new RandomLandTable(4, 4, 4) } };

    //GUI
    private bool isReadyForNewGame;
    /// <summary>
    /// Each flag here is raised once and cleared by its getter below, so the first caller to read a
    /// true value consumes it.
    /// </summary>
    private bool isCoinFlipDecided;
    private bool canStartRound;
    private bool playerOneTurnFinished;
    private bool playerTwoTurnFinished;
    private bool isHalfTime;
    private bool isHalfTimeFinished;
    private bool isEndOfGame;
    private bool canReturnToMainMenu;
    private bool canStartGame;
    private bool canFlipBox;

    /// <summary>
    /// Remaining mountain, forest and lake assignments for one side, decremented by
    /// GenerateRandomLandType.
    /// </summary>
    public class RandomLandTable
    {
        public int mountainCount;
        public int forestCount;
        public int lakeCount;
        public RandomLandTable(int mountainCount, int forestCount, int lakeCount)
        {
            this.mountainCount = mountainCount;
            this. forestCount = forestCount;
            this.lakeCount = lakeCount;
        }
    }

    /// <summary>
    /// A second GameManager only logs an error, and instance keeps pointing at the first one.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("Two GameManagers in the scene", this.gameObject);
        }
    }

    void Start()
    {
        // Stays true until SetPlayerOne clears it after the coin flip, and the call below raises
        // the one-shot flag read by IsReadyForNewGame.
        isPlayingIntro = true;
        SetIsReadyForNewGame();
    }

    void Update()
    {
        // Outside a tween the lights keep whatever value was last written, either here or directly
        // by PlayIntro.
        if (isTweening)
        {
            globalLight.intensity = globalLightIntensityTween;
            overheadLight.intensity = overheadLightIntensityTween;
            whiteUILight.intensity = whiteUILightIntensityTween;
            blackUILight.intensity = blackUILightIntensityTween;
        }
    }

    /// <summary>
    /// Does nothing when playIntro is off. Otherwise it frames the camera at the menu position and
    /// minimum size, sets all four lights to zero and slides the menu in, and IlluminateScene later
    /// tweens them back up.
    /// </summary>
    public void PlayIntro()
    {
        if (playIntro)
        {
            Camera.main.transform.position = cameraMenuPosition;
            Camera.main.orthographicSize = cameraData.minCameraSize;
            globalLight.intensity = 0;
            overheadLight.intensity = 0;
            whiteUILight.intensity = 0;
            blackUILight.intensity = 0;
            isNavigatingMenus = true;
            ShowMainMenu();
        }
    }

    /// <summary>
    /// Builds a hand for each side from its own holster and its own land table.
    /// </summary>
    public void DrawHands()
    {
        CreateHand(whiteTileHolster, Creature.CreatureSide.White);
        CreateHand(blackTileHolster, Creature.CreatureSide.Black);
    }

    /// <summary>
    /// Slides the menu canvas to anchored position zero, and HideMainMenu sends it back to
    /// canvasHiddenPosition with the hide ease.
    /// </summary>
    public void ShowMainMenu()
    {
        canvasRoot.DOAnchorPos(Vector2.zero, canvasRevealTime).SetEase(canvasRevealEase);
    }

    public void HideMainMenu()
    {
        canvasRoot.DOAnchorPos(canvasHiddenPosition, canvasRevealTime).SetEase(canvasHideEase);
    }

    /// <summary>
    /// The camera size, camera position and four lights all tween over the same introLightTime.
    /// Only the black UI light's completion clears isTweening and raises canFlipBox, which
    /// CanFlipBox then hands out once.
    /// </summary>
    public void IlluminateScene()
    {
        isTweeningCamera = true;
        Camera.main.DOOrthoSize(cameraData.maxCameraSize, introLightTime).SetEase(introLightEaseLighten);
        Camera.main.transform.DOMove(cameraGamePosition, introLightTime).SetEase(introLightEaseLighten).OnComplete(() =>
        {
            isTweeningCamera = false;
        });
        DOTween.To(() => globalLightIntensityTween, x => globalLightIntensityTween = x, globalLightIntensity, introLightTime).SetEase(introLightEaseLighten);
        DOTween.To(() => overheadLightIntensityTween, x => overheadLightIntensityTween = x, overheadLightIntensity, introLightTime).SetEase(introLightEaseLighten);
        DOTween.To(() => whiteUILightIntensityTween, x => whiteUILightIntensityTween = x, whiteUILightIntensity, introLightTime).SetEase(introLightEaseLighten);
        DOTween.To(() => blackUILightIntensityTween, x => blackUILightIntensityTween = x, blackUILightIntensity, introLightTime).SetEase(introLightEaseLighten).OnComplete(() =>
        {
            isTweening = false;
            canFlipBox = true;
        });
        // Set after the tweens are created, so the next Update starts copying their values.
        isTweening = true;
    }

    /// <summary>
    /// Reverses IlluminateScene by returning the camera to the menu framing and minimum size and
    /// fading the lights to zero. Unlike IlluminateScene, it does not raise canFlipBox.
    /// </summary>
    public void DelluminateScene()
    {
        isTweeningCamera = true;
        Camera.main.DOOrthoSize(cameraData.minCameraSize, introLightTime).SetEase(introLightEaseDarken);
        Camera.main.transform.DOMove(cameraMenuPosition, introLightTime).SetEase(introLightEaseLighten).OnComplete(() =>
        {
            // Stays true, so the camera controller cannot pull the camera from the menu framing
            // back inside the board's bounds.
            isTweeningCamera = true;
        });
        DOTween.To(() => globalLightIntensityTween, x => globalLightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken);
        DOTween.To(() => overheadLightIntensityTween, x => overheadLightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken);
        DOTween.To(() => whiteUILightIntensityTween, x => whiteUILightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken);
        DOTween.To(() => blackUILightIntensityTween, x => blackUILightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken).OnComplete(() =>
        {
            isTweening = false;
        });
        isTweening = true;
    }

    /// <summary>
    /// Hands off to FlipBox, which reports back through SetIsWaitingForFlip and SetPlayerOne.
    /// </summary>
    public void FlipCoin()
    {
        flipBox.Flip();
    }

    /// <summary>
    /// Raises the one-shot flag read by CanStartGame.
    /// </summary>
    public void GUI_ClickPlay()
    {
        canStartGame = true;
    }

    public void PlayerOneTurn()
    {

    }

    public void PlayerTwoTurn()
    {

    }

    /// <summary>
    /// Creates one creature per docked slot, with rarity set by slot index: 0 is Common, 1 and 2
    /// are Uncommon, and 3 or above is Rare. A four-slot holster therefore gives one Common, two
    /// Uncommon and one Rare. hiddenCardPositions needs at least as many entries as
    /// dockedCardPositions, or the indexing below throws.
    /// </summary>
    public void CreateHand(TileHolster tileHolster, Creature.CreatureSide creatureSide)
    {
        for (int i = 0; i < tileHolster.dockedCardPositions.Count; i++)
        {
            CreatureGenerator.CreatureRarity creatureRarity = CreatureGenerator.CreatureRarity.Common;
            switch (i)
            {
                case 0:
                    creatureRarity = CreatureGenerator.CreatureRarity.Common;
                    break;
                case 1:
                    creatureRarity = CreatureGenerator.CreatureRarity.Uncommon;
                    break;
                case 2:
                    creatureRarity = CreatureGenerator.CreatureRarity.Uncommon;
                    break;
                default:
                    creatureRarity = CreatureGenerator.CreatureRarity.Rare;
                    break;
            }
            Creature newCreature = CreateCreature(tileHolster, creatureSide, creatureRarity);
            newCreature.SetDockPosition(tileHolster.dockedCardPositions[i].localPosition);
            // Only x is tweened below, so the tile keeps the hidden slot's y and z.
            newCreature.transform.localPosition = tileHolster.hiddenCardPositions[i].localPosition;
            // Each tile slides toward the x of its own slot. The delay is staggered by index, so
            // with startDelay 0.1 slot 3 starts after 0.3s.
            newCreature.transform.DOLocalMoveX(tileHolster.dockedCardPositions[i].localPosition.x, tileHolster.showHideTime).SetEase(tileHolster.showTilesEase).SetDelay(i * tileHolster.startDelay);
        }
    }

    /// <summary>
    /// Spawns under the holster's tile parent, then sets powers from the rarity, a land type drawn
    /// from this side's table, the side and the dock parent.
    /// </summary>
    private Creature CreateCreature(TileHolster tileHolster, Creature.CreatureSide creatureSide, CreatureGenerator.CreatureRarity creatureRarity)
    {
        Creature newCreature = Instantiate(creaturePrefab, tileHolster.tileParent);
        newCreature.SetInitialPowerValues(creatureGenerator.GenerateCreaturePowers(creatureRarity));
        newCreature.SetLandType(GenerateRandomLandType(creatureSide));
        newCreature.SetInitialCreatureSide(creatureSide);
        newCreature.SetDockParentTransform(tileHolster.tileParent);
        return newCreature;
    }

    /// <summary>
    /// Picks among land types whose count for this side is still above zero and decrements that
    /// count. Drawing an exhausted type removes it from the choices and the loop draws again. With
    /// counts 0, 2 and 4, drawing 1 removes it, and the next draw is between forest and lake. When
    /// every count is zero the list empties and Mountain is returned with no decrement.
    /// </summary>
    private Land.LandType GenerateRandomLandType(Creature.CreatureSide side)
    {
        Land.LandType newLandType = Land.LandType.Mountain;
        List<int> numberChoices = new List<int> { 1, 2, 3 };
        while (numberChoices.Count > 0)
        {
            bool chosenValue = false;
            // The number is drawn from the remaining choices, so removed types can't come back
            // within this call.
            int randomNumber = numberChoices[UnityEngine.Random.Range(0, numberChoices.Count)];
            switch (randomNumber)
            {
                case 1:
                    if (randomLandTables[side].mountainCount > 0)
                    {
                        randomLandTables[side].mountainCount--;
                        newLandType = Land.LandType.Mountain;
                        chosenValue = true;
                    }
                    else
                    {
                        numberChoices.Remove(randomNumber);
                    }
                    break;
                case 2:
                    if (randomLandTables[side].forestCount > 0)
                    {
                        randomLandTables[side].forestCount--;
                        newLandType = Land.LandType.Forest;
                        chosenValue = true;
                    }
                    else
                    {
                        numberChoices.Remove(randomNumber);
                    }
                    break;
                case 3:
                    if (randomLandTables[side].lakeCount > 0)
                    {
                        randomLandTables[side].lakeCount--;
                        newLandType = Land.LandType.Lake;
                        chosenValue = true;
                    }
                    else
                    {
                        numberChoices.Remove(randomNumber);
                    }
                    break;
                default:
                    break;
            }
            // Leaves the loop once a type with stock was taken, and otherwise draws again from the
            // shrunken list.
            if (chosenValue)
            {
                break;
            }
        }
        return newLandType;
    }

    /// <summary>
    /// Returns true once after IlluminateScene's lights finish, then false until that happens
    /// again.
    /// </summary>
    public bool CanFlipBox()
    {
        bool answer = canFlipBox;
        if (canFlipBox)
            canFlipBox = false;
        return answer;
    }

    /// <summary>
    /// True once after Start.
    /// </summary>
    public bool IsReadyForNewGame()
    {
        bool answer = isReadyForNewGame;
        if (isReadyForNewGame)
            isReadyForNewGame = false;
        return answer;
    }

    /// <summary>
    /// True once after each SetPlayerOne call.
    /// </summary>
    public bool IsCoinFlipDecided()
    {
        bool answer = isCoinFlipDecided;
        if (isCoinFlipDecided)
            isCoinFlipDecided = false;
        return answer;
    }

    public bool CanStartRound()
    {
        bool answer = canStartRound;
        if (canStartRound)
            canStartRound = false;
        return answer;
    }

    public bool PlayerOneTurnFinished()
    {
        bool answer = playerOneTurnFinished;
        if (playerOneTurnFinished)
            playerOneTurnFinished = false;
        return answer;
    }

    public bool PlayerTwoTurnFinished()
    {
        bool answer = playerTwoTurnFinished;
        if (playerTwoTurnFinished)
            playerTwoTurnFinished = false;
        return answer;
    }

    public bool IsHalfTime()
    {
        bool answer = isHalfTime;
        if (isHalfTime)
            isHalfTime = false;
        return answer;
    }

    public bool IsHalfTimeFinished()
    {
        bool answer = isHalfTimeFinished;
        if (isHalfTimeFinished)
            isHalfTimeFinished = false;
        return answer;
    }

    public bool IsEndOfGame()
    {
        bool answer = isEndOfGame;
        if (isEndOfGame)
            isEndOfGame = false;
        return answer;
    }

    /// <summary>
    /// True once after each GUI_ClickPlay call.
    /// </summary>
    public bool CanStartGame()
    {
        bool answer = canStartGame;
        if (canStartGame)
            canStartGame = false;
        return answer;
    }

    public bool CanReturnToMainMenu()
    {
        bool answer = canReturnToMainMenu;
        if (canReturnToMainMenu)
            canReturnToMainMenu = false;
        return answer;
    }

    private void SetIsReadyForNewGame()
    {
        isReadyForNewGame = true;
    }

    /// <summary>
    /// Returns false without logging when no instance exists, unlike IsPlayingIntro.
    /// </summary>
    public static bool IsTweeningCamera()
    {
        return instance != null && instance.isTweeningCamera;
    }

    public static bool IsPlayingIntro()
    {
        if (instance != null)
        {
            return instance.isPlayingIntro;
        }
        Debug.LogError("GameManager instance null");
        return false;
    }

    /// <summary>
    /// Called by FlipBox when its return tween ends. Besides assigning both players, it ends the
    /// intro and raises the one-shot isCoinFlipDecided flag. It also clears the camera-tween flag
    /// that DelluminateScene leaves set and the menu flag that PlayIntro sets. Without an instance
    /// it does nothing.
    /// </summary>
    public static void SetPlayerOne(Creature.CreatureSide side)
    {
        if (instance != null)
        {
            instance.isPlayingIntro = false;
            instance.playerOne = side;
            // Black maps to White, and any other side maps to Black.
            instance.playerTwo = side == Creature.CreatureSide.Black ? Creature.CreatureSide.White : Creature.CreatureSide.Black;
            instance.isCoinFlipDecided = true;
            instance.isTweeningCamera = false;
            instance.isNavigatingMenus = false;
        }
    }

    public static bool GetIsWaitingForFlip()
    {
        return instance != null && instance.isWaitingForFlip;
    }

    /// <summary>
    /// With no instance it logs and stores nothing, so GetIsWaitingForFlip keeps returning false.
    /// </summary>
    public static void SetIsWaitingForFlip(bool isWaiting)
    {
        if (instance != null)
        {
            instance.isWaitingForFlip = isWaiting;
        }
        else
        {
            Debug.LogError("GameManager Instance Null");
        }
    }

    /// <summary>
    /// Grabbing is blocked only during a flip, and with no instance it is allowed because
    /// GetIsWaitingForFlip returns false.
    /// </summary>
    public static bool CanGrabCreatureOrLandTile()
    {
        return !GetIsWaitingForFlip();
    }

    public static bool IsNavigatingMenus()
    {
        return (instance != null) && (instance.isNavigatingMenus);
    }

    /// <summary>
    /// Returns the asset's own list rather than a copy, so a caller's edits change the shared data.
    /// After logging, it returns null when no instance exists.
    /// </summary>
    public static List<Vector2> GetRevealTileOffsets()
    {
        List<Vector2> returnList = null;
        if (instance != null)
        {
            returnList = instance.gameData.onPlaceCreatureRevealTiles;
        }
        else
        {
            Debug.LogError("Failed to get GameManager Instance");
        }
        return returnList;
    }

    /// <summary>
    /// Falls back to 0 after logging when no instance exists.
    /// </summary>
    public static float GetFlipWaitTime()
    {
        if (instance != null)
        {
            return instance.gameData.flipWaitTime;
        }
        Debug.LogError("GameManager Instance Null");
        return 0;
    }

    //Creatures
    public static int GetMonumentBuffAmount()
    {
        // Buff getters log and fall back to -1 for amounts and Color.white for colors, so a -1
        // buff marks a missing instance.
        if (instance != null)
        {
            return instance.gameData.monumentBuffAmount;
        }
        Debug.LogError("GameManager Instance Null");
        return -1;
    }

    public static Color GetMonumentBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.monumentBuffColor;
        }
        Debug.LogError("GameManager Instance Null");
        return Color.white;
    }

    public static Color GetMountainBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.mountainBuffColor;
        }
        Debug.LogError("GameManager Instance Null");
        return Color.white;
    }

    public static Color GetForestBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.forestBuffColor;
        }
        Debug.LogError("GameManager Instance Null");
        return Color.white;
    }

    public static Color GetLakeBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.lakeBuffColor;
        }
        Debug.LogError("GameManager Instance Null");
        return Color.white;
    }

    //Lands
    public static int GetLandBuffAmountLevelOne()
    {
        // Each land level has its own getter with the same -1 fallback.
        if (instance != null)
        {
            return instance.gameData.landBuffAmountLevelOne;
        }
        Debug.LogError("GameManager Instance Null");
        return -1;
    }

    public static int GetLandBuffAmountLevelTwo()
    {
        if (instance != null)
        {
            return instance.gameData.landBuffAmountLevelTwo;
        }
        Debug.LogError("GameManager Instance Null");
        return -1;
    }

    public static int GetLandBuffAmountLevelThree()
    {
        if (instance != null)
        {
            return instance.gameData.landBuffAmountLevelThree;
        }
        Debug.LogError("GameManager Instance Null");
        return -1;
    }
}
