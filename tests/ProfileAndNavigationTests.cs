/*
 * Checks the profile and menu flow without a server: switching profiles, showing saved slots,
 * starting a new game, menu navigation, what a scene records when it starts, and pause.
 * SaveProfile writes a name, gender and last scene under a key prefix: empty, P2_ or P3_. The
 * FirstVars.currentProfile asserts show the two prefixed ones matching profiles 2 and 3. Each fact
 * builds its objects with Make, clicks with SendMessage and reads the outcome from PlayerPrefs,
 * FirstVars, Time or Application.loadedLevel.
 */
using System;
using UnityEngine;
using Xunit;

public class ProfileAndNavigationTests : GameTest
{
    static void SaveProfile(string prefix, string name, int gender, int lastScene)
    {
        PlayerPrefs.SetString(prefix + "AvatarName", name);
        PlayerPrefs.SetInt(prefix + "Gender", gender);
        PlayerPrefs.SetInt(prefix + "LastScene", lastScene);
    }

    /// <summary>
    /// The button gets both menus so a click can turn on the one that fits the slot and hide the
    /// other.
    /// </summary>
    SelectProfile ProfileButton(int number, GameObject noSave, GameObject existing)
    {
        return Make<SelectProfile>("Profile" + number, s => { s.profileNumber = number; s.menuNoSave = noSave; s.menuExistingSave = existing; });
    }

    [Fact]
    public void SelectingAProfileLogsTheOldOneOutAndSwitchesMenus()
    {
        SaveProfile("", "Paul", 2, 8);
        SaveProfile("P2_", "Paula", 3, 3);
        // A logged-in id and a login ten minutes ago. The switch logs out, setting the id to 0,
        // and books 10 × 60 = 600 s to the unprefixed PlayTime key rather than to P2_, hence the
        // range of 590 to 610.
        FirstVars.onlineId = 7;
        PlayerPrefs.SetString("LastLogin", DateTime.Now.AddMinutes(-10).ToBinary().ToString());
        GameObject noSave = new GameObject("NoSave"), existing = new GameObject("Existing");
        noSave.SetActive(false);

        ProfileButton(2, noSave, existing).SendMessage("OnClick");
        Assert.Equal("P2_", FirstVars.currentProfile);
        Assert.Equal(0, FirstVars.onlineId);
        Assert.InRange(PlayerPrefs.GetInt("PlayTime"), 590, 610);
        Assert.False(PlayerPrefs.HasKey("P2_PlayTime"));
        // Profile 2 has a saved name, so the existing-save menu shows.
        Assert.True(existing.activeSelf);
        Assert.False(noSave.activeSelf);

        // Profile 3 has nothing saved, so the empty menu shows and its CurrentQuest starts at
        // "Quest 1".
        ProfileButton(3, noSave, existing).SendMessage("OnClick");
        Assert.Equal("P3_", FirstVars.currentProfile);
        Assert.True(noSave.activeSelf);
        Assert.False(existing.activeSelf);
        Assert.Equal("Quest 1", PlayerPrefs.GetString("P3_CurrentQuest"));
        // The ProfileName for slot 2 shows the name saved under P2_.
        Assert.Equal("Paula", Make<ProfileName>("Name2", p => { p.gameObject.AddComponent<UILabel>(); p.profileNumber = 2; }).GetComponent<UILabel>().text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ProfileSlotsShowTheSavedAvatar()
    {
        SaveProfile("", "Paul", 2, 8);
        SaveProfile("P3_", "Paula", 3, 8);
        GameObject[] slots = new GameObject[6];
        for (int i = 0; i < 6; i++) slots[i] = new GameObject("Slot" + i);
        // The slots come in pairs per profile, no-save then existing-save. Profile 1 (gender 2)
        // must show the boy avatar, profile 3 (gender 3) the girl, and profile 2 only its empty
        // slot.
        GameObject boy = Child(slots[1], "Avatar_Boy", false), girl = Child(slots[5], "Avatar_Girl", false);
        Make<ActivateProfiles>("Profiles", a =>
        {
            a.profile1NoSave = slots[0]; a.profile1ExistingSave = slots[1]; a.profile2NoSave = slots[2];
            a.profile2ExistingSave = slots[3]; a.profile3NoSave = slots[4]; a.profile3ExistingSave = slots[5];
        });
        Assert.True(slots[1].activeSelf && boy.activeSelf && slots[5].activeSelf && girl.activeSelf);
        Assert.False(slots[0].activeSelf || slots[3].activeSelf || slots[4].activeSelf);
        Assert.True(slots[2].activeSelf);
    }

    [Fact]
    public void NewGameAsksThenResetsTheProfile()
    {
        SaveProfile("", "Paul", 2, 8);
        PlayerPrefs.SetInt("Experience", 500);
        Globals.Initialize();
        Globals.UpdateExperience();
        GameObject confirm = new GameObject("Button_NewGame");
        MessageBox box = Make<MessageBox>("MessageBox", m => { m.newGameButton = confirm; m.textLabel = m.gameObject.AddComponent<UILabel>(); });
        box.gameObject.SetActive(false);
        confirm.SetActive(false);

        // The first click only asks, showing the box, its confirm button and a question. The
        // confirm then zeroes the experience, clears the name and sets LastScene to -1.
        Make<NewGameButton>("NewGame", b => b.messageBox = box).SendMessage("OnClick");
        Assert.True(box.gameObject.activeSelf);
        Assert.True(confirm.activeSelf);
        Assert.StartsWith("Möchtest du wirklich", box.textLabel.text);

        confirm.AddComponent<NewGameConfirm>().SendMessage("OnClick");
        Assert.Equal(0, PlayerPrefs.GetInt("Experience"));
        Assert.Equal(0, Globals.currentXP);
        Assert.Equal("", Globals.AvatarName);
        Assert.Equal(-1, PlayerPrefs.GetInt("LastScene"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MenuResumesAtTheSavedSceneAndNamesShow()
    {
        SaveProfile("", "Paul", 2, 8);
        Globals.Initialize();
        // With this saved profile, the play button loads level 2 after one frame.
        Make<GoToLevel>("Button_Play").SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal(2, Application.loadedLevel);

        UILabel label = Make<UILabel>("Label");
        Make<showNames>("Names", s => s.nameLabel = label);
        Engine.Frame();
        Assert.Equal("Paul", label.text);
        // Escape leads back to level 1.
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Assert.Equal(1, Application.loadedLevel);

        // With gender 3, the go button stores the typed name and loads level 3.
        PlayerPrefs.SetInt("Gender", 3);
        UILabel typed = Make<UILabel>("Typed", l => l.text = "Paula");
        Make<LoadLevelButton>("Button_Go", b => b.textLabel = typed).SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal("Paula", PlayerPrefs.GetString("AvatarName"));
        Assert.Equal(3, Application.loadedLevel);
    }

    [Fact]
    public void DelayedMenuButtonGoesToOneWithoutAName()
    {
        // With an empty name, the delayed button loads level 1 after half a second. LastScene
        // still reads 8 after Engine.Reset.
        SaveProfile("", "", 2, 8);
        Make<DelayedGoToLevel>("Button_Play").SendMessage("OnClick");
        Engine.Run(0.5f);
        Assert.Equal(1, Application.loadedLevel);
        Engine.Reset();
        Assert.Equal(8, PlayerPrefs.GetInt("LastScene"));
    }

    [Fact]
    public void SceneStartRecordsTutorialStepAndLastScene()
    {
        // Level 6 records tutorial step 5 and the scene's number and name. Level 8 ends the
        // tutorial with step -1, and going back to 6 does not bring step 5 back.
        Application.loadedLevel = 6;
        Make<InitializeScene>("Scene");
        Engine.Frame();
        Assert.Equal(5, PlayerPrefs.GetInt("TutorialStep"));
        Assert.Equal(6, PlayerPrefs.GetInt("LastScene"));
        Assert.Equal("StationDemo2", PlayerPrefs.GetString("LastSceneName"));

        Application.loadedLevel = 8;
        Make<InitializeScene>("Scene8");
        Engine.Frame();
        Assert.True(FirstVars.tutorialOver);
        Assert.Equal(-1, PlayerPrefs.GetInt("TutorialStep"));
        Assert.Equal(8, PlayerPrefs.GetInt("LastScene"));
        Application.loadedLevel = 6;
        Make<InitializeScene>("SceneAgain");
        Engine.Frame();
        Assert.Equal(-1, PlayerPrefs.GetInt("TutorialStep"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseStopsTimeAndTheMenuLeadsBack()
    {
        Application.loadedLevel = 8;
        Camera top = Make<Camera>("TopCamera");
        TopCameraController controller = top.gameObject.AddComponent<TopCameraController>();
        // Pause sets timeScale to 0 and closing sets it back to 1. The back button also restores 1
        // and loads level 0.
        ButtonPause pause = Make<ButtonPause>("Button_Pause", b => b.TopCamera = top);
        Engine.Frame();
        pause.SendMessage("OnClick");
        Assert.Equal(0, Time.timeScale);
        Make<ClosePauseMenu>("Button_Close", b => b.TopCamera = top).SendMessage("OnClick");
        Assert.Equal(1, Time.timeScale);
        pause.SendMessage("OnClick");
        Make<ButtonPauseMenuBack>("Button_Back").SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(1, Time.timeScale);
    }
}
