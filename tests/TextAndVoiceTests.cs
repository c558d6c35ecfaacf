/*
 * Checks the text table and the voice-over queue after Globals.Initialize: station names filled in
 * from the current quest, text sent to a label by SendMessage, an exception for an unknown text
 * ID, and voice-overs that play in order, stop on request and keep playing the queue with no
 * logged errors.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TextAndVoiceTests : GameTest
{
    [Fact]
    public void TextsFillQuestPlaceholdersAndUnknownIdsThrow()
    {
        Globals.Initialize();
        // Quest 1 gets a connect-stations objective for Frankfurt and Köln and is loaded before it
        // becomes current; text 301 is then expected to contain both names.
        Quest quest = new Quest { name = "Quest 1" };
        quest.questObjectives.connectStations = new QuestObjectiveConnectStations { stationA = "Frankfurt", stationB = "Köln" };
        quest.questObjectives.OnLoad();
        QuestManager.currentQuest = quest;

        Assert.Equal("Verbinde Frankfurt mit Köln.", CSVFile.GetText(301));
        UILabel label = Make<UILabel>("Label");
        GameObject.Find("Globals").SendMessage("SetText", new SendMessageSetText { SID = 204, textLabel = label });
        Assert.Equal("Zieh ein Gleis auf das markierte Feld.", label.text);
        // An ID that is not in the table throws KeyNotFoundException rather than yielding text.
        Assert.Throws<KeyNotFoundException>(() => CSVFile.GetText(99999));
    }

    [Fact]
    public void VoiceOversPlayOneAfterAnotherAndStop()
    {
        Globals.Initialize();
        GameObject globals = GameObject.Find("Globals");
        // 201 is set and 203 is queued; 201 plays first on the VoiceOver mixer group, 203 follows
        // with the queue left empty, and the source becomes null once it is done.
        globals.SendMessage("SetVoiceOver", 201);
        globals.SendMessage("AddVoiceOver", 203);
        CVoiceOverHandler handler = CVoiceOverHandler.Instance;

        Engine.Frame();
        Assert.Equal("VO_201", handler.GetAudioSource().clip.name);
        Assert.True(handler.GetAudioSource().isPlaying);
        Assert.Equal("VoiceOver", handler.GetAudioSource().outputAudioMixerGroup.name);
        Assert.True(Engine.RunUntil(() => handler.GetAudioSource() != null && handler.GetAudioSource().clip.name == "VO_203", 100));
        Assert.Equal(0, handler.Count);
        Assert.True(Engine.RunUntil(() => handler.GetAudioSource() == null, 100));

        globals.SendMessage("SetVoiceOver", 237);
        Engine.Frame();
        Assert.NotNull(handler.GetAudioSource());
        // Stop clears the source at once, and it is still null after Engine.Run(1).
        GameObject.Find("VoiceOverHandler").SendMessage("Stop");
        Assert.Null(handler.GetAudioSource());
        Engine.Run(1);
        Assert.Null(handler.GetAudioSource());
        handler.AddVoiceOver(305);

        // 305 is queued twice around a quest whose only station is Atlantis, followed by 201;
        // playing the queue must still reach VO_201 with no logged errors.
        Quest quest = new Quest { name = "Quest 3" };
        quest.questObjectives.connectOneStation = new QuestObjectiveConnectOneStation { station = "Atlantis" };
        quest.questObjectives.OnLoad();
        QuestManager.currentQuest = quest;
        handler.AddVoiceOver(305);
        handler.AddVoiceOver(201);
        handler.PlayQueue();
        Assert.True(Engine.RunUntil(() => handler.GetAudioSource() != null && handler.GetAudioSource().clip.name == "VO_201", 200));
        Assert.Empty(Engine.Errors);
    }
}
