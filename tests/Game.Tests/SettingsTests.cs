/*
 * Checks the settings panel reached from home: the language buttons, news dismissal, the volume
 * sliders and the glossary. It also checks that the language, the dismissed news and the volume
 * come back after a restart on the same data folder. Calling Play.Start again on the returned
 * folder plays the part of quitting and relaunching.
 */
using System.Text.RegularExpressions;
using Xunit;

public class SettingsTests
{
    private const string Lang = "SetView/BodyPanel/Panel/Button_Language/";
    private const string News = "NewsView/BodyPanel/ScrollView/Viewport/Content/NewsItem(Clone)/Button";

    [Fact]
    public void LanguageButtonsSwitchTheTextsAndTheChoiceIsKept()
    {
        string folder = Play.StartAtHome(0, 0);
        Play.Do("click PlayerStateView/Top/SetButton");
        // PreLanguage steps to Chinese, which shows both on the settings panel and in the home
        // hero name.
        Play.Do("click " + Lang + "PreLanguage");
        string screen = Play.Do("show");
        Assert.Contains("SetView/BodyPanel/Panel/Button_Quit/Text \"重玩教程\"", screen);
        Assert.Contains("ModeView/BodyPanel/HeroInfoText \"海盗\"", screen);

        // A restart on the same folder keeps Chinese, and NextLanguage then steps back to English.
        Play.Start(folder);
        Assert.Contains("HeroInfoText \"海盗\"", Play.Do("show"));
        Play.Do("click PlayerStateView/Top/SetButton");
        Play.Do("click " + Lang + "NextLanguage");
        Assert.Contains("Button_Quit/Text \"Replay tutorial\"", Play.Do("show"));
    }

    [Fact]
    public void DismissedNewsStaysDismissedOnceSaved()
    {
        string folder = Play.StartAtHome(0, 0);
        Play.Do("click PlayerStateView/Top/NewsButton");
        Assert.Contains("\"Welcome aboard\"", Play.Do("show"));
        Play.Do("click " + News);
        Play.Do("click NewsView/BodyPanel/CloseButton");
        Play.Do("click PlayerStateView/Top/NewsButton");
        Assert.DoesNotContain("\"Welcome aboard\"", Play.Do("show"));

        // Saved before the restart so that the dismissal is in the loaded save; the next news item
        // then heads the list.
        Utils_GameSave.Instance.QuickSave();
        Play.Start(folder);
        Play.Do("click PlayerStateView/Top/NewsButton");
        string screen = Play.Do("show");
        Assert.Contains("\"Enjoying the voyage?\"", screen);
        Assert.DoesNotContain("\"Welcome aboard\"", screen);
    }

    /// <summary>A new save starts the music at 55 and the sound at 70; a moved slider is kept in the save.</summary>
    [Fact]
    public void AMovedVolumeSliderIsKeptInTheSave()
    {
        string folder = Play.StartAtHome(0, 0);
        Play.Do("click PlayerStateView/Top/SetButton");
        string screen = Play.Do("show");
        Assert.Contains("Panel_Music/Slider [slider 0.55]", screen);
        Assert.Contains("Panel_Sound/Slider [slider 0.7]", screen);
        // Slider values run 0..1 against stored volumes of 0..100: 0.55 shows a stored 55, and 0.3
        // is kept as 30.
        Play.Do("set SetView/BodyPanel/Panel/Panel_Music/Slider 0.3");

        Play.Start(folder);
        Assert.Equal(30, Global.BgmVolume);
        Play.Do("click PlayerStateView/Top/SetButton");
        Assert.Contains("Panel_Music/Slider [slider 0.3]", Play.Do("show"));
    }

    [Fact]
    public void TheGlossaryListsEveryTermAndWorksOutItsFormulas()
    {
        Play.StartAtHome(0, 0);
        Play.Do("click PlayerStateView/Top/SetButton");
        Play.Do("click SetView/BodyPanel/Panel/Button_Glossary");
        string screen = Play.Do("show");
        // Rows after the first carry a #n suffix, so the pattern counts every row once against the
        // glossary's entry count.
        Assert.Equal(GlossaryDictionary.GetParamList().Count, Regex.Matches(screen, @"/GlossaryRowItem\(Clone\)(#\d+)? """).Count);
        Assert.Contains("Upgrade</color>: An upgraded card is stronger: Cutlass Slash deals 9 damage.\"", screen); // from [6+3]
    }
}
