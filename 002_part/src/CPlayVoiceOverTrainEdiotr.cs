/*
 * Each frame, while the tutorial is not over, looks for a GameObject named Globals. Once it
 * exists, asks for voice-over 237 and destroys itself.
 */
using UnityEngine;

public class CPlayVoiceOverTrainEdiotr : MonoBehaviour
{
	private bool m_bPlayed;

	public void Start()
	{
		Globals.Initialize();
		m_bPlayed = false;
	}
	
	void Update()
	{
		if(!m_bPlayed && !FirstVars.tutorialOver)	
		{
			GameObject _Globals = GameObject.Find ("Globals");
			if(_Globals != null)
			{
				Globals.VoiceOverHandler.SetVoiceOver(237, true);
				m_bPlayed = true;
				Destroy(gameObject);
			}
		}
	}
}
