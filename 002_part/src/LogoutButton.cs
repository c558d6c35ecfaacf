/*
 * Ends any online session, clears both ids and reloads the current scene.
 */
using UnityEngine;

public class LogoutButton : MonoBehaviour
{
	
	void OnClick () {
		if(FirstVars.loginId != 0) {
			OnlineManager.Logout();
		}
		FirstVars.onlineId = 0;
		FirstVars.loginId = 0;
		
		Application.LoadLevel(Application.loadedLevel);
	}
}
