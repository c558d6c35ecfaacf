using UnityEngine;

public class MiniMap : MonoBehaviour
{
	public GameObject[] targets;
	public GameObject trainIcon;
	public Transform train;
	
	private Vector3 center = new Vector3(100.0f,0,20.0f);
	private float zoom = 0.6f;
	private bool partsHidden = false;
	
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if(QuestManager.currentQuest != null) {
			// Its parts are hidden and shown again, not the object itself, so Update keeps running;
			// they are switched only when a quest comes or goes.
			if(partsHidden) {
				foreach(Transform part in transform) part.gameObject.SetActive(true);
				partsHidden = false;
			}
			
			// Only two target icons exist, so targets needs at least two entries; stations beyond
			// the second are not shown.
			for(int i = 0; i <= 1; i++) {
				if(i < Quest.activeStations.Count) {
					SetIconPosition(targets[i], Quest.activeStations[i].gameObject, center, 0.0f, zoom);
				} else {
					targets[i].SetActive(false);
				}
			}
			SetIconPosition(trainIcon, train.gameObject, center, 0.0f, zoom);
			
		} else if(!partsHidden) {
			foreach(Transform part in transform) part.gameObject.SetActive(false);
			partsHidden = true;
		}
	}
	
	
	
	void SetIconPosition(GameObject icon, GameObject obj, Vector3 center, float rotation, float zoom) {
        // World offset from a fixed center, scaled by zoom; world z becomes icon y. A station at
        // (150,0,70) gives (30,30).
        Vector3 diffVector = obj.transform.position - center;
        diffVector *= zoom;
	
        icon.transform.localPosition = new Vector3(diffVector.x, diffVector.z, 0);
		icon.SetActive(true);
		
		// Each icon needs a MoveTopCamera, so clicking it flies the camera to that object.
		icon.GetComponent<MoveTopCamera>().Target = obj;
	}
}
