/*
 * Makes the Image ignore clicks on pixels whose alpha is below the threshold.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class DoAlphaTest : MonoBehaviour {

    public float alphaTestThreshold = 0.05f;

    void Awake () {
        GetComponent<Image>().alphaHitTestMinimumThreshold = alphaTestThreshold;
    }
}
