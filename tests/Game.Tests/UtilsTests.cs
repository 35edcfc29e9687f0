using UnityEngine;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void SecondsShowAsHoursMinutesSecondsAndSavedSecondsReadBack()
    {
        Assert.Equal("01:02:05", Utils_Time.SecondToHours(3725));
        Assert.Equal("26:00:00", Utils_Time.SecondToHours(93600));
        Assert.Equal(new System.DateTime(2020, 1, 1, 0, 0, 0, System.DateTimeKind.Utc),
            Utils_Time.ConvertStringToDateTime("1577836800").ToUniversalTime());
    }

    [Fact]
    public void AReleasedCardOutlivesAClearedCanvasAndIsHandedOutAgain()
    {
        Play.Start();
        PrefabPool pool = SingletonComponent<PrefabManager>.Instance.CardPrefabPool;
        GameObject card = pool.Get();
        card.transform.SetParent(Utils_Transform.GetCanvasRectTransform());
        pool.Release(card);
        Utils_Transform.GetCanvasRectTransform().DeleteAllChild();
        Engine.Frame();
        GameObject again = pool.Get();
        Assert.Same(card, again);
        Assert.True(again != null && again.activeSelf);
    }
}
