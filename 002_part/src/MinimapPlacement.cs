/*
 * Sets the attached camera's normalized viewport on enable to a square sized from screen height.
 * At 1920x1080 the height is 0.8682*1080, about 937.7 px, x is 960 - 0.325*1080 = 609 px, and the
 * rect becomes about (0.317, 0.124, 0.488, 0.868).
 */
using UnityEngine;

public class MinimapPlacement : MonoBehaviour
{
    float relativeHeight = 0.8682f;
    float relativeYPosition = 0.124f;
    float relativeXPositionFromCenter = -0.325f;	//negative Position result in left-sided placement
    void OnEnable() 
    {

        float pixelHeight = relativeHeight * Screen.height;
        // Width equals height in pixels, so the viewport stays square at any aspect ratio.
        float pixelWidth = pixelHeight;
        float pixelYPosition = relativeYPosition * Screen.height;
        float pixelXPosition = Screen.width / 2.0f + relativeXPositionFromCenter * Screen.height;

        Rect rectangle = new Rect(pixelXPosition / Screen.width, pixelYPosition / Screen.height, pixelWidth / Screen.width, pixelHeight / Screen.height);

        this.GetComponent<Camera>().rect = rectangle;
    }

    // Update is called once per frame
    void Update() 
    {
    }
}
