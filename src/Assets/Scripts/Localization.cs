using UnityEngine;
using System;
using LorvaTor;

namespace App{
	/// <summary>
	/// Wrapper for a localization
	/// </summary>
	[ExecuteInEditMode]
	public class Localization:MonoBehaviour{
		public const string LANG_EN = "English";
		public const string LANG_FR = "French (Canada)";

		[ReadOnly] public string lang;

		public I2.Loc.LanguageSource source;
		/// <summary>
		/// The key for the store price format
		/// </summary>
		public string priceFormatKey = "Store/store_price_format";

		/// <summary>
		/// Templates of string format
		/// </summary>
		public StringTemplates templates = new StringTemplates();

		#region MonoBehaviour Callbacks
		/// <summary>
		/// The price template is loaded in Awake so LocalizePrice can render it; with
		/// ExecuteInEditMode this also runs in the editor.
		/// </summary>
		void Awake(){
			AddTemplate(priceFormatKey);
		}

		void Start(){
			lang = I2.Loc.LocalizationManager.CurrentLanguage;
		}

		void OnDestroy(){
		}
		#endregion

		/// <summary>
		/// Adds a template.
		/// </summary>
		/// <param name='key'>
		/// Key.
		/// </param>
		public void AddTemplate(string key){
			string templateStr = Localize(key);
			
			// An undefined key is logged but still registered, so its template holds an empty
			// string.
			if(String.IsNullOrEmpty(templateStr)){
				Debug.LogError("Locale '"+key+"' is not defined or empty!");
			}
			templates.AddTemplate(key, templateStr);
		}

		/// <summary>
		/// Localize the string with the identifier
		/// </summary>
		/// <param name='key'>
		/// Locale identifier
		/// </param>
		public static string Localize(string key){
			// A missing term yields an empty string rather than null; each "<br>" becomes a CRLF
			// line break.
			return (I2.Loc.LocalizationManager.GetTermTranslation(key) ?? String.Empty).Replace("<br>","\r\n");
		}

		/// <summary>
		/// Verify if the Locale exists
		/// </summary>
		/// <param name='key'>
		/// Key.
		/// </param>
		public bool HasLocale(string key){
			return (!String.IsNullOrEmpty(I2.Loc.LocalizationManager.GetTermTranslation(key)));
		}

		/// <summary>
		/// Localizes a given price with the store price format template.
		/// </summary>
		/// <param name="price">Price value to localize</param>
		/// <param name="currencyCode">currency code; not used by the template</param>
		public string LocalizePrice(float price, string currencyCode = "$"){
			// Always two decimals and the current culture's separator, e.g. 3.5 gives "3.50"; it
			// fills the "$" placeholder of the template.
			string priceValue = String.Format("{0:0.00}", price);
			return templates.Render(priceFormatKey, new KeyValueList<string, string>("$", priceValue));
		}

		/// <summary>
		/// An unknown language leaves the current one in place; lang and the result always hold
		/// what the manager reports afterwards.
		/// </summary>
		public string SetLang(string language){
			if(I2.Loc.LocalizationManager.HasLanguage(language, true, true)){
				I2.Loc.LocalizationManager.CurrentLanguage = language;
			}
			else{
				Debug.LogError("Language not found: '"+language+"'");
			}
			return lang = I2.Loc.LocalizationManager.CurrentLanguage;
		}

		public static string GetDistance(float distance){
			return String.Format("{0}f", distance);
		}

		/// <summary>
		/// Returns a locale key, not text. Only an amount of exactly 1 picks the singular, e.g.
		/// hard with 1 gives "store_currency_hard_single".
		/// </summary>
		public static string GetCurrency(Store.Currency currency, int amountReference = 2){
			string locale = "store_currency_"+currency;
			if(amountReference == 1){
				locale += "_single";
			}
			return locale;
		}

		/// <summary>
		/// Hard and soft resources reuse the currency keys; other resources follow the same
		/// singular rule under "resource_".
		/// </summary>
		public static string GetRessourceLocale(Store.Resource resource, int amountReference = 2){
			if(resource == Store.Resource.hard){
				return GetCurrency(Store.Currency.hard, amountReference);
			}
			else if(resource == Store.Resource.soft){
				return GetCurrency(Store.Currency.soft, amountReference);
			}
			string locale = "resource_"+resource;
			if(amountReference == 1){
				locale += "_single";
			}
			return locale;
		}

		public static string GetUnit(UnitType unit){
			return "Units/unit_"+unit.id;
		}

		public static string GetUnitDesc(UnitType unit){
			return "Units/unit_"+unit.id + "_desc";
		}

		/// <summary>
		/// A pack without an id logs and yields an empty key.
		/// </summary>
		public static string GetPack(Pack pack, bool withPackLocale = false){
			if(string.IsNullOrEmpty(pack.id)){
				Debug.LogError("pack: "+pack+" has no Id");
				return string.Empty;
			}
			if(withPackLocale){
				return "pack_"+pack.id+"_pack";
			}
			else{
				return "pack_"+pack.id;
			}
		}

		public static string GetStat(Stat stat){
			return "Stats/stat_" + stat.type.id + "";
		}

		public static string GetAchievement(LorvaTor.Achievements.Achievement achievement){
			return "Achievements/" + achievement.title;
		}
	}
}
