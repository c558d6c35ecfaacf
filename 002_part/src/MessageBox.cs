/*
 * Shows a popup whose type chooses which optional buttons appear; the text is passed directly or
 * looked up by text ID through CSVFile. For ITEMUNLOCK, the message also serves as a sprite name,
 * looked up across the assigned atlases.
 */
using UnityEngine;

public enum MessageBoxType {
	SIMPLE,
	FORGOTPWD,
	NEWGAME,
	ITEMUNLOCK
}

public enum SSHOrientation
{
    portrait = 0,
    landscape = 1
};

public class MessageBox : MonoBehaviour
{
	public UILabel textLabel;
	public GameObject forgetPasswordButton;
	public GameObject newGameButton;
	
	public UISprite itemUnlockLabel;
    public UIAtlas[] possibleAtlas;
	
	/// <summary>
	/// Looks the text ID up through CSVFile.GetText with no IBase after Globals.Initialize, then
	/// shows it like a plain message.
	/// </summary>
	public void ShowMessage(int textID, MessageBoxType type = MessageBoxType.SIMPLE) {
		Globals.Initialize();
		ShowMessage(CSVFile.GetText(textID, null), type);
	}
	public void ShowMessage(string message, MessageBoxType type = MessageBoxType.SIMPLE) {
		// Activated first so the box is visible whatever the type; unassigned buttons are skipped.
		this.gameObject.SetActive(true);
		switch(type) {
		case MessageBoxType.FORGOTPWD:
			if(forgetPasswordButton) forgetPasswordButton.SetActive(true);
			if(newGameButton) newGameButton.SetActive(false);
			break;
		case MessageBoxType.NEWGAME:
			if(forgetPasswordButton) forgetPasswordButton.SetActive(false);
			if(newGameButton) newGameButton.SetActive(true);
			break;
		case MessageBoxType.ITEMUNLOCK:
			if(forgetPasswordButton) forgetPasswordButton.SetActive(false);
			if(newGameButton) newGameButton.SetActive(false);
			ChangeSprite(itemUnlockLabel,message);
			break;
		default:
			if(forgetPasswordButton) forgetPasswordButton.SetActive(false);
			if(newGameButton) newGameButton.SetActive(false);
			break;
		}	
		if(textLabel) {
			// Every type, ITEMUNLOCK included, also writes the message into the label.
			textLabel.text = message;
		}
	}

    void ChangeSprite(UISprite sprite, string spriteName)
    {
        // Sprite must be there
        if (sprite == null) return;

        // Find the sprite inside one of our atlases and update both atlas and sprite name
        foreach (UIAtlas atlas in possibleAtlas)
        {
            // Atlases are searched in array order and the first one holding the name wins; with no
            // match, the sprite keeps its atlas and name.
            if (atlas.GetSprite(spriteName) != null)
            {
                sprite.atlas = atlas;
                sprite.spriteName = spriteName;
                Vector3 newScale = sprite.transform.localScale;
                // The sprite's scale takes the inner width and height that the atlas records for
                // it.
                newScale.x = atlas.GetSprite(spriteName).inner.width;
                newScale.y = atlas.GetSprite(spriteName).inner.height;
                sprite.transform.localScale = newScale;
                break;
            }
        }
    }
}
