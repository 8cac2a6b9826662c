/*
 * Runs the key-code scene (scene 0) and checks its input popup. Keys are typed into InputField as
 * the year followed by eight characters, then sent with Enter. The tests cover refusals, the
 * timing of the refusal message and of the disabled Enter button, and start-up from a success
 * saved in KeyCodeData.json under the persistent folder.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class KeyCodeTests : SceneTest
{
    public KeyCodeTests() : base(0) { }

    /// <summary>
    /// Keys are built from the current year, so the cases keep their meaning whenever the tests
    /// run.
    /// </summary>
    static int Year { get { return DateTime.Now.Year; } }
    static Button Enter { get { return Find("Enter").GetComponent<Button>(); } }
    static float MessageAlpha { get { return Find("Message").GetComponent<Text>().color.a; } }
    static string SavedFile { get { return Persistent + "KeyCodeData.json"; } }
    static GameData Saved() { return JsonUtility.FromJson<GameData>(File.ReadAllText(SavedFile)); }

    // The program starts again over a saved success with a key of that year.
    static void Restart(int keyYear)
    {
        // Writes the save file directly and reloads scene 0 so that start-up reads it; the one
        // frame lets the start logic run.
        File.WriteAllText(SavedFile, JsonUtility.ToJson(new GameData { isKeyCodeSuccess = true, keycode = keyYear + "0101ABCDE" }));
        Engine.LoadScene(0);
        Run("frames 1");
    }

    [Fact]
    public void Job01_KeyCodeScreen()
    {
        Assert.NotNull(Find("InputPopup"));
        Assert.Null(Find("StartPopup"));
        Run("type InputField " + Year + "0101ABCDE");
        Run("click Enter");
        Run("frames 30");
        // Well formed, but KeyCode.csv holds no range: no key passes, nothing is saved.
        Assert.NotNull(Find("InputPopup"));
        Assert.True(Enter.interactable);
        Assert.False(Saved().isKeyCodeSuccess);

        // Last year's key is refused: Enter turns off and the message is fully shown; Enter is
        // still off after 105 frames, back on by 125, and the message has faded by 185.
        Run("type InputField " + (Year - 1) + "0101ABCDE");
        Run("click Enter");
        Run("frames 30");
        Assert.False(Enter.interactable);
        Assert.True(MessageAlpha > 0.9f);
        Run("frames 75");
        Assert.False(Enter.interactable);
        Run("frames 20");
        Assert.True(Enter.interactable);
        Run("frames 60");
        Assert.True(MessageAlpha < 0.05f);

        Run("click Quit");
        Assert.True(Engine.quitRequested);
        Assert.Empty(Errors);
    }

    /// <summary>
    /// An offset of -1 uses last year; the other cases use this year with month 13, 30 February, or
    /// one character too many.
    /// </summary>
    [Theory]
    [InlineData(-1, "0101ABCDE")]
    [InlineData(0, "1301ABCDE")]
    [InlineData(0, "0230ABCDE")]
    [InlineData(0, "0101ABCDEF")]
    public void KeyCode_Refusals_DisableEnter(int yearOffset, string rest)
    {
        Run("type InputField " + (Year + yearOffset) + rest);
        Run("click Enter");
        Assert.False(Enter.interactable);
        Assert.NotNull(Find("InputPopup"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void KeyCode_EmptyInputIsIgnored_ShortInputThrowsInCheckExpire()
    {
        // Clicking Enter with empty input does nothing and logs nothing.
        Run("click Enter");
        Assert.Empty(Errors);
        Assert.True(Enter.interactable);

        // Only the four year digits: the check logs an ArgumentOutOfRangeException and Enter stays
        // enabled.
        Run("type InputField " + Year);
        Run("click Enter");
        Assert.Contains(Errors, e => e.Contains("ArgumentOutOfRangeException"));
        Assert.True(Enter.interactable);
    }

    [Fact]
    public void KeyCode_SavedSuccess_StartsOnlyInItsYear_CtrlPResets()
    {
        // A success saved under last year's key still shows the popup; under this year's key
        // start-up goes straight to StartPopup.
        Restart(Year - 1);
        Assert.NotNull(Find("InputPopup"));
        Restart(Year);
        Assert.Null(Find("InputPopup"));
        Assert.NotNull(Find("StartPopup"));
        // Ctrl+P clears the saved success; Start then opens the builder, where GameController
        // exists.
        Run("key LeftControl P");
        Assert.False(Saved().isKeyCodeSuccess);
        Run("click Start");
        Assert.NotNull(Find("GameController"));
        Assert.Empty(Errors);
    }
}
