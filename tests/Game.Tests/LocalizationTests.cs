/*
 * Checks English texts from localization. A hand-built TextCallout shows its term and then hides.
 * The static Localization helpers build term keys for units, packs and stats and look up currency
 * and resource names. Missing input falls back to a default and logs errors.
 */
using App;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LocalizationTests : EngineTest
	{
		[Fact]
		public void CalloutShowsTheEnglishTextOfItsTermThenHides()
		{
			var callout = Engine.AddRoot<TextCallout>("Callout", c =>
			{
				c.gameObject.AddComponent<RectTransform>();
				c.gameObject.AddComponent<CanvasGroup>();
				c.gameObject.AddComponent<Outline>();
				c.text = Ui.Child("text", c.transform).AddComponent<Text>().gameObject.AddComponent<Localize>();
			});
			callout.Show(TextCallout.Type.missing_resources);
			// At 1.4 s the callout shows its text almost fully opaque, and one more second
			// deactivates its object.
			Engine.Run(1.4f);
			Assert.Equal("Not enough resources!", callout.text.GetComponent<Text>().text);
			Assert.True(callout.GetComponent<CanvasGroup>().alpha > 0.9f);
			Engine.Run(1f);
			Assert.False(callout.gameObject.activeSelf);
		}

		[Fact]
		public void LocalizationBuildsUnitPackStatCurrencyAndPriceTexts()
		{
			// LocalizePrice is called on this component instance and renders 4.5 as "4.50 USD".
			var localization = Engine.AddRoot<Localization>("Localization");
			var unit = new UnitType { id = "archer" };
			Assert.Equal("Units/unit_archer", Localization.GetUnit(unit));
			Assert.Equal("Units/unit_archer_desc", Localization.GetUnitDesc(unit));
			var pack = new Pack { id = "gold" };
			Assert.Equal("pack_gold", Localization.GetPack(pack));
			Assert.Equal("pack_gold_pack", Localization.GetPack(pack, true));
			Assert.Equal("Stats/stat_damage", Localization.GetStat(new Stat(5, new StatType { id = "damage" })));
			Assert.Equal("Gem", Localization.Localize(Localization.GetCurrency(Store.Currency.hard, 1)));
			Assert.Equal("Coins", Localization.Localize(Localization.GetRessourceLocale(Store.Resource.soft)));
			Assert.Equal("Pack", Localization.Localize(Localization.GetRessourceLocale(Store.Resource.pack, 1)));
			Assert.Equal("4.50 USD", localization.LocalizePrice(4.5f));
		}

		[Fact]
		public void MissingTermsPacksAndLanguagesFallBack()
		{
			var localization = Engine.AddRoot<Localization>("Localization");
			// An unknown term comes back as its own key, with <br> turned into a CRLF line break.
			Assert.Equal("no_term\r\nhere", Localization.Localize("no_term<br>here"));
			int errors = Engine.errors;
			// A pack with no id yields an empty string, and asking for French returns English; the
			// two calls together log two errors.
			Assert.Equal(string.Empty, Localization.GetPack(new Pack()));
			Assert.Equal(Localization.LANG_EN, localization.SetLang(Localization.LANG_FR));
			Assert.Equal(errors + 2, Engine.errors);
		}
	}
}
