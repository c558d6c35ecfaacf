using UnityEngine;

public class ButtonTurn : MonoBehaviour {
    public GameObject Train;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void OnClick(){
        // The train object has to have a component with a Turn method, otherwise SendMessage only
        // logs an error.
        Train.SendMessage("Turn");        
    }
}
