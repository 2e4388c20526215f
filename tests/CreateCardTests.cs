/*
 * Drives the example app in its own process through Settings, Edit cards and Create, and checks
 * the printed screens. It also checks the photo and voice the app leaves in its cache folder and
 * the files it saves to its data folder. Each test makes an App with a fresh folder, runs one list
 * of commands and reads screens[i] after the i-th command. The helpers read the cache files only
 * after Run has returned, when the process has exited.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using Xunit;
using static App;

public class CreateCardTests
{
    /// <summary>
    /// These are four commands, two to hold the settings button and two clicks, so the create
    /// menu's first screen is screens[4].
    /// </summary>
    private static readonly string[] ToCreateCard = [.. ToSettings, "click EditCardButton", "click Create"];

    /// <summary>The width in the header of the photo being made.</summary>
    private static int PictureWidth(App app) => BinaryPrimitives.ReadInt32BigEndian(File.ReadAllBytes(Path.Combine(app.Cache, "tempImage")).AsSpan(16));

    /// <summary>The samples of the voice being made.</summary>
    private static float[] Voice(App app)
    {
        // The bytes are taken as four-byte floats in the machine's byte order, and trailing bytes
        // short of four are dropped.
        var voice = File.ReadAllBytes(Path.Combine(app.Cache, "temp.mp3"));
        return Enumerable.Range(0, voice.Length / 4).Select(i => BitConverter.ToSingle(voice, i * 4)).ToArray();
    }

    /// <summary>
    /// Seed(1) leaves own0.png, own0.mp3 and PlayerData.json. The five data files expected at the
    /// end are those three plus the new card's picture and voice. The new card is listed ahead of
    /// Own 0, and its voice plays under a 36-character id in GUID form.
    /// </summary>
    [Fact]
    public void ACameraPhotoARecordedVoiceAndASentenceMakeTheFirstOwnCard()
    {
        using var app = new App();
        app.Seed(1);
        var screens = app.Run([.. ToCreateCard, "click Take a photo", "click ShutterButton", "click MicButton", "wait 1", "click MicButton",
            "click ConfirmVoice/PlayButton", "click OkButton", "type InputField My dog", "click Finish", "click My dog"]);
        Assert.Equal(new[] { "1. Choose a picture" }, Part(screens[4], "Step"));
        Assert.Contains("PhotoStep (theme)\n  VoiceStep (gray)", screens[4]);
        Assert.Contains("WebCamImage [picture", screens[5]);
        Assert.Contains("play: Camera", screens[6]);
        // The width is read as a big-endian integer at offset 16, where a PNG header keeps it. A
        // camera photo gives 300.
        Assert.Equal(300, PictureWidth(app));
        Assert.Equal(new[] { "2. Record a voice", "✓" }, Part(screens[6], "Step"));
        Assert.Contains("MicButton \"Stop\" [button] (red)", screens[7]);
        Assert.Contains("AgainButton", screens[9]);
        Assert.Contains("play: tmp (1.4", screens[10]);
        Assert.Equal(new[] { "3. Write a sentence", "✓", "✓" }, Part(screens[11], "Step"));
        Assert.Contains("saved", screens[13]);
        Assert.Equal(new[] { "Create", "My dog", "Own 0" }, Part(screens[13], "Cards"));
        Assert.Equal(5, Directory.GetFiles(app.Data).Length);
        Assert.Matches("play: [0-9a-f-]{36} \\(1.4", screens[14]);
    }

    /// <summary>
    /// The bundled picture gives width 8. Across the waits of two and three seconds the recording
    /// passes its limit and stops by itself by screens[8]. It then holds at most five seconds at
    /// 16000 samples a second, which is 80000 samples, and at most 700 fewer. Its peak is near 0.98
    /// after scaling.
    /// </summary>
    [Fact]
    public void AChosenPhotoIsTheBundledPictureAndTheVoiceStopsAtFiveSecondsScaledToItsPeakThenAgainRecordsAnew()
    {
        using var app = new App();
        var screens = app.Run([.. ToCreateCard, "click Choose a photo", "click MicButton", "wait 2", "wait 3", "click Again", "click MicButton"]);
        Assert.Equal(8, PictureWidth(app));
        Assert.Contains("VoiceSlider [slider 0.90]", screens[6]);
        Assert.Contains("VoiceSlider [slider 0.50]", screens[7]);
        Assert.Contains("ConfirmVoice", screens[8]);
        var samples = Voice(app);
        Assert.InRange(samples.Length, 5 * 16000 - 700, 5 * 16000);
        Assert.InRange(samples.Max(), 0.975f, 0.981f);
        Assert.Contains("MicButton \"Record\" [button] (orange)", screens[9]);
        Assert.Contains("MicButton \"Stop\" [button] (red)", screens[10]);
        Assert.Contains("VoiceSlider [slider 0.90]", screens[10]);
    }

    /// <summary>
    /// Silent leaves the microphone variable empty, but the voice file still holds samples, all
    /// zero. Typing "Hi" shows Finish, and typing nothing empties the field and hides Finish again.
    /// </summary>
    [Fact]
    public void ASilentVoiceStaysSilentAndTheFinishButtonShowsOnlyWhileTheSentenceIsNotEmpty()
    {
        using var app = new App { Silent = true };
        var screens = app.Run([.. ToCreateCard, "click Choose a photo", "click MicButton", "click MicButton", "click OkButton",
            "type InputField Hi", "type InputField"]);
        Assert.Contains("InputField [field \"\"]", screens[8]);
        Assert.DoesNotContain("FinishButton", screens[8]);
        Assert.Contains("FinishButton \"Finish\" [button]", screens[9]);
        Assert.DoesNotContain("FinishButton", screens[10]);
        var samples = Voice(app);
        Assert.True(samples.Length > 0 && samples.All(sample => sample == 0));
    }

    /// <summary>
    /// Cancel on the menu goes straight to EditCard, while Cancel in the photo step asks first and
    /// Keep stays there. Back at command 11 ends the recording, so five seconds later Record shows
    /// again. Discard after escape leaves only the Create tile.
    /// </summary>
    [Fact]
    public void CancelLeavesFromTheMenuAndAsksFirstElsewhereWhileBackReturnsToTheMenuEndingARecording()
    {
        using var app = new App();
        var screens = app.Run([.. ToCreateCard, "click CancelButton", "click Create", "click Choose a photo", "click CancelButton",
            "click Keep", "click MicButton", "click BackButton", "wait 5", "click Choose a photo", "key escape", "click Discard"]);
        Assert.Contains("== EditCard ==", screens[5]);
        Assert.Equal(new[] { "Discard this card?", "Discard", "Keep" }, Part(screens[8], "DeleteConfirmation"));
        Assert.Contains("== CreateCard ==", screens[9]);
        Assert.DoesNotContain("DeleteConfirmation", screens[9]);
        Assert.Contains("GoToTakePhotoButton", screens[11]);
        Assert.Contains("MicButton \"Record\" [button] (orange)", screens[13]);
        Assert.Contains("DeleteConfirmation", screens[14]);
        Assert.Equal(new[] { "Create" }, Part(screens[15], "Cards"));
    }
}
