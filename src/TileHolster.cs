using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains the reference game objects to move when the tiles move in and out
/// of the draw pile
/// </summary>
public class TileHolster : MonoBehaviour
{
    public Transform tileParent;
    public List<Transform> dockedCardPositions = new List<Transform>();
    public List<Transform> hiddenCardPositions = new List<Transform>();
    /// <summary>
    /// A DOTween easing setting, used for the tiles moving in and out of the draw pile.
    /// </summary>
    public Ease showTilesEase;
    public float showHideTime;
    public float startDelay;
}
