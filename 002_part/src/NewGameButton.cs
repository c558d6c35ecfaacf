/*
 * Opens the assigned message box with a confirmation prompt of type NEWGAME when clicked.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour
{
    public MessageBox messageBox;

    // Use this for initialization
    void Start ()
    {
	    
	}

    void OnClick()
    {
        messageBox.ShowMessage("Möchtest du wirklich ein neues Spiel beginnen? Dein Fortschritt wird dabei gelöscht.", MessageBoxType.NEWGAME);
    }
}
