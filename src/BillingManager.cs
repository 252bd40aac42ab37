/*
 * Loads the billing product list from the plugin settings and keeps this component as a static
 * instance. It subscribes to the plugin's product and transaction events while enabled and
 * unsubscribes when disabled. One second after Start it requests the products. The public methods
 * pass purchase, restore and ownership calls straight to the native billing binding. Results come
 * back later, and only through the two event handlers. Those handlers log what they receive and do
 * not store or grant anything.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using System;
using System.Collections;
using System.Collections.Generic;      

public class BillingManager : MonoBehaviour
{
	/// <summary>
	/// Awake assigns this on every load, so if several instances exist, the last one to wake
	/// replaces the earlier ones.
	/// </summary>
	public static BillingManager	instance { get; private set; }

	#region API
	void Awake() {
		instance = this;
		// Awake runs before Start, so the request in Start uses this list.
		products = NPSettings.Billing.Products;
    }
    #endregion
    
	#region Common 
	
	int	 m_productIter;
	
	List<BillingProduct> products;

    #endregion
    
    #region Internal Methods

    void OnEnable ()
	{
		// An empty key only produces a warning here; the event handlers are still subscribed
		// below.
		if (string.IsNullOrEmpty (NPSettings.Billing.Android.PublicKey))
			Debug.LogWarning ("Alert : Add public key in NPSettings for billing on Android. Else purchase process will be aborted."); 
		
		//----------------------------------------------------
		//		ADD LISTENERS (EVENTS)
		//----------------------------------------------------
		Billing.BillingProductsRequestFinishedEvent	+= BillingProductsRequestFinishedEvent;
		// These handlers are paired with the removals in OnDisable. Without those removals, the
		// static events would keep calling into a disabled or destroyed component.
		Billing.TransactionFinishedEvent			+= TransactionFinishedEvent;
	}

	void OnDisable ()
	{
		//----------------------------------------------------
		//		REMOVE LISTENERS (EVENTS)
		//----------------------------------------------------
		Billing.BillingProductsRequestFinishedEvent -= BillingProductsRequestFinishedEvent;
		Billing.TransactionFinishedEvent -= TransactionFinishedEvent;
	}
	#endregion


    #region Native Store Methods

    IEnumerator Start()
    {
        yield return new WaitForSeconds(1.0f);

        // This call returns nothing; the registered products arrive later in
        // BillingProductsRequestFinishedEvent.
        RequestBillingProducts(products);
    }

    public void	RequestBillingProducts (List<BillingProduct> products)
	{
		NPBinding.Billing.RequestForBillingProducts (products);
	}

	public void	RestoreCompletedTransactions ()
	{
		NPBinding.Billing.RestoreCompletedTransactions ();
	}

	public void	BuyProduct (string _productIdentifier)
	{
		NPBinding.Billing.BuyProduct (_productIdentifier);
	}

	public bool	IsProductPurchased (string _productIdentifier)
	{
		return NPBinding.Billing.IsProductPurchased (_productIdentifier);
	}

	#endregion

	#region Native Store Callbacks

	/// <summary>
	/// A null or empty _error counts as success, and then each returned product is logged. Any
	/// other value is logged as the error, and _regProductsList is not read.
	/// </summary>
	private void BillingProductsRequestFinishedEvent (IList _regProductsList, string _error)
	{
		Debug.Log ("Received Billing Products Request Event =======================");

		if (string.IsNullOrEmpty (_error)) {
            Debug.Log("Received products count  ======================= " + _regProductsList.Count);

			foreach (BillingProduct _prod in _regProductsList) {
                Debug.Log (_prod.ToString ());
			}
        } else {
			Debug.Log ("Error = ======================= " + _error);
		}
	}

	/// <summary>
	/// Every transaction in the batch is logged. The success warning appears only when the state is
	/// PURCHASED or RESTORED and verification is SUCCESS. For example, a RESTORED transaction whose
	/// verification fails gets no warning, but its fields are still logged below.
	/// </summary>
	private void TransactionFinishedEvent (IList _finishedTransactions)
	{
		//----------------------------------------------------
		//		LOG RECEIVED INFORMATION
		//----------------------------------------------------
		Debug.Log ("========== New Transaction Event Received. Transactions Received = " + _finishedTransactions.Count);

		foreach (BillingTransaction transaction in _finishedTransactions) {
			if (transaction.TransactionState == eBillingTransactionState.PURCHASED || transaction.TransactionState == eBillingTransactionState.RESTORED) {
				if (transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS) {
					Debug.LogWarning ("========================== Purchase Sucess");
				}
			}

			// These locals exist only to be written to the log; nothing is kept after the loop.
			string			_productIdentifier = transaction.ProductIdentifier;
			DateTime 		_transactionDateUTC = transaction.TransactionDateUTC;
			DateTime 		_transactionDateLocal = transaction.TransactionDateLocal;
			string			_transactionIdentifier = transaction.TransactionIdentifier;
			string			_transactionReceipt = transaction.TransactionReceipt;
			eBillingTransactionState			_transactionState = transaction.TransactionState;
			eBillingTransactionVerificationState	_verificationState = transaction.VerificationState;
			string			_errDesc = transaction.Error;
			string			_purchaseData = transaction.RawPurchaseData;

			//---------------------------------
			// Error handling
			//---------------------------------
			if (!string.IsNullOrEmpty(_errDesc))
				Debug.Log ("========== Error Description = " + _errDesc);

			//---------------------------------
			// Logs description in console
			//---------------------------------
			Debug.Log ("========== Product Identifier = " + _productIdentifier);
			Debug.Log ("========== Transaction State " + _transactionState);
			Debug.Log ("========== Transaction Verification State " + _verificationState);
			Debug.Log ("========== Transaction Date[UTC] = " + _transactionDateUTC);
			Debug.Log ("========== Transaction Date[Local] = " + _transactionDateLocal);
			Debug.Log ("========== Transaction Identifier = " + _transactionIdentifier);
			Debug.Log ("========== Transaction Receipt = " + _transactionReceipt);
			Debug.Log ("========== Raw Purchase Data = " + _purchaseData);
		}
	}
    #endregion
}
