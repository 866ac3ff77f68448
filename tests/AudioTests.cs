using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void DialogueInstanceUsesTheSpeakersEventAndCarriesTheCallback()
    {
        var vo = new GameObject("VO").AddComponent<VOPlaybackManager>();
        vo.paladinEvent = new EventReference { Path = "event:/VO/Paladin" };
        vo.mirageRadioEvent = new EventReference { Path = "event:/VO/Mirage Radio" };

        EventInstance paladin = vo.GetDialogueEventInstance("line", NarrativeEntryData.Speaker.Paladin, out float length);
        paladin.getDescription(out EventDescription description);
        description.getPath(out string path);
        Assert.Equal("event:/VO/Paladin", path);
        Assert.Equal(0f, length);

        vo.GetDialogueEventInstance("line", NarrativeEntryData.Speaker.MirageRadio, out _).getDescription(out description);
        description.getPath(out path);
        Assert.Equal("event:/VO/Mirage Radio", path);
        Assert.NotNull(vo.dialogueCallback);
    }
}
