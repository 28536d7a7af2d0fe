using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP: remove ads (non-consumable) and three magic hats
/// (consumable).
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Set once remove ads was processed, so a cloud load does not turn ads back on.
	/// </summary>
	public static bool didRestore = false;

	private IStoreController storeController;

	void Start() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		builder.AddProduct (VersionConfig.KEY_IP_REMOVE_ADS, ProductType.NonConsumable);
		builder.AddProduct (VersionConfig.KEY_IP_3_MAGIC_HATS, ProductType.Consumable);
		UnityPurchasing.Initialize (this, builder);
	}

	public void BuyRemoveAds() {
		BuyProductID (VersionConfig.KEY_IP_REMOVE_ADS);
	}

	public void Buy3MagicHats() {
		BuyProductID (VersionConfig.KEY_IP_3_MAGIC_HATS);
	}

	void BuyProductID(string productId) {
		Product product = storeController != null ? storeController.products.WithID (productId) : null;
		if (product != null && product.availableToPurchase) {
			storeController.InitiatePurchase (product);
		} else {
			Debug.Log ("[store] purchase " + productId + " not available");
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log ("[store] initialize failed: " + error);
	}

	/// <summary>
	/// Grants a paid product: ads off, or three hats (to the running game when there is one),
	/// then saves.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		string id = args.purchasedProduct.definition.id;
		if (id == VersionConfig.KEY_IP_REMOVE_ADS) {
			didRestore = true;
			GoogleMobileAdsDemoScript.instance.RemoveAd (true);
		} else if (id == VersionConfig.KEY_IP_3_MAGIC_HATS) {
			// The hex scene's GameControllerHex shares this static.
			GameController game = GameController.sharedGameController;
			if (game != null) {
				game.BuyMagicHat ();
			} else {
				GameData.GetSharedGamedata ().numMagicHat += 3;
			}
			GPG_CloudSaveSystem.Instance.SaveToCloud ();
		}
		SaveLoad.SaveGame ();
		Debug.Log ("[store] processed " + id);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		Debug.Log ("[store] purchase " + product.definition.id + " failed: " + reason);
	}
}
