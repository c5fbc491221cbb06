using UnityEngine;

/// <summary>
/// Keeps a label over its target each frame (the tiles' debug labels).
/// </summary>
public class HoveringText : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        transform.position = target.position;
    }
}
