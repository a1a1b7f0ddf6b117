using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts
{
	/// <summary>
	/// Registers the gold products with Unity IAP, starts purchases and grants gold when a purchase
	/// is processed.
	/// </summary>
	public class IapPurchaser : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Both prefixes are identical, so a product has the same store-specific id on Google Play
		/// and the App Store.
		/// </summary>
		private const string IapPurchasePrefixGooglePlay = "com.galnolia.wizardswipe.iap.";
		private const string IapPurchasePrefixAppStore = "com.galnolia.wizardswipe.iap.";
		public const string TEST_PURCHASE_NAME = "test_02";
		public const string TEST_PURCHASE_ID = "test_02";

		/// <summary>
		/// Each enum name doubles as the product id. Each ordinal indexes Save.CacheIapPrices, so
		/// renaming or reordering values breaks purchases and cached prices.
		/// </summary>
		public enum IapPurchaseType
		{
			gold1,
			gold2,
			gold5,
			gold10,
			gold25,
			gold50,
			gold100

		}

		/// <summary>
		/// Static, so every instance shares one store connection and it outlives this component.
		/// </summary>
		public static IStoreController StoreController;
		public static IExtensionProvider StoreExtensionProvider;

		void Start()
		{
			Main.MainIapPurchaser = this;
			InitializeStore();
		}

		void InitializeStore()
		{
			// Without internet, or once a controller exists, this does nothing. Update keeps
			// calling it while the bank tab is open, so a failed or skipped start gets retried.
			if (!Main.InternetConnectionExists() || StoreController != null) return;

			InitializePurchasing();
		}

		void Update()
		{
			if (Main.GameState == Main.GameStates.MainMenu && Main.MainMenuTab == Main.MainMenuTabs.Bank)
			{
				InitializeStore();
			}
		}

		public void InitializePurchasing()
		{
			// Is the system initialized yet?
			if (!IsInitialized())
			{
				// Supported products need to be registered into Unity's system
				var module = StandardPurchasingModule.Instance();
				var builder = ConfigurationBuilder.Instance(module);

				// Product id is the enum name; the store-specific id is the prefix plus the same
				// name.
				foreach (IapPurchaseType iapPurchaseType in Enum.GetValues(typeof(IapPurchaseType)))
				{
					var iapPurchaseName = iapPurchaseType.ToString();
					builder.AddProduct(iapPurchaseName, ProductType.Consumable, new IDs
					{
						{ IapPurchasePrefixGooglePlay + iapPurchaseName, GooglePlay.Name},
						{ IapPurchasePrefixAppStore + iapPurchaseName, AppleAppStore.Name }
					});
				}

				// Asynchronous. The result arrives in OnInitialized or OnInitializeFailed; until
				// then IsInitialized stays false.
				UnityPurchasing.Initialize(this, builder);
			}
		}

		public static bool IsInitialized()
		{
			// Initialized once both the store controller and the extension provider have been acquired.
			return StoreController != null && StoreExtensionProvider != null;
		}

		// Call this method from the game
		public void BuyProductId(IapPurchaseType iapPurchaseType)
		{
			// Must equal the id registered in InitializePurchasing, which is the enum name.
			var productId = iapPurchaseType.ToString();
			DebugLogger.Log(productId);
			try
			{

				// If the store is not ready or the product is unavailable, the call silently does
				// nothing.
				if (IsInitialized()) // If the stores throw an unexpected exception, use try..catch to protect my logic here.
				{
					// ... look up the Product by ID on this `storeController`.
					Product product = StoreController.products.WithID(productId);

					// If the look up found a product for this device's store and that product is ready to be sold ... 
					if (product != null && product.availableToPurchase)
					{
						// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
						StoreController.InitiatePurchase(product);
					}
				}


			}
			catch (Exception)
			{
			}
		}

		// IStoreListener
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			StoreController = controller;
			StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			//Unity IAP initialization error
			DebugLogger.LogError("InApp store initialize failed: " + error);
		}


		/// <summary>
		/// Matches the product id ordinally against the enum names. Gold is granted and saved
		/// before Complete is returned.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{

			try
			{
				if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold1.ToString(), StringComparison.Ordinal))
				{
					// Reward is the sum of both array entries. For example, [100, 20] gives 120
					// gold.
					var gold = Bank.RewardGold1[0] + Bank.RewardGold1[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(gold, true)), 23), "bank_iapgold1");
					// Gold is added before the save below, so the save includes it.
					Main.ChangeGold(gold, false, true);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold2.ToString(), StringComparison.Ordinal))
				{
					var gold = Bank.RewardGold2[0] + Bank.RewardGold2[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(gold, true)), 23), "bank_iapgold2");
					Main.ChangeGold(gold, false, true);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold5.ToString(), StringComparison.Ordinal))
				{
					var gold = Bank.RewardGold5[0] + Bank.RewardGold5[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(gold, true)), 23), "bank_iapgold5");
					Main.ChangeGold(gold, false, true);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold10.ToString(), StringComparison.Ordinal))
				{
					var gold = Bank.RewardGold10[0] + Bank.RewardGold10[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(gold, true)), 23), "bank_iapgold10");
					Main.ChangeGold(gold, false, true);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold25.ToString(), StringComparison.Ordinal))
				{
					var gold = Bank.RewardGold25[0] + Bank.RewardGold25[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(gold, true)), 23), "bank_iapgold25");
					Main.ChangeGold(gold, false, true);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold50.ToString(), StringComparison.Ordinal))
				{
					var gold = Bank.RewardGold50[0] + Bank.RewardGold50[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(gold, true)), 23), "bank_iapgold50");
					Main.ChangeGold(gold, false, true);
					Save.WriteOnDisk();
				}
				else if (string.Equals(args.purchasedProduct.definition.id, IapPurchaseType.gold100.ToString(), StringComparison.Ordinal))
				{
					var gold = Bank.RewardGold100[0] + Bank.RewardGold100[1];
					GameAnalytics.BuyIap(args.purchasedProduct.definition.id);
					Main.ShowNotification(Localization.AddLineBreaks(Localization.GetLocalizedText("#ingame_notification_gold_purchased").Replace("[0]", Localization.GetSeparatedNumberLong(gold, true)), 23), "bank_iapgold100");
					Main.ChangeGold(gold, false, true);
					Save.WriteOnDisk();
				}
				else
				{
					// An unrecognized product is only logged, but still falls through to Complete.
					DebugLogger.Log("Purchased unrecognized product: " + args.purchasedProduct.definition.id);
				}
			}
			catch (Exception e)
			{
				DebugLogger.Log("Purchase error: " + e);
				// Rethrowing means Complete is not returned for a purchase whose grant threw.
				throw;
			}
			return PurchaseProcessingResult.Complete;

		}

		//IStoreListener
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// A product purchase attempt did not succeed. Check failureReason for more detail.
			DebugLogger.Log("Purchese failed " + product.definition.storeSpecificId + ". Reason: " + failureReason);
		}

		// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
		// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
		public void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				DebugLogger.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ... 
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{

				// ... begin restoring purchases
				DebugLogger.Log("RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions(result =>
				{
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					DebugLogger.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				});
			}
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				DebugLogger.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
	}
}
