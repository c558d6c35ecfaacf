/*
 * Button that on release plays its own AudioSource, if it has one, and passes the profile's saved
 * Gender value to SelectMusicByScene on the GameMusic component of the object named GameMusic.
 * Start looks that component up once; if the object is absent, the music call is skipped. Press
 * and hover scale the button to 90% and 110%.
 */
using UnityEngine;

[System.Serializable]
 public class DemoSex : MonoBehaviour {

     public int boyAvatarLevel = 2;
     public int girlAvatarLevel = 3;
     private GameMusic linkToGameMusicScript;
     private Vector3 originalScale;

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
        transform.localScale = originalScale*1.1f;
    }

    public void xMouseUp()
    {
        transform.localScale = originalScale;

        if (GetComponent<AudioSource>()) GetComponent<AudioSource>().Play();
        if (linkToGameMusicScript) linkToGameMusicScript.SelectMusicByScene(PlayerPrefs.GetInt(FirstVars.currentProfile + "Gender"));

    }

 }
