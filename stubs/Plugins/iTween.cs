// Replaces the outside script iTween: moving an object to a position over a time, in scaled time.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from;
    Vector3 to;
    float time;
    float played;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.time = time;
    }

    void Update()
    {
        played += Time.deltaTime;
        transform.position = from + (to - from) * Mathf.Min(1, played / time);
        if (played >= time)
        {
            Destroy(this);
        }
    }
}
