/*
 * Holds the WorkshopTests helpers and the tests of the workshop model and its list and popup
 * screens. Start launches the game and caches the Workshop and the Wallet, and OpenWorkshop pushes
 * the scene and caches it, so Item needs both to have run. Units are looked up by id among the
 * towers first, then the heroes. Give adds cards and then unlocks bonuses, asserting that each
 * unlock succeeds.
 */
using App;
using LorvaTor;
using Player;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
	public partial class WorkshopTests
	{
		Workshop workshop;
		Wallet wallet;
		WorkshopScene scene;

		static UnitType Unit(string id)
		{
			// The cast lets ?? combine both lists. The result is null when neither list has the
			// id.
			return (UnitType)SceneList.towers.GetById(id) ?? SceneList.heroes.GetById(id);
		}

		void Start()
		{
			Player.Game.Start();
			Engine.Run(1);
			workshop = Get<Workshop>();
			wallet = Get<Wallet>();
		}

		void Give(string id, int items, int bonuses = 0)
		{
			workshop.AddItem(Unit(id), items);
			for (int i = 0; i < bonuses; i++)
				Assert.True(workshop.UnlockNextBonus(Unit(id)));
		}

		void OpenWorkshop()
		{
			Get<Scenes>().Push(WorkshopScene.SCENE);
			Engine.Run(1);
			scene = Get<WorkshopScene>();
		}

		WorkshopListItem Item(string id)
		{
			return scene.GetItem(Unit(id));
		}

		static WorkshopPopup OpenKnight()
		{
			Assert.StartsWith("tapped", Commands.Run("tap Workshop/Section/Scroll/Content/Heroes/Items/knight"));
			return Get<WorkshopPopup>();
		}

		[Fact]
		public void J24_ListShowsLockedProgressReadyAndMaxedUnitsWithBadges()
		{
			Start();
			// Beam gets 16 cards and 3 bonuses, which maxes it. Its level text reads 4.
			Give("beam", 16, 3);
			OpenWorkshop();
			Assert.True(Item("cannon").lockIcon.activeSelf);
			Assert.Equal("Find it in a pack", Item("cannon").label.GetComponent<Text>().text);
			// Archer starts with one of the two cards it needs.
			Assert.Equal("1/2", Item("archer").progress.counter.text);
			Assert.True(Item("knight").footers.ready.gameObject.activeSelf && Item("knight").arrow.gameObject.activeSelf);
			Assert.True(Item("beam").CheckIcon.activeSelf);
			Assert.Equal("4", Item("beam").level.text);
			Assert.Equal(1, scene.notifications);
		}

		[Fact]
		public void J24_AClosedWorkshopsItemsAreLetGo()
		{
			Start();
			// no item ready: a ready item's shine loops on
			Give("knight", 0, 1);
			Assert.True(LetGo(() =>
			{
				OpenWorkshop();
				var item = Item("archer");
				// The field is cleared so the test object doesn't keep the list alive. LetGo
				// passes only if nothing else holds the item after the scene is removed.
				scene = null;
				Get<Scenes>().Remove(WorkshopScene.SCENE);
				Engine.Run(1);
				return item;
			}));
		}

		[Fact]
		public void J25_J26_PopupShowsTheUnitAndAnUpgradeRaisesItsStatsForCoins()
		{
			Start();
			OpenWorkshop();
			var popup = OpenKnight();
			Assert.Equal("Knight", popup.title.GetComponent<Text>().text);
			Assert.Equal("1", popup.stars.text);
			// The health box is the fourth child of the stats container. It shows 120 with a +20
			// preview.
			var health = popup.stats.container.GetChild(3).GetComponent<StatsBoxItem>();
			Assert.Equal("120", health.text.text);
			Assert.Equal("+20", health.previewText.text);

			int soft = wallet.soft;
			Commands.Run("tap WorkshopPopup/window/Upgrade/Button");
			Engine.Run(2);
			// The upgrade costs 50 soft and spends the knight's card. Health moves to the
			// previewed 140 and the stars go from 1 to 2.
			Assert.Equal(soft - 50, wallet.soft);
			Assert.Equal(1, workshop.GetBonus(Unit("knight")));
			Assert.Equal(0, workshop.GetItem(Unit("knight")));
			Assert.Equal("140", health.text.text);
			Assert.Equal("2", popup.stars.text);
		}

		[Fact]
		public void J26_UpgradeInAReopenedWorkshopReachesOnlyTheLiveList()
		{
			Start();
			OpenWorkshop();
			// After opening, closing and reopening, the upgrade must reach the live list without
			// any error from the closed one.
			Get<Scenes>().Remove(WorkshopScene.SCENE);
			Engine.Run(1);
			OpenWorkshop();
			var errors = Engine.errors;
			OpenKnight();
			Commands.Run("tap WorkshopPopup/window/Upgrade/Button");
			Engine.Run(2);
			Assert.Equal(errors, Engine.errors);
			Assert.Equal("2", Item("knight").level.text);
		}

		[Fact]
		public void J26_UpgradeWithoutCoinsSendsToTheShop()
		{
			Start();
			// With all soft spent, the upgrade closes the popup and opens GoToShopPopup instead,
			// and the bonus stays 0.
			wallet.Debit(wallet.soft, Store.Currency.soft, new Wallet.UpdateReason("test"));
			OpenWorkshop();
			OpenKnight();
			Commands.Run("tap WorkshopPopup/window/Upgrade/Button");
			Engine.Run(1);
			Assert.Equal(0, workshop.GetBonus(Unit("knight")));
			Assert.False(SceneManager.GetSceneByName(WorkshopPopup.SCENE).isLoaded);
			Assert.True(SceneManager.GetSceneByName("GoToShopPopup").isLoaded);
		}

		[Fact]
		public void J27_DoubleTapCyclesThroughUpgradableUnitsOnly()
		{
			Start();
			Give("cannon", 2);
			Give("beam", 16, 3);
			OpenWorkshop();
			// Each double tap scales up the next upgradable unit: knight, cannon, then knight
			// again, skipping the maxed beam. At 0.4 seconds the item is still enlarged, and the
			// extra 0.5 seconds lets it settle before the next tap.
			foreach (var id in new[] { "knight", "cannon", "knight" })
			{
				scene.OnDoubleTap();
				Engine.Run(0.4f);
				Assert.True(Item(id).image.transform.localScale.x > 1.01f, id);
				Engine.Run(0.5f);
			}
		}

		[Fact]
		public void J27_ScrollCentresTheItemOnAScaledCanvas()
		{
			Start();
			OpenWorkshop();
			// With the root at half scale, 1000-high content and the item at -450, centring the
			// item must give a normalized position of 0.5.
			scene.transform.root.localScale = new Vector3(0.5f, 0.5f, 1);
			scene.verticalScroll.content.sizeDelta = new Vector2(100, 1000);
			Item("knight").transform.localPosition = new Vector3(0, -450, 0);
			scene.ScrollTo(Item("knight"));
			Engine.Run(1);
			Assert.Equal(0.5f, scene.verticalScroll.verticalNormalizedPosition, 3);
		}

		[Fact]
		public void NewGameCardsThenBonusesSpendThemUntilMaxedAndAllStaysAfterRestart()
		{
			Start();
			var cannon = Unit("cannon");
			var knight = Unit("knight");
			// A new game has one archer card and a locked cannon that can't be upgraded. Three
			// cannon cards unlock it with 2 needed for its next bonus.
			Assert.Equal(1, workshop.GetItem(Unit("archer")));
			Assert.True(workshop.UpdateState(cannon).IsLocked());
			Assert.False(workshop.UnlockNextBonus(cannon));
			Give("cannon", 3);
			Assert.True(cannon.state.isNew && !cannon.state.IsLocked() && cannon.state.max == 2);
			// Knight is the first unit that can be upgraded before cannon is. After both upgrades
			// cannon can't afford another, so none is left.
			Assert.Same(knight, workshop.GetFirstUpgradeable());
			Assert.True(workshop.UnlockNextBonus(knight));
			Assert.Same(cannon, workshop.GetFirstUpgradeable());
			Assert.True(workshop.UnlockNextBonus(cannon));
			Assert.False(workshop.UnlockNextBonus(cannon));
			Assert.Null(workshop.GetFirstUpgradeable());
			// 100 more cards and two more bonuses max the cannon: its cost is -1 and further
			// unlocks fail. Of the 103 cards given, 16 were spent over its three bonuses, so 87
			// remain after the restart.
			Give("cannon", 100, 2);
			Assert.Equal(-1, workshop.GetBonusItemCost(cannon));
			Assert.False(workshop.UnlockNextBonus(cannon, 0));
			Engine.Run(1);

			Start();
			Assert.Equal(3, workshop.GetBonus(Unit("cannon")));
			Assert.Equal(87, workshop.GetItem(Unit("cannon")));
			Assert.Equal(-1, Unit("cannon").state.max);
			Assert.Equal(0, workshop.GetItem(Unit("knight")));
		}
	}
}
