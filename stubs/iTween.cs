// Stand-in for the iTween animation library: MoveTo only, which moves the object to the position
// over the given time, frame by frame on the engine stand-in's clock.
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Vector3 from, to;
    private float start, duration;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.start = Time.time;
        tween.duration = time;
    }

    void Update()
    {
        float t = duration <= 0 ? 1 : System.Math.Min(1, (Time.time - start) / duration);
        transform.position = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
        if (t >= 1)
            Destroy(this);
    }
}
