/*
 * Slides a label left every frame at speed units per second.
 */
using UnityEngine;

public class Marquee : MonoBehaviour
{
    public float speed;
    public UILabel label;

    void Update()
    {
        label.cachedTransform.localPosition += Vector3.left * speed * Time.deltaTime;
    }
}
