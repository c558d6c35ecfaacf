/*
 * Shows the update-hint dialog, loaded from Resources, at most once per manager instance while
 * showUpdateHint is on.
 */
using UnityEngine;

public class UpdateHintManager : UH_Singleton<UpdateHintManager> {

    [SerializeField]
    [TooltipAttribute ("allow udpate dailog to appear, set to false to disable feature")]
	private bool showUpdateHint = true;

	private bool alreadyDisplayedInSession = false;

	private GameObject loadedDialog;
	private const string DIALOG_PREFAB_NAME = "DialogUpdateHint";
	
	
	public void ShowDialog (){
		// Runs before the checks, so a second call removes the dialog shown by the first and shows
		// none.
		if (loadedDialog != null) {
			Destroy (loadedDialog);
		}

		if (!showUpdateHint || alreadyDisplayedInSession) {
			return;
		}
		
		var dialogPrefab = Resources.Load<GameObject> (DIALOG_PREFAB_NAME);
		if (dialogPrefab == null) {
			Debug.LogWarning ("ShowDialog failed, no prefab found in resources with name: '"+ DIALOG_PREFAB_NAME + "'");
			return;
		}

		loadedDialog = Instantiate (dialogPrefab);
		// Set only after a dialog exists, so a missing prefab leaves later calls free to retry.
		alreadyDisplayedInSession = true;
	}
}
