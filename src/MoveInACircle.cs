/*
 * Moves the object each frame around a circle of the given radius about the world origin, at speed
 * radians per second.
 */
using UnityEngine;

public class MoveInACircle : MonoBehaviour
{
    public float speed;
    public float radius;

    private float angle;

    private void LateUpdate()
    {
        angle += speed * Time.deltaTime;
        transform.position = new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
    }
}
