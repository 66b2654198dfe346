using System;
using System.Collections.Generic;
using EntityLibrary;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The town's carousel, bag, store, tips, shops and player bar, run from the start program against the game
    /// server stand-in, by typed lines.
    /// </summary>
    public class TownShopTests
    {
        static List<string> Buttons(List<string> Screen) { return Screen.FindAll(Line => Line.StartsWith("MainMenuBRPanel.")); }

        [Fact]
        public void CarouselCentresTheSixTownsAndTownFiveCountsRequestsAndMail()
        {
            using (GameRun Run = new GameRun())
            {
                ulong AnnID;
                using (Player Ann = new Player(Run, "ann@test.com", "Ann"))
                {
                    AnnID = Ann.ID;
                    Ann.Cnt.TriggerCommand(new[] { "mail", "sendmail", "6001", "1" });
                    Ann.Pump(() => Ann.Cnt.Mail.GetUnreadMailCount() == 2);
                }
                using (Player Bea = new Player(Run, "bea@test.com", "Bea"))
                {
                    Bea.Cnt.Society.InviteFriend(AnnID);
                    Bea.Pump(() => Bea.Cnt.Society.GetSocietyEntity(AnnID) != null);
                }

                Run.LogIn("ann@test.com");
                List<string> Screen = Run.WaitShow("TownNameSlicedSprite", "[AdventureTown]");
                Assert.Equal(new[] { "MainMenuBRPanel.NameSprite: [Subject]", "MainMenuBRPanel.NameSprite: [CurrentEvent]", "MainMenuBRPanel.NameSprite: [Funny]" }, Buttons(Screen));
                Assert.Equal(new[] { "MainMenuBRPanel.NameSprite: [TeamWork]", "MainMenuBRPanel.NameSprite: [Pk]" }, Buttons(Run.GoToTown("PKTown")));
                Assert.Equal(new[] { "MainMenuBRPanel.NameSprite: [Bag]", "MainMenuBRPanel.NameSprite: [Store]" }, Buttons(Run.GoToTown("HeroTown")));
                Assert.Equal(new[] { "MainMenuBRPanel.NameSprite: [Scholarship]", "MainMenuBRPanel.NameSprite: [Achievement]", "MainMenuBRPanel.NameSprite: [Rank]" }, Buttons(Run.GoToTown("HonorTown")));
                // Town five: a friend request waits, and two mails are unread (the day's login gift and the one sent).
                Assert.Equal(new[] { "MainMenuBRPanel.NameSprite: [Friend]", "MainMenuBRPanel.Count: 1", "MainMenuBRPanel.NameSprite: [Mail]", "MainMenuBRPanel.Count: 2" }, Buttons(Run.GoToTown("CommunityTown")));
                Assert.Equal(new[] { "MainMenuBRPanel.NameSprite: [Options]" }, Buttons(Run.GoToTown("SystemTown")));
            }
        }

        [Fact]
        public void StoreBuysTriesOnAndSellsTheBagEquipsAndLongPressesShowTips()
        {
            using (GameRun Run = new GameRun())
            {
                Run.SignUpAndCreate("cy@test.com", "Cy");
                Run.GoToTown("HeroTown");

                // Store: the weapons, an Iron Sword tried on, then bought.
                Run.StoreWeapons();
                Run.SendAndWaitLog("click BuyUIPanel.TestButton2", "AssetBundle Name [HM01_AT0103]");
                Run.WaitShow("DressingRoomPanel.Frame");
                Run.Game.Send("click BackPanel.BackButton");
                Run.Game.Send("click BuyUIPanel.BuyButton2");
                Run.WaitLine("BuyWindowsPanel.BuyMoneyLabel: 700");
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("TownRequestBuyItemEvent { ItemID=1003, Number=1 }"));

                // A long press on its icon compares it with the worn sword; back closes the tip.
                Run.Game.Send("hold BuyUIPanel.BuyIcon2");
                List<string> Tip = Run.WaitShow("ComparePanel.TitleLabel", "Wooden Sword");
                Assert.Contains("CurrentPanel.TitleLabel: Iron Sword", Tip);
                Run.Game.Send("click TipEquip2UIPanel.BackBtnBoard");

                // Sell: the starting Answer Clock is worn in a function slot, and is refused.
                Run.Game.Send("click BuyWindowsPanel.BuySellButton");
                Run.WaitLine("SellWindowsPanel.SellMoneyLabel: 700");
                Run.Game.Send("click SellWindowsPanel.FunctionTab");
                Run.WaitShow("SellUIPanel.Name", "Answer Clock");
                Run.Game.Send("hold SellUIPanel.SellIcon0");
                Run.WaitShow("CurrentPanel.TitleLabel", "Answer Clock");
                Run.Game.Send("click TipItemUIPanel.BackBtnBoard");
                Run.Game.Send("click SellUIPanel.SellButton0");
                Run.Server.WaitLogged("(EIR_FAIL)");
                Assert.Contains("SellUIPanel.Number: 3", Run.WaitLine("SellWindowsPanel.SellMoneyLabel: 700"));

                // Bag: the weapon slot, then the Iron Sword; the stats and the worn sword change.
                Run.Game.Send("click SellWindowsPanel.SellBagBackButton");
                Run.Open("Button1", "BagWindowsPanel.AttackLabel");
                Run.WaitLine("BagWindowsPanel.AttackLabel: 15");
                Run.WearIronSword();
                List<string> Bag = Run.WaitLine("BagWindowsPanel.AttackLabel: 22");
                Assert.Contains("BagWindowsPanel.WeaponIcon: [HM01_AT0103T01]", Bag);
                Assert.Contains("BagWindowsPanel.CritLabel: 2", Bag);
                Run.Game.Send("hold BagUIPanel.1");
                Run.WaitShow("CurrentPanel.TitleLabel", "Iron Sword");
                Run.Game.Send("click TipEquipUIPanel.BackBtnBoard");
                Assert.DoesNotContain(Run.WaitShow("BagWindowsPanel.AttackLabel"), Line => Line.StartsWith("CurrentPanel."));
            }
        }

        [Fact]
        public void StoreRefusesALowScholarshipTooLittleMoneyAndAFullBag()
        {
            using (GameRun Run = new GameRun())
            {
                Run.SignUpAndCreate("dee@test.com", "Dee");
                Run.GoToTown("HeroTown");
                Run.Open("Button2", "BuyWindowsPanel.BuyMoneyLabel");

                Run.Game.Send("click BuyWindowsPanel.BodyTab");
                Run.WaitShow("BuyUIPanel.Name", "Chain Mail");
                Run.Game.Send("click BuyUIPanel.BuyButton2");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "scholarship is too low");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");

                // Three Iron Swords leave 100 coins: the fourth offers the coin shop.
                Run.Game.Send("click BuyWindowsPanel.WeaponTab");
                Run.WaitShow("BuyUIPanel.Name", "Iron Sword");
                for (int i = 0; i < 3; i++) Run.Game.Send("click BuyUIPanel.BuyButton2");
                Run.WaitLine("BuyWindowsPanel.BuyMoneyLabel: 100");
                Run.Game.Send("click BuyUIPanel.BuyButton2");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "not have enough coins");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                // The store slides away as the coin shop opens; a Cancel before it is gone would race its slide back.
                while (Run.WaitShow("RewardCoinPanel.Label", "1,000").Exists(Line => Line.StartsWith("BuyWindowsPanel."))) System.Threading.Thread.Sleep(100);
                Run.Game.Send("click BuyCoinUIBtnPanel.CancelButton");

                // Back in the store, the weapon bag holds 4; 26 free Bronze Swords fill it to 30, and the next is refused.
                Run.WaitShow("BuyWindowsPanel.BuyMoneyLabel");
                for (int i = 0; i < 26; i++) Run.Game.Send("click BuyUIPanel.BuyButton1");
                Run.WaitLine("BuyUIPanel.Owned: 26");
                Run.Game.Send("click BuyUIPanel.BuyButton1");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "no room in the bag");
                Assert.Equal(29, Array.FindAll(Run.Server.LogLines(), Line => Line.Contains("event TownRequestBuyItemEvent")).Length);
            }
        }

        [Fact]
        public void EnergyAndCoinsBoughtWithGemsShowOnThePlayerBar()
        {
            using (GameRun Run = new GameRun())
            {
                // GM requests first: level 2 (32 energy at most, 30 now) and 1000 more coins, for the Saver's 5 gems.
                using (Player Eve = new Player(Run, "eve@test.com", "Eve"))
                {
                    Eve.Cnt.TriggerCommand(new[] { "town", "setlevel", "2" });
                    Eve.Cnt.TriggerCommand(new[] { "town", "money", "1000" });
                    TownPlayerEntity Town = Eve.Cnt.Town.GetPlayerEntity().CastTo<TownPlayerEntity>();
                    // Its tracker asks the server to complete the Saver; the test waits for that before closing the session.
                    Eve.Pump(() => Town.Level == 2 && Town.Money == 2000 && Array.Exists(Run.Server.LogLines(), Line => Line.Contains("event TownRequestCompleteAchievementEvent")));
                }
                Run.LogIn("eve@test.com");
                // The Saver's box shows on whichever session the server completes it for; here it is closed if it shows.
                List<string> Bar = Run.Show();
                for (DateTime Until = DateTime.Now.AddSeconds(40); !Bar.Contains("GemLabel: 5") || Bar.Exists(Line => Line.Contains("Saver")); Bar = Run.Show())
                {
                    if (DateTime.Now > Until) throw new TimeoutException(string.Join("\n", Bar));
                    if (Bar.Exists(Line => Line.StartsWith("MsgBoxYNIconUIPanel.ContentLabel") && Line.Contains("Saver"))) Run.Game.Send("click MsgBoxYNIconUIPanel.NoButton");
                    System.Threading.Thread.Sleep(300);
                }
                Assert.Contains("PlayerNameLabel: Eve", Bar);
                Assert.Contains("LVLabel: 002", Bar);
                Assert.Contains("EnergyLabel: 30", Bar);
                Assert.Contains("EnergyMaxLabel: 32", Bar);
                Assert.Matches("^TimeLabel: 0[45]:[0-5][0-9]$", Bar.Find(Line => Line.StartsWith("TimeLabel:")));

                // Energy: 5 for 2 gems, over the 32 it may hold, so the shop asks first.
                Run.Game.Send("click PlayerInfoPanel.EnergyButton");
                Run.WaitShow("RealPricePanel.Label");
                Run.Game.Send("click BuyActionUIBtnPanel.OKButton");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "more energy than you can hold");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Bar = Run.WaitLine("EnergyLabel: 32");
                Assert.Contains("GemLabel: 3", Bar);
                Assert.DoesNotContain(Bar, Line => Line.StartsWith("TimeLabel:"));
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("TownRequestPaymentEvent { PayMethod=1, OrderType=2, Value=1 }"));
                Run.Game.Send("click PlayerInfoPanel.EnergyButton");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "energy is already full");
                Run.Game.Send("click MsgBoxOKUIPanel.OKButton");

                // Coins: 1000 for 3 gems, from the bag; the next pack finds too few gems.
                Run.GoToTown("HeroTown");
                Run.Open("Button1", "BagWindowsPanel.MoneyLabel");
                Run.Game.Send("click BagWindowsPanel.MoneyButton");
                Run.WaitShow("RewardCoinPanel.Label");
                Run.Game.Send("click BuyCoinUIBtnPanel.OKButton");
                Run.WaitLine("GemLabel: 0");
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("TownRequestPaymentEvent { PayMethod=1, OrderType=1, Value=1 }"));
                Run.Game.Send("click BuyCoinUIBtnPanel.OKButton");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "not have enough gems");
                Run.Game.Send("click MsgBoxYNUIPanel.NoButton");
                Run.Game.Send("click BuyCoinUIBtnPanel.CancelButton");
                Run.WaitLine("BagWindowsPanel.MoneyLabel: 3000");

                // Gold at the most it may hold (the server caps the GM's gain): a pack would not fit, so the shop says so.
                using (Player Eve = new Player(Run, "eve@test.com", "Eve"))
                {
                    Eve.Cnt.TriggerCommand(new[] { "town", "money", "4294967295" });
                    Eve.Pump(() => Eve.Cnt.Town.GetPlayerEntity().CastTo<TownPlayerEntity>().Money == uint.MaxValue);
                }
                Run.LogIn("eve@test.com");
                Run.GoToTown("HeroTown");
                Run.Open("Button1", "BagWindowsPanel.MoneyLabel");
                Run.Game.Send("click BagWindowsPanel.MoneyButton");
                Run.WaitShow("RewardCoinPanel.Label");
                Run.Game.Send("click BuyCoinUIBtnPanel.OKButton");
                Run.WaitShow("MsgBoxOKUIPanel.ContentLabel", "cannot hold that many coins");
            }
        }

        [Fact]
        public void GemsBoughtWithRealMoneyStayUnpaidAndGrantNothing()
        {
            using (GameRun Run = new GameRun())
            {
                Run.SignUpAndCreate("fay@test.com", "Fay");
                Run.GoToTown("HeroTown");
                Run.Open("Button1", "BagWindowsPanel.MoneyLabel");

                // No gems for coins: the gem shop is offered; its first pack, paid by Alipay.
                Run.Game.Send("click BagWindowsPanel.MoneyButton");
                Run.WaitShow("RewardCoinPanel.Label");
                Run.Game.Send("click BuyCoinUIBtnPanel.OKButton");
                Run.WaitShow("MsgBoxYNUIPanel.ContentLabel", "not have enough gems");
                Run.Game.Send("click MsgBoxYNUIPanel.YesButton");
                Run.WaitShow("RewardDiamondPanel.Label", "10 gems");
                Run.Game.Send("click BuyDiamondUIBtnPanel.OKButton");
                Run.WaitShow("SelectPayUIPanel.PayIcon", "[AliPay]");
                Run.SendAndWaitLog("click SelectPayUIPanel.SelectBtn", "Alipay payment order=1&method=EPM_ALIPAY&price=99: unpaid, no gems");
                Assert.Contains(Run.Server.LogLines(), Line => Line.Contains("payment order=1&method=EPM_ALIPAY&price=99: unpaid, no gems granted"));
                Assert.DoesNotContain(Run.Server.LogLines(), Line => Line.Contains("Gem="));
                Run.WaitLine("GemLabel: 0");

                // The pay screen's Cancel closes it, back to the gem shop.
                Run.Game.Send("click BuyDiamondUIBtnPanel.OKButton");
                Run.WaitShow("SelectPayUIPanel.PayIcon", "[AliPay]");
                Run.Game.Send("click SelectPayUIPanel.CancelBtn");
                Assert.DoesNotContain(Run.WaitShow("RewardDiamondPanel.Label"), Line => Line.StartsWith("SelectPayUIPanel."));
            }
        }
    }
}
