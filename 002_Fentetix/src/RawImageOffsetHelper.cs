/*
 * Scrolls or scales a RawImage's uvRect each frame: each component grows by RateRect times
 * deltaTime times RateSeconds, so an x rate of 0.5 with RateSeconds 2 moves one texture width per
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class RawImageOffsetHelper : MonoBehaviour
{
    public RawImage RawImageInstance;
    public float RateSeconds;
    public Rect RateRect;

    void Update()
    {
        RawImageInstance.uvRect = new Rect(RawImageInstance.uvRect.x + RateRect.x * Time.deltaTime * RateSeconds, RawImageInstance.uvRect.y + RateRect.y * Time.deltaTime * RateSeconds, RawImageInstance.uvRect.width + RateRect.width * Time.deltaTime * RateSeconds, RawImageInstance.uvRect.height + RateRect.height * Time.deltaTime * RateSeconds);
    }
}
