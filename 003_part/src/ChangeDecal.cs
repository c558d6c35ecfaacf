/*
 * Acts as a selector button over the textures in attributes, setting the chosen one as _DecalTex
 * on a shared decalMaterial and saving its index in PlayerPrefs under the current profile plus
 * attributeName. With reloader set, Start reapplies the saved index. The xMouse methods receive
 * OnTouchDown's messages and scale the button for press and hover.
 */
using UnityEngine;

 [System.Serializable]
 public class ChangeDecal : MonoBehaviour {
   public Material decalMaterial;
   public string attributeName = "TrainDecal";
 	public Texture[] attributes;
 	public int attributeToShow;
  public bool reloader;
  private Vector3 originalScale;

   public void Start()
   {
       originalScale = transform.localScale;

          if (reloader==true)
         {

             var myPref = PlayerPrefs.GetInt(FirstVars.currentProfile + attributeName, attributeToShow);

             // Past-the-end indexes clamp to the last texture; an empty array gives -1, which
             // falls to the else branch and clears the decal.
             if (myPref >= attributes.Length) myPref = (attributes.Length - 1);
             if (myPref >= 0 && (attributes.Length>0))
             {
                 // A null entry at a valid index leaves the material's current texture unchanged.
                 if (attributes[myPref]) decalMaterial.SetTexture("_DecalTex", attributes[myPref]);
             }
             else decalMaterial.SetTexture("_DecalTex", null);

         }

 		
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

    /// <summary>
    /// Release restores the scale and applies this button's decal, as OnClick does.
    /// </summary>
    public void xMouseUp()
    {
        transform.localScale = originalScale;
        OnClick();
    }

    public void OnClick()
    {
        // This clamp writes back into attributeToShow, so the clamped value, or -1 on an empty
        // array, is what gets saved.
        if (attributeToShow >= attributes.Length) attributeToShow = (attributes.Length - 1);
        if (attributeToShow >= 0 && (attributes.Length>0))
        {
            if (attributes[attributeToShow])  decalMaterial.SetTexture("_DecalTex", attributes[attributeToShow]);
        }
        else decalMaterial.SetTexture("_DecalTex", null);

        PlayerPrefs.SetInt(FirstVars.currentProfile + attributeName, attributeToShow);
 	}
 }
