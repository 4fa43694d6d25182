/*
 * Exercises pack slots, unlock timers and opening through the pack manager, the store, the wallet
 * and the workshop. Start boots the game, optionally shifts the unbiased clock by later seconds,
 * and turns off automatic time updates. It then caches the managers and can push the packs page;
 * calling it again reboots from the save. Text reads labels under the slots list. Cards sums the
 * workshop's card counts over every tower and hero. SLOT prefixes tap commands for a slot.
 */
using App;
using LorvaTor;
using Player;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
	public class PackTests : EngineTest
	{
		const string SLOT = "tap Packs/Section/List/Slots/Slot";
		PackManager packs;
		Wallet wallet;
		Workshop workshop;

		void Start(bool section = true, int later = 0)
		{
			Player.Game.Start();
			UnbiasedTime.Instance.timeOffset = -later;
			WaitForTime();
			Get<TimeManager>().autoUpdate = false;
			packs = Get<PackManager>();
			wallet = Get<Wallet>();
			workshop = Get<Workshop>();
			if (section)
				Get<Scenes>().Push(SceneList.PACKS);
			Engine.Run(1);
		}

		static string Text(string path)
		{
			return Commands.Find("Packs/Section/List/Slots/" + path).GetComponent<Text>().text;
		}

		int Cards()
		{
			var count = 0;
			foreach (var unit in SceneList.towers.list)
				count += workshop.GetItem(unit);
			foreach (var unit in SceneList.heroes.list)
				count += workshop.GetItem(unit);
			return count;
		}

		[Fact]
		public void J21_BoughtPackTakesAFreeSlotAndAFullRowRefusesTheBuy()
		{
			Start(false);
			var store = Get<Store>();
			var wood = SceneList.storeItems.Find(item => item.id == "pack_wood");
			var errors = "";
			// All slots but the last are filled, so the first wood buy takes that slot and the
			// second fails with no_free_slot.
			packs.Give(SceneList.packs[1], SceneList.PACK_SLOTS - 1);
			store.Buy(wood, t => errors += t.error);
			store.Buy(wood, t => errors += t.error);
			Assert.Equal("no_free_slot", errors);
			// A hard balance of 20 shows that only one purchase was charged.
			Assert.Equal(20, wallet.hard);
			Assert.Same(SceneList.packs[0], packs.GetPackItemBySlot(SceneList.PACK_SLOTS - 1).packRef);
			Assert.True(packs.IsFull());
			// With the row full, Give returns null.
			Assert.Null(packs.Give(SceneList.packs[0]));
		}

		[Fact]
		public void J21_AchievementPackWithAllSlotsTakenSendsToThePacks()
		{
			AchievementTests.Boot();
			Player.Game.Start(Hub.SCENE);
			Engine.Run(1);
			// Every slot is filled, so collecting the achievement's pack offers the go-to-packs
			// popup and leaves the achievement uncollected.
			Get<PackManager>().Give(SceneList.packs[1], SceneList.PACK_SLOTS);
			SceneList.levels[0].achievements.winLevel.Complete();
			Tap("Hub/Menu/Buttons/achievements", "Hub/Pages/Sections/achievements/Section/List/Item(Clone)/Collect/Button");
			Assert.Equal("packs_full_title", Commands.Find("GoToPackPopup/window/Title").GetComponent<I2.Loc.Localize>().Term);
			Tap("GoToPackPopup/window/Go");
			Assert.Equal("packs", Hub.main.currentSection.id);
			Assert.Equal(SceneList.PACK_SLOTS, Get<PackManager>().state.items.Count);
			Assert.False(SceneList.levels[0].achievements.winLevel.state.collected);
		}

		[Fact]
		public void J21_AClosedPacksPagesSlotsAreLetGo()
		{
			Start(false);
			packs.Give(SceneList.packs[0]);
			// The slot fetched while the page is open must be let go once the page is removed and
			// another second has run.
			Assert.True(LetGo(() =>
			{
				Get<Scenes>().Push(SceneList.PACKS);
				Engine.Run(1);
				var slot = Commands.Find("Packs/Section/List/Slots/Slot1").GetComponent<PackListItem>();
				Get<Scenes>().Remove(SceneList.PACKS);
				Engine.Run(1);
				return slot;
			}));
		}

		[Fact]
		public void J22_OneTimerAtATimeTheOtherIsSpedUpForHard()
		{
			Start();
			packs.Give(SceneList.packs[0], 2);
			Engine.Run(1);
			// Slot 1 starts unlocking, and after 10 seconds its timer reads 0:09.
			Commands.Run(SLOT + "1/footer/unlock");
			Commands.Run("wait 10");
			Assert.Equal("0:09", Text("Slot1/Timer"));
			// Unlocking slot 2 while slot 1 runs offers a speed-up for 10 hard. Buying it opens
			// that pack, empties the second slot and leaves 50 − 10 = 40 plus the pack's hard
			// content.
			Commands.Run(SLOT + "2/footer/unlock");
			Assert.Equal("pack_onlyOne", Commands.Find("ShopPopup/window/Message").GetComponent<I2.Loc.Localize>().Term);
			Assert.Equal("10", Commands.Find("ShopPopup/window/Price").GetComponent<Text>().text);
			Commands.Run("tap ShopPopup/window/Buy");
			Commands.Run("wait 3");
			Assert.Equal(40 + Get<PackPopup>().contents.hard, wallet.hard);
			Assert.Null(packs.GetPackItemBySlot(1));

			var item = packs.GetPackItemBySlot(0);
			var done = true;
			// With the wallet drained, Accelerate reports failure and the first pack keeps
			// unlocking.
			wallet.Debit(wallet.hard, Store.Currency.hard, new Wallet.UpdateReason("test"));
			packs.Accelerate(item, (i, ok, t) => done = ok);
			Assert.False(done);
			Assert.True(item.IsUnlocking());
		}

		[Fact]
		public void J22_TimerGoesOnFromWhereItWasAfterARestart()
		{
			Start();
			packs.Give(SceneList.packs[0]);
			Engine.Run(1);
			Commands.Run(SLOT + "1/footer/unlock");
			Commands.Run("wait 10");
			// The reboot reads the running timer from the save, so it goes on from where it was
			// rather than starting over.
			Start();
			Assert.InRange(packs.GetPackItemBySlot(0).timer.remaining, 7f, 9f);
		}

		[Fact]
		public void J23_OpeningShowsTheCardsAndTheWorkshopGetsThem()
		{
			Start();
			var before = Cards();
			packs.Give(SceneList.packs[0]);
			Engine.Run(1);
			Commands.Run(SLOT + "1/footer/unlock");
			// Twenty-one seconds make the pack ready to open, and three more let the popup show
			// its contents.
			Commands.Run("wait 21");
			Commands.Run(SLOT + "1/footer/open");
			Commands.Run("wait 3");
			var contents = Get<PackPopup>().contents;
			var first = (UnitType)contents.uniqueItems[0];
			// The first item's label carries its own count.
			Assert.Equal("X<color=#8cf239>" + contents.uniqueItemsCount[first] + "</color>", Commands.Find("PackPopup/window/Items/PackItem(Clone)/Count").GetComponent<Text>().text);
			var total = 0;
			foreach (var count in contents.uniqueItemsCount.Values)
				total += count;
			// The pack yields 3 to 5 cards in total, and the workshop grows by exactly that total.
			Assert.InRange(total, 3, 5);
			Assert.Equal(before + total, Cards());
			Assert.Equal(50 + contents.hard, wallet.hard);
			// Back is sent up to ten times until the popup closes; after that the slot is empty
			// and no best pack remains.
			for (int i = 0; i < 10 && Commands.Find("PackPopup") != null; i++)
				Commands.Run("back");
			Assert.Null(Commands.Find("PackPopup"));
			Assert.Null(packs.GetPackItemBySlot(0));
			Assert.Null(Get<Packs>().GetBestPackItem());
		}

		[Fact]
		public void PageIsWholeWhenItLoadsWhileAPackUnlocks()
		{
			Start(false);
			// A pack left unlocking across a reboot still gets its speedup footer when the page
			// loads.
			packs.Unlock(packs.Give(SceneList.packs[0]), true);
			Engine.Run(1);
			Start();
			Assert.NotNull(Commands.Find("Packs/Section/List/Slots/Slot1/footer/speedup"));
		}

		[Fact]
		public void SlotsAndTimersAreSavedAndOnlyReadyPacksOpen()
		{
			Start(false);
			packs.Give(SceneList.packs[0]);
			var item = packs.Give(SceneList.packs[1]);
			// A locked pack cannot be opened, so Open returns null.
			Assert.Null(packs.Open(item));
			packs.Unlock(item, true);
			Engine.Run(1);
			// Rebooting 30 seconds later leaves the gold pack's timer between 560 and 575 seconds,
			// while the pack that was never unlocked has no timer.
			Start(false, 30);
			item = packs.GetPackItemBySlot(1);
			Assert.Equal("gold", item.packRef.id);
			Assert.InRange(item.timer.remaining, 560f, 575f);
			Assert.Null(packs.GetPackItemBySlot(0).timer);
		}

		[Fact]
		public void GiveAndOpenSkipsTheSlotsAndTheFillerFactorScalesTheContents()
		{
			Start(false);
			// The pack asset is cloned so that changing fillerFactor leaves the shared SceneList
			// entry untouched.
			var pack = Object.Instantiate(SceneList.packs[1]);
			pack.fillerFactor = 0.5f;
			var before = Cards();
			// GiveAndOpen leaves slot 0 empty and opens at once. At a filler factor of 0.5 it
			// gives 8 to 10 cards and 100 to 200 soft coins on top of the starting 200.
			var item = packs.GiveAndOpen(pack, 2);
			Assert.Null(packs.GetPackItemBySlot(0));
			Assert.True(item.isOpening);
			Assert.InRange(Cards() - before, 8, 10);
			Assert.InRange(item.contents.soft, 100, 200);
			Assert.Equal(200 + item.contents.soft, wallet.soft);
		}
	}
}
