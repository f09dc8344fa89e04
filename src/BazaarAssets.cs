/*
 * Describes the store catalogue to Soomla from StoreManager.Instance.ProductsArr: products with a
 * Bazaar id become consumable currency packs or lifetime goods, and there are no currencies or
 * categories. Each builder counts matching products in one pass, sizes its array, then fills it in
 * a second pass with the same filter, so both passes must keep identical conditions or the array
 * size and fill count drift apart. StoreManager.Instance has to be set before Soomla asks for
 * these assets.
 */
using Soomla.Store;
using UnityEngine;

public class BazaarAssets : IStoreAssets
{
    #region Variable
    private VirtualCurrencyPack[] _consumablePacks = null;
    private VirtualGood[] _nonConsumablePacks = null;
    #endregion
    public int GetVersion()
    {
        return 0;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[0];
    }

    public VirtualCategory[] GetCategories()
    {
        return new VirtualCategory[0];
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        int count = 0;
        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            // Products with a null or empty BazaarId are skipped entirely. Example: ids "a"
            // consumable, "" consumable and "b" non-consumable give one pack here and one good in
            // GetGoods.
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId))
            {
                if (StoreManager.Instance.ProductsArr[i].IsConsumable)
                {
                    count++;
                }
            }
        }
        _consumablePacks = new VirtualCurrencyPack[count];

        int index = 0;
        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId))
            {
                if (StoreManager.Instance.ProductsArr[i].IsConsumable)
                {
                    // Uses the Bazaar id both as item id and as market product id, with empty name
                    // and description, a zero currency amount with an empty currency id, and a
                    // price of 0.0.
                    _consumablePacks[index++] = new VirtualCurrencyPack(
                        string.Empty, string.Empty,
                        StoreManager.Instance.ProductsArr[i].BazaarId, 0, string.Empty,
                        new PurchaseWithMarket(StoreManager.Instance.ProductsArr[i].BazaarId, 0.0));
                }
            }
        }
        return _consumablePacks;
    }

    public VirtualGood[] GetGoods()
    {
        int count = 0;
        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId))
            {
                if (!StoreManager.Instance.ProductsArr[i].IsConsumable)
                {
                    count++;
                }
            }
        }
        _nonConsumablePacks = new VirtualGood[count];

        int index = 0;
        for (int i = 0; i < StoreManager.Instance.ProductsArr.Length; i++)
        {
            if (!string.IsNullOrEmpty(StoreManager.Instance.ProductsArr[i].BazaarId))
            {
                if (!StoreManager.Instance.ProductsArr[i].IsConsumable)
                {
                    // Non-consumables become lifetime goods, bought through the market under the
                    // same Bazaar id.
                    _nonConsumablePacks[index++] = new LifetimeVG(
                        string.Empty, string.Empty,
                        StoreManager.Instance.ProductsArr[i].BazaarId,
                        new PurchaseWithMarket(new MarketItem(StoreManager.Instance.ProductsArr[i].BazaarId, 0.0)));
                }
            }
        }
        return _nonConsumablePacks;
    }
}
