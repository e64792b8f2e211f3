/*
 * Manages in-app purchases for the game. Parse loads the configured items and the
 * server-validation settings. Initialize creates the store wrapper, subscribes to its callbacks
 * and asks the store to validate the item ids; OnProductsValidated then fills mProducts and copies
 * store titles and prices into the items. Purchase allows one transaction at a time, tracked by
 * mProductId, and keeps the caller's delegate until RunPurchaseDelegate invokes and clears it. A
 * completed store transaction is recorded in mValidateDict by product id: without GVS it is
 * finalized at once, and with GVS its receipt is posted to the server, where a matching response
 * raises onTransactionCompleted. FinalizeTransaction reports success, closes the store
 * transaction, optionally posts a consume request and clears the pending state.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.IAP;
using Zenmetor.UnityBuildSystem;

///@ingroup PluginIap
///@brief Integration for in-app-purchases
public class PluginIap : PluginBase
{
    // constants
    private const string ValidateUrl = "/service/v1/iap/validate/appstore";
    private const string ConsumeUrl = "/service/v1/iap/consume/appstore";
    /// <summary>
    /// Static, so every instance shares one store wrapper. Initialize assigns it, and it stays null
    /// before then or if the plugin is disabled.
    /// </summary>
    public static IIAP _iap = null;
    // variables
    private Dictionary<string, IapItem> mIapItems = new Dictionary<string, IapItem>();

    /// <summary>
    /// Held from Purchase until RunPurchaseDelegate invokes it once and sets it back to null.
    /// </summary>
    private PurchaseDelegate mPurchaseDelegate = null;
    /// <summary>
    /// A non-null value means a purchase is in flight. Finalize, cancel, store failure and failed
    /// server validation reset it to null, which lets Purchase accept a new request.
    /// </summary>
    private string mProductId = null;
    /// <summary>
    /// Guards the store's StartProcessing call so it happens only on the first validation callback.
    /// </summary>
    private bool mIsProcessing = false;
    /// <summary>
    /// Read by Parse from the useGVS, stage_GVSUrl and gameId attributes. These values choose
    /// between server validation and immediate finalize, and they build the request URLs.
    /// </summary>
    private bool mUseGVS = false;
    private string mGVSUrl = null;
    private string mGameId = null;
    /// <summary>
    /// True from the moment Validate sends its request until OnValidateRequestFinish runs.
    /// PluginManager.Update pumps the server queue only while this flag or mConsuming is set.
    /// </summary>
    private bool mValidating;
    /// <summary>
    /// Created in Initialize and keyed by product id, so it holds at most one pending transaction
    /// per product. FinalizeTransaction and OnTransactionCompleted index it directly, so Initialize
    /// must run first.
    /// </summary>
    private Dictionary<string, PluginIapRequestData> mValidateDict = null;
    private bool mConsuming;
    // Null until the store has validated the products.
    private List<IIAPProduct> mProducts = null;
    /// <summary>
    /// Both events start as no-op lambdas so they can be invoked without a null check while nothing
    /// is subscribed.
    /// </summary>
    private Action<string, int, string, string> mOnTransactionCompleted = (productId, quantity, transactionId, receipt) => { };
    private Action<string, string, int> mOnTransactionFailed = (productId, error, errorCode) => { };

    // delegates

    public delegate void ProductsValidatedDelegate();

    /// <summary>
    /// Outcome passed to PurchaseDelegate.
    /// </summary>
    public enum Result
    {
        Success,
        Fail,
        Cancel
    };

    /// <summary>
    /// For Fail and Cancel this class passes null for transactionId and receipt. Only Success
    /// carries the store's values.
    /// </summary>
    public delegate void PurchaseDelegate(Result result, string productId, string transactionId, string receipt);

    /// <summary>
    /// Raised after each store validation. Subscribers are added and removed through
    /// AddProductsValidatedDelegate and RemoveProductsValidatedDelegate.
    /// </summary>
    private event ProductsValidatedDelegate mProductsValidatedEvent;

    // class methods

    public PluginIap()
        : base(DebugLog.Type.Store, "Iap")
    {
        mIapItems = new Dictionary<string, IapItem>();
        mIsProcessing = false;
    }

    /// <summary>
    /// Custom accessors that combine handlers into the private field. That field is what
    /// OnValidateRequestFinish calls after a server-approved transaction.
    /// </summary>
    public event Action<string, int, string, string> onTransactionCompleted
    {
        add { mOnTransactionCompleted += value; }
        remove { mOnTransactionCompleted -= value; }
    }

    public event Action<string, string, int> onTransactionFailed
    {
        add { mOnTransactionFailed += value; }
        remove { mOnTransactionFailed -= value; }
    }

    ~PluginIap()
    {
    }

    /// <summary>
    /// Reads only children named "item" under iap_products. Other child nodes are skipped, and a
    /// missing iap_products node leaves the item table empty.
    /// </summary>
    public override void Parse(XmlNode node)
    {
        base.Parse(node);

        XmlNode iapProducts = node["iap_products"];

        if (iapProducts != null)
        {
            for (XmlNode product = iapProducts.FirstChild; product != null; product = product.NextSibling)
            {
                if (product.Name == "item")
                {
                    AddItem(product);
                }
            }
        }
        mUseGVS = HdXmlUtils.GetBool(node, "useGVS", false);
        mGVSUrl = HdXmlUtils.GetString(node, "stage_GVSUrl", null);
        mGameId = HdXmlUtils.GetString(node, "gameId", null);
    }

    public override void Initialize()
    {
        if (!Enabled)
        {
            return;
        }

        // Handlers are attached before ValidateProducts is called, so a validation callback cannot
        // arrive unobserved.
        _iap = new AIAP();

        // register for events

        _iap.onProductsValidated += OnProductsValidated;
        _iap.onTransactionStarted += OnTransactionStarted;
        _iap.onTransactionCompleted += OnTransactionCompleted;
        _iap.onTransactionRestored += OnTransactionRestored;
        _iap.onTransactionCancelled += OnTransactionCancelled;
        _iap.onTransactionFailed += OnTransactionFailed;

        // pass in list of products to be verified by the store

        string[] productIds = new string[mIapItems.Count];
        int index = 0;

        // Copies the configured ids, which are the dictionary keys, into an array sized to the
        // item count. These are the only products the store is asked about.
        foreach (KeyValuePair<string, IapItem> item in mIapItems)
        {
            productIds[index++] = item.Key;
        }

        // The store reports back through OnProductsValidated. Until then IsValid is false and
        // Purchase fails.
        _iap.ValidateProducts(productIds);
        mValidateDict = new Dictionary<string, PluginIapRequestData>();
        AddMessage(String.Format("Initialized."));
    }

    public override void Update(float deltaTime)
    {
        if (!Enabled)
        {
            return;
        }
    }

    /// <summary>
    /// Polled by PluginManager.Update to decide whether HdServerInterface needs updating this
    /// frame.
    /// </summary>
    public bool WaitingOnServerRequest()
    {
        return mValidating || mConsuming;
    }

    /// <summary>
    /// Returns false and calls the delegate with Fail before returning in three cases: the plugin
    /// is disabled, products are not yet validated, or another purchase is pending. Otherwise it
    /// returns true and the delegate runs later from a store or server callback.
    /// </summary>
    public bool Purchase(string productId, PurchaseDelegate purchaseDelegate)
    {
        if (!Enabled)
        {
            purchaseDelegate(Result.Fail, productId, null, null);
            return false;
        }

        if (!IsValid())
        {
            purchaseDelegate(Result.Fail, productId, null, null);
            return false;
        }

        // Example: calling Purchase("a") and then Purchase("b") before "a" finishes makes "b" fail
        // at once, while "a" carries on untouched.
        if (mProductId != null)
        {
            AddMessage(String.Format("Puchasing {0} failed. Purchase {1} already in operation.",
                                     productId, mProductId));
            purchaseDelegate(Result.Fail, productId, null, null);
            return false;
        }

        AddMessage(String.Format("Purchasing {0}...", productId));

        // save off state of transaction

        HdDebug.Assert(!String.IsNullOrEmpty(productId));
        mProductId = productId;
        mPurchaseDelegate = purchaseDelegate;

        // start the transaction
        _iap.StartTransaction(mProductId);

        return true;
    }

    public override void DebugPrint()
    {
        if (!Enabled)
        {
            return;
        }

        if (!IsValid())
        {
            AddMessage("Not ready.");
            return;
        }

        foreach (Product product in mProducts)
        {
            AddMessage(String.Format("ID:{0} Price:{1} Title:{2}",
                                 product.productIdentifier, product.price, product.title));
        }
    }

    /// <summary>
    /// True once OnProductsValidated has run and assigned mProducts.
    /// </summary>
    public bool IsValid()
    {
        return mProducts != null;
    }

    public bool IsUsingGVS
    {
        get { return mUseGVS; }
    }

    public IapItem GetItem(string iapId)
    {
        if (!Enabled)
        {
            return null;
        }

        IapItem item = null;

        if (!mIapItems.TryGetValue(iapId, out item))
        {
            return null;
        }
        return item;
    }

    /// <summary>
    /// If products are already validated, the delegate runs immediately and is also subscribed, so
    /// it runs again on any later validation.
    /// </summary>
    public void AddProductsValidatedDelegate(ProductsValidatedDelegate OnProductsValidatedDelegate)
    {
        if (!Enabled)
        {
            return;
        }

        if (IsValid())
        {
            OnProductsValidatedDelegate();
        }

        mProductsValidatedEvent += OnProductsValidatedDelegate;
    }

    public void RemoveProductsValidatedDelegate(ProductsValidatedDelegate OnProductsValidatedDelegate)
    {
        if (!Enabled)
        {
            return;
        }

        mProductsValidatedEvent -= OnProductsValidatedDelegate;
    }

    public List<IIAPProduct> validatedProducts
    {
        get { return mProducts; }
    }
    /// <summary>
    /// On the non-GVS path this is called straight from OnTransactionCompleted. On the GVS path
    /// nothing in this class calls it after a successful validation, so the purchase delegate waits
    /// until it is called externally. Unknown product ids do nothing.
    /// </summary>
    public void FinalizeTransaction(string productId)
    {
        if (mValidateDict.ContainsKey(productId))
        {
            PluginIapRequestData data = mValidateDict[productId];
            if (data != null)
            {
                // The purchase delegate runs before the store transaction is finalized and before
                // the pending record is removed.
                RunPurchaseDelegate(Result.Success, productId, data.transactionId, data.receipt);
                _iap.FinalizeTransaction(data.transactionId);
                if (mUseGVS)
                {
                    // Uses a fresh GUID, separate from the one sent with the validate request.
                    string uniqueRequestId = Guid.NewGuid().ToString();
                    Consume(productId, data.receipt, uniqueRequestId);
                }
                mValidateDict.Remove(productId);
                mProductId = null;
            }
        }
    }
    // private methods

    private void RunPurchaseDelegate(Result result, string productId, string transactionId, string receipt)
    {
        // Invokes the pending delegate at most once, then clears it, so later callbacks for the
        // same purchase are no-ops.
        AddMessage(String.Format("ID:{0} Running purchase delegate.", mProductId));

        if (mPurchaseDelegate != null)
        {
            mPurchaseDelegate(result, productId, transactionId, receipt);
        }

        mPurchaseDelegate = null;
    }

    /// <summary>
    /// Builds an IapItem from the item node's iap, price, price_cents and type attributes. The
    /// display price string is also parsed to a decimal.
    /// </summary>
    private void AddItem(XmlNode item)
    {
        string iapId = HdXmlUtils.GetString(item, "iap", null);
        string price = HdXmlUtils.GetString(item, "price", null);
        int priceInCents = HdXmlUtils.GetInt(item, "price_cents", 0);
        // Every configured item must declare a positive price in cents. RevenueTracking reports
        // that value.
        HdDebug.Assert(priceInCents > 0, string.Format("iap:{0} price in cents must be greater than zero.", iapId));
        string typeStr = HdXmlUtils.GetString(item, "type", IapItem.eType.Invalid.ToString());

        IapItem.eType type = IapItem.eType.Invalid;
        HdUtils.stringToEnum(typeStr, out type);
        decimal priceNumber = ConvertPriceToDecimal(price);
        IapItem iapItem = new IapItem(iapId, type, priceNumber, price, priceInCents );
        // Dictionary.Add throws on a duplicate key, so each iap id may appear only once in the
        // config.
        mIapItems.Add(iapId, iapItem);
    }
    private void OnProductsValidated(bool result)
    {
        AddMessage(String.Format("OnProductsValidated."));

            // populate mProducts dictionary
            mProducts = new List<IIAPProduct>(_iap.GetValidatedProducts());

            // assign product info to our iap items
            if(mProducts != null)
            {
                if(mProducts.Count > 0 && mProducts[0] != null)
                {
                    // The country code is taken from the first validated product only.
                    Main.Instance.m_CountryCode = mProducts[0].countryCode;
                }
                foreach (IIAPProduct product in mProducts)
                {
                    AddMessage(String.Format("Product: ID:{0} title:{1} currency:{2}",
                                             product.productIdentifier, product.title, product.currencyCode));

                    // update product info in iap item
                    IapItem item = GetItem(product.productIdentifier);
                    // Every product returned by the store is expected to have a matching
                    // configured item. Unmatched products are logged and skipped.
                    HdDebug.Assert( item != null, " IAP item not found in Plugin data " );
                    if ( item != null)
                    {
                        item.SetProductInfo(product.title, product.description, product.price, product.priceAsString, product.currencyCode);
                    }
                }
            }

            // Validation listeners run after the items have their store info, so they can read
            // prices from GetItem.
            if (mProductsValidatedEvent != null)
            {
                mProductsValidatedEvent();
            }

            // if not currently processing transaction, process one
            if (mIsProcessing == false)
            {
                mIsProcessing = true;

                _iap.StartProcessing();
            }
	}

    private void OnTransactionStarted(string productId)
    {
        AddMessage(String.Format("OnTransactionStarted: ID={0}", productId));
    }
    /// <summary>
    /// Store callback for a completed purchase. It stores the transaction id, receipt and a new
    /// request GUID under the product id, then either sends the receipt for server validation or
    /// finalizes straight away.
    /// </summary>
    private void OnTransactionCompleted(string productId, int itemQuantity, string transactionId, string receipt)
    {
        string bundleId = BuildInfo.bundleId;
        AddMessage(String.Format("OnTransactionCompleted: ID={0}\nReceipt={1}\nTransaction ID={2}\nBundle ID",
                                 productId, receipt, transactionId,bundleId ));

        if (mValidateDict.ContainsKey(productId))
        {
            // A repeat callback with the same transaction id is ignored. A different transaction
            // for the same product replaces the old record.
            if (mValidateDict[productId].transactionId == transactionId)
            {
                AddMessage(String.Format("OnTransactionCompleted duplicate transaction ID={0}", transactionId));
                return;
            }
            mValidateDict.Remove(productId);
        }

        PluginIapRequestData plugindata = new PluginIapRequestData();
        plugindata.transactionId = transactionId;
        plugindata.receipt = receipt;
        plugindata.uniqueRequestId = System.Guid.NewGuid().ToString();
        mValidateDict.Add(productId, plugindata);
        // With GVS, success is decided later in OnValidateRequestFinish. Without it, the purchase
        // completes synchronously here.
        if (mUseGVS)
        {
            AddMessage(String.Format("Validate()", productId, bundleId));
            Validate(productId, plugindata.transactionId, plugindata.receipt, plugindata.uniqueRequestId); // Pass validation off to the server
        }
        else
        {
            AddMessage(String.Format("FinalizeTransaction()", productId, bundleId));
            FinalizeTransaction(productId);
        }
    }
    /// <summary>
    /// Restored transactions are only closed with the store. No purchase delegate or event is
    /// raised.
    /// </summary>
    private void OnTransactionRestored(string productId, int itemQuantity, string transactionId, string receipt)
    {
        AddMessage(String.Format("OnTransactionRestored: ID={0}", productId));

        _iap.FinalizeTransaction(transactionId);
    }

    /// <summary>
    /// Reports Cancel to the pending delegate and frees the slot for the next Purchase.
    /// </summary>
    private void OnTransactionCancelled(string productId)
    {
        AddMessage(String.Format("OnTransactionCancelled: ID={0}", productId));

        RunPurchaseDelegate(Result.Cancel, productId, null, null);
        mProductId = null;
    }

    /// <summary>
    /// Notifies the purchase delegate first, then the onTransactionFailed subscribers, and then
    /// frees the purchase slot.
    /// </summary>
    private void OnTransactionFailed(string productId, string localizedErrorDescription, int errorCode)
    {
        AddMessage(String.Format("OnTransactionFailed: ID={0} desc={1} error={2}",
                                 productId, localizedErrorDescription, errorCode));

        RunPurchaseDelegate(Result.Fail, productId, null, null);

        if (mOnTransactionFailed != null)
        {
            mOnTransactionFailed(productId, localizedErrorDescription, errorCode);
        }

        mProductId = null;
    }

    /// <summary>
    /// Keeps only numeric characters and '.', then parses with invariant culture. For example,
    /// "$4.99" becomes "4.99", which gives 4.99, and "1,299.00" becomes "1299.00". A string left
    /// empty or unparsable logs a message and yields 0.
    /// </summary>
    private decimal ConvertPriceToDecimal(string price)
    {
        // strip currency symbol

        System.Text.StringBuilder sb = new System.Text.StringBuilder(price.Length);

        for (int i = 0; i < price.Length; ++i)
        {
            char c = price[i];

            if (!Char.IsNumber(c) && (c != '.'))
            {
                // not a numeric character, skip it
                continue;
            }

            sb.Append(c);
        }

        // convert to decimal

        string str = sb.ToString();
        decimal dec;

        if (!Decimal.TryParse(str, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dec))
        {
            AddMessage(String.Format("IAP: Cannot convert {0} ({1}) to a decimal.", str, price));
            return new Decimal(0);
        }

        return dec;
    }

    /// <summary>
    /// Posts the receipt to the validation endpoint as a quoted JSON string body. For example,
    /// gameId "g1" and request id "abc" produce the base URL followed by
    /// /service/v1/iap/validate/appstore?gameId=g1&amp;uniqueRequestId=abc.
    /// </summary>
    private void Validate(string productId, string transactionId, string receipt, string uniqueRequestId)
    {
        string requestUrl = mGVSUrl + ValidateUrl + "?gameId=" + mGameId + "&uniqueRequestId=" + uniqueRequestId;
        AddMessage(string.Format("Validate requestUrl:{0}", requestUrl));
        AddMessage(string.Format("Validate receipt:{0}", receipt));
        
        // Post this to the server
        HdServerInterface.SendRestRequest(
            "POST", //type
            requestUrl, //url
            string.Format("\"{0}\"", receipt), //body
            OnValidateRequestFinish); // callback
        // Set after the send. OnValidateRequestFinish clears it.
        mValidating = true;
    }

    /// <summary>
    /// Same request shape as Validate but sent to the consume endpoint. Its result is only logged.
    /// </summary>
    private void Consume(string productId, string receipt, string uniqueRequestId)
    {
        string requestUrl = mGVSUrl + ConsumeUrl + "?gameId=" + mGameId + "&uniqueRequestId=" + uniqueRequestId;
        AddMessage(string.Format("Consume requestUrl:{0}", requestUrl));
        AddMessage(string.Format("Consume receipt:{0}", receipt));
        
        // Post this to the server
        HdServerInterface.SendRestRequest(
            "POST", //type
            requestUrl, //url
            string.Format("\"{0}\"", receipt), //body
            OnConsumeRequestFinish); // callback
        mConsuming = true;
    }
    /// <summary>
    /// Validation succeeds only if all of these hold: the HTTP call succeeded with status 200, the
    /// body parses to a JSON object, its productId has a pending record, success is true, errorCode
    /// is absent or "NONE", isValid is true, and uniqueRequestId equals the GUID sent. Any other
    /// outcome reports Fail.
    /// </summary>
    private void OnValidateRequestFinish(bool success, int statusCode, string result)
    {
        AddMessage(string.Format("OnValidateRequestFinish success:{0} statusCode:{1} result:{2}", success, statusCode, result));
        
        bool validationSucceeded = false;
        string productId = "Unknown";
        string errorCode = "Unknown";
        
        if (success && (statusCode == 200))
        {
            Hashtable ht = MiniJSON.jsonDecode(result) as Hashtable;
            if (ht != null)
            {
                productId = ht["productId"] as string;
                if (mValidateDict.ContainsKey(productId))
                {
                    PluginIapRequestData data = mValidateDict[productId];
                    if (data != null)
                    {
                        bool serverSuccess = false;
                        object successObj = ht["success"];
                        if (successObj != null)
                        {
                            // Converts through ToString, so both a JSON boolean ("True") and the
                            // string "true" parse. Anything else leaves the flag false.
                            Boolean.TryParse(successObj.ToString(), out serverSuccess);
                        }
                        
                        errorCode = ht["errorCode"] as string;
                        
                        bool isValid = false;
                        object validObj = ht["isValid"];
                        if (validObj != null)
                        {
                            Boolean.TryParse(validObj.ToString(), out isValid);
                        }
                        
                        string serverUniqueRequestId = ht["uniqueRequestId"] as string;
                        
                        AddMessage(string.Format("success:{0} errorCode:{1} isValid:{2} productId:{3}", serverSuccess, errorCode, isValid, productId));
                        AddMessage(string.Format("uniqueRequestId:{0} expectedUniqueRequestId:{1}", serverUniqueRequestId, data.uniqueRequestId));
                        if (serverSuccess)
                        {
                            // The comparison is case-insensitive, so "none" also counts as no
                            // error.
                            if ((errorCode == null) || (errorCode.ToUpper().Equals("NONE")))
                            {
                                if (isValid && serverUniqueRequestId.Equals(data.uniqueRequestId))
                                {
                                    // Raises the server-approved completion event with quantity 1.
                                    // The pending record stays in mValidateDict for
                                    // FinalizeTransaction to use.
                                    mOnTransactionCompleted(productId, 1, data.transactionId, data.receipt); // Call the server validated transaction sucess event
                                    validationSucceeded = true;
                                }
                            }
                        }
                    }
                }
            }
        }
        // On failure the errorCode string and HTTP status go to onTransactionFailed. These stay
        // "Unknown" when the response never got that far. The pending record is left in the
        // dictionary.
        if (!validationSucceeded)
        {   
            RunPurchaseDelegate(Result.Fail, productId, null, null);
            mOnTransactionFailed(productId, errorCode, statusCode);
            mProductId = null;
        }
        AddMessage(string.Format("Validate success:{0}", validationSucceeded));
        mValidating = false;

    }
    /// <summary>
    /// Only logs whether the consume succeeded and clears mConsuming. No listener or state beyond
    /// that flag depends on the outcome.
    /// </summary>
    private void OnConsumeRequestFinish(bool success, int statusCode, string result)
    {
        AddMessage(string.Format("OnConsumeRequestFinish success:{0} statusCode:{1} result:{2}", success, statusCode, result));
        
        bool consumeSucceeded = false;
        
        if (success && (statusCode == 200))
        {
            Hashtable ht = MiniJSON.jsonDecode(result) as Hashtable;
            if (ht != null)
            {
                bool serverSuccess = false;
                object successObj = ht["success"];
                if (successObj != null)
                {
                    Boolean.TryParse(successObj.ToString(), out serverSuccess);
                }
                
                string errorCode = ht["errorCode"] as string;
                
                string serverUniqueRequestId = ht["uniqueRequestId"] as string;

                AddMessage(string.Format("success:{0} errorCode:{1} uniqueRequestId:{2}", serverSuccess, errorCode, serverUniqueRequestId));
                if (serverSuccess)
                {
                    if ((errorCode == null) || (errorCode.ToUpper().Equals("NONE")))
                    {
                        consumeSucceeded = true;
                    }
                }
            }
        }
        AddMessage(string.Format("Consume success:{0}", consumeSucceeded));
        mConsuming = false;
    }
    /// <summary>
    /// Pending-transaction record stored in mValidateDict. uniqueRequestId is the GUID that the
    /// validation response must echo back.
    /// </summary>
    class PluginIapRequestData
    {
        public string transactionId;
        public string receipt;
        public string uniqueRequestId;
    }
}
