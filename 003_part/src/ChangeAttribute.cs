/*
 * Acts as a selector button over the GameObjects in attributes: on click or release it hides every
 * entry and shows the one at attributeToShow, then saves that index in PlayerPrefs under the
 * current profile plus attributeName. With reloader set, Start shows the saved choice instead. The
 * xMouse methods receive OnTouchDown's messages and scale the button to 90% while pressed and 110%
 * on hover.
 */
using UnityEngine;

 [System.Serializable]
 public class ChangeAttribute : MonoBehaviour {

   public string attributeName = "Hair";
 	public GameObject[] attributes;
 	public int attributeToShow;
    public bool reloader;
  private Vector3 originalScale;

 	 public void Start()
 	{
         originalScale = transform.localScale;

         if (reloader == true)
         {
             // When nothing is saved under this key, attributeToShow is used instead.
             var myPref = PlayerPrefs.GetInt(FirstVars.currentProfile + attributeName, attributeToShow);

             foreach (GameObject ua in attributes)
                 if (ua) ua.SetActive(false);

             // An index past the end is clamped, e.g. 5 with three entries shows index 2; an empty
             // array gives -1, so nothing is shown.
             if (myPref >= attributes.Length) myPref = (attributes.Length - 1);
             if (myPref >= 0 && (attributes.Length>0)) {
                 if (attributes[myPref]) attributes[myPref].SetActive(true);
             }
         }
     }

 	 public void xMouseDown()
	 {
        transform.localScale = originalScale * 0.9f;
    }

    public void xMouseStillDown()
    {
        transform.localScale =originalScale* 0.9f;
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

        transform.localScale = originalScale;

        foreach (GameObject ua in attributes)
            if (ua) ua.SetActive(false);

        if (attributeToShow >= 0 && attributeToShow < attributes.Length && attributes[attributeToShow]) attributes[attributeToShow].SetActive(true);
        PlayerPrefs.SetInt(FirstVars.currentProfile + attributeName, attributeToShow);
    }

    
 	public void OnClick()
    {

        foreach (GameObject ua in attributes)
            if (ua) ua.SetActive(false);

         if (attributeToShow >= 0 &&  attributes.Length > 0 && attributeToShow < attributes.Length && attributes[attributeToShow])  attributes[attributeToShow].SetActive(true);
        PlayerPrefs.SetInt(FirstVars.currentProfile + attributeName, attributeToShow);
    }
 }
