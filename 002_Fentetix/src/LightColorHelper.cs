/*
 * Cycles a Light's color through an array, blending from the current entry to the next one over
 * changeColorTime seconds.
 */
using UnityEngine;

public class LightColorHelper : MonoBehaviour {

    public Light LightInstance;
    public Color[] ColorsToCycle;
    
    public float changeColorTime = 2f;
    private float timer = 0f;
    public int currentIndex = 0;
    private int nextIndex = 0;
    private Color originalColorValue;

    void Start() {
    }

    void Update() {
        timer += Time.deltaTime;
        if (timer > changeColorTime) {
            // With 3 colors and currentIndex 2, currentIndex wraps to 0 and nextIndex becomes 1.
            currentIndex = (currentIndex + 1) % ColorsToCycle.Length;
            nextIndex = (currentIndex + 1) % ColorsToCycle.Length;
            timer = 0f;
        }
        // timer / changeColorTime goes from 0 to 1 over each interval. Until the first switch,
        // nextIndex is still 0.
        LightInstance.color = Color.Lerp(ColorsToCycle[currentIndex], ColorsToCycle[nextIndex], timer / changeColorTime);
    }

    void OnDestroy() {

    }
}
