/*
 * Drives the shop screen through tap commands and checks its prices, its purchases and the wallet.
 * Each UI test calls OpenShop first, because the helpers read the Wallet it caches in a field. Buy
 * only opens the confirmation popup, and the debit happens when ShopPopup's Buy is tapped.
 * AssertWallet compares the wallet's numbers and the on-screen counters together, so a value that
 * changes in only one of them fails. The last tests call Wallet, MainResources and
 * ResourceGroupIcons directly to pin their rules.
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
	public class ShopTests : EngineTest
	{
		Wallet wallet;

		/// <summary>
		/// Engine.errors is read before the scene push and compared after one more second, so any
		/// error logged while the shop loads fails the test. Calling this a second time runs
		/// Game.Start again, which is how J18 checks that the wallet survives a restart.
		/// </summary>
		void OpenShop()
		{
			Player.Game.Start();
			Engine.Run(1);
			var errors = Engine.errors;
			Get<Scenes>().Push(SceneList.SHOP);
			Engine.Run(1);
			Assert.Equal(errors, Engine.errors);
			wallet = Get<Wallet>();
		}

		/// <summary>
		/// Builds the hierarchy path from the section and the item id, e.g. Item("Soft",
		/// "soft_small") finds Shop/Section/Soft/container/soft_small.
		/// </summary>
		static ShopListItem Item(string list, string id)
		{
			return Commands.Find("Shop/Section/" + list + "/container/" + id).GetComponent<ShopListItem>();
		}

		static void Buy(string list, string id)
		{
			// A wrong path fails here on the command's reply instead of later at a wallet check.
			Assert.StartsWith("tapped", Commands.Run("tap Shop/Section/" + list + "/container/" + id + "/footer/buy"));
		}

		static string Counter(string name)
		{
			return Commands.Find("Shop/Resources/" + name).GetComponent<Text>().text;
		}

		void AssertWallet(int soft, int hard)
		{
			Assert.Equal(soft, wallet.soft);
			Assert.Equal(hard, wallet.hard);
			Assert.Equal(soft.ToString(), Counter("Soft"));
			Assert.Equal(hard.ToString(), Counter("Hard"));
		}

		[Fact]
		public void J17_ShopListsPricesAndAnUnaffordableOneIsRed()
		{
			OpenShop();
			// Hard currency bought with real money shows a price string, while the video and
			// offers items show labels in the same text.
			Assert.Equal("0.99 USD  ", Item("Hard", "hard_small").counter.counter.text);
			Assert.Equal("Video", Item("Hard", "hard_video").counter.counter.text);
			Assert.Equal("Offers", Item("Hard", "hard_offers").counter.counter.text);
			Assert.Equal("10", Item("Soft", "soft_small").counter.counter.text);
			Assert.Equal(Color.white, Item("Soft", "soft_small").counter.counter.color);
			// soft_big is the item the starting wallet can't afford, so its price is red while
			// soft_small's stays white.
			Assert.Equal(Color.red, Item("Soft", "soft_big").counter.counter.color);
			Assert.False(Item("Packs", "pack_wood").valueText.gameObject.activeSelf);
		}

		[Fact]
		public void J18_J20_BuyingSoftWithHardDebitsCreditsIsSavedButNotWhenShort()
		{
			OpenShop();
			// Buy only opens the popup, so the wallet still holds its start values of 200 soft and
			// 50 hard. Confirming turns that into 700 soft and 40 hard.
			Buy("Soft", "soft_small");
			AssertWallet(200, 50);
			Commands.Run("tap ShopPopup/window/Buy");
			AssertWallet(700, 40);
			// With only 40 hard left, the big pack is refused: the wallet is unchanged and
			// GoToShopPopup is loaded instead.
			Buy("Soft", "soft_big");
			Commands.Run("tap ShopPopup/window/Buy");
			AssertWallet(700, 40);
			Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("GoToShopPopup").isLoaded);

			OpenShop();
			AssertWallet(700, 40);
		}

		[Fact]
		public void J19_MoneyIsUnpaidUnlessATestPaysVideoPaysAfterWatchingOffersRefused()
		{
			OpenShop();
			// Without paysInTests the store pays nothing and the offers item is refused, so the
			// wallet stays at 200/50 and the buy button stays usable.
			Buy("Hard", "hard_small");
			Buy("Hard", "hard_offers");
			AssertWallet(200, 50);
			Assert.True(Item("Hard", "hard_small").footers.buy.GetComponent<Button>().interactable);

			// The flag is static, so the finally block resets it even if Buy throws and keeps it
			// from reaching later tests.
			UnityEngine.Purchasing.StoreController.paysInTests = true;
			try
			{
				Buy("Hard", "hard_small");
			}
			finally
			{
				UnityEngine.Purchasing.StoreController.paysInTests = false;
			}
			Buy("Hard", "hard_video");
			Engine.Run(4);
			// 150 is the 50 starting hard plus what the paid hard_small gave. The video item's
			// value lands on top of that once Engine.Run(4) has covered the watch.
			Assert.Equal(150 + Item("Hard", "hard_video").item.GetValue(), wallet.hard);
		}

		[Fact]
		public void WalletRefusesOverdraftsNegativeAmountsAndOtherCurrencies()
		{
			OpenShop();
			var reason = new Wallet.UpdateReason("test");
			Assert.True(wallet.HasEnough(50, Store.Currency.hard));
			// Debit returns false in three cases: an overdraft (51 against 50), a negative amount,
			// and the money currency.
			Assert.False(wallet.Debit(51, Store.Currency.hard, reason));
			Assert.False(wallet.Debit(-5, Store.Currency.soft, reason));
			Assert.False(wallet.Debit(1, Store.Currency.money, reason));
			var changes = 0;
			wallet.onChange.AddListener(() => changes++);
			// Add returns the new total, 50 + 10 = 60, and with false as its last argument it
			// doesn't fire onChange. The Debit that follows does fire it once and leaves 0.
			Assert.Equal(60f, wallet.Add(Store.Resource.hard, 10, reason, false));
			Assert.Equal(0, changes);
			Assert.True(wallet.Debit(60, Store.Currency.hard, reason));
			Assert.Equal(1, changes);
			Assert.Equal(0f, wallet.Get(Store.Resource.hard));
		}

		[Fact]
		public void LockedCounterWaitsAndAnimateLandsOnTheNewTotal()
		{
			OpenShop();
			var resources = Get<MainResources>();
			var reason = new Wallet.UpdateReason("test");
			// While hard is locked, the wallet goes from 50 to 150 but the counter keeps showing
			// 50. Animate from 100 to 150 lands it on 150 within three seconds.
			resources.Lock(Store.Resource.hard);
			wallet.Add(Store.Resource.hard, 100, reason);
			Engine.Run(1);
			Assert.Equal("50", Counter("Hard"));
			resources.Animate(Store.Resource.hard, 100, 150, resources.transform);
			Engine.Run(3);
			Assert.Equal("150", Counter("Hard"));

			// LockAll holds the soft counter at 200 after +5, and unlocking lets it catch up to
			// 205 within one second.
			resources.LockAll(true);
			wallet.Add(Store.Resource.soft, 5, reason);
			Engine.Run(1);
			Assert.Equal("200", Counter("Soft"));
			resources.LockAll(false);
			Engine.Run(1);
			Assert.Equal("205", Counter("Soft"));
		}

		[Fact]
		public void GroupIconsShowOneIconPerAmountStep()
		{
			// Three child images with an amount of 150: child 1 is shown and child 2 hidden. The
			// hidden child still gets the soft sprite.
			var icons = new ResourceIcons { soft = new Sprite() };
			var group = Engine.AddRoot<ResourceGroupIcons>("Group", g => g.icons = icons);
			for (int i = 0; i < 3; i++)
				new GameObject("i" + i).AddComponent<Image>().transform.SetParent(group.transform);
			group.Set(Store.Resource.soft, 150);
			Assert.True(group.transform.GetChild(1).gameObject.activeSelf);
			Assert.False(group.transform.GetChild(2).gameObject.activeSelf);
			Assert.Same(icons.soft, group.transform.GetChild(2).GetComponent<Image>().sprite);
		}
	}
}
