/*
 * Drives one list entry: Start shows its Icon or Lock child depending on whether
 * Globals.currentLevel has reached unlockLevel. For a reloader entry, Start also reapplies the
 * profile's saved choice to decalMaterial. A click on an unlocked entry applies attributeToShow
 * and stores it under attributeName.
 */
using System;
using UnityEngine;

public class ListDecalHandler : MonoBehaviour// ListDecalHandler.cs
{	
	public int unlockLevel;
	private int currentLevel;
	private bool unlocked = true;
	
	public Material decalMaterial;
	public String attributeName = "Hair";
	
	public Texture[] attributes;
	public int attributeToShow;
	
	public bool reloader;
	
	//--------------------------------------------------------------------------------------------------
	void Start()
	{
		Globals.Initialize();
		// Level abfrage
		currentLevel = Globals.currentLevel;
		
		checkIfUnlocked();
		
		// auf "reload" abfragen
		checkReloader();
	}
	
	//--------------------------------------------------------------------------------------------------
	void checkIfUnlocked()
	{		
		// Button aktivieren bzw. deaktivieren
		if(currentLevel >= unlockLevel)
		{
			unlocked = true;
		}
		else
		{
			unlocked = false;
		}
		
		// Only direct children named Icon or Lock are toggled, Icon when unlocked and Lock
		// otherwise; a level equal to unlockLevel already counts as unlocked.
		for(int i=0;i < this.gameObject.transform.childCount; i++)
		{		
			Transform childObjTransform = this.gameObject.transform.GetChild(i);
			
			if(childObjTransform)
			{
				// Icon-Object			
				if(childObjTransform.name == "Icon")
				{
					if(childObjTransform.gameObject)
					{
						childObjTransform.gameObject.SetActive(unlocked);
					}
				}
				// Lock-Object
				else if( childObjTransform.name == "Lock")
				{
					if(childObjTransform.gameObject)
					{
						childObjTransform.gameObject.SetActive(!unlocked);
					}
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	void checkReloader()
	{
		if(reloader)
		{
			// The saved index defaults to attributeToShow, and an index past the end is clamped: 5
			// with three textures becomes 2. A value of -1 or an empty array clears the texture,
			// and a null slot leaves the material as it is.
			int attributeValue = PlayerPrefs.GetInt(FirstVars.currentProfile + attributeName, attributeToShow);
			
			if(attributeValue >= attributes.Length)
			{
				attributeValue = attributes.Length - 1;
			}
			
			// auf -1 prüfen
			if(attributeValue >= 0 && attributes.Length > 0)
			{
				if(attributes[attributeValue])
				{
					// Only TrainDecal and TrainColor touch the material, on _DecalTex and
					// _MainTex; any other attributeName, such as the default Hair, changes nothing
					// here.
					if(attributeName == "TrainDecal")
					{
						decalMaterial.SetTexture("_DecalTex",attributes[attributeValue]);
					}
					else if(attributeName == "TrainColor")
					{
						decalMaterial.SetTexture("_MainTex",attributes[attributeValue]);
					}
				}
			}
			else
			{
				if(attributeName == "TrainDecal")
				{
					decalMaterial.SetTexture("_DecalTex",null);
				}
				else if(attributeName == "TrainColor")
				{
					decalMaterial.SetTexture("_MainTex",null);
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------------------------------
	void OnClick()
	{
		// Nur bei "unlocked" aktivieren
		if(unlocked == true)
		{			
			// The clamp writes back to attributeToShow, so the stored value is the clamped index,
			// or -1 for an empty array.
			if(attributeToShow >= attributes.Length)
			{
				attributeToShow = attributes.Length - 1;
			}
			
			// auf -1 prüfen
			if(attributeToShow >= 0 && attributes.Length > 0)
			{
				if(attributes[attributeToShow])
				{
					if(attributeName == "TrainDecal")
					{
						decalMaterial.SetTexture("_DecalTex",attributes[attributeToShow]);
					}
					else if(attributeName == "TrainColor")
					{
						decalMaterial.SetTexture("_MainTex",attributes[attributeToShow]);
					}
				}
			}
			else
			{
				if(attributeName == "TrainDecal")
				{
					decalMaterial.SetTexture("_DecalTex",null);
				}
				else if(attributeName == "TrainColor")
				{
					decalMaterial.SetTexture("_MainTex",null);
				}
			}
			
			PlayerPrefs.SetInt(FirstVars.currentProfile + attributeName, attributeToShow);
		}
	}
}
