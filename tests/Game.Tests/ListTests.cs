/*
 * Builds a BaseList from code. The constructor makes an item prefab with a footer per status and a
 * localized title, adds two items, and steps the engine so their clones exist. ItemList records
 * each item action, so tests can check which footer fires it, and Item reads the clone at a
 * container index.
 */
using System.Collections.Generic;
using I2.Loc;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class ListTests : EngineTest
	{
		class ItemList : BaseList
		{
			/// <summary>
			/// Each OnItemAction call appends its item, in call order.
			/// </summary>
			public List<BaseListItem> actions = new List<BaseListItem>();

			protected override void OnItemAction(BaseListItem item)
			{
				actions.Add(item);
			}
		}

		static RectTransform Footer(string name, Transform parent)
		{
			// Each footer is a child carrying a Button, returned as the RectTransform that the
			// Footers fields hold.
			return Ui.Child(name, parent).AddComponent<Button>().GetComponent<RectTransform>();
		}

		ItemList list;

		public ListTests()
		{
			var prefab = Engine.AddPrefab<BaseListItem>("Item", i =>
			{
				i.footer = Ui.Child("footer", i.transform).transform;
				i.footers = new BaseListItem.Footers { normal = Footer("normal", i.footer), buy = Footer("buy", i.footer), waiting = Footer("waiting", i.footer), ready = Footer("ready", i.footer) };
				i.title = Ui.Child("title", i.transform).AddComponent<Text>().gameObject.AddComponent<Localize>();
			});
			list = Engine.AddRoot<ItemList>("List", l => l.itemPrefab = prefab);
			list.AddItems(new List<BaseListItem.Data> { new BaseListItem.Data("a", "callout_implement", null, null), new BaseListItem.Data("b", "resource_pack", null, null) });
			// One step lets the list build its items before any test reads the container.
			Engine.Step();
		}

		BaseListItem Item(int i)
		{
			return list.container.GetChild(i).GetComponent<BaseListItem>();
		}

		[Fact]
		public void ListClonesItemsWithTheirTitleAndFooter()
		{
			Assert.Equal(2, list.container.childCount);
			// The second clone knows its index, and its resource_pack title shows the English
			// "Packs".
			Assert.Equal(1, Item(1).index);
			Assert.Equal("Packs", Item(1).title.GetComponent<Text>().text);
			// The default status shows the normal footer and hides buy, and tapping normal is the
			// one action recorded.
			Assert.True(Item(0).footers.normal.gameObject.activeSelf);
			Assert.False(Item(0).footers.buy.gameObject.activeSelf);

			Ui.Tap(Item(0).footers.normal);
			Assert.Same(Item(0), Assert.Single(list.actions));
		}

		[Fact]
		public void ClonesOfTheSampleInTheContainerAreShown()
		{
			var sampled = Engine.AddRoot<ItemList>("Sampled", l =>
			{
				// Here the prefab is a copy parented inside the list's own container, where it
				// serves as a sample.
				l.container = Ui.Child("container", l.transform).AddComponent<RectTransform>();
				l.itemPrefab = Object.Instantiate(list.itemPrefab.gameObject).GetComponent<BaseListItem>();
				l.itemPrefab.transform.SetParent(l.container);
			});
			Engine.Step();
			sampled.AddItems(new List<BaseListItem.Data> { new BaseListItem.Data("c", "resource_pack", null, null) });
			Engine.Step();
			// After one item is added, the container holds exactly one child, and that child is
			// shown with its title.
			Assert.Equal(1, sampled.container.childCount);
			var item = sampled.container.GetChild(0).GetComponent<BaseListItem>();
			Assert.True(item.gameObject.activeSelf);
			Assert.Equal("Packs", item.title.GetComponent<Text>().text);
		}

		[Fact]
		public void StatusSwapsTheFooterAndItsAction()
		{
			var item = Item(1);
			var normal = item.footers.normal;
			// Switching to BUY hides normal, so invoking its click records nothing, while a tap on
			// buy records one action.
			item.defaultStatus = BaseListItem.Status.BUY;
			item.UpdateStatus();
			Assert.False(normal.gameObject.activeSelf);
			Assert.True(item.footers.buy.gameObject.activeSelf);
			normal.GetComponent<Button>().onClick.Invoke();
			Assert.Empty(list.actions);
			Ui.Tap(item.footers.buy);
			Assert.Single(list.actions);
		}

		[Fact]
		public void NotificationsCountOnceAndNotFromHiddenItems()
		{
			int count = 0;
			list.onNotificationAdd.AddListener(n => count += n);
			// Repeated true notifications count once, false takes the count back to 0, and an
			// inactive item adds nothing.
			Item(0).Notify(true);
			Item(0).Notify(true);
			Assert.Equal(1, count);
			Item(0).Notify(false);
			Assert.Equal(0, count);
			Item(1).gameObject.SetActive(false);
			Item(1).Notify(true);
			Assert.Equal(0, count);
		}

		[Fact]
		public void EmptyListIsAnError()
		{
			int errors = Engine.errors;
			// An empty list logs one error and leaves the two earlier items in place.
			list.AddItems(new List<BaseListItem.Data>());
			Assert.Equal(errors + 1, Engine.errors);
			Assert.Equal(2, list.container.childCount);
		}
	}
}
