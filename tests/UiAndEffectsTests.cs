/*
 * Tests for audio options, scene music, typed text fields, pointer messages, small UI helpers, the
 * credits scroll and visual effects. Each test creates only the objects a component reads, mostly
 * through Make, then advances frames or simulated time with Engine. Results are checked on
 * PlayerPrefs, the audio mixer, labels, transforms, materials and global settings. Several tests
 * end by asserting that Engine logged no errors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class UiAndEffectsTests : GameTest
{
    /// <summary>
    /// Creates a GameMusic with its own AudioSource and two named clips of 441000 samples, so tests
    /// can tell the selected track by clip name.
    /// </summary>
    static GameMusic Music()
    {
        return Make<GameMusic>("GameMusic", m =>
        {
            m.gameObject.AddComponent<AudioSource>();
            m.menuMusic = new AudioClip { name = "Menu", samples = 441000 };
            m.ingameMusic = new AudioClip { name = "Ingame", samples = 441000 };
        });
    }

    [Fact]
    public void VolumeChangesAreStoredAndApplied()
    {
        GameMusic music = Music();
        AudioMixer mixer = (AudioMixer)Resources.Load("AudioMixer");
        OptionsManager musicOption = Make<OptionsManager>("MusicSlider", o => { o.gameObject.AddComponent<UISlider>(); o.option = "MusicVolume"; });
        OptionsManager sfxOption = Make<OptionsManager>("SfxSlider", o => { o.gameObject.AddComponent<UISlider>(); o.option = "SFXVolume"; o.audioMixer = mixer; });
        // The stored SFX volume is set before the first frame, so the SFX slider's start reads
        // 0.8. The music slider has no stored value and starts at 0.5.
        PlayerPrefs.SetFloat("SFXVolume", 0.8f);
        Engine.Frame();
        Assert.Equal(0.5f, musicOption.GetComponent<UISlider>().sliderValue);
        Assert.Equal(0.8f, sfxOption.GetComponent<UISlider>().sliderValue);
        // Changing the music slider stores the value and applies it to the GameMusic source.
        musicOption.SendMessage("OnMusicVolumeChange", 0.3f);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.3f, music.GetComponent<AudioSource>().volume);
        float db;
        sfxOption.SendMessage("OnSFXVolumeChange", 0.5f);
        // The SFX change is written to the mixer in decibels: 0.5 is expected as -10 dB, and 0 is
        // floored at -80 dB while 0 is stored in the prefs.
        Assert.True(mixer.GetFloat("SFXVolume", out db));
        Assert.Equal(-10, db);
        sfxOption.SendMessage("OnSFXVolumeChange", 0f);
        mixer.GetFloat("SFXVolume", out db);
        Assert.Equal(-80, db);
        Assert.Equal(0f, PlayerPrefs.GetFloat("SFXVolume"));
    }

    [Fact]
    public void MusicFollowsTheScene()
    {
        GameMusic music = Music();
        Engine.Frame();
        AudioSource source = music.GetComponent<AudioSource>();
        Assert.Equal("Menu", source.clip.name);
        // Scene index 8 selects and plays the in-game clip, index 1 returns to the menu clip, and
        // ChangeTrack(0) stops playback.
        music.SelectMusicByScene(8);
        Assert.Equal("Ingame", source.clip.name);
        Assert.True(source.isPlaying);
        music.SelectMusicByScene(1);
        Assert.Equal("Menu", source.clip.name);
        music.ChangeTrack(0);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void TypedTextBackspaceAndEnterReachTheLabels()
    {
        Camera cam = Make<Camera>("UICam", c => c.transform.position = new Vector3(0, 0, -10));
        List<CTextInput> fields = new List<CTextInput>();
        string[] names = { "Input_Name", "Input_Password", "Input_Year" };
        for (int i = 0; i < 3; i++)
        {
            UILabel label = Make<UILabel>("Label" + i);
            GameObject field = new GameObject(names[i]);
            field.transform.position = new Vector3(0, 0, 0);
            // All three fields share the origin, and only one is active at a time, so the click at
            // screen centre reaches just that field.
            field.AddComponent<BoxCollider>().size = new Vector3(4, 1, 1);
            field.SetActive(false);
            // Field 0 is a plain text input, field 1 a password input and field 2 a year input.
            // Each writes into its own label and checks names against a filter list.
            CTextInput input = i == 0 ? field.AddComponent<CTextInput>() : i == 1 ? field.AddComponent<CPasswordInput>() : (CTextInput)field.AddComponent<CYearInput>();
            input.Camera = cam;
            input.Text = label;
            input.BadWordFilter = new TextAsset { text = "Idiot\r\nTom19903\r\n" };
            fields.Add(input);
        }
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        foreach (CTextInput field in fields)
        {
            foreach (CTextInput other in fields) other.gameObject.SetActive(other == field);
            Engine.Frame();
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMouseButton(0, false);
            // Typed in order: a backspace on empty input, "To", "mx", a backspace that removes the
            // x, "1990" and "3". The text field ends as "Tom19903" and the password label as eight
            // asterisks.
            foreach (string typed in new[] { "\b", "To", "mx", "\b", "1990", "3" })
            {
                Input.inputString = typed;
                Engine.Frame();
                // While typing, the password label may only show asterisks, optionally followed by
                // the cursor bar.
                if (field is CPasswordInput) Assert.Matches("^\\**\\|?$", field.Text.text);
            }
            int blinks = 0;
            bool shown = field.Text.text.EndsWith("|");
            // Counts how often the trailing cursor bar toggles over 60 frames. Text and password
            // fields must toggle exactly twice, and the year field never.
            for (int frame = 0; frame < 60; frame++, Engine.Frame())
                if (field.Text.text.EndsWith("|") != shown) { blinks++; shown = !shown; }
            Assert.Equal(field is CYearInput ? 0 : 2, blinks);
            // Enter, plus two frames, finishes a field before the next one is activated.
            Input.inputString = "\n";
            Engine.Frame();
            Engine.Frame();
        }
        Assert.Equal("Tom19903", fields[0].Text.text);
        Assert.Equal("Tom19903", fields[0].GetText());
        // The typed name appears in the filter list, so ValidText must reject it even though the
        // label keeps the text.
        Assert.False(fields[0].ValidText());
        Assert.Equal("********", fields[1].Text.text);
        // Of the same keystrokes, the year field keeps only the digits 1990.
        Assert.Equal("1990", fields[2].Text.text);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Records the pointer messages it receives, in arrival order.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public List<string> heard = new List<string>();
        void xMouseDown() { heard.Add("Down"); }
        void xMouseStillDown() { heard.Add("StillDown"); }
        void xMouseUp() { heard.Add("Up"); }
        void xMouseOver() { heard.Add("Over"); }
        void xMouseLeave() { heard.Add("Leave"); }
    }

    [Fact]
    public void PointerOverAndReleasedOnAnObjectSendsTheMouseMessages()
    {
        Make<OnTouchDown>("Camera", t => t.gameObject.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10));
        Listener button = Make<Listener>("Button", l => l.gameObject.AddComponent<BoxCollider>());
        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        // The open button's collider is shifted 100 units up, so it does not lie under the
        // screen-centre ray that hits the listener.
        Make<OpenCloseButton>("OpenButton", b => { b.openPanel = panel; b.gameObject.AddComponent<BoxCollider>().center = new Vector3(0, 100, 0); });
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Engine.Frame();
        Input.SetButton("Fire1", true);
        Engine.Frame();
        Engine.Frame();
        Input.SetButton("Fire1", false);
        Engine.Frame();
        Input.mousePosition = new Vector3(0, 0, 0);
        Engine.Frame();
        // Hovering, pressing, holding one more frame, releasing and moving the pointer to the
        // corner must give exactly this message order.
        Assert.Equal(new[] { "Over", "Down", "StillDown", "Up", "Leave" }, button.heard);

        Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
        // Places a second listener 10 units along the ray through the bottom-left screen corner,
        // where the pointer is released in the next sequence.
        Listener other = Make<Listener>("Other", l => { l.transform.position = camera.ScreenPointToRay(Vector3.zero).GetPoint(10); l.gameObject.AddComponent<BoxCollider>(); });
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Engine.Frame();
        Input.SetButton("Fire1", true);
        Engine.Frame();
        Input.mousePosition = Vector3.zero;
        Engine.Frame();
        Input.SetButton("Fire1", false);
        Engine.Frame();
        // A press that starts on the button and is released over another object must not send Up
        // to that object. The button ends with Leave.
        Assert.DoesNotContain("Up", other.heard);
        Assert.Equal("Leave", button.heard[button.heard.Count - 1]);

        OpenCloseButton open = GameObject.Find("OpenButton").GetComponent<OpenCloseButton>();
        open.SendMessage("xMouseDown");
        // The button shrinks to 0.9 while held and returns to scale 1 on release, which also opens
        // its panel.
        Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), open.transform.localScale);
        open.SendMessage("xMouseUp");
        Assert.True(panel.activeSelf);
        Assert.Equal(Vector3.one, open.transform.localScale);
    }

    [Fact]
    public void UiHelpersSwitchWhatTheyDrive()
    {
        GameObject[] buttons = { new GameObject("B1"), new GameObject("B2") };
        Make<hideGUI>("HideGUI", h => h.buttons = buttons);
        Engine.Frame();
        // Each H press is a separate key-down frame. After the first one buttons[0] is still
        // active, and after the second buttons[1] is inactive.
        Input.SetKey(KeyCode.H, true);
        Engine.Frame();
        Assert.True(buttons[0].activeSelf);
        Input.SetKey(KeyCode.H, false);
        Engine.Frame();
        Input.SetKey(KeyCode.H, true);
        Engine.Frame();
        Assert.False(buttons[1].activeSelf);

        UISprite icon = Make<UISprite>("Icon", s => s.spriteName = "music_inactive");
        ChangeButtonState state = Make<ChangeButtonState>("Button_Music", c => { c.childIcon = icon; c.stateChangeable = true; });
        // Each click swaps the icon between the inactive and active sprite names.
        state.SendMessage("OnClick");
        Assert.Equal("music_active", icon.spriteName);
        state.SendMessage("OnClick");
        Assert.Equal("music_inactive", icon.spriteName);

        UIButton disabled = Make<UIButton>("Disabled", b => b.gameObject.AddComponent<BoxCollider>());
        Make<UIInit>("UIInit", u => u.disabledUIButtons = new[] { disabled });
        GameObject hint = new GameObject("Hint");
        // The hint is inactive while secondsToWait is set, and activated once it is in place.
        // About a second later LateDisabler has deactivated it.
        hint.SetActive(false);
        hint.AddComponent<LateDisabler>().secondsToWait = 1;
        hint.SetActive(true);
        Engine.Frame();
        Assert.False(disabled.isEnabled);
        Engine.Run(1.1f);
        Assert.False(hint.activeSelf);

        UIButton next = Make<UIButton>("Next", b => b.gameObject.AddComponent<BoxCollider>());
        UIButton prev = Make<UIButton>("Prev", b => b.gameObject.AddComponent<BoxCollider>());
        ToggleTextOptions options = Make<ToggleTextOptions>("Options", o => { o.gameObject.AddComponent<UILabel>(); o.textOptions = new[] { "Leicht", "Schwer" }; o.nextButton = next; o.prevButton = prev; });
        ToggleTextButton step = Make<ToggleTextButton>("Next_Text", b => { b.gameObject.AddComponent<UIButton>(); b.toggleObject = options; });
        Engine.Frame();
        Assert.Equal("Leicht", options.GetComponent<UILabel>().text);
        // The first option is shown at start with prev disabled. One click reaches the last
        // option, which disables next and enables prev.
        Assert.False(prev.isEnabled);
        step.SendMessage("OnClick");
        Assert.Equal("Schwer", options.GetComponent<UILabel>().text);
        Assert.False(next.isEnabled);
        Assert.True(prev.isEnabled);

        GameObject shown = new GameObject("Shown"), hidden = new GameObject("Hidden");
        shown.SetActive(false);
        Globals.Initialize();
        // A voice-over is started through the Globals object, so the popup's click has something
        // to stop. After the click the handler has no audio source.
        GameObject.Find("Globals").SendMessage("SetVoiceOver", 237);
        Engine.Frame();
        Make<OpenClosePopup>("Popup", p => { p.showOnClicking = new[] { shown }; p.hideOnClicking = new[] { hidden }; p.StopVoiceOverOnClick = true; }).SendMessage("OnClick");
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.Null(Globals.VoiceOverHandler.GetAudioSource());
    }

    [Fact]
    public void CreditsHideTheSceneScrollAndRestoreIt()
    {
        GameObject other = new GameObject("World");
        GameObject keep = new GameObject("Keep");
        GameObject root = new GameObject("CreditsRoot");
        GameObject credits = new GameObject("Credits");
        credits.transform.parent = root.transform;
        credits.SetActive(false);
        UILabel label = Make<UILabel>("CreditText", l => { l.text = "A\nB\nC"; l.transform.localScale = new Vector3(10, 10, 1); }, credits);
        CCredits scroll = credits.AddComponent<CCredits>();
        scroll.Label = label.gameObject;
        scroll.MovementSpeed = 10;
        scroll.DontDeactiveObjects = new List<DontDeactiveObject>();
        // keep is listed as not to be deactivated, so it stays active when the credits hide World.
        scroll.DontDeactiveObjects.Add(keep, false);
        Make<CloseMail>("Button_Credits", c => { c.showOnClicking = new[] { credits }; c.hideOnClicking = new GameObject[0]; }).SendMessage("OnClick");
        Assert.False(other.activeSelf);
        Assert.True(keep.activeSelf);
        Assert.True(credits.activeSelf);
        // At MovementSpeed 10 the label has risen above y 5 after one second. Four seconds in, the
        // scene is restored, the credits are hidden and the label is back at y 0.
        Engine.Run(1);
        Assert.True(label.transform.position.y > 5);
        Engine.Run(3);
        Assert.True(other.activeSelf);
        Assert.False(credits.activeSelf);
        Assert.Equal(0, label.transform.position.y);
    }

    [Fact]
    public void EffectsChangeWhatTheyDriveOverFrames()
    {
        GameObject sprinter = new GameObject("Sprinter_addons");
        UILabel score = Make<UILabel>("Score", l => l.gameObject.AddComponent<GoUp>());
        // GoUp is triggered by a collider on an object named Sprinter_addons. Over one second the
        // label rises above 10 and fades below half alpha.
        score.SendMessage("OnTriggerEnter", sprinter.AddComponent<BoxCollider>());
        Rigidbody ball = Make<Rigidbody>("Ball", b => b.gameObject.AddComponent<Bounce>());
        ball.SendMessage("OnCollisionEnter", new Collision());
        Renderer water = Make<Renderer>("Water", w => w.gameObject.AddComponent<Water>());
        Renderer life = Make<Renderer>("LifeBar", l => l.gameObject.AddComponent<LifeBar>());
        // With the pointer at a quarter of the screen width, the life bar's cutoff is expected to
        // be 0.25.
        Input.mousePosition = new Vector3(Screen.width / 4, 0, 0);
        Make<fps>("Fps");
        Engine.Run(1);
        Assert.True(score.transform.localPosition.y > 10);
        Assert.True(score.color.a < 0.5f);
        Object.Destroy(score.gameObject);
        // A GoUp label deactivated before any frame runs must keep its position and colour.
        UILabel still = Make<UILabel>("Still", l => { l.gameObject.AddComponent<GoUp>(); l.transform.localPosition = new Vector3(0, 5, 0); });
        Color shown = still.color;
        still.gameObject.SetActive(false);
        Assert.Equal(new Vector3(0, 5, 0), still.transform.localPosition);
        Assert.Equal(shown, still.color);
        Assert.Equal(7, ball.velocity.y);
        Assert.NotEqual(0, water.material.mainTextureOffset.x);
        Assert.Equal(0.25f, life.material.GetFloat("_Cutoff"));

        Light light = new GameObject("Sun").AddComponent<Light>();
        GameObject minimapLight = new GameObject("MinimapLight");
        minimapLight.SetActive(false);
        // AndroidSettings applies its light mask, ambient colour and minimap light on creation; no
        // frame runs before the checks.
        Make<AndroidSettings>("Android", a => { a.inGameDirectionalLight = light; a.minimapDirectionalLight = minimapLight; a.androidLightMask = 1 << 3; a.newAmbientLight = Color.blue; });
        Assert.Equal(1 << 3, light.cullingMask);
        Assert.Equal(Color.blue, RenderSettings.ambientLight);
        Assert.True(minimapLight.activeSelf);
        Camera ui = Make<Camera>("UICamera", c => c.gameObject.AddComponent<AndroidUICamera>());
        Assert.Equal(CameraClearFlags.Nothing, ui.clearFlags);

        GameObject target = new GameObject("StarTarget");
        ParticleStars stars = Make<ParticleStars>("ParticleStars", p =>
        {
            p.gameObject.AddComponent<ParticleSystem>();
            p.starTargetObject = target; p.GUICamera = new GameObject("GUICam").AddComponent<Camera>(); p.MainCamera = new GameObject("MainCam").AddComponent<Camera>();
            p.initialVelocityToTarget = 1; p.maxSpeed = 10; p.speedUpToTarget = 1;
        });
        GameObject train = new GameObject("Train");
        train.transform.position = new Vector3(6, 0, 20);
        // The train stands on the stop point, so one frame starts the star particles there at (6,
        // 0, 20).
        Make<StopTheTrain>("StopTheTrain", t => { t.train = train; t.transform.position = new Vector3(6, 0, 20); });
        Engine.Frame();
        Assert.True(stars.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(new Vector3(6, 0, 20), stars.transform.position);
        // Waits up to 200 frames for the particles to stop. The system must end within 1 unit of
        // (0, 0, 20).
        Assert.True(Engine.RunUntil(() => !stars.GetComponent<ParticleSystem>().isPlaying, 200));
        Assert.True(Vector3.Distance(new Vector3(0, 0, 20), stars.transform.position) < 1);

        Texture ramp = new Texture();
        ColorCorrectionEffect effect = Make<ColorCorrectionEffect>("Effect", e => { e.gameObject.AddComponent<Camera>(); e.textureRamp = ramp; });
        Engine.Frame();
        // Reads ImageEffectBase's non-public material property by reflection to check that the
        // ramp texture was bound to _RampTex.
        Material material = (Material)typeof(ImageEffectBase).GetProperty("material", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(effect);
        Assert.Same(ramp, material.GetTexture("_RampTex"));

        Animation animal = Make<Animation>("Animal", a =>
        {
            a.AddClip(new AnimationClip { length = 0.5f }, "Idle");
            a.AddClip(new AnimationClip { length = 0.5f }, "Pause");
            a.gameObject.AddComponent<AnimalIdleHandler>();
        });
        Engine.Frame();
        // After one frame the animal plays Pause. Once StopIdle is called, 400 frames must pass
        // without the Idle clip being selected.
        Assert.Equal("Pause", animal.clip.name);
        animal.GetComponent<AnimalIdleHandler>().StopIdle();
        bool idled = false;
        for (int frame = 0; frame < 400; frame++, Engine.Frame()) idled |= animal.clip.name == "Idle";
        Assert.False(idled);
        Assert.Empty(Engine.Errors);
    }
}
