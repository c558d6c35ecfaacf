/*
 * Exercises the game's online features against a local GameServer.Server: login and its error
 * texts, registration, password reset, profile sync by timestamps, saves on logout, score merging,
 * mail, update hints and code checks. The constructor points OnlineManager.website at the server
 * before Globals.Initialize, and Dispose runs the base cleanup before stopping the server. Helpers
 * build the UI objects the game scripts need, such as a message box with a hidden forgot button,
 * labels and a login form. Most facts click with SendMessage("OnClick") and then poll with
 * Engine.RunUntil until the reply shows up in PlayerPrefs, FirstVars or the server's account.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class OnlineTests : GameTest, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for every fact, so each fact gets its own server,
    /// and the accounts and messages it adds live only there.
    /// </summary>
    readonly GameServer.Server server = new GameServer.Server();

    public OnlineTests()
    {
        // This runs on every construction, so it also undoes the dead-server address one fact
        // writes into this static field. It must come before Globals.Initialize.
        OnlineManager.website = server.Url;
        Globals.Initialize();
    }

    /// <summary>
    /// Declared with new and listed again with IDisposable, so xUnit's call through the interface
    /// lands here. The base cleanup runs first, then the server stops.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        server.Dispose();
    }

    /// <summary>
    /// Builds an inactive message box whose text label sits on the box itself and whose
    /// forgot-password button starts hidden. A popup then shows as activeSelf turning true, and the
    /// button is visible only if the game turns it on.
    /// </summary>
    static MessageBox Box()
    {
        GameObject forgot = new GameObject("Button_Forgot");
        forgot.SetActive(false);
        MessageBox box = Make<MessageBox>("Message_Box", m => { m.textLabel = m.gameObject.AddComponent<UILabel>(); m.forgetPasswordButton = forgot; });
        box.gameObject.SetActive(false);
        return box;
    }

    /// <summary>The current profile holds the account's credentials and logs in with them.</summary>
    static void LogInCurrentProfile()
    {
        // The keys carry no profile prefix. RunUntil waits for FirstVars.onlineId to turn nonzero,
        // which these facts treat as a finished login; the assert fails the fact if that never
        // happens.
        PlayerPrefs.SetString("OnlineEmail", "kim@example.com");
        PlayerPrefs.SetString("OnlinePassword", "secret");
        OnlineManager.LoginCurrentProfile();
        Assert.True(Engine.RunUntil(() => FirstVars.onlineId != 0));
    }

    static UILabel Label(string name, string text = "") { return Make<UILabel>(name, l => l.text = text); }

    /// <summary>
    /// Both checks are needed. Facts hide the box between cases, so an old text left in the label
    /// cannot pass on its own.
    /// </summary>
    static bool Shows(MessageBox box, int id) { return box.gameObject.activeSelf && box.textLabel.text == CSVFile.GetText(id); }

    /// <summary>
    /// The button gets its collider and UIButton before its fields are set. One frame lets its
    /// start-up run, and the texts are typed in only afterwards, so the click reads exactly these
    /// values.
    /// </summary>
    LoginButton LoginForm(MessageBox box, string email, string password)
    {
        UILabel mail = Label("Email"), pass = Label("Password");
        LoginButton login = Make<LoginButton>("Button_Login", b =>
        {
            b.gameObject.AddComponent<BoxCollider>();
            b.gameObject.AddComponent<UIButton>();
            b.emailText = mail; b.passwordText = pass; b.messageBox = box;
        });
        Engine.Frame();
        mail.text = email;
        pass.text = password;
        return login;
    }

    [Fact]
    public void LoginStoresTheAccountAndEachErrorShowsItsMessage()
    {
        server.AddAccount("kim@example.com", "secret");
        // The successful login at the end must copy this server-side name and city into
        // Globals.AvatarName and the City pref.
        server.Find("kim@example.com").city = "Bonn";
        server.Find("kim@example.com").name = "Kim";
        // Stores the address of the third attempt as another profile's login. That attempt shows
        // text 1033 with no wait for the server.
        PlayerPrefs.SetString("P3_OnlineEmail", "taken@example.com");
        MessageBox box = Box();
        LoginButton login = LoginForm(box, "kim@example.com", "wrong");
        login.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        // The wrong password must give text 1021 and reveal the forgot-password button.
        Assert.True(Shows(box, 1021));
        Assert.True(box.forgetPasswordButton.activeSelf);

        box.gameObject.SetActive(false);
        login.emailText.text = "nobody@example.com";
        login.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        // An address with no account gives text 1019.
        Assert.True(Shows(box, 1019));

        box.gameObject.SetActive(false);
        login.emailText.text = "taken@example.com";
        login.SendMessage("OnClick");
        // Checked without RunUntil, because the refusal happens inside the click itself.
        Assert.True(Shows(box, 1033));

        box.gameObject.SetActive(false);
        login.emailText.text = "kim@example.com";
        login.passwordText.text = "secret";
        login.SendMessage("OnClick");
        // The limit of 500 is passed because the successful login goes on to load a level;
        // loadedLevel leaving 0 marks that it finished.
        Assert.True(Engine.RunUntil(() => Application.loadedLevel != 0, 500));
        Assert.Equal(server.Find("kim@example.com").userId, FirstVars.onlineId);
        Assert.Equal("kim@example.com", PlayerPrefs.GetString("LastEmail"));
        Assert.Equal("secret", PlayerPrefs.GetString("OnlinePassword"));
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal("Kim", Globals.AvatarName);
        Assert.Equal("Bonn", PlayerPrefs.GetString("City"));
        // No error may be logged across all four attempts.
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UnconfirmedAccountsAndADeadServerShowTheirMessages()
    {
        MessageBox box = Box();
        // Registers through a plain form POST outside the game, so the account exists but is not
        // confirmed. Logging in with it gives text 1026.
        new WWWFormPost(server.Url + "/gameregistration.php", "email=new@example.com&pass=pw").Wait();
        LoginButton login = LoginForm(box, "new@example.com", "pw");
        login.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        Assert.True(Shows(box, 1026));

        box.gameObject.SetActive(false);
        // Nothing listens on loopback port 1, so the request cannot connect and the box shows text
        // 1016.
        OnlineManager.website = "http://127.0.0.1:1";
        login.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        Assert.True(Shows(box, 1016));
    }

    [Fact]
    public void SelectingAProfileLogsInAgainAndLoadsWhatTheServerHoldsNewer()
    {
        // German culture uses a comma as the decimal mark. The skin string below yields 0.5 for
        // its second part only if it is parsed culture-independently.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        GameServer.Account account = server.AddAccount("kim@example.com", "secret");
        account.name = "Kim"; account.female = 1; account.tutorialStep = -1; account.city = "Köln";
        // The string has four comma-separated parts, and P2_SkinG checked below takes the second,
        // 0.5.
        account.data["Skin"] = "0.25,0.5,0.75,1";
        account.intData["Hat"] = 3;
        account.intData["TrainBack"] = 2;
        account.data["CurrentQuest"] = "Quest 2";
        // The server stamps these scene groups. The local stamps set below are older or newer than
        // these, and that decides whose data the profile ends with.
        foreach (string level in new[] { "1BoyGirl", "AvatarBoy", "AvatarGirl", "TrainEditor2", "StationTestFinal" })
            account.timestamps[level] = "2020-01-01 10:00:00";
        PlayerPrefs.SetString("P2_AvatarName", "Old");
        PlayerPrefs.SetInt("P2_Gender", 1);
        PlayerPrefs.SetInt("P2_LastScene", 8);
        PlayerPrefs.SetString("P2_OnlineEmail", "kim@example.com");
        PlayerPrefs.SetString("P2_OnlinePassword", "secret");
        // This stamp is older than the server's, so the AvatarBoy group comes from the server, and
        // the local stamp key is gone afterwards.
        PlayerPrefs.SetString("P2_AvatarBoyTimeStamp", "2019-01-01 10:00:00");
        // Stamped now, so it is newer than the server's. P2_TrainBack keeps -1 instead of taking
        // the server's 2.
        PlayerPrefs.SetString("P2_TrainEditor2TimeStamp", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        PlayerPrefs.SetInt("P2_TrainBack", -1);
        GameObject existing = new GameObject("Existing");
        GameObject loginButton = Child(existing, "Button_Login");
        // The login button is hidden inside the click, before any reply arrives.
        Make<SelectProfile>("Profile2", s => { s.profileNumber = 2; s.menuExistingSave = existing; }).SendMessage("OnClick");
        Assert.False(loginButton.activeSelf);
        Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("P2_CurrentQuest") == "Quest 2", 500));
        // Lets pending saves and timestamp requests drain so the server-side checks below see the
        // finished sync; its result is not asserted.
        Engine.RunUntil(() => OnlineManager.saveSemaphore == 0 && OnlineManager.timeStampSemaphore == 0, 500);
        Assert.Equal(account.userId, FirstVars.onlineId);
        // The local avatar name went up to the server rather than the server's name being taken.
        Assert.Equal("Old", account.name);
        Assert.Equal(3, PlayerPrefs.GetInt("P2_Gender"));
        Assert.Equal(-1, PlayerPrefs.GetInt("P2_TutorialStep"));
        Assert.Equal("Köln", PlayerPrefs.GetString("P2_City"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("P2_SkinG"));
        Assert.Equal(3, PlayerPrefs.GetInt("P2_Hat"));
        Assert.Equal(-1, PlayerPrefs.GetInt("P2_TrainBack"));
        Assert.False(PlayerPrefs.HasKey("P2_AvatarBoyTimeStamp"));
    }

    [Fact]
    public void LogoutOnTheMapPushesTheQuestUnderTheLoggedInId()
    {
        GameServer.Account account = server.AddAccount("kim@example.com", "secret");
        // Map state is reset before logging in, so entering Frankfurt below is the only quest
        // event.
        FirstVars.tutorialOver = true;
        FirstVars.trainOnStation = false;
        Quest.activeStations.Clear();
        LogInCurrentProfile();
        Application.LoadLevel("StationTestFinal");
        Engine.Frame();
        QuestScene scene = new QuestScene();
        // Waits for the save that follows login, including its CurrentQuest, before the stamps are
        // cleared.
        Assert.True(Engine.RunUntil(() => account.data.ContainsKey("CurrentQuest") && OnlineManager.saveSemaphore == 0 && OnlineManager.timeStampSemaphore == 0));
        // Cleared so that the StationTestFinal stamp checked at the end can only come from the
        // save at logout.
        account.timestamps.Clear();
        scene.Enter("Frankfurt");

        Make<LogoutButton>("Button_Logout").SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => !account.loggedIn));
        Assert.Equal("Quest 1", account.data["CurrentQuest"]);
        Assert.Equal("Frankfurt", account.data["LastStation"]);
        Assert.True(account.timestamps.ContainsKey("StationTestFinal"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LogoutSavesTheSceneGroupThenEndsTheSession()
    {
        GameServer.Account account = server.AddAccount("kim@example.com", "secret");
        PlayerPrefs.SetInt("Hat", 4);
        PlayerPrefs.SetString("AvatarName", "Kim");
        LogInCurrentProfile();
        Application.LoadLevel("AvatarBoy");
        Engine.Frame();
        // Sets the last login two minutes back, stored as a DateTime.ToBinary string. Logout
        // should report about 120 s of playtime, hence the range of 110 to 130.
        PlayerPrefs.SetString("LastLogin", DateTime.Now.AddMinutes(-2).ToBinary().ToString());

        Make<LogoutButton>("Button_Logout").SendMessage("OnClick");
        // The id is cleared inside the click, while the server-side logout is still in flight.
        Assert.Equal(0, FirstVars.onlineId);
        Assert.True(Engine.RunUntil(() => !account.loggedIn, 500));
        Assert.Equal(4, account.intData["Hat"]);
        Assert.Equal("Kim", account.name);
        Assert.InRange(account.playtime, 110, 130);
        Assert.True(account.timestamps.ContainsKey("AvatarBoy"));
        Assert.Equal(2, Application.loadedLevel);
    }

    /// <summary>
    /// Wires every label and background the register button reads, then runs one frame so its
    /// start-up finishes before the texts are typed in.
    /// </summary>
    RegisterManager RegisterForm(MessageBox box, GameObject loginPanel, GameObject registration)
    {
        RegisterManager register = Make<RegisterManager>("Button_Register", r =>
        {
            r.gameObject.AddComponent<BoxCollider>();
            r.gameObject.AddComponent<UIButton>();
            r.email1 = Label("Email1"); r.email2 = Label("Email2"); r.password1 = Label("Password1"); r.password2 = Label("Password2");
            r.year = Label("Year"); r.city = Label("City"); r.heard = Label("Heard");
            r.email1Bkg = Make<UISprite>("Bkg1"); r.email2Bkg = Make<UISprite>("Bkg2"); r.password1Bkg = Make<UISprite>("Bkg3");
            r.password2Bkg = Make<UISprite>("Bkg4"); r.yearBkg = Make<UISprite>("Bkg5");
            r.messageBox = box; r.loginPanel = loginPanel; r.registrationPanel = registration;
        });
        Engine.Frame();
        return register;
    }

    [Fact]
    public void RegistrationChecksTheFormThenCreatesTheAccount()
    {
        MessageBox box = Box();
        GameObject loginPanel = new GameObject("Login"), registration = new GameObject("Registration");
        loginPanel.SetActive(false);
        RegisterManager register = RegisterForm(box, loginPanel, registration);
        // The first try has two different addresses and the current year. It is refused with text
        // 1018, and only the email and year backgrounds lose their white colour.
        register.email1.text = "kim@example.com"; register.email2.text = "kim@example.org";
        register.password1.text = "pw"; register.password2.text = "pw";
        register.year.text = DateTime.Now.Year.ToString();
        register.SendMessage("OnClick");
        Assert.True(Shows(box, 1018));
        Assert.NotEqual(Color.white, register.email1Bkg.color);
        Assert.NotEqual(Color.white, register.yearBkg.color);
        Assert.Equal(Color.white, register.password1Bkg.color);

        box.gameObject.SetActive(false);
        register.email2.text = "kim@example.com";
        register.year.text = "1990";
        register.city.text = "Bonn";
        register.SendMessage("OnClick");
        // The button stays disabled while the request is pending.
        Assert.False(register.GetComponent<UIButton>().isEnabled);
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        // The success text has the registered address filled in.
        Assert.Equal("Fast geschafft! Wir haben eine E-Mail an kim@example.com geschickt.", box.textLabel.text);
        Assert.True(loginPanel.activeSelf);
        Assert.False(registration.activeSelf);
        // The city typed into the form reaches the new account.
        Assert.Equal("Bonn", server.Find("kim@example.com").city);

        box.gameObject.SetActive(false);
        // Registering the same address again is turned down by the server with text 1020.
        register.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        Assert.True(Shows(box, 1020));
    }

    [Fact]
    public void PasswordResetAnswersFromTheServer()
    {
        server.AddAccount("kim@example.com", "secret");
        MessageBox box = Box();
        UILabel mail = Label("Email", "kim@example.com");
        PasswordResetButton reset = Make<PasswordResetButton>("Button_Reset", r => { r.emailText = mail; r.messageBox = box; });
        reset.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        Assert.Equal("Ein neues Passwort wurde an kim@example.com geschickt.", box.textLabel.text);

        box.gameObject.SetActive(false);
        mail.text = "nobody@example.com";
        reset.SendMessage("OnClick");
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        // An unknown address gets text 1019, the same text a login with no account shows.
        Assert.True(Shows(box, 1019));
    }

    [Fact]
    public void ExperienceTakesTheServersHigherScoreAndSceneDataIsSaved()
    {
        GameServer.Account account = server.AddAccount("kim@example.com", "secret");
        // The server score of 150 must win the merge and end up in both Globals.currentXP and the
        // Experience pref.
        account.score = 150;
        LogInCurrentProfile();
        Assert.True(Engine.RunUntil(() => OnlineManager.saveSemaphore == 0 && OnlineManager.timeStampSemaphore == 0));
        OnlineManager.UpdateExperience();
        Assert.True(Engine.RunUntil(() => Globals.currentXP == 150));
        Assert.Equal(150, PlayerPrefs.GetInt("Experience"));

        Application.LoadLevel("TrainEditor2");
        Engine.Frame();
        PlayerPrefs.SetInt("TrainDecal", 2);
        PlayerPrefs.SetFloat("TrainSkinR", 0.5f);
        // Switched to German only after the prefs are set. TrainSkin must still reach the server
        // as "0.5,0,0,0": the R value set here, then three components never set, written with
        // points.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        GameObject.Find("Globals").SendMessage("SaveCurrentLevelInst");
        Assert.True(Engine.RunUntil(() => account.intData.ContainsKey("TrainDecal") && account.timestamps.ContainsKey("TrainEditor2") && OnlineManager.saveSemaphore == 0));
        Assert.Equal(2, account.intData["TrainDecal"]);
        Assert.Equal("0.5,0,0,0", account.data["TrainSkin"]);
    }

    [Fact]
    public void NewMailIsFetchedShownAndMarkedSeen()
    {
        // Message id 5 expires in three days. Its %name and %city placeholders are filled from the
        // AvatarName and City prefs when shown.
        server.AddMessage(5, "Hallo", "", DateTime.Now.AddDays(3), "card.png", "Liebe %name aus %city, viel Spass!");
        PlayerPrefs.SetString("AvatarName", "Kim");
        PlayerPrefs.SetString("City", "Bonn");
        PlayerPrefs.SetInt("Experience", 1000);
        Globals.UpdateExperience();
        OnlineManager.CheckMyMail();
        // Polls until the fetched mail is cached in MailString, after which NewMailReceived is 1.
        Assert.True(Engine.RunUntil(() => PlayerPrefs.GetString("MailString") != ""));
        Assert.Equal(1, PlayerPrefs.GetInt("NewMailReceived"));

        GameObject mailButton = new GameObject("Button_Mail");
        mailButton.SetActive(false);
        mailButton.AddComponent<BoxCollider>();
        TweenAlpha pulse = mailButton.AddComponent<TweenAlpha>();
        pulse.enabled = false;
        // On its first frame ActivateMails turns on the hidden mail button and starts its pulse.
        Make<ActivateMails>("Mails", a => { a.mailButton = mailButton.AddComponent<UIButton>(); a.mailButtonAnim = pulse; });
        Engine.Frame();
        Assert.True(mailButton.activeSelf);
        Assert.True(pulse.enabled);

        GameObject mails = new GameObject("Mails");
        mails.SetActive(false);
        // Closing shows the mails panel, records id 5 as LastMailSeen and stops the pulse.
        Make<CloseMail>("Button_Close", c => { c.mailButtonAnim = pulse; c.showOnClicking = new[] { null, mails }; c.hideOnClicking = new GameObject[0]; }).SendMessage("OnClick");
        Assert.True(mails.activeSelf);
        Assert.Equal(5, PlayerPrefs.GetInt("LastMailSeen"));
        Assert.False(pulse.enabled);
        // Made after the close, it fills its labels from the cached mail at once. The icon texture
        // arrives later, hence the RunUntil.
        DBMessage message = Make<DBMessage>("Mail", m =>
        {
            m.address1 = Label("Address1"); m.address2 = Label("Address2", "an %name aus %city");
            m.messageText = Label("Text"); m.messageIcon = Make<UITexture>("Icon");
        });
        Assert.Equal("Liebe Kim aus Bonn, viel Spass!", message.messageText.text);
        Assert.Equal("an Kim aus Bonn", message.address2.text);
        Assert.True(Engine.RunUntil(() => message.messageIcon.mainTexture != null));
    }

    [Fact]
    public void NewerVersionShowsTheUpdateHintAndTheStoreLinksOpen()
    {
        // With this server version, CheckUpdates shows text 1031.
        server.Version = 100001;
        MessageBox box = Box();
        Make<CheckUpdates>("CheckUpdates", c => c.messageBox = box);
        Assert.True(Engine.RunUntil(() => box.gameObject.activeSelf));
        Assert.True(Shows(box, 1031));

        // Reflection resets the singleton's static state so the manager made next becomes its
        // instance.
        SetStatic(typeof(UH_Singleton<UpdateHintManager>), "isDestroyed", false);
        SetStatic(typeof(UH_Singleton<UpdateHintManager>), "_instance", null);
        UpdateHintManager placed = Make<UpdateHintManager>("UpdateHintManager");
        Make<UpdateHintTrigger>("Trigger");
        // Two frames pass, after which exactly one dialog must exist.
        Engine.Frame();
        Engine.Frame();
        UpdateHintDialog[] dialogs = Object.FindObjectsOfType(typeof(UpdateHintDialog)).Cast<UpdateHintDialog>().ToArray();
        Assert.Single(dialogs);
        // Dismissing with OK removes the dialog, and a later ShowDialog call shows none, so the
        // hint appears once.
        dialogs[0].btnOk.onClick.Invoke();
        Engine.Frame();
        Assert.Empty(Object.FindObjectsOfType(typeof(UpdateHintDialog)));
        UpdateHintManager.Instance.ShowDialog();
        Engine.Frame();
        Assert.Empty(Object.FindObjectsOfType(typeof(UpdateHintDialog)));
        // The placed manager outlives a level load; Unity's bool conversion is false for destroyed
        // objects. A new trigger then logs no error.
        Application.LoadLevel(1);
        Engine.Frame();
        Assert.True(placed);
        Make<UpdateHintTrigger>("Trigger");
        Engine.Frame();
        Assert.Empty(Engine.Errors);

        GameObject panel = new GameObject("Panel");
        Make<OpenAppStore>("Button_Store", o => o.panel = panel).SendMessage("OnClick");
        // The store button opens the expected store address and hides its panel.
        Assert.Contains("market://details?q=pname:com.example.trainapp/", Application.openedURLs);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void LoginHintShowsOnceFromLevelFive()
    {
        PlayerPrefs.SetInt("Experience", 1000);
        Globals.UpdateExperience();
        GameObject info = new GameObject("LoginInfo");
        info.SetActive(false);
        GameObject hint = Child(info, "Message_Box", false);
        info.AddComponent<ShowLoginInfo>();
        // Activating the object shows the hint, sets LoginInfo to 1 and plays VO_1028 on the next
        // frame. Once the flag is 1, a second activation leaves the hint hidden.
        info.SetActive(true);
        Assert.True(hint.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("LoginInfo"));
        Engine.Frame();
        Assert.Equal("VO_1028", Globals.VoiceOverHandler.GetAudioSource().clip.name);
        hint.SetActive(false);
        info.SetActive(false);
        info.SetActive(true);
        Assert.False(hint.activeSelf);
    }

    [Fact]
    public void CodesThatFailTheChecksAreRefused()
    {
        MessageBox box = Box();
        UILabel code = Label("Code");
        ValidateCode validate = Make<ValidateCode>("Button_Code", v => { v.textLabel = code; v.messageBox = box; });
        // Each of these codes is refused with text 1034, and none of them lands in
        // UnlockedDigitalCodes.
        foreach (string tried in new[] { "abc", "abcd-123", "aaaaaaaa", "00000001" })
        {
            box.gameObject.SetActive(false);
            code.text = tried;
            validate.SendMessage("OnClick");
            Assert.True(Shows(box, 1034));
        }
        Assert.Equal("", PlayerPrefs.GetString("UnlockedDigitalCodes"));
    }
}

/// <summary>A plain form POST, as a web page or another client would send it.</summary>
class WWWFormPost
{
    readonly System.Threading.Tasks.Task task;
    public WWWFormPost(string url, string body)
    {
        // The POST starts right away in the constructor. Wait blocks until the reply arrives and
        // rethrows a failure wrapped in an AggregateException.
        task = new System.Net.Http.HttpClient().PostAsync(url, new System.Net.Http.StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
    }
    public void Wait() { task.Wait(); }
}
