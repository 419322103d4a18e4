using UnityEngine;
using Xunit;

public class MainTests : GameTest
{
    [Fact]
    public void GachaButtonShowsTheCoinUnitWithFiveCoins()
    {
        Player.Start();
        Assert.True(Player.Tap("GachaButton"));
        Player.Wait(1.2f);
        Assert.Null(Find("Title Canvas"));
        Assert.Equal(5, Get<CoinUnit>("CoinUnit")._numOfCoin);
        Assert.True(Find("Coin5").activeSelf);
    }
}
