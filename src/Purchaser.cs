using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Connects Unity IAP to GameData. It sells four consumable cash packs and one non-consumable ad
/// removal.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// These are static so the store connection outlives scene reloads. A later Purchaser reuses it
	/// and only refreshes the price labels.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	
	/// <summary>
	/// Each ID must match a product defined on the store. The same strings are compared in
	/// ProcessPurchase and UpdateProductsPrice.
	/// </summary>
	private static string productId15kCash = "com.dordalix.zombieapocalypsetrafficracer.cash15k";
	private static string productId50kCash = "com.dordalix.zombieapocalypsetrafficracer.cash50k";
	private static string productId100kCash = "com.dordalix.zombieapocalypsetrafficracer.cash100k";
	private static string productId250kCash = "com.dordalix.zombieapocalypsetrafficracer.cash250k";
	private static string productIdRemoveAds = "com.dordalix.zombieapocalypsetrafficracer.noads";

	public Text textCurrentCash;

	public Button btnBuyRemoveAds;

	public Text textProductRemoveAds;
	public Text textProduct15k;
	public Text textProduct50k;
	public Text textProduct100k;
	public Text textProduct250k;

	private bool noAdsPurchased;

	void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		noAdsPurchased = GameData.GetNoAds();
		// noAdsPurchased is read first because UpdateProductsPrice uses it on either branch.
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
		else
		{
			UpdateProductsPrice ();
		}
	}

	void OnEnable()
	{
		MoreCashDialog.UpdateCashDel += UpdateCash;
	}

	void OnDisable()
	{
		MoreCashDialog.UpdateCashDel -= UpdateCash;
	}

	public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Consumable cash packs can be bought again and again. The ad removal is owned once.
		builder.AddProduct(productId15kCash, ProductType.Consumable);
		builder.AddProduct(productId50kCash, ProductType.Consumable);
		builder.AddProduct(productId100kCash, ProductType.Consumable);
		builder.AddProduct(productId250kCash, ProductType.Consumable);
		builder.AddProduct(productIdRemoveAds, ProductType.NonConsumable);

		// Setup is asynchronous, and the result arrives in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void Buy15kCash() 
	{
		BuyProductID(productId15kCash);
	}

	public void Buy50kCash() 
	{
		BuyProductID(productId50kCash);
	}

	public void Buy100kCash() 
	{
		BuyProductID(productId100kCash);
	}

	public void Buy250kCash() 
	{
		BuyProductID(productId250kCash);
	}

	public void BuyRemoveAds() 
	{
		BuyProductID(productIdRemoveAds);
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restoring is only started on Apple platforms. Elsewhere this just logs.
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log ("RestorePurchases started ...");

			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

			// The callback only reports success. Restored items arrive through ProcessPurchase.
			apple.RestoreTransactions((result) => 
			{
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	private void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				// InitiatePurchase returns at once. The outcome comes later in ProcessPurchase or
				// OnPurchaseFailed.
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	// --------------------------
	//  IStoreListener callbacks
	// --------------------------
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		// Price labels can only be filled once the controller exists, so they are set here on
		// first setup.
		UpdateProductsPrice ();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Runs once per delivered transaction, including ones the store delivers again at startup.
	/// Cash packs add 15000, 50000, 100000 or 250000 to the saved total.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// A consumable product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, productId15kCash, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased, add 15000 cash to the player's total.
			int cash = GameData.GetCash ();
			cash += 15000;
			GameData.SetCash (cash);

			UpdateCash ();
		}
		// Or ... a consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, productId50kCash, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased, add 50000 cash to the player's total.
			int cash = GameData.GetCash ();
			cash += 50000;
			GameData.SetCash (cash);

			UpdateCash ();
		}
		// Or ... a consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, productId100kCash, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased, add 100000 cash to the player's total.
			int cash = GameData.GetCash ();
			cash += 100000;
			GameData.SetCash (cash);

			UpdateCash ();
		}
		// Or ... a consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, productId250kCash, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The consumable item has been successfully purchased, add 250000 cash to the player's total.
			int cash = GameData.GetCash ();
			cash += 250000;
			GameData.SetCash (cash);

			UpdateCash ();
		}
		// Or ... a non-consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, productIdRemoveAds, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// The ad removal has been successfully purchased, stop showing ads.
			GameData.SetNoAds (true);
			// The AdsManager flag is set as well so ads stop in this session without reloading the
			// saved flag.
			AdsManager.noAdsPurchased = true;
			// Placeholder text replaces the price, and the button component is disabled so it
			// can't be clicked again.
			textProductRemoveAds.text = "00.00";
			btnBuyRemoveAds.enabled = false;
		}
		// Or ... an unknown product has been purchased by this user.
		else 
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Analytics may be absent. When present, every delivered product ID is reported, including
		// unrecognized ones.
		if (AnalyticsIntegration.instance != null) 
		{
			AnalyticsIntegration.instance.EventIAPPurchased (args.purchasedProduct.definition.id);
		}
			
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	private void UpdateCash()
	{
		textCurrentCash.text = GameData.GetCash().ToString();
	}

	private void UpdateProductsPrice()
	{
		// Only the five known IDs update a label. The ad removal counts as owned if the store has
		// a receipt or the saved flag is set.
		foreach (var product in m_StoreController.products.all) 
		{
			if (String.Equals(product.definition.id, productId15kCash, StringComparison.Ordinal))
			{
				textProduct15k.text = product.metadata.localizedPriceString;
			}
			else if (String.Equals(product.definition.id, productId50kCash, StringComparison.Ordinal))
			{
				textProduct50k.text = product.metadata.localizedPriceString;
			}
			else if (String.Equals(product.definition.id, productId100kCash, StringComparison.Ordinal))
			{
				textProduct100k.text = product.metadata.localizedPriceString;
			}
			else if (String.Equals(product.definition.id, productId250kCash, StringComparison.Ordinal))
			{
				textProduct250k.text = product.metadata.localizedPriceString;
			}
			else if (String.Equals(product.definition.id, productIdRemoveAds, StringComparison.Ordinal))
			{
				textProductRemoveAds.text = product.metadata.localizedPriceString;
				if (product.hasReceipt || noAdsPurchased) 
				{
					textProductRemoveAds.text = "00.00";
					btnBuyRemoveAds.enabled = false;
				}
			}
		}
	}
}
