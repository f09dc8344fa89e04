using Soomla;
using Soomla.Store;
using Soomla.Profile;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ProductData
{
    public string ItemId;
    public string AppleId;
    public string BazaarId;
    public bool IsConsumable;
}

public class StoreManager : MonoBehaviour
{ 
    public ProductData[] ProductsArr;

    public delegate void PurchaseFinishedEvent(PurchaseState state, string itemId, string token);
    public static event PurchaseFinishedEvent OnPurchaseFinishedEvent;

    public delegate void StoreFocusEvent(bool focus);
    public static event StoreFocusEvent OnStoreFocus;

    private static StoreManager _reference = null;

    private bool _restoring = false;
    private bool _isAnyBazaarPurchaseRestored = false;

    public static StoreManager Instance
    {
        get
        {
            return _reference;
        }
    }

    void Awake()
    {
        _reference = this;

       var storeEvents =  new GameObject("StoreEvents").AddComponent<StoreEvents>(); storeEvents.transform.parent = transform;
       var coreEvents =  new GameObject("CoreEvents").AddComponent<CoreEvents>(); coreEvents.transform.parent = transform;

    }

    // Use this for initialization
    void Start()
    {
        SoomlaStore.Initialize(new BazaarAssets());
        
        StoreEvents.OnMarketPurchase += onMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
    }

    // A menu loaded again has a new StoreManager: the last one's handlers go with it.
    void OnDestroy()
    {
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsStarted -= onRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished -= onRestoreTransactionsFinished;
    }

    private void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        onPurchaseSuccessful(payload, extra["token"]);
    }

    private void onMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
    }

    private void onRestoreTransactionsStarted()
    {
        _restoring = true;
    }

    private void onRestoreTransactionsFinished(bool success)
    {
        _restoring = false;

        if (success && _isAnyBazaarPurchaseRestored)
        {
			onPurchaseFinished(true, true, string.Empty, "test2");
        }
    }

    public void PurchaseItem(string item)
    {
        for (int i = 0; i < ProductsArr.Length; i++)
        {
            if (ProductsArr[i].ItemId == item)
            {
                print(item);
                SoomlaStore.BuyMarketItem(ProductsArr[i].BazaarId, item);

                break;
            }
        }
    }

    private void onPurchaseSuccessful(string item, string token)
    {
        onPurchaseFinished(true, _restoring, item, token);

        if (_restoring)
        {
            _isAnyBazaarPurchaseRestored = true;
        }
    }



#if UNITY_EDITOR
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            onPurchaseFinished(true, true, "1111", "1111");
        }
    }
#endif

    private void onPurchaseFinished(bool success, bool restore, string item, string token)
    {
        if (OnPurchaseFinishedEvent != null)
        {
            PurchaseState state;
            if (success)
            {
                if (restore)
                {
                    if (string.IsNullOrEmpty(item))
                    {
                        state = PurchaseState.RestoreSuccessful;
                    }
                    else
                    {
                        state = PurchaseState.PurchaseSuccessfulNoAlarm;
                    }
                }
                else
                {
                    state = PurchaseState.PurchaseSuccessful;
                }
            }
            else
            {
                state = restore ? PurchaseState.RestoreFailed : PurchaseState.PurchaseFailed;
            }

            OnPurchaseFinishedEvent(state, item, token);
        }
    }

    private void setActivityView(bool focus)
    {
        if (OnStoreFocus != null)
        {
            OnStoreFocus(focus);
        }
    }

	public void AppleRestoreTransactions()
	{
    }
}
