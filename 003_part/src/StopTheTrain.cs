/*
 * Ends a level once the train comes within 3 units of this object, and does so only once because
 * fireworked latches. fireworks either hands control to a Demo01 step, or advances the other demos
 * and then, if at most one Bonus-tagged object exists, awards experience, launches the stars,
 * stops the train and schedules goNext. goNext saves progress and loads the named scene or the
 * next one.
 */
using System;
using UnityEngine;

[Serializable]
public class StopTheTrain : MonoBehaviour
{
	public StopTheTrain()
	{
		nextLevel = string.Empty;
		finalText = string.Empty;
	}
	
	public GameObject train;
	
	public GameObject[] stars;
	
	public Demo demo;
	
	public Demo2 demo2;
	
	public Demo3 demo3;
	
	public Demo01 demo01;
	
	public GameObject levelUp;
	
	public string nextLevel;
	
	public string finalText;
	
	public GUIText finalTextUI;
	
	
	private GameMusic linkToGameMusicScript;
	
	private ParticleStars linkToParticleStarsScript;
	
	private bool fireworked;
	
	
	public virtual void Start()
	{
		GameObject myGameMusicGO = GameObject.Find("GameMusic");
		GameObject myParticleStarsGO = GameObject.Find("ParticleStars");
		if (myGameMusicGO)
		{
			linkToGameMusicScript = (GameMusic)GameObject.Find("GameMusic").GetComponent(typeof(GameMusic));
		}
		if (myParticleStarsGO)
		{
			linkToParticleStarsScript = (ParticleStars)GameObject.Find("ParticleStars").GetComponent(typeof(ParticleStars));
		}
	}
	
	public virtual void Update()
	{
		// The flag is set after fireworks runs, so the trigger fires once even though Update keeps
		// being called.
		if (!fireworked && !(Vector3.Distance(transform.position, train.transform.position) >= 3))
		{
			fireworks();
			fireworked = true;
			Debug.Log("Fireworks");
		}
	}
	
	public virtual void fireworks()
	{
		if (demo01)
		{
			demo01.currentStep = 2;
			demo01.SendMessage("test", SendMessageOptions.DontRequireReceiver);
			// With a Demo01 present, nothing else happens: no reward, no stars and no level
			// change.
			return;
		}
		if (demo)
		{
			demo.currentStep = 4;
			demo.SendMessage("test", SendMessageOptions.DontRequireReceiver);
		}
		if (demo2)
		{
			demo2.SendMessage("finalTest", SendMessageOptions.DontRequireReceiver);
		}
		GameObject[] allBonusTiles = GameObject.FindGameObjectsWithTag("Bonus");
		// More than one Bonus-tagged object means other goals remain, so this one is removed and
		// the train keeps going.
		if (allBonusTiles.Length > 1)
		{
			Destroy(gameObject);
		}
		else
		{
			GameObject global = GameObject.Find("Globals");
			if (global)
			{
				global.SendMessage("AddStarExperienceInst", "ScorePackage", SendMessageOptions.DontRequireReceiver);
			}
			// The stars burst from the goal and fly to their target.
			if (linkToParticleStarsScript)
			{
				linkToParticleStarsScript.triggerStarsFromPos(transform.position, 10);
			}
			if (demo3)
			{
				demo3.SendMessage("LevelUpMessage", SendMessageOptions.DontRequireReceiver);
				// Demo3 levels wait 14 seconds to allow for the level-up message. Otherwise, a
				// level without a Demo waits 5 seconds, and a Demo level schedules no change here.
				Invoke("goNext", 14f);
			}
			else
			{
				if (!demo)
				{
					Invoke("goNext", 5f);
					Debug.Log("Trigger Level change");
				}
			}
			if (finalTextUI)
			{
				finalTextUI.text = finalText;
			}
			// The shared train speed is zeroed as well as the train being sent Deactivate; the
			// receiver is optional.
			FirstVars.trainSpeed = 0;
			train.SendMessage("Deactivate", 1, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual void goNext()
	{
		GameObject global = GameObject.Find("Globals");
		if (global)
		{
			global.SendMessage("SaveCurrentLevelInst");
		}
		// An empty nextLevel loads the next scene by build index, e.g. from 3 to 4.
		if (nextLevel == string.Empty)
		{
			Application.LoadLevel(Application.loadedLevel + 1);
		}
		else
		{
			Application.LoadLevel(nextLevel);
		}
	}
	
}
