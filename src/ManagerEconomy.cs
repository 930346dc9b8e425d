/*
 * Keeps the player's money and a list of priced actions built at start from saved settings.
 * OnEconomyActionHappened charges or pays the price for an action's current level, raises the
 * level and saves the new state. Upgrade purchases are provisional: their cost accumulates in
 * moneyReturn and their previous level stays in levelBackup. ConfirmTransaction then keeps them,
 * or RejectTransaction refunds the money and restores the levels. Pausing or quitting refunds any
 * pending amount and autosaves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random; 

using System.Linq;


public class ManagerEconomy : MonoBehaviour , IManager
{
	public List<EconomyAction> actions;

	public int money {get; private set;}
	public int moneyReturn {get; private set;}



			#region Initializers
	public void Initialize ()
	{
		LoadMoney();
		InitializeEconomyStates ();
	}

	public TimeSpan RestTimeToAction(int periodInMinutes, DateTime lastHappened)
	{
		TimeSpan period = TimeSpan.FromMinutes(periodInMinutes);
		// For example, a 60-minute period that last happened 45 minutes ago leaves 15 minutes. An
		// action that never happened has lastHappened at DateTime.MinValue, so the elapsed time
		// exceeds any period and the result is zero.
		TimeSpan timeSpent = DateTime.Now - lastHappened;

		if (timeSpent >= period)
		{
			
			return TimeSpan.Zero;
		}

		return (period - timeSpent);
	}

	#endregion

			#region EconomicActions
			
	public void OnEconomyActionHappened (string targetId)
	{
		EconomyAction action = GetAction(targetId);
		if (action == null) return;

		// The price comes from the current level; an upgrade at its top level (sums.Length) has no
		// price left and is not bought again.
		if (action.level >= action.sums.Length) return;
		int sum = action.sums[action.level];

		// Give actions pay the price and others charge it. A price of 100 charged with 150 in the
		// wallet leaves 50; with only 80, AddMoney refuses and MONEY_NOT_ENOUGH is sent.
		sum = action.mode == EconomyMode.Give ? sum : -sum;

		if (!AddMoney (sum))
		{
			Messenger.Broadcast ("MONEY_NOT_ENOUGH", MessengerMode.DONT_REQUIRE_LISTENER);
			return;
		}

		if (targetId.IndexOf ("Car") >= 0)
		{
			Managers.Instance.Player.OpenCar ();
		}

		// Ordinary actions stop at their last index and keep charging that price. Upgrades may
		// step one past it, to sums.Length, which the check above then treats as fully upgraded;
		// for example, sums {100, 200} go from level 0 to 1 to 2.
		int maximalLevel = action.sums.Length-1;

		if (targetId.IndexOf ("Upgrade") >= 0)
		{
			// sum is negative for a charge, so this adds the price to the pending refund: 0 -
			// (-100) = 100.
			SetCashReturn (moneyReturn - sum);
			maximalLevel++;
		}

		if (action.level < maximalLevel) 
		{
			action.level++;
			Managers.Instance.Player.UpgradeLevel (action.id, action.level);
		}

		// Single-price actions and auto-confirmed ones commit immediately; the others keep
		// levelBackup at the old level until ConfirmUpgradesLevel runs.
		if (action.autoConfirmLevel || action.sums.Length == 1) 
		{
			ConfirmLevel (action.id, true);
		}

		if (action.loadingPeriodInMinutes != 0)
		{
			action.lastHappened = DateTime.Now;
			Managers.Instance.Data.UpdateEconomyActionDaytime (action.id, action.lastHappened);
		}

		Messenger<EconomyAction>.Broadcast ("ECONOMY_ACTION_HAPPENED", action, MessengerMode.DONT_REQUIRE_LISTENER);

	}



	public EconomyAction GetAction(string targetId)
	{
		EconomyAction targetAction = actions.Find(x => x.id == targetId);

		// Actions in Nothing mode are treated as missing, so callers get null and
		// OnEconomyActionHappened does nothing for them.
		if (targetAction == null || targetAction.mode == EconomyMode.Nothing) return null;

		return targetAction;

	}

	public int GetActionSum(string targetId)
	{
		EconomyAction targetEconomicValue = GetAction (targetId);

		if (targetEconomicValue == null || targetEconomicValue.mode == EconomyMode.Nothing) return 0;

		int level = targetEconomicValue.level;
		// A fully upgraded part has no price left.
		if (level >= targetEconomicValue.sums.Length) return 0;
		return targetEconomicValue.sums[level];
	}

	private void SetCashReturn (int newValue)
	{
		moneyReturn = newValue;
		Managers.Instance.Data.SetCashReturn (moneyReturn);
	}

	#endregion

			#region ECONOMICAL OBJECT CHANGERS

	public TimeSpan restTimeToEconomicValue(string actionId)
	{
		EconomyAction action = GetAction (actionId);
		return RestTimeToAction (action.loadingPeriodInMinutes, action.lastHappened); 
	}

	public void UpdateEconomyAction (string actionId, int[] newSums)
	{
		EconomyAction action = GetAction (actionId);
		// Replaces only this action's reference; the per-car upgrade actions built from one
		// setting otherwise share one sums array.
		action.sums = newSums;
	}

	#endregion

			#region CASH
	private bool AddMoney (int amount)
	{
		// Refuses any change that would go below zero and leaves money untouched; each accepted
		// change is saved immediately.
		if (money + amount < 0) return false;
		money += amount;
		Managers.Instance.Data.UpdateCash (money);
		return true;
	}
	
	private void ConfirmLevel (string actionId, bool confirm)
	{
		EconomyAction action = GetAction (actionId);

		// Confirming makes the current level the new fallback, while rejecting rolls back to the
		// last confirmed level. The resulting level is saved in both cases.
		if (confirm)
			action.levelBackup = action.level;
		else
			action.level = action.levelBackup;

		Managers.Instance.Data.UpdateEconomyValueLevel (actionId, action.level);
	}

	public void ConfirmUpgradesLevel (bool confirm)
	{
		// Matches every per-car copy, since each copy's id begins with the upgrade setting's id.
		var upgrades = actions.FindAll (x => x.id.IndexOf ("Upgrade") >= 0);
		foreach (var upgrade in upgrades) 
		{
			ConfirmLevel (upgrade.id, confirm);
		}
		Managers.Instance.Player.ConfirmUpgrades (confirm);
	}


	#endregion

			#region LOADING DATA

	void LoadMoney()
	{
		money = Managers.Instance.Data.moneyCurrent;
		moneyReturn = Managers.Instance.Data.moneyReturn;
	}

	void InitializeEconomyStates()
	{
		var economicValues = Managers.Instance.Data.economy.economySettings;
		var allCarSettings = Managers.Instance.Data.carsSettingsInitial.carsInitialSettings;

		for (int i = 0; i < economicValues.Length; i++) 
		{
			EconomicValue ev = economicValues [i];

			// Builds one action per car model, with the id "<setting id> <model>". Its level and
			// timestamp are restored from that id's save, or set to 0 and DateTime.MinValue when
			// there is no save.
			if (ev.id.IndexOf ("Upgrade") >= 0) 
			{
				for (int j = 0; j < allCarSettings.Length; j++) 
				{
                    var save = Managers.Instance.Data.GetActionSave (ev.id + " " + allCarSettings[j].model);
					var action = new EconomyAction ()
					{ 
						id = ev.id + " " + allCarSettings [j].model,
						loadingPeriodInMinutes = ev.loadingPeriodInMinutes,
						sums = ev.sums,
                        autoConfirmMoney = ev.autoConfirmMoney,
                        autoConfirmLevel = ev.autoConfirmLevel,
                        mode = ev.mode,
						lastHappened = save == null ? DateTime.MinValue : save.lastHappened,
						level = save == null ? 0 : save.level,
                        levelBackup = save == null ? 0 : save.level
						
					};
					actions.Add (action);
				}
            }
            else if (ev.id.IndexOf("Level Completed") >= 0)
            {
                // Each reward becomes its own single-price action with a 1-based suffix: sums {50,
                // 80} give "<id> 1" at 50 and "<id> 2" at 80. They start unsaved at level 0.
                for (int j = 0; j < ev.sums.Length; j++)
                {
                    var action = new EconomyAction()
                    {
                        id = ev.id + " " + (j+1).ToString(),
						loadingPeriodInMinutes = ev.loadingPeriodInMinutes,
                        sums = new int[] {ev.sums[j]},
                        autoConfirmMoney = ev.autoConfirmMoney,
                        autoConfirmLevel = ev.autoConfirmLevel,
                        mode = ev.mode,
                        lastHappened = DateTime.MinValue,
                        level = 0,
                        levelBackup = 0
                    };
                    actions.Add(action);
                }
            }
            else 
			{
                var save = Managers.Instance.Data.GetActionSave(ev.id);
				// If the last entry is older than twice the gift period, the save is dropped, so
				// the gift starts over at level 0 and is available at once. With a 1440-minute
				// period, that threshold is 2880 minutes.
				if (ev.id == "Everyday Gift" && 
					DateTime.Now - Managers.Instance.Data.lastEnter > TimeSpan.FromMinutes(2*ev.loadingPeriodInMinutes))
				{
					save = null;
				}
			
				var action = new EconomyAction ()
				{ 
					id = ev.id,
					loadingPeriodInMinutes = ev.loadingPeriodInMinutes,
					sums = ev.sums,
                    autoConfirmMoney = ev.autoConfirmMoney,
                    autoConfirmLevel = ev.autoConfirmLevel,
                    mode = ev.mode,
					lastHappened = save == null ? DateTime.MinValue : save.lastHappened,
					level = save == null ? 0 : save.level,
                    levelBackup = save == null ? 0 : save.level

				};
				actions.Add (action);
			}

		}

        // Each car is a one-time Grab at its cost; having a single price, it is confirmed as soon
        // as it is bought.
        for (int i = 0; i < allCarSettings.Length; i++)
        {
            var action = new EconomyAction()
            {
                id = "Car " + allCarSettings[i].model,
                loadingPeriodInMinutes = 0,
                sums = new[] { allCarSettings[i].cost },
                autoConfirmMoney = true,
                autoConfirmLevel = true,
                mode = EconomyMode.Grab,
                lastHappened = DateTime.MinValue,
                level = 0
            };
            actions.Add(action);
        }

		var challenge =  new EconomyAction()
		{
			id = "Daily Challenge",
			loadingPeriodInMinutes = 0,
			sums = new []{ Managers.Instance.Game.dailyChallenge.reward},
			autoConfirmMoney = true,
			autoConfirmLevel = true,
			mode = EconomyMode.Give,
			lastHappened = DateTime.MinValue,
			level = 0
		};
		actions.Add (challenge);

	}

	void ReturnMoney()
	{
		if (moneyReturn > 0) 
		{
			AddMoney (moneyReturn);
			SetCashReturn (0);
		}
	}

	#endregion

	public void ConfirmTransaction()
	{
		SetCashReturn (0);
		ConfirmUpgradesLevel (true);
	}

	/// <summary>
	/// Undoes pending purchases: refunds their money and restores upgrade levels from levelBackup.
	/// </summary>
	public void RejectTransaction()
	{
		ReturnMoney ();
		ConfirmUpgradesLevel (false);
	}

    void OnApplicationPause (bool state)
    {
        if (state) ExitEvents();
    }

    void OnApplicationQuit ()
    {
        ExitEvents();
    }

    void ExitEvents ()
    {
        ReturnMoney();
		// Resets the saved level of this action to 0 on every exit, after the pending refund has
		// been paid back.
		Managers.Instance.Data.UpdateEconomyValueLevel("Earn from Rewarded Video", 0);
        Managers.Instance.Data.AutoSave();
    }
}
