using UnityEngine;

public class PatrolBehavior : MonoBehaviour
{
    public Transform[] points;
    public float speed;
    int current;

    // Update is called once per frame
    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, points[current].position, speed * Time.deltaTime);
        // On reaching a point, go on to the next, back to the first after the last.
        if (Vector3.Distance(transform.position, points[current].position) < 0.01f)
        {
            current = (current + 1) % points.Length;
        }
    }
}
