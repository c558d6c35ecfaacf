/*
 * Button that on release loads the next scene by build index, first passing that same index to the
 * GameMusic component found at Start, if any. Press and hover scale it to 90% and 110%.
 */
using UnityEngine;

[System.Serializable]
public class GoToThisNextLevel : MonoBehaviour {

    private Vector3 originalScale;
    private GameMusic linkToGameMusicScript;

    // Use this for initialization
    public void Start () {
         GameObject tbo = GameObject.Find("GameMusic");
         if (tbo) linkToGameMusicScript = (GameObject.Find("GameMusic").GetComponent(typeof(GameMusic))) as GameMusic;
        originalScale = transform.localScale;
    }

    public void xMouseDown()
    {
        transform.localScale = originalScale * 0.9f;

    }

    public void xMouseStillDown()
    {
        transform.localScale = originalScale * 0.9f;
    }

    public void xMouseLeave()
    {
        transform.localScale = originalScale;
    }

    public void xMouseOver()
    {
        transform.localScale = originalScale * 1.1f;
    }

    public void xMouseUp()
    {
        // From loaded level 2, music for 3 is chosen, then 3 is loaded.
        if (linkToGameMusicScript) linkToGameMusicScript.SelectMusicByScene(Application.loadedLevel + 1);
        Application.LoadLevel(Application.loadedLevel + 1);
    }


}
