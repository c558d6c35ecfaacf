/*
 * Tests of the intro menu for a fresh start, a saved profile, and a profile picked and then quit.
 * BuildIntro builds the menu with its two menus, figure and login buttons, all active, so the
 * assertions show which ones the first frame turned off. Each test stages PlayerPrefs before
 * building it.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    InitializeGame BuildIntro()
    {
        GameObject noSave = new GameObject("Menu_NoSave"), existing = new GameObject("Menu_ExistingSave");
        GameObject login = new GameObject("Button_Login"), logout = new GameObject("Button_Logout"), oli = new GameObject("Oli");
        return Make<InitializeGame>("Menu", m =>
        {
            m.menuNoSave = noSave; m.menuExistingSave = existing; m.oliObject = oli;
            m.loginButton = login; m.logoutButton = logout;
        });
    }

    [Fact]
    public void FreshStartShowsNoSaveMenuAndWritesDefaults()
    {
        InitializeGame menu = BuildIntro();
        Engine.Frame();
        Assert.True(menu.menuNoSave.activeSelf);
        Assert.False(menu.menuExistingSave.activeSelf);
        Assert.True(menu.oliObject.activeSelf);
        Assert.True(menu.loginButton.activeSelf);
        Assert.False(menu.logoutButton.activeSelf);
        // A fresh start writes defaults: no last scene, the first quest and 700 tracks.
        Assert.Equal(-1, PlayerPrefs.GetInt("LastScene"));
        Assert.Equal("Quest 1", PlayerPrefs.GetString("CurrentQuest"));
        Assert.Equal(700, PlayerPrefs.GetInt("NumberOfTracks"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuitInTheMenuKeepsTheSavedLayoutOfThePickedProfile()
    {
        FirstVars.currentProfile = "P2_";
        TrackRecorder.ResetAllTracks();
        TrackRecorder.AddTrack("TracksH2", 4, -28);
        FirstVars.currentTracksPossible = 650;
        SaveLoadManager.SaveTracks();
        PlayerPrefs.SetString("P2_AvatarName", "Paula");
        PlayerPrefs.SetInt("P2_LastScene", 8);
        string layout = PlayerPrefs.GetString("P2_Tracks");
        // Saved before Reset so the values outlast the restart that follows.
        PlayerPrefs.Save();
        Engine.Reset();
        // Static state goes back to a fresh run's values, as after a real restart.
        FirstVars.currentProfile = "";
        FirstVars.currentTracksPossible = 700;
        TrackRecorder.ResetAllTracks();

        InitializeGame menu = BuildIntro();
        Engine.Frame();
        Make<SelectProfile>("Profile2", s => { s.profileNumber = 2; s.menuNoSave = menu.menuNoSave; s.menuExistingSave = menu.menuExistingSave; }).SendMessage("OnClick");
        // Quitting right after picking profile 2 must leave its 650 tracks and its layout as
        // saved.
        Engine.Quit();
        Engine.Reset();
        Assert.Equal(650, PlayerPrefs.GetInt("P2_NumberOfTracks"));
        Assert.Equal(layout, PlayerPrefs.GetString("P2_Tracks"));
    }

    [Fact]
    public void SavedProfileShowsExistingSaveMenu()
    {
        PlayerPrefs.SetString("P2_AvatarName", "Paula");
        PlayerPrefs.SetInt("P2_LastScene", 3);
        PlayerPrefs.Save();
        Engine.Reset();
        InitializeGame menu = BuildIntro();
        Engine.Frame();
        Assert.False(menu.menuNoSave.activeSelf);
        Assert.True(menu.menuExistingSave.activeSelf);
        Assert.False(menu.oliObject.activeSelf);
        Assert.Equal("Paula", PlayerPrefs.GetString("P2_AvatarName"));
        // With a save present, no quest default is written.
        Assert.False(PlayerPrefs.HasKey("CurrentQuest"));
        Assert.Empty(Engine.Errors);
    }
}
