/*
 * Asset holding the orthographic size limits used by zoom, bounds and docking.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CameraData", menuName = "ScriptableObjects/CameraData", order = 1)]
public class CameraData : ScriptableObject
{
    public int minCameraSize;
    public int maxCameraSize;
}
