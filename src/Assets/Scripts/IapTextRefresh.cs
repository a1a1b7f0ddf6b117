/*
 * Fills a TextMesh with the displayed price for one gold pack and keeps retrying every frame until
 * a real price is found. In the editor with a connection, a fixed dollar price is used. Otherwise
 * the price comes from the initialized store's product list, matched by the pack name that
 * IapPurchaser registers. Any price that is found is written into Save.CacheIapPrices at the
 * pack's enum index. When no live price is available, the cached price is shown, then an
 * approximate fixed price, and then a localized no-internet text.
 */
using UnityEngine;
using Assets.Scripts;

public class IapTextRefresh : MonoBehaviour
{
	public IapPurchaser.IapPurchaseType? Iap;

	/// <summary>
	/// This becomes true once a live or editor price has been found. After that, OnUpdate stops
	/// rewriting the text.
	/// </summary>
	bool PriceFound;

	void Start()
	{
		OnUpdate();
	}
	void Update()
	{
		OnUpdate();
	}
	void OnUpdate()
	{
		// While Iap is unset, the text is left untouched.
		if (Iap != null && !PriceFound)
		{
			GetComponent<TextMesh>().text = GetCost();
		}
	}

	string GetCost()
	{
		PriceFound = true;
		// In the editor without a connection, the store lookup is skipped and the code goes
		// straight to the fallbacks.
		var skipStoreLookup = false;
		if (Main.InEditor())
		{
			if (Main.InternetConnectionExists())
			{
				if (Iap == IapPurchaser.IapPurchaseType.gold100)
				{
					const string price = "$99.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold100)] = price;
					return price;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold50)
				{
					const string price = "$49.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = price;
					return price;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold25)
				{
					const string price = "$24.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = price;
					return price;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold10)
				{
					const string price = "$9.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = price;
					return price;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold5)
				{
					const string price = "$4.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = price;
					return price;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold2)
				{
					const string price = "$1.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = price;
					return price;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold1)
				{
					const string price = "$0.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = price;
					return price;
				}
			}
			else
			{
				skipStoreLookup = true;
			}
		}

		if (!skipStoreLookup && IapPurchaser.IsInitialized())
		{
			foreach (var product in IapPurchaser.StoreController.products.all)
			{
				// The nullable enum's ToString gives the enum name, for example "gold5", which is
				// the product id registered in IapPurchaser.
				if (product.definition.id == Iap.ToString())
				{
					var price = product.metadata.localizedPriceString;
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = price;
					return price;
				}
			}

		}

		// None of the fallbacks count as found, so the next frame tries the lookup again.
		PriceFound = false;
		if (Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] != string.Empty)
		{
			return Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)];
		}

		// The approximate prices are shown with a thin space after the approximation sign.
		if (Iap == IapPurchaser.IapPurchaseType.gold100)
		{
			return "≈" + '\u2009' + "$99.99";
		}
		if (Iap == IapPurchaser.IapPurchaseType.gold50)
		{
			return "≈" + '\u2009' + "$49.99";
		}
		if (Iap == IapPurchaser.IapPurchaseType.gold25)
		{
			return "≈" + '\u2009' + "$24.99";
		}
		if (Iap == IapPurchaser.IapPurchaseType.gold10)
		{
			return "≈" + '\u2009' + "$9.99";
		}
		if (Iap == IapPurchaser.IapPurchaseType.gold5)
		{
			return "≈" + '\u2009' + "$4.99";
		}
		if (Iap == IapPurchaser.IapPurchaseType.gold2)
		{
			return "≈" + '\u2009' + "$1.99";
		}
		if (Iap == IapPurchaser.IapPurchaseType.gold1)
		{
			return "≈" + '\u2009' + "$0.99";
		}

		// This is reached only if Iap holds a value outside the seven named packs.
		return Localization.GetLocalizedText("#bank_bank_iap_price_no_internet");
	}
}
