/*
 * Drives the economy and the garage through Managers: rewards and the daily gift's cooldown,
 * upgrade payments held in moneyReturn until they are confirmed, rejected or refunded on pause,
 * car purchases, refused payments, and whether an older save's gift state survives time away. Most
 * tests boot from an empty data folder, so money starts at 5000 and only Bullet is owned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests : GameTest
{
	[Fact]
	public void RewardsCooldownUpgradesPriceChangeRefundOnExitAndCarPurchase()
	{
		Boot();
		// Twenty-four rewarded videos take money from 5000 to 11000, so each pays 250. The gift
		// then pays 100, and its wait restarts at a full day of 1440 minutes.
		for (int i = 0; i < 24; i++)
			M.Economy.OnEconomyActionHappened("Earn from Rewarded Video");
		Assert.Equal(11000, M.Economy.money);
		Assert.Equal(TimeSpan.Zero, M.Economy.restTimeToEconomicValue("Everyday Gift"));
		GameHost.Click("Managers", "OnEconomyActionHappened", "Everyday Gift");
		Assert.Equal(11100, M.Economy.money);
		Assert.InRange(M.Economy.restTimeToEconomicValue("Everyday Gift").TotalMinutes, 1439.9, 1440);

		// Bullet's first speed level costs 500 and is held in moneyReturn until
		// ConfirmTransaction, which also writes the level to both the action save and the car
		// save.
		GameHost.Click("Managers", "OnEconomyActionHappened", "Upgrade Speed Bullet");
		var speed = M.Economy.GetAction("Upgrade Speed Bullet");
		Assert.Equal(10600, M.Economy.money);
		Assert.Equal(1, speed.level);
		Assert.Equal(500, M.Economy.moneyReturn);
		M.Economy.ConfirmTransaction();
		Assert.Equal(0, M.Economy.moneyReturn);
		Assert.Equal(1, M.Data.GetActionSave("Upgrade Speed Bullet").level);
		Assert.Equal(1, M.Data.GetCarSave("Bullet").upgrades.speed);

		// With the price table replaced, the next level costs the table's second entry, 200.
		// Pausing the app refunds that unconfirmed payment, so money goes back to 10600.
		M.Economy.UpdateEconomyAction("Upgrade Speed Bullet", new[] { 100, 200, 300, 400, 500 });
		M.Economy.OnEconomyActionHappened("Upgrade Speed Bullet");
		Assert.Equal(10400, M.Economy.money);
		Assert.Equal(200, M.Economy.moneyReturn);
		M.SendMessage("OnApplicationPause", true);
		Assert.Equal(10600, M.Economy.money);
		Assert.Equal(0, M.Economy.moneyReturn);

		// Thunder costs 10000 here, taking money from 10600 to 600. The purchase marks it
		// available in both the player's settings and the save.
		M.Player.SetCar("Thunder");
		GameHost.Click("Managers", "OnEconomyActionHappened", "Car Thunder");
		Assert.Equal(600, M.Economy.money);
		Assert.True(M.Player.GetCarSettings("Thunder").available);
		Assert.True(M.Data.GetCarSave("Thunder").available);
	}

	[Fact]
	public void GarageCarsUpgradeLevelsCharacteristicsBarsAndConfirmOrCancel()
	{
		Boot();
		Assert.Equal(new[] { true, false, false }, M.Player.carSettings.Select(c => c.available));
		M.Player.SetCar("Thunder");
		Assert.Equal(200f, M.Player.CalculateCarCharacteristic().maximumSpeed.min);
		// Two speed levels lift Thunder's minimum top speed from 200 to 218, which is 9 per level.
		// The current bar reflects the pending 218 while the saved bar still reflects 200. In the
		// expected values these appear as 68 and 50 over 150, on top of a 0.5 floor.
		M.Player.UpgradeLevel("Upgrade Speed Thunder", 2);
		Assert.True(M.Player.UpgradeChanged());
		Assert.Equal(218f, M.Player.CalculateCarCharacteristic().maximumSpeed.min, 3);
		Assert.Equal(0.5f + 0.5f * 68f / 150f, M.Player.GetVizualParameterCurrent("Thunder", "Speed"), 3);
		Assert.Equal(0.5f + 0.5f * 50f / 150f, M.Player.GetVizualParameterSaved("Thunder", "Speed"), 3);

		// ConfirmUpgrades(false) drops pending levels back to the saved ones.
		// ConfirmUpgrades(true) writes them to the save, after which the current and saved bars
		// agree.
		M.Player.ConfirmUpgrades(false);
		Assert.False(M.Player.UpgradeChanged());
		Assert.Equal(0, M.Player.GetCarSettings("Thunder").upgrades.speed);
		M.Player.UpgradeLevel("Upgrade Speed Thunder", 2);
		M.Player.ConfirmUpgrades(true);
		Assert.False(M.Player.UpgradeChanged());
		Assert.Equal(2, M.Data.GetCarSave("Thunder").upgrades.speed);
		Assert.Equal(M.Player.GetVizualParameterCurrent("Thunder", "Speed"), M.Player.GetVizualParameterSaved("Thunder", "Speed"));

		// Maxing every car's parameters, passed together as one string, must keep both bars inside
		// [0.5, 1].
		foreach (var car in M.Player.carSettings)
		{
			M.Player.SetCar(car.model);
			M.Player.UpgradeLevel("Acceleration Speed Steering Nitro Brakes", M.Player.upgradesCount);
			foreach (var parameter in M.Player.gameParameters)
			{
				Assert.InRange(M.Player.GetVizualParameterSaved(car.model, parameter), 0.5f, 1f);
				Assert.InRange(M.Player.GetVizualParameterCurrent(car.model, parameter), 0.5f, 1f);
			}
		}
	}

	[Fact]
	public void PaymentTheBalanceCannotCoverIsRefusedAndChangesNothing()
	{
		Boot();
		int refused = 0;
		Messenger.AddListener("MONEY_NOT_ENOUGH", () => refused++);
		// Four speed levels spend exactly the starting 5000. The fifth call finds 0, is refused
		// once through MONEY_NOT_ENOUGH, and leaves the level, money and moneyReturn as they were.
		for (int i = 0; i < 5; i++)
			M.Economy.OnEconomyActionHappened("Upgrade Speed Bullet");
		Assert.Equal(1, refused);
		Assert.Equal(0, M.Economy.money);
		Assert.Equal(4, M.Economy.GetAction("Upgrade Speed Bullet").level);
		Assert.Equal(4, M.Player.GetCarSettings("Bullet").upgrades.speed);
		Assert.Equal(5000, M.Economy.moneyReturn);

		M.Economy.ConfirmTransaction();
		// With nothing left, buying Viper is refused as well and leaves it unowned at level 0.
		M.Player.SetCar("Viper");
		M.Economy.OnEconomyActionHappened("Car Viper");
		Assert.Equal(2, refused);
		Assert.Equal(0, M.Economy.money);
		Assert.False(M.Player.GetCarSettings("Viper").available);
		Assert.Equal(0, M.Economy.GetAction("Car Viper").level);

		// Thirteen videos bring in 3250. After the two upgrade calls, 250 remains with no new
		// refusal, the level stops at 5, and GetActionSum reports 0 for it.
		for (int i = 0; i < 13; i++)
			M.Economy.OnEconomyActionHappened("Earn from Rewarded Video");
		M.Economy.OnEconomyActionHappened("Upgrade Speed Bullet");
		M.Economy.OnEconomyActionHappened("Upgrade Speed Bullet");
		Assert.Equal((250, 2), (M.Economy.money, refused));
		Assert.Equal(5, M.Economy.GetAction("Upgrade Speed Bullet").level);
		Assert.Equal(0, M.Economy.GetActionSum("Upgrade Speed Bullet"));
	}

	[Fact]
	public void RejectedUpgradesRefundWhatWasPaidAndRestoreTheConfirmedLevels()
	{
		Boot();
		// Nitro's first level (400) is confirmed, so only the later payments are pending: 800 for
		// nitro's second level, plus 500 and 1000 for two speed levels, which makes 2300 in
		// moneyReturn.
		M.Economy.OnEconomyActionHappened("Upgrade Nitro Bullet");
		M.Economy.ConfirmTransaction();
		M.Economy.OnEconomyActionHappened("Upgrade Nitro Bullet");
		M.Economy.OnEconomyActionHappened("Upgrade Speed Bullet");
		M.Economy.OnEconomyActionHappened("Upgrade Speed Bullet");
		Assert.Equal(5000 - 400 - 800 - 500 - 1000, M.Economy.money);
		Assert.Equal(2300, M.Economy.moneyReturn);

		// Rejecting returns the 2300, bringing money to 4600. It also restores the confirmed
		// levels, nitro 1 and speed 0, in both the economy actions and the car's upgrades.
		M.Economy.RejectTransaction();
		Assert.Equal(4600, M.Economy.money);
		Assert.Equal(0, M.Economy.moneyReturn);
		Assert.Equal(1, M.Economy.GetAction("Upgrade Nitro Bullet").level);
		Assert.Equal(0, M.Economy.GetAction("Upgrade Speed Bullet").level);
		var upgrades = M.Player.GetCarSettings("Bullet").upgrades;
		Assert.Equal((1, 0), (upgrades.nitro, upgrades.speed));
		Assert.False(M.Player.UpgradeChanged());
	}

	/// <summary>A save written before the optional keys (last level and car) existed.</summary>
	void WriteSave(double minutesAway)
	{
		// The gift was last taken 60 minutes ago at level 2 in every save written here.
		// minutesAway moves only the last-enter time, so that time is all the two boots below
		// differ in.
		var gift = new EconomyActionSave { id = "Everyday Gift", level = 2, lastHappened = DateTime.Now.AddMinutes(-60) };
		DataSerializer.WriteBinaryFile(new Dictionary<string, object>
		{
			{ "Cash Current", 7000 }, { "Level Maximum", 3 }, { "Cars Parameters", new List<CarSave>() },
			{ "Economy Actions States", new List<EconomyActionSave> { gift } }, { "Daily Challenge", new DailyChallenge() },
			{ "Last Enter", DateTime.Now.AddMinutes(-minutesAway) }
		}, Path.Combine(Application.persistentDataPath, "Data.dat"));
	}

	[Fact]
	public void EverydayGiftStateIsDroppedAfterTwoPeriodsAwayFromAnOlderSave()
	{
		// 2870 minutes is under two 1440-minute periods, so the gift keeps level 2. Its wait is
		// 1440 minus the 60 minutes already passed, giving 1380. The missing optional keys give
		// last level 1 and the car Bullet.
		WriteSave(2870);
		Boot();
		Assert.Equal(7000, M.Economy.money);
		Assert.Equal(3, M.Game.levelMax);
		Assert.Equal((1, "Bullet"), (M.Data.levelLastPlayed, M.Player.car));
		Assert.Equal(2, M.Economy.GetAction("Everyday Gift").level);
		Assert.InRange(M.Economy.restTimeToEconomicValue("Everyday Gift").TotalMinutes, 1379, 1380);

		// 2890 minutes passes 2880, so the gift's state is dropped: level 0, no wait, and it pays
		// 100 again.
		WriteSave(2890);
		Boot();
		Assert.Equal(7000, M.Economy.money);
		Assert.Equal(0, M.Economy.GetAction("Everyday Gift").level);
		Assert.Equal(TimeSpan.Zero, M.Economy.restTimeToEconomicValue("Everyday Gift"));
		M.Economy.OnEconomyActionHappened("Everyday Gift");
		Assert.Equal(7100, M.Economy.money);
	}
}
