/*
 * Wraps the Prime31 in-app purchase plugin for two products. Init registers each product id in two
 * lookup maps, starts the plugin and requests product data, and the callback stores the store's
 * product objects. Purchases are sent only once that data has arrived. Successful purchases and
 * restored ones are both reported through _OnProductBought, so listeners handle them the same way.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CInApps : MonoBehaviour
{
	public string _AndroidPublicKey;

	public enum EProduct
	{
	  RemoveAds,
	  UnlockAll
	}

  // Note: Following info must must match in projec AppStore an Google Play
	private string[] _AndroidSkus  = 
  { 
    "cz.garnezo.mrmuscle.removeads",
    "cz.garnezo.mrmuscle.unlockall",
  };

	private string[] _IOSProductIds  = 
  { 
   "cz.garnezo.mrmuscle.removeads",
   "cz.garnezo.mrmuscle.unlockall",
  };


  public event Action _OnProductInfoReceived;
  public event Action<EProduct> _OnProductBought;

  private class CProductInfo
  {
    public string _Id;
    public Prime31.IAPProduct _Product;

    public CProductInfo(string id)
    {
      _Id = id;
    }
  }

  /// <summary>
  /// Maps each product to its id and, once received, its store data; only AddProduct fills it.
  /// </summary>
  private Dictionary<EProduct, CProductInfo> _Products = new Dictionary<EProduct, CProductInfo>();
  /// <summary>
  /// Reverse map that turns ids in store callbacks back into products; ids not in it are ignored.
  /// </summary>
  private Dictionary<string, EProduct> _IdToProduct = new Dictionary<string, EProduct>();

  private string[] _Ids;

  public void Init()
  {
    // Index 0 must stay the RemoveAds id and index 1 the UnlockAll id, matching the AddProduct
    // calls below.
    _Ids = _IOSProductIds;
    AddProduct(EProduct.RemoveAds, _Ids[0]);
    AddProduct(EProduct.UnlockAll  , _Ids[1]);

    Prime31.IAP.init(_AndroidPublicKey);
    
    Debug.Log("INAPPS - Init");
    RequestProducts();
  }


  public void RequestProducts()
  {
    Debug.Log("INAPPS - RequestProducts");
    Prime31.IAP.requestProductData(_IOSProductIds, _AndroidSkus, OnProductDataReceived);
  }

  public void RestorePurchases()
  {
    Debug.Log("INAPPS - RestorePurchases");
    Prime31.IAP.restoreCompletedTransactions(OnRestorePurchasesCompleted);
  }

  /// <summary>
  /// Fills in the store data for each known id. _OnProductInfoReceived is raised even when some
  /// products are missing, after each missing one is logged, but it is not raised when the list is
  /// null.
  /// </summary>
  private void OnProductDataReceived(List<Prime31.IAPProduct> productList)
	{
	  if (productList == null)
    {
      Debug.Log("INAPPS - OnProductDataReceived NULL ");
      return;
    }

    Debug.Log("INAPPS - OnProductDataReceived Count: " + productList.Count);

    foreach (var p in productList)
		{
      Debug.Log(string.Format("PRODUCT ID {0} TITLE {1} DESC {2} PRICE {3} CURRENCYCODE {4}", p.productId, p.title, p.description, p.price, p.currencyCode));
      
      EProduct product;
      if (_IdToProduct.TryGetValue(p.productId, out product))
      {
        _Products[product]._Product = p;
      }
		}

    foreach (var product in _Products)
    {
      if (product.Value._Product == null)
        Debug.LogError(string.Format("Product info for product {0} not received!", product.Key));
    }

    if (_OnProductInfoReceived != null)
      _OnProductInfoReceived();
	}

  /// <summary>
  /// Returns null until product data for that product has arrived.
  /// </summary>
  public Prime31.IAPProduct GetProductInfo(EProduct product)
  {
    return _Products[product]._Product;
  }

	/// <summary>
	/// The plugin calls this with a restored product id; a known id raises _OnProductBought just as
	/// a fresh purchase does.
	/// </summary>
	private void OnRestorePurchasesCompleted( string productId ){

    Debug.Log("INAPPS - RestorePurchasesCompleted " + productId);

    EProduct product;
    if (_IdToProduct.TryGetValue(productId, out product))
    {
      if (_OnProductBought != null)
        _OnProductBought(product);
    }
  }

  public void PurchaseNonConsumable(EProduct product)
  {
    Debug.Log("INAPPS - PurchaseNonConsumable");

    var productInfo = _Products[product];
    // A product without received store data is refused and only logged, so a purchase needs a
    // successful RequestProducts first.
    if (productInfo._Product != null)
    {
      Prime31.IAP.purchaseNonconsumableProduct(productInfo._Id, 
                (bool didSucceed, string error) => {

                  Debug.Log(string.Format("INAPPS - PurchaseNonConsumable succeeded {0} error {1}", didSucceed, error??"null"));

                  if (didSucceed)
                  {
                    if (_OnProductBought != null)
                      _OnProductBought(product);
                  }
                  else 
                  {
                    Debug.LogError("PurchaseNonConsumable - buy item (" + product + ") failed! - " + (error ?? "error is null"));
                  }
                });
    }
    else
    {
      Debug.LogError("PurchaseNonConsumable - item (" + product +") not initialized! ");
    }
  }

  public void PurchaseConsumable(EProduct product)
  {
    var productInfo = _Products[product];
    if (productInfo._Product != null)
    {
      Prime31.IAP.purchaseConsumableProduct(productInfo._Id, 
                (bool didSucceed, string error) => {
                  if (didSucceed)
                  {
                    if (_OnProductBought != null)
                      _OnProductBought(product);
                  }
                  else 
                  {
                    Debug.LogError("PurchaseConsumable - buy item (" + product + ") failed! - " + (error ?? "error is null"));
                  }
                });
    }
    else
    {
      Debug.LogError("PurchaseConsumable - item (" + product +") not initialized! ");
    }
  }

  /// <summary>
  /// Dictionary.Add throws on a repeated product or id, so Init can run only once per instance.
  /// </summary>
  private void AddProduct(EProduct product, string id)
  {
    _Products.Add(product, new CProductInfo(id));
    _IdToProduct.Add(id, product);
  }

}
