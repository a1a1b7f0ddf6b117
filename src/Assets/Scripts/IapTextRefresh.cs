using UnityEngine;
using Assets.Scripts;

public class IapTextRefresh : MonoBehaviour
{
	public IapPurchaser.IapPurchaseType? Iap;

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
		if (Iap != null && !PriceFound)
		{
			GetComponent<TextMesh>().text = GetCost();
		}
	}

	string GetCost()
	{
		PriceFound = true;
		var useCorrectLanguage = false;
		if (Main.InEditor())
		{
			if (Main.InternetConnectionExists())
			{
				if (Iap == IapPurchaser.IapPurchaseType.gold100)
				{
					const string m = "$99.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold100)] = m;
					return m;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold50)
				{
					const string m = "$49.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = m;
					return m;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold25)
				{
					const string m = "$24.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = m;
					return m;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold10)
				{
					const string m = "$9.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = m;
					return m;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold5)
				{
					const string m = "$4.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = m;
					return m;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold2)
				{
					const string m = "$1.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = m;
					return m;
				}
				if (Iap == IapPurchaser.IapPurchaseType.gold1)
				{
					const string m = "$0.99";
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = m;
					return m;
				}
			}
			else
			{
				useCorrectLanguage = true;
			}
		}

		if (!useCorrectLanguage && IapPurchaser.IsInitialized())
		{
			foreach (var product in IapPurchaser.StoreController.products.all)
			{
				if (product.definition.id == Iap.ToString())
				{
					var m = product.metadata.localizedPriceString;
					Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] = m;
					return m;
				}
			}

		}

		PriceFound = false;
		if (Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)] != string.Empty)
		{
			return Save.CacheIapPrices[(int)(Iap ?? IapPurchaser.IapPurchaseType.gold1)];
		}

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

		return Localization.GetLocalizedText("#bank_bank_iap_price_no_internet");
	}
}
