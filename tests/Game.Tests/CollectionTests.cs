/*
 * Drives the home screen through the text player to check two collection screens. An achievement
 * earned on a voyage that is then given up is announced on the return home and can then be read in
 * the achievement list. The collection's melee, upgraded list shrinks when its search picks a
 * hero. Each test starts from a save with no gold or repute.
 */
using Xunit;

public class CollectionTests
{
    [Fact]
    public void AchievementReachedInARunIsAnnouncedAtHomeAndReadOnItsScreen()
    {
        Play.StartAtHome(0, 0);
        // A voyage is started (StartStage1001 reaches achievement 1600), given up and left for home.
        foreach (string command in new[] { "click ModeView/BodyPanel/Mode1", "click WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement1",
            "click WorldSelectView/WorldInfoPanel/GoButton", "wait 3", "click HeroStateView/Top/SetButton", "click SetViewInGame/BodyPanel/Panel/Button_Quit",
            "click EndoftripView/BodyPanel/SummerPanel/ContinueButton", "click UnlockRewardView/Button" })
            Play.Do(command);
        Assert.Contains("AchievementUnlockView/BodyPanel/Button [button]", Play.Do("show"));
        Play.Do("click AchievementUnlockView/BodyPanel/Button");
        Play.Do("click PlayerStateView/Top/Achievements/AchievementsButton");
        // A #n suffix picks the nth of the siblings that share a path, as Play.Fight does for
        // CardSlot; here it is the second achievement item.
        Play.Do("click AchievementView/BodyPanel/ScrollView/Viewport/Content/RowPrefab(Clone)/AchievementItem(Clone)#2");
        string screen = Play.Do("show");
        Assert.DoesNotContain("AchievementUnlockView/", screen);
        Assert.Contains("TipView/HaveTittleTip/Image/Text_Tittle \"Setting Sail\"", screen);
        Assert.Contains("TipView/HaveTittleTip/Image/Text_Tittle_Right \"1/1\"", screen);
    }

    [Fact]
    public void SearchNarrowsTheUpgradedListToTheChosenHerosCards()
    {
        Play.StartAtHome(0, 0);
        Play.Do("click PlayerStateView/Top/Collection/CollectButton");
        Play.Do("click CollectionView/BodyPanel/Melee");
        Play.Do("click CollectionView/BodyPanel/Upgrade");
        // The count shown for the melee, upgraded filter before the search narrows it.
        Assert.Contains("CollectionView/BodyPanel/Text \"0/2\"", Play.Do("show"));
        Play.Do("click CollectionView/BodyPanel/Search");
        Play.Do("click CollectionFilterView/BodyPanel/1");
        string screen = Play.Do("show");
        Assert.DoesNotContain("CollectionFilterView/", screen);
        Assert.Contains("Search/Background/Text \"Corsair\"", screen);
        Assert.Contains("CollectionView/BodyPanel/Text \"0/1\"", screen); // 12001 of the Corsair's 2001, not 901
    }
}
