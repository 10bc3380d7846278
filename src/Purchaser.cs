/*
 * Wraps Unity IAP for a configured list of products. Awake registers every entry's ID and type and
 * starts initialization. OnInitialized stores the controller and caches each localized price.
 * Purchase and RestorePurchases show a shared wait panel with a timer of 4. The store callbacks
 * hide it and fire the matching UnityEvents. Products are found by name when buying and by store
 * ID when a purchase is processed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class Purchaser:MonoBehaviour, IStoreListener
{
	[Serializable]
	public class _products_id{
		[Tooltip("пример: infinity_fuel")]
		public string name;
		[Tooltip("пример: com.selrobex.hellrider2.infinity_fuel")]
		public string ID;
		[Tooltip("consumable - восстанавливаемые(деньги), non-consumable - не восстанавливаемые (персонажи), subscription - подписки на какое-то время")]
		public ProductType P_type;
		public  UnityEvent OnSuccess;
		public  UnityEvent OnFail;
		/// <summary>
		/// Empty until get_price runs after initialization.
		/// </summary>
		internal string cost=string.Empty;
	}
	[Header("покупки")]
	public _products_id[] products;
	[Header("стандартные действия")]
	public UnityEvent fail_action;
	public UnityEvent cancel_action;
	public UnityEvent fail_purchase;
	[Header("восстановление покупок")]
	public UnityEvent restore_action;
	public UnityEvent restore_fail_action;

    /// <summary>
    /// Null until OnInitialized; purchase, restore and price calls check it first.
    /// </summary>
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;

    void Awake()
    {
       check_initialization();
    }
	/// <summary>
	/// Does nothing once the store is initialized.
	/// </summary>
	public void check_initialization() { 
		if (m_StoreController == null) { 
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()); 
			foreach (var item in products) { 
				builder.AddProduct(item.ID, item.P_type); 
			} 
			UnityPurchasing.Initialize(this, builder); 
		} 
	}
	public bool PurchaseEnable(){
		if (m_StoreController != null)return true;
		return false;

	}

    public void Purchase(String name)
    {
		GameController.Interface.post.wait.GetComponent<wait_purchaise>().timer=4;
		GameController.Interface.post.wait.SetActive(true);
        // The panel stays up while a purchase is started; it is hidden here only when no available
        // product has that name. Otherwise ProcessPurchase or OnPurchaseFailed hides it.
        if (m_StoreController != null)
        {
			bool find=false;
			foreach (var item in products) { 
				if(item.name==name){ 
					var product = m_StoreController.products.WithID(item.ID); 

					if (product != null && product.availableToPurchase)
					{
						find=true;
						m_StoreController.InitiatePurchase(product);
					}
				} 
			} 
			if(!find){
				GameController.Interface.post.wait.SetActive(false);

			}
        }
        else
        {
			GameController.Interface.post.wait.SetActive(false);
		 	fail_action.Invoke();
        }
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
	{
	   GameController.Interface.post.wait.SetActive(false);
	   // A user cancel fires cancel_action; any other reason fires fail_purchase.
	   if(failureReason== PurchaseFailureReason.UserCancelled){
	   	cancel_action.Invoke();
		}else{
		fail_purchase.Invoke();
		}
	}

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
		get_price();
    }
	public void get_price(){ 
		if (m_StoreController != null) { 
			foreach (var item in products) { 
				item.cost=m_StoreController.products.WithID(item.ID).metadata.localizedPriceString; 
			} 
		} 
	}
    public void OnInitializeFailed(InitializationFailureReason error)
    {

    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
		foreach (var item in products) { 
			if (String.Equals(e.purchasedProduct.definition.id, item.ID, StringComparison.Ordinal)){ 
				item.OnSuccess.Invoke();
				GameController.Interface.post.wait.SetActive(false);
				break; 
			} 
		} 
		return PurchaseProcessingResult.Complete;
    }
	public void RestorePurchases(){
		GameController.Interface.post.wait.GetComponent<wait_purchaise>().timer=4;
		GameController.Interface.post.wait.SetActive(true);
		if (m_StoreController != null){
			// Restoring is attempted only on Apple platforms; its callback fires restore_action or
			// restore_fail_action and hides the panel.
			if(Application.platform==RuntimePlatform.OSXPlayer||Application.platform==RuntimePlatform.IPhonePlayer){
				if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer){ 
					m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) => { 
						
						if(result){
							restore_action.Invoke();
							GameController.Interface.post.wait.SetActive(false);
						}else{
							restore_fail_action.Invoke();
							GameController.Interface.post.wait.SetActive(false);
						}
						
						
					}); 
				} 

			}else{
			GameController.Interface.post.wait.SetActive(false);
			fail_action.Invoke();
			}
		} else{ 
			fail_action.Invoke();
		} 
	}
}
