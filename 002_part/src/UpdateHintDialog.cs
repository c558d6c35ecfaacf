using UnityEngine;

using UnityEngine.UI;

public class UpdateHintDialog : MonoBehaviour {

	public Button btnStoreLink;
	public Button btnOk;
	public Button btnClose;
	public Button btnGrayout;

    [SerializeField]
    private string APP_LINK_ANDROID = "https://play.google.com/store/apps/details?id=com.example.trainapp";
    [SerializeField]
    private string APP_LINK_iOS = "https://itunes.apple.com/app/id0000000000";

    // Use this for initialization
    void Start () {
		
		if (btnStoreLink != null) {
			btnStoreLink.onClick.RemoveAllListeners ();
			btnStoreLink.onClick.AddListener (() => OnStoreBtn());
		}
		
		if (btnOk != null) {
			btnOk.onClick.RemoveAllListeners ();
			btnOk.onClick.AddListener (() => OnOkBtn());
		}
		
		if (btnClose != null) {
			btnClose.onClick.RemoveAllListeners ();
			btnClose.onClick.AddListener (() => Dismiss());
		}
		
		
		if (btnGrayout != null) {
			btnGrayout.onClick.RemoveAllListeners ();
			btnGrayout.onClick.AddListener (() => Dismiss());
		}
		
	}
	
	private void OnStoreBtn(){
		
        string appLink = string.Empty;
        #if UNITY_ANDROID && !UNITY_EDITOR
        appLink = APP_LINK_ANDROID;
        #elif UNITY_IPHONE && !UNITY_EDITOR
        appLink = APP_LINK_iOS;
        #endif

        Application.OpenURL(appLink);
        Dismiss ();
	}



	private void OnOkBtn(){
		Dismiss ();
	}
	
	public void Dismiss(){
		Destroy (this.gameObject);
		Destroy (this);
	}
}
