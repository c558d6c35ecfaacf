/*
 * Tests of experience and levels, profile switching, unlock notices and the avatar and train
 * editors. Each test builds scene objects with Make or Child and runs frames through Engine. It
 * stands in for taps by sending messages such as "OnClick", or "xMouseDown" then "xMouseUp", and
 * reads results back from PlayerPrefs and object state. Keys of profile 2 carry the "P2_" prefix,
 * while the default profile's keys have none. Waiting unlocks are stored per editor as
 * "Name|sprite" strings.
 */
using UnityEngine;
using Xunit;

public class AvatarAndProgressTests : GameTest
{
    [Fact]
    public void ExperienceOverAThresholdRaisesTheLevelAndQueuesItsItems()
    {
        // Globals is set up before the bar and label exist, so the first frame shows level 1 for
        // zero experience.
        Globals.Initialize();
        UISlider slider = Make<UISlider>("ExperienceBar", s => s.gameObject.AddComponent<ExperienceUpdater>());
        GameObject levelUp = new GameObject("LevelUp");
        levelUp.SetActive(false);
        UILabel level = Make<UILabel>("Level", l => l.gameObject.AddComponent<LevelUpdater>().levelUp = levelUp);
        Engine.Frame();
        Assert.Equal(1, Globals.currentLevel);
        Assert.Equal("1", level.text);

        // 150 points cross two thresholds at once. The level goes from 1 to 3, whose span starts
        // at 142 and is 175 wide, and both levels' items are queued, one for the train editor and
        // one for the boy editor.
        Globals.AddExperience(150);
        Engine.Frame();
        Assert.Equal(150, PlayerPrefs.GetInt("Experience"));
        Assert.Equal(3, Globals.currentLevel);
        Assert.Equal(142, Globals.currentMinXP);
        Assert.Equal(142 + 175, Globals.currentMaxXP);
        Assert.Equal("3", level.text);
        Assert.True(levelUp.activeSelf);
        Assert.Equal("Spoiler|item_ICE_Spoiler", PlayerPrefs.GetString("UnlockedItemsTrain"));
        Assert.Equal("Boy_Cloths:Boy_Shirt_Plain|item_male_shirt_plain", PlayerPrefs.GetString("UnlockedItemsBoy"));
        // After three seconds the bar is expected nearly empty, since 150 is only 8 points into
        // the 142 to 317 span.
        Engine.Run(3);
        Assert.InRange(slider.sliderValue, 0, 0.1f);

        // A star of this kind is expected to add 90 points.
        Globals.AddStarExperience("SpecialStar");
        Assert.Equal(150 + 90, PlayerPrefs.GetInt("Experience"));
    }

    [Fact]
    public void SwitchingProfilesGivesNoNoticeAndEachKeepsItsOwnWaitingItems()
    {
        // The default profile starts at 150 points with a train unlock waiting. Profile 2 starts
        // at 400 points with a boy unlock waiting and a saved name and scene.
        PlayerPrefs.SetInt("Experience", 150);
        PlayerPrefs.SetString("UnlockedItemsTrain", "Spoiler|item_ICE_Spoiler");
        PlayerPrefs.SetString("P2_AvatarName", "Paula");
        PlayerPrefs.SetInt("P2_LastScene", 8);
        PlayerPrefs.SetInt("P2_Experience", 400);
        PlayerPrefs.SetString("P2_UnlockedItemsBoy", "All:Boy_Hat_Base_1|item_male_cap01");
        Globals.Initialize();
        Engine.Frame();
        Assert.Equal(3, Globals.currentLevel);
        // Switching to profile 2 recomputes the level from its 400 points without a notice. The
        // default profile's waiting train item is not copied under the "P2_" prefix.
        Make<SelectProfile>("Profile2", s => s.profileNumber = 2).SendMessage("OnClick");
        Assert.Equal(4, Globals.currentLevel);
        Assert.False(PlayerPrefs.HasKey("P2_UnlockedItemsTrain"));

        // 600 points give level 5. The train list is written but left empty, and the new boy item
        // is appended after the one already waiting, separated by "|".
        Globals.AddExperience(200);
        Assert.Equal(5, Globals.currentLevel);
        Assert.Equal("", PlayerPrefs.GetString("P2_UnlockedItemsTrain"));
        Assert.StartsWith("All:Boy_Hat_Base_1|item_male_cap01|", PlayerPrefs.GetString("P2_UnlockedItemsBoy"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WaitingUnlocksShowInTheEditorsAndPulseOnTheMap()
    {
        PlayerPrefs.SetString("UnlockedItemsBoy", "Boy_Cloths:Boy_Shirt_Plain|item_male_shirt_plain");
        PlayerPrefs.SetString("UnlockedItemsTrain", "Spoiler|item_ICE_Spoiler");
        PlayerPrefs.SetInt("Gender", 2);
        Globals.Initialize();
        MessageBox box = null;
        TweenAlpha trainButton = null;
        // Engine calls this when a level loads, so each scene gets the objects it would hold. The
        // boy editor gets the inactive unlock message box and an atlas with one 64 by 48 sprite;
        // the track editor gets its two menu buttons.
        Engine.SceneLoaded = level =>
        {
            if (Application.loadedLevelName == "AvatarBoy")
            {
                GameObject root = new GameObject("UI Root (2D)");
                GameObject anchor = Child(Child(root, "UICamera"), "Anchor_ItemUnlock_Message", false);
                box = anchor.AddComponent<MessageBox>();
                box.itemUnlockLabel = Child(anchor, "Sprite").AddComponent<UISprite>();
                UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
                atlas.spriteList.Add(new UIAtlas.Sprite { name = "item_male_shirt_plain", inner = new Rect(0, 0, 64, 48) });
                box.possibleAtlas = new[] { atlas };
            }
            else
            {
                GameObject root = new GameObject("UI_Root_Track_Editor");
                GameObject panel = Child(Child(Child(root, "UICamera"), "Anchor_Left"), "Menu_UI_Panel");
                Child(panel, "Button_Avatar_Editor").AddComponent<TweenAlpha>();
                trainButton = Child(panel, "Button_Train_Editor").AddComponent<TweenAlpha>();
            }
        };
        Application.LoadLevel("AvatarBoy");
        Engine.Frame();
        // Loading the boy editor shows the box with the waiting item's sprite scaled to its 64 by
        // 48 pixels, and empties that waiting list.
        Assert.True(box.gameObject.activeSelf);
        Assert.Equal("item_male_shirt_plain", box.itemUnlockLabel.spriteName);
        Assert.Equal(new Vector3(64, 48, 1), box.itemUnlockLabel.transform.localScale);
        Assert.Equal("", PlayerPrefs.GetString("UnlockedItemsBoy"));

        // The train unlock is still waiting, so the track editor's train button is expected to
        // pulse. The avatar button, with nothing waiting, is no longer found.
        Application.LoadLevel("StationTestFinal");
        Engine.Frame();
        Assert.True(trainButton.enabled && trainButton.gameObject.activeSelf);
        Assert.False(GameObject.Find("Button_Avatar_Editor"));
    }

    [Fact]
    public void ChoosingAGenderStoresItAndGoesOn()
    {
        // Starting at level 1 makes the moves to 2 and back to 1 observable.
        Application.loadedLevel = 1;
        GameObject backdrop = new GameObject("Backdrop");
        backdrop.SetActive(false);
        UILabel name = Make<UILabel>("Name");
        ChooseSex girl = Make<ChooseSex>("Girl", c => { c.isMale = false; c.theText = name; c.backdrop = backdrop; });
        Engine.Frame();
        // A press then a release. Picking the girl stores gender 3, fills the name with "Paula",
        // shows the backdrop and returns the button to full scale.
        girl.SendMessage("xMouseDown");
        girl.SendMessage("xMouseUp");
        Assert.Equal(3, PlayerPrefs.GetInt("Gender"));
        Assert.Equal("Paula", name.text);
        Assert.True(backdrop.activeSelf);
        Assert.Equal(Vector3.one, girl.transform.localScale);
        girl.SendMessage("goNow");
        Engine.Frame();
        Assert.Equal(2, Application.loadedLevel);
        Make<AvatarGoBack>("Back").SendMessage("OnClick");
        Engine.Frame();
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void AvatarControlsStoreTheirChoiceAndReloadersApplyIt()
    {
        PlayerPrefs.SetFloat("SkinA", 0.698f);
        GameObject[] hats = { new GameObject("Hat0"), new GameObject("Hat1") };
        ChangeAttribute attribute = Make<ChangeAttribute>("Button_Hat1", a => { a.attributeName = "Glasses"; a.attributes = hats; a.attributeToShow = 1; });
        Material skin = new Material();
        ChangeSkinColor color = Make<ChangeSkinColor>("Button_Skin", c => { c.skinMaterial = skin; c.skinColor = new Color(0.2f, 0.4f, 0.6f); });
        Engine.Frame();
        // The release stores the hat index under the given attribute name and hides the other
        // entry. The colour button stores its channels and tints the material.
        attribute.SendMessage("xMouseUp");
        color.SendMessage("xMouseUp");
        Assert.Equal(1, PlayerPrefs.GetInt("Glasses"));
        Assert.False(hats[0].activeSelf);
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("SkinG"));
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), skin.color);

        // The first hat is shown again so the reloader below has something to undo.
        hats[0].SetActive(true);
        Material reloaded = new Material();
        // Components with reloader set apply the stored choice when they start, without waiting
        // for a click.
        Make<ChangeAttribute>("Reloader", a => { a.attributeName = "Glasses"; a.attributes = hats; a.reloader = true; });
        Make<ChangeSkinColor>("SkinReloader", c => { c.skinMaterial = reloaded; c.reloader = true; c.skinColor = Color.white; });
        Engine.Frame();
        Assert.False(hats[0].activeSelf);
        Assert.True(hats[1].activeSelf);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), reloaded.color);

        GameObject[] trainBacks = { new GameObject("Back0"), new GameObject("Back1"), new GameObject("Back2") };
        // Level 5 is needed, more than this test reaches, so the item shows its lock, hides its
        // icon and ignores a click.
        ListItemHandler locked = Make<ListItemHandler>("Item_Locked", l => { l.attributeName = "TrainBack"; l.attributes = trainBacks; l.attributeToShow = 2; l.unlockLevel = 5; });
        GameObject icon = Child(locked.gameObject, "Icon"), lockIcon = Child(locked.gameObject, "Lock");
        ListItemHandler open = Make<ListItemHandler>("Item_Open", l => { l.attributeName = "TrainBack"; l.attributes = trainBacks; l.attributeToShow = 1; });
        Engine.Frame();
        Assert.False(icon.activeSelf);
        Assert.True(lockIcon.activeSelf);
        locked.SendMessage("OnClick");
        Assert.False(PlayerPrefs.HasKey("TrainBack"));
        open.SendMessage("OnClick");
        Assert.Equal(1, PlayerPrefs.GetInt("TrainBack"));
        Assert.True(trainBacks[1].activeSelf && !trainBacks[2].activeSelf);
        // Choosing train back 1 is expected to set the top speed to 4.
        Assert.Equal(4.0f, FirstVars.maxTrainSpeed);

        GameObject rocket = new GameObject("Rocket");
        Make<AddRocket>("Train", a => a.rocket = rocket);
        Engine.Frame();
        Assert.True(rocket.activeSelf);
        // maxTrainSpeed is static and the base class does not reset it, so it is set back here for
        // later tests.
        FirstVars.maxTrainSpeed = 120;
    }

    [Fact]
    public void DecalButtonsApplyOnReleaseAndTheEditorRestoresColours()
    {
        Material decal = new Material();
        Texture[] textures = { new Texture(), new Texture() };
        ChangeDecal button = Make<ChangeDecal>("Button_Decal1", d => { d.decalMaterial = decal; d.attributes = textures; d.attributeToShow = 1; });
        Engine.Frame();
        // The press and release leave the button at full scale, put the chosen texture in the
        // material's _DecalTex slot and store its index.
        button.SendMessage("xMouseDown");
        button.SendMessage("xMouseUp");
        Assert.Equal(Vector3.one, button.transform.localScale);
        Assert.Same(textures[1], decal.GetTexture("_DecalTex"));
        Assert.Equal(1, PlayerPrefs.GetInt("TrainDecal"));

        Material reloaded = new Material();
        Make<ChangeDecal>("DecalReloader", d => { d.decalMaterial = reloaded; d.attributes = textures; d.reloader = true; });
        Material body = new Material();
        PlayerPrefs.SetFloat("P2_TrainSkinR", 0.5f);
        // Only the red channel of profile 2's "TrainSkin" colour is stored. The editor is expected
        // to give 1 for each missing channel, so the colour comes out as (0.5, 1, 1, 1).
        Make<EditorStart>("Editor", e => { e.profileNumber = 2; e.colors = new[] { new ColorSetups { colorName = "TrainSkin", material = body } }; });
        Engine.Frame();
        Assert.Same(textures[1], reloaded.GetTexture("_DecalTex"));
        Assert.Equal(new Color(0.5f, 1, 1, 1), body.color);

        Material train = new Material();
        ListDecalHandler colour = Make<ListDecalHandler>("Item_Colour", l => { l.attributeName = "TrainColor"; l.decalMaterial = train; l.attributes = textures; l.attributeToShow = 0; });
        GameObject[] wings = { new GameObject("Wings") };
        ToggleAttribute toggle = Make<ToggleAttribute>("Button_Wings", t => { t.attributeName = "TrainHat"; t.attributes = wings; });
        Engine.Frame();
        // A list click sets the main texture rather than the decal slot, and stores index 0.
        colour.SendMessage("OnClick");
        Assert.Same(textures[0], train.GetTexture("_MainTex"));
        Assert.Equal(0, PlayerPrefs.GetInt("TrainColor"));
        // Each release flips TrainHat between 1 and 0 and shows or hides the wings to match.
        toggle.SendMessage("xMouseUp");
        Assert.Equal(1, PlayerPrefs.GetInt("TrainHat"));
        Assert.True(wings[0].activeSelf);
        toggle.SendMessage("xMouseUp");
        Assert.Equal(0, PlayerPrefs.GetInt("TrainHat"));
        Assert.False(wings[0].activeSelf);
    }
}
