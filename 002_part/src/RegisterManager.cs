/*
 * Validates a registration form and posts it to the game website. A click checks that both email
 * fields and both password fields are filled and pairwise equal, and that any birth year given is
 * in range, painting each failing field's background red. A passing form starts RegisterOnWeb,
 * which sends the fields and maps the reply to message box texts, swapping to the login panel on
 * success. The button stays disabled while a request is pending, and ActivatePolicy can also
 * switch it.
 */
using UnityEngine;
using System.Collections;

public class RegisterManager : MonoBehaviour, IBase
{
    public UILabel email1;
    public UILabel email2;
    public UILabel password1;
    public UILabel password2;
    public UILabel year;
    public UILabel city;
    public UILabel heard;

    public UISprite email1Bkg;
    public UISprite email2Bkg;
    public UISprite password1Bkg;
    public UISprite password2Bkg;
    public UISprite yearBkg;

    public MessageBox messageBox;

    public GameObject loginPanel;
    public GameObject registrationPanel;

    private UIButton currentUIButton;

    /// <summary>
    /// Light red background for invalid fields; Color.white marks valid ones.
    /// </summary>
    private Color redFlag = new Color(249.0f / 255.0f, 193.0f / 255.0f, 192.0f / 255.0f);

    #region MonoFunctions
    // Use this for initialization
    void Start()
    {
        currentUIButton = GetComponent<UIButton>();
        OnEnable();
    }

    void OnEnable()
    {
        // Each enable clears these inputs; heard is not cleared, and backgrounds from an earlier
        // attempt keep their colors.
        email1.text = string.Empty;
        email2.text = string.Empty;
        password1.text = string.Empty;
        password2.text = string.Empty;

        year.text = string.Empty;
        city.text = string.Empty;
    }
    #endregion

    /// <summary>
    /// Sets the button directly from the checkbox value; OnClick and RegisterOnWeb also write
    /// isEnabled, so the last write wins.
    /// </summary>
    public void ActivatePolicy(bool checkBoxActive)
    {
        if (currentUIButton)
        {
            currentUIButton.isEnabled = checkBoxActive;
        }
    }

    void OnClick()
    {
        currentUIButton.isEnabled = false;
        bool check = true;
        if (email1.text.Length == 0 || email2.text.Length == 0 ||
            password1.text.Length == 0 || password2.text.Length == 0)
        {
            check = false;
        }

        if (email1.text == email2.text)
        {
            // Equal fields still get red backgrounds when both are empty, and check was already
            // cleared above in that case.
            email1Bkg.color = email1.text.Length == 0 ? redFlag : Color.white;
            email2Bkg.color = email2.text.Length == 0 ? redFlag : Color.white;
        }
        else
        {
            email1Bkg.color = redFlag;
            email2Bkg.color = redFlag;
            check = false;
        }

        if (password1.text == password2.text)
        {
            password1Bkg.color = password1.text.Length == 0 ? redFlag : Color.white;
            password2Bkg.color = password2.text.Length == 0 ? redFlag : Color.white;
        }
        else
        {
            password1Bkg.color = redFlag;
            password2Bkg.color = redFlag;
            check = false;
        }

        if (year.text != string.Empty)
        {
            int outValue;
            // A blank year is allowed. A given year must parse as an integer from 1900 up to the
            // year before the current one, so "1899" or "abc" fails.
            if (int.TryParse(year.text, out outValue) && outValue >= 1900 && outValue < System.DateTime.Now.Year)
            {
                yearBkg.color = Color.white;
            }
            else
            {
                yearBkg.color = redFlag;
                check = false;
            }
        }

        if (check)
        {
            StartCoroutine(RegisterOnWeb());
        }
        else
        {
            messageBox.ShowMessage(1018, MessageBoxType.SIMPLE);
            // Re-enabled only when the form is refused; a sent form keeps it off until the reply
            // arrives.
            currentUIButton.isEnabled = true;
        }
    }

    IEnumerator RegisterOnWeb()
    {
        currentUIButton.isEnabled = false;
        // The fields are posted as a form; heard is sent as it stands, since the form check does
        // not look at it.
        string url = OnlineManager.website + "/gameregistration.php";
        WWWForm form = new WWWForm();
        form.AddField("email", email1.text);
        form.AddField("pass", password1.text);
        form.AddField("birthyear", year.text);
        form.AddField("city", city.text);
        form.AddField("heard", heard.text);
        form.AddField("submit", "Login");

        WWW web = new WWW(url, form);

        // Yielding the WWW object resumes the coroutine once the request has completed or failed.
        yield return web;

        if (web.error != null)
        {
            messageBox.ShowMessage(1015, MessageBoxType.SIMPLE);   //checking for no connection
        }
        else
        {
            Debug.Log(web.text);
            if (web.text == "Success")
            {
                messageBox.ShowMessage(CSVFile.GetText(1022, this), MessageBoxType.SIMPLE);
                registrationPanel.SetActive(false);
                loginPanel.SetActive(true);
            }
            else if (web.text.Length > 6 && web.text.Substring(0, 6) == "@error")
            {
                // Replies starting with @error carry a code in their seventh character. Codes 3, 4
                // and 6 have their own messages, code 4 also marks both email fields red, and any
                // other code shows no message.
                switch (web.text.Substring(6, 1))
                {
                    case "3":
                        messageBox.ShowMessage(1019, MessageBoxType.SIMPLE);
                        break;
                    case "4":
                        messageBox.ShowMessage(1020, MessageBoxType.SIMPLE);
                        email1Bkg.color = redFlag;
                        email2Bkg.color = redFlag;
                        break;
                    case "6":
                        messageBox.ShowMessage(1025, MessageBoxType.SIMPLE);
                        Debug.Log(web.text);
                        break;
                }
            }
            else
            {
                messageBox.ShowMessage(1015, MessageBoxType.SIMPLE);
                Debug.Log(web.text);
            }
        }
        // Re-enabled after every reply, including errors, so the player can send the form again.
        currentUIButton.isEnabled = true;
    }

    public string GetSpecialName(string nameType)
    {
        // Resolves the %Email placeholder for text entries that receive this object, as message
        // 1022 does; any other name gives an empty string.
        if (nameType == "%Email")
        {
            return email1.text;
        }
        else
            return string.Empty;
    }
}
