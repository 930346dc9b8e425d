/*
 * Boots a fresh game and checks that the first start writes Data.dat with the starting values:
 * 5000 money, level 1 and three cars. It then checks that loading the Menu scene keeps the single
 * Managers instance rather than making a second one.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void LoaderCreatesManagersOnceAndTheyInitializeInOrderFromTheSettings()
	{
		Boot();

		Assert.True(File.Exists(Path.Combine(dataPath, "Data.dat")));
		Assert.Equal(5000, M.Data.moneyCurrent);
		Assert.Equal(1, M.Game.levelMax);
		Assert.Equal(5000, M.Economy.money);
		Assert.Equal(new[] { "Bullet", "Thunder", "Viper" }, M.Player.carSettings.Select(c => c.model));
		Assert.Equal(1, M.Data.firstRun);
		Assert.NotNull(M.Economy.GetAction("Upgrade Speed Viper"));
		Assert.False(M.Game.dailyChallenge.lastGenerated == System.DateTime.MinValue);

		var first = M;
		GameHost.Click("Managers", "Menu");
		EngineHost.Run(1f);
		Assert.Equal("Menu", EngineHost.sceneName);
		Assert.Same(first, M);
		Assert.Single(Object.FindObjectsOfType<Managers>());
	}
}
