/*
 * Persistent singleton that fetches the shop catalogue from the game server, registers the paid
 * items with Unity IAP, and handles purchases with a local receipt check followed by server
 * validation. GetProductsWWW fills the lists and calls Initialize, and Unity IAP answers through
 * OnInitialized or OnInitializeFailed. A purchase starts in PurchaseProduct, which records
 * processingProductId. ProcessPurchase and RemoteValidate check the purchase against that id and
 * credit the rewards, and PurchaseFinished clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using UnityEngine.Networking;

public class StoreManager : MonoBehaviour, IStoreListener
{
    public static StoreManager Instance;
    /// <summary>
    /// controller and extensions are set together in OnInitialized and cleared together in
    /// Initialize; IsInitialized needs both.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;
    /// <summary>
    /// Store id of the purchase in flight, empty when there is none. ProcessPurchase ignores any
    /// purchase whose id differs from it.
    /// </summary>
    private string processingProductId = string.Empty;
    public List<MarketUrun> products = new List<MarketUrun>();
    public List<MarketBedava> freeProducts = new List<MarketBedava>();
    /// <summary>
    /// Maps a store id to its MarketUrun. Initialize rebuilds it, OnInitialized rebuilds products
    /// from it, and RemoteValidate reads the rewards from it.
    /// </summary>
    private Dictionary<string, MarketUrun> skusById = new Dictionary<string, MarketUrun>();
    public List<YeniOyun> newGames = new List<YeniOyun>();

    /// <summary>
    /// Counts consecutive IAP setup failures and goes back to zero after the third.
    /// </summary>
    int getProductCalls = 0;

    /// <summary>
    /// Serialized so its value shows in the Inspector. It is cleared on request errors and set only
    /// after a successful catalogue request.
    /// </summary>
    [SerializeField]
    bool networkConnExists = false;

    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    /// <summary>
    /// Keeps one instance alive across scene loads; a second instance destroys its whole
    /// GameObject, not just this component.
    /// </summary>
    public void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    /// <summary>
    /// Fetches only while IAP is not set up or the product list is empty, so a call after a
    /// successful setup does nothing.
    /// </summary>
    public void GetProducts()
    {
        if (!IsInitialized() || products == null || products.Count == 0)
        {
            StartCoroutine(GetProductsWWW());
        }
    }

    /// <summary>
    /// Fills the lists with fixed sample entries and raises a store refresh one second later.
    /// Invoke finds RefreshStoreFunc by name, so renaming that method silently stops the refresh.
    /// </summary>
    void Test()
    {
        products = new List<MarketUrun>();
        products.Add(new MarketUrun() { enumTip = UrunTipi.Money, isim = "50000", marketFiyat = "2.99TRY", urunId = "com.example2.com" });
        products.Add(new MarketUrun(UrunTipi.Money, "100000", "6.99TRY", "com.example.121"));
        products.Add(new MarketUrun(UrunTipi.Money, "150000", "9.99TRY", "com.example.1241"));
        products.Add(new MarketUrun(UrunTipi.Money, "250000", "19.99TRY", "com.example.12431"));

        freeProducts.Add(new MarketBedava("FBLike", 2000));
        freeProducts.Add(new MarketBedava("FBOfficialLike", 3000));
        freeProducts.Add(new MarketBedava("TwitterFollow", 1000));
        freeProducts.Add(new MarketBedava("InstagramFollow", 1000));

        newGames.Add(new YeniOyun("Driveline Crossover", "https://", "assaf", 1000, null));
        Invoke("RefreshStoreFunc", 1f);
    }

    /// <summary>
    /// Needed because Invoke only calls methods without parameters, and RefreshStore takes an
    /// optional one.
    /// </summary>
    void RefreshStoreFunc()
    {
        RefreshStore();
    }
    void RefreshStore(bool success = true)
    {
        if (Delegates.OnStoreRefreshed != null)
            Delegates.OnStoreRefreshed.Invoke(success);
    }

    IEnumerator GetProductsWWW()
    {
        // The body is the ServerForm data plus a token made from it with the server signature, the
        // same scheme RemoteValidate uses.
        ServerForm form = new ServerForm();
        form.AddField("v", GameManager.Instance.appVersion);
        form.AddField("bundle", GameManager.Instance.bundle);

        WWWForm frm = new WWWForm();
        frm.AddField("data", form.GetForm());
        frm.AddField("token", form.GetToken(GameManager.Instance.serverSignature));

        UnityWebRequest request = UnityWebRequest.Post(@"https://game-backend.example/Market/market_products.php", frm);
        yield return request.Send();
        // Each early exit leaves products, freeProducts and newGames as they were and raises no
        // store refresh.
        if (GameManager.Instance.CheckWWError(request, Custom.DebugType.GetIAPProducts, false))
        {
            networkConnExists = false;
            StopCoroutine(GetProductsWWW());
            yield break;
        }
        networkConnExists = true;

        if (String.IsNullOrEmpty(request.downloadHandler.text))
        {
            StopCoroutine(GetProductsWWW());
            yield break;
        }
        if (GameManager.Instance.CheckServerError(request.downloadHandler.text, Custom.DebugType.GetIAPProducts))
        {
            StopCoroutine(GetProductsWWW());
            yield break;
        }

        ServerResponse serverResponse = GameManager.Instance.GetServerResponseObj(request.downloadHandler.text);
        var response = serverResponse.data;

        if (!GameManager.Instance.CheckServerHandshake(ref serverResponse, Custom.DebugType.GetIAPProducts))
        {
            StopCoroutine(GetProductsWWW());
            yield break;
        }

        // products is emptied before parsing, so a reply without urunler makes Initialize report
        // failure. freeProducts and newGames keep their old values when their keys are absent.
        products = new List<MarketUrun>();
        object server_products = null;
        if (response.TryGetValue("urunler", out server_products))
        {
            products = Prime31.Json.decodeObject<List<MarketUrun>>(server_products);
        }
        object server_frees = null;
        if (response.TryGetValue("bedavalar", out server_frees))
        {
            freeProducts = Prime31.Json.decodeObject<List<MarketBedava>>(server_frees);
        }
        object server_newGames = null;
        if (response.TryGetValue("oyunlarimiz", out server_newGames))
        {
            newGames = Prime31.Json.decodeObject<List<YeniOyun>>(server_newGames);
        }

        // Initialize may return at once or hand off to Unity IAP, whose callbacks finish the setup
        // later.
        Initialize();
        yield return null;
        if (newGames.Count > 0)
            StartCoroutine(LoadGameImages());
    }

    IEnumerator LoadGameImages()
    {
        // Downloads run one after another. resimYolu is replaced in place by its URL-decoded form,
        // so a second run decodes it again.
        foreach (YeniOyun oyun in newGames)
        {
            oyun.resimYolu = Custom.UrlDecode(oyun.resimYolu);
            WWW www = new WWW(oyun.resimYolu);
            yield return www;
            // The 4x4 texture only holds the image; LoadImageIntoTexture replaces its contents
            // with the download and resizes it.
            oyun.banner = new Texture2D(4, 4, TextureFormat.ETC_RGB4, false);
            www.LoadImageIntoTexture(oyun.banner);
        }
    }

    /// <summary>
    /// Registers every product with Unity IAP as consumable. With no products it reports failure
    /// and clears the controller, so IsInitialized is false and GetProducts will fetch again.
    /// </summary>
    void Initialize()
    {
        if (products == null || products.Count == 0)
        {
            RefreshStore(false);
            controller = null;
            extensions = null;
            return;
        }
        if ((IsInitialized()))
        {
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        skusById = new Dictionary<string, MarketUrun>();
        foreach (MarketUrun mUrun in products)
        {
            builder.AddProduct(mUrun.urunId, ProductType.Consumable);
            // For a repeated urunId, only the first MarketUrun is kept in skusById.
            if (!skusById.ContainsKey(mUrun.urunId))
                skusById.Add(mUrun.urunId, mUrun);
        }
        // Asynchronous: Unity IAP answers through OnInitialized or OnInitializeFailed on this
        // object.
        UnityPurchasing.Initialize(this, builder);
    }


    /// <summary>
    /// Unity IAP callback after a successful setup. It stores the controller, finishes pending
    /// transactions and overwrites prices and titles with the store's localized values before
    /// announcing the store.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Custom.DebugLog("Unity IAP OnInitialized()", Custom.DebugType.IAP);
        this.controller = controller;
        this.extensions = extensions;

        Product[] allProducts = this.controller.products.all;
        // An empty store list clears products and reports failure, but the controller stays set,
        // so a later Initialize returns early.
        if (allProducts == null || allProducts.Length == 0)
        {
            products = new List<MarketUrun>();
            RefreshStore(false);
            return;
        }
        foreach (Product product in allProducts)
        {
            // A product that still has a receipt is confirmed so the store stops delivering it
            // again; this path gives no reward.
            if (product.hasReceipt)
            {
                controller.ConfirmPendingPurchase(product);
            }

            Custom.DebugLog(string.Format("Product Id: {0} available: {1} hasReceipt: {2}",
                product.definition.storeSpecificId, product.availableToPurchase, product.hasReceipt), Custom.DebugType.IAP);
            // Only ids that are also in skusById take the store's price and title; the others are
            // just logged.
            if (skusById.ContainsKey(product.definition.storeSpecificId))
            {
                skusById[product.definition.storeSpecificId].marketFiyat = product.metadata.localizedPriceString;
                skusById[product.definition.storeSpecificId].isim = product.metadata.localizedTitle;
                // products is rebuilt from all of skusById after each matching store product, so
                // it ends up holding every registered MarketUrun in skusById's enumeration order.
                products = new List<MarketUrun>();
                foreach (var item in skusById)
                {
                    foreach (MarketVarlik va in item.Value.varliklar)
                    {
                        // Enum.Parse throws ArgumentException when tip names no member of the
                        // enum, which aborts this callback before RefreshStore runs.
                        va.enumTip = (PriceType)Enum.Parse(typeof(PriceType), va.tip);
                    }

                    item.Value.enumTip = (UrunTipi)Enum.Parse(typeof(UrunTipi), item.Value.tip);

                    products.Add(item.Value);
                }
            }
        }
        RefreshStore(true);
    }

    /// <summary>
    /// Counts the failure and retries the catalogue fetch. Because products has just been emptied,
    /// the retry goes through GetProductsWWW.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Custom.DebugLog(String.Format("Unity IAP OnInitializeFailed() : {0} ", error), Custom.DebugType.IAP);
        products = new List<MarketUrun>();
        getProductCalls++;
        Custom.DebugLog(String.Format("ÜRÜN ÇEKME DENEMESİ NO : {0}", getProductCalls), Custom.DebugType.IAP);
        // Example: the first and second failures start a retry; the third sets the counter back to
        // 0 without retrying, so the next failure starts a fresh cycle.
        if (getProductCalls < 3)
        {
            if (products.Count > 0)
                Initialize();
            else
                StartCoroutine(GetProductsWWW());
        }
        else
            getProductCalls = 0;
        RefreshStore(false);
    }

    /// <summary>
    /// Unity IAP purchase callback. Only a purchase whose definition id matches processingProductId
    /// ordinally is handled. Complete is returned in every case, so the store treats the
    /// transaction as finished even if validation later fails.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseDetails)
    {
        bool goOn = false;

        if (string.Equals(purchaseDetails.purchasedProduct.definition.id, processingProductId, System.StringComparison.Ordinal))
        {
            bool fromRemote = true;
            Custom.DebugLog(string.Format("Unity IAP ProcessPurchase() SATIN ALMA BASARILI {0} ", processingProductId), Custom.DebugType.IAP);

            // Checks the receipt locally against the GooglePlayTangle and AppleTangle data and
            // this app's identifier. An IAPSecurityException marks the receipt invalid and leads
            // to a failed purchase.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores receipts contain multiple products.
                var result = validator.Validate(purchaseDetails.purchasedProduct.receipt);
                // For informational purposes, we list the receipt(s)
                Custom.DebugLog("Receipt is valid. Contents:", Custom.DebugType.IAP);
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                    if (null != google)
                    {
                        Custom.DebugLog(String.Format("Product id: {0} \n Transaction ID: {1}", google.productID, google.transactionID), Custom.DebugType.None);
                        Custom.DebugLog("purchaseToken received", Custom.DebugType.None);
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Custom.DebugLog("RECEIPT HATALI, LOCAL VERIFICATION GERCEKLESMEDi", Custom.DebugType.IAP);
                fromRemote = false;
            }

            // Fetches Receipt
            string signature = string.Empty;
            string json = string.Empty;

            if (fromRemote == true)
            {
                // The receipt is unwrapped in two steps: its Payload field is itself a JSON
                // string, and that string's json and signature fields are what the server checks.
                var outerPayload = purchaseDetails.purchasedProduct.receipt;
                var jsonResult = Prime31.Json.decode(outerPayload);

                var jsonObject = Prime31.Json.decodeObject<Dictionary<string, object>>(jsonResult);

                if (jsonObject != null)
                {
                    object payload = null;
                    if (jsonObject.TryGetValue("Payload", out payload))
                    {
                        // Payload arrives as a string, so it has to be decoded again before its
                        // fields can be read.
                        payload = Prime31.Json.decode((string)payload);

                        Dictionary<string, object> payLoadObj = Prime31.Json.decodeObject<Dictionary<string, object>>(payload);
                        if (payLoadObj != null)
                        {
                            object temp = null;
                            if (payLoadObj.TryGetValue("json", out temp))
                            {
                                json = (string)temp;
                            }
                            else
                            {
                                Custom.DebugLog("Receipt json alinamadi.", Custom.DebugType.IAP);
                            }
                            if (payLoadObj.TryGetValue("signature", out temp))
                            {
                                signature = (string)temp;
                            }
                            else
                            {
                                Custom.DebugLog("Signature alinamadi.", Custom.DebugType.IAP);
                            }
                        }
                        else
                        {
                            Custom.DebugLog("PayloadObj = null.", Custom.DebugType.IAP);
                        }
                    }
                    else
                    {
                        Custom.DebugLog("Payload alinamadi.", Custom.DebugType.IAP);
                    }
                }
                else
                {
                    Custom.DebugLog("Receipt cozulemedi, sunucuya gondermicez.", Custom.DebugType.IAP);
                }
            }
            // Both json and signature must be present; if either is missing, the purchase ends as
            // failed without contacting the server.
            bool validSig = !string.IsNullOrEmpty(json) && !string.IsNullOrEmpty(signature);
            if (fromRemote && validSig)
            {
                // The coroutine keeps running after ProcessPurchase returns. processingProductId
                // is only cleared by PurchaseFinished, so it stays set while validation runs.
                goOn = true;
                Custom.DebugLog("LOCAL VALiDATE TAMAM, SUNUCUYA GIDECEK BiLGiLER TAMAM..", Custom.DebugType.IAP);
                // send off json obj / signature on app server for validation w/ google server
                StartCoroutine(RemoteValidate(json, signature, purchaseDetails.purchasedProduct));
            }
            else
            {
                goOn = false;
                PurchaseFinished(null, PurchaseState.Failed);
            }
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Shared exit for a purchase outcome. It clears processingProductId so later store callbacks
    /// don't match it, notifies OnPurchaseFinished and calls OnSomethingLoading with false. receipt
    /// is not used here, and addToQueque only adds a log line.
    /// </summary>
    void PurchaseFinished(string receipt, PurchaseState _state, bool addToQueque = false)
    {
        processingProductId = string.Empty;
        if (Delegates.OnPurchaseFinished != null)
            Delegates.OnPurchaseFinished.Invoke(_state);

        if (Delegates.OnSomethingLoading!=null)
        {
            Delegates.OnSomethingLoading.Invoke(false, string.Empty, string.Empty, 1f, true, 5f);
        }

        if (addToQueque)
            Custom.DebugLog("SATIS KUYRUGA EKLENDI", Custom.DebugType.IAP);
    }

    /// <summary>
    /// Posts the json and signature to the server and credits the product's rewards only after the
    /// reply passes every check; each failed check ends the purchase as Failed through
    /// PurchaseFinished.
    /// </summary>
    IEnumerator RemoteValidate(string receipt, string signature, Product product)
    {
        Custom.DebugLog("RECEIPT SUNUCUYA GONDERILECEK", Custom.DebugType.IAP);

        Delegates.OnSomethingLoading.Invoke(true, "Updating funds...", string.Empty, 0.9f, true, 2f);

        // receipt is the json string taken from the payload; its orderId is compared with the
        // server's reply further down.
        var receiptObj = Prime31.Json.decode<Dictionary<string, object>>(receipt);
        ServerForm form = new ServerForm();
        form.AddField("receipt", receiptObj);
        form.AddField("sign", signature);
        form.AddField("v", GameManager.Instance.appVersion);
        form.AddField("bundle", GameManager.Instance.bundle);

        WWWForm frm = new WWWForm();
        frm.AddField("data", form.GetForm());
        frm.AddField("token", form.GetToken(GameManager.Instance.serverSignature));


        UnityWebRequest request = UnityWebRequest.Post(@"https://game-backend.example/Market/google_purchase_validation.php", frm);
        yield return request.Send();
        // A network error or an empty reply passes addToQueque as true; rejections from the server
        // do not.
        if (GameManager.Instance.CheckWWError(request, Custom.DebugType.IAP,false,true))
        {
            networkConnExists = false;
            PurchaseFinished(receipt, PurchaseState.Failed, true);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }

        if (String.IsNullOrEmpty(request.downloadHandler.text))
        {
            PurchaseFinished(receipt, PurchaseState.Failed, true);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }
        if (GameManager.Instance.CheckServerError(request.downloadHandler.text, Custom.DebugType.GetIAPProducts,false))
        {
            PurchaseFinished(null, PurchaseState.Failed);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }

        ServerResponse serverResponse = GameManager.Instance.GetServerResponseObj(request.downloadHandler.text);

        if (serverResponse == null)
        {
            Custom.DebugLog("SUNUCUDAN GELEN CEVAP OKUNAMADI", Custom.DebugType.IAP);
            PurchaseFinished(null, PurchaseState.Failed);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }

        var response = serverResponse.data;

        if (!GameManager.Instance.CheckServerHandshake(ref serverResponse, Custom.DebugType.IAP))
        {
            PurchaseFinished(null, PurchaseState.Failed);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }

        if (!response.ContainsKey("product_id") || !response.ContainsKey("order_id"))
        {
            Custom.DebugLog("SUNUCUDAN DONEN DEGERLER EKSiK", Custom.DebugType.IAP);
            PurchaseFinished(null, PurchaseState.Failed);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }
        // product_id must equal processingProductId and order_id must equal the receipt's orderId,
        // so a reply for another purchase is rejected. An orderId missing from the receipt throws
        // KeyNotFoundException here.
        if (!response["product_id"].Equals(processingProductId) || !response["order_id"].Equals((string)receiptObj["orderId"]))
        {
            Custom.DebugLog("DEGERLER ESLESMEDi", Custom.DebugType.IAP);
            PurchaseFinished(null, PurchaseState.Failed);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }

        if (!skusById.ContainsKey(processingProductId))
        {
            Custom.DebugLog("URUN LOKAL LiSTEDE BULUNAMADI", Custom.DebugType.IAP);
            PurchaseFinished(null, PurchaseState.Failed);
            StopCoroutine(RemoteValidate(receipt, signature, product));
            yield break;
        }
        Custom.DebugLog("SATIS SORUNSUZ GERCEKLESTi", Custom.DebugType.IAP);
        // Each MarketVarlik adds its oyunPara to the currency named by its enumTip, which
        // OnInitialized parsed from tip.
        foreach (MarketVarlik v in skusById[processingProductId].varliklar)
        {
            GameManager.Instance.UpdateMoney(v.oyunPara, v.enumTip, Operation.Add);
        }
    }

    private void FetchSuccessCallback()
    {
        return;
    }

    private void FetchFailedCallback(InitializationFailureReason reason)
    {
        return;
    }

    /// <summary>
    /// Unity IAP failure callback. It confirms the pending transaction, asks the store to fetch
    /// this product's definition again, calls OnSomethingLoading with false, and reports Cancelled
    /// for a user cancel and Failed otherwise.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason error)
    {
        controller.ConfirmPendingPurchase(product);
        HashSet<ProductDefinition> products = new HashSet<ProductDefinition>() { product.definition };
        
            controller.FetchAdditionalProducts(
                products,
                FetchSuccessCallback,
                FetchFailedCallback
            );
        if (Delegates.OnSomethingLoading != null)
        {
            Delegates.OnSomethingLoading.Invoke(false, string.Empty, string.Empty, 1f, true, 5f);
        }
        if (Delegates.OnPurchaseFinished != null)
        {
            PurchaseState _state = PurchaseState.Failed;
            if (error == PurchaseFailureReason.UserCancelled)
                _state = PurchaseState.Cancelled;
            Delegates.OnPurchaseFinished.Invoke(_state);
        }

        Custom.DebugLog(string.Format("Unity IAP OnPurchaseFailed() : product: {0}, PurchaseFailureReason: {1}", product, error.ToString()), Custom.DebugType.IAP);
    }

    // Productları satın almayı dener productsProvider'da bu productlar var ise.
    public void PurchaseProduct(string productId)
    {
        // Returns before IAP setup has finished, so the caller gets no callback or event.
        if (!IsInitialized())
            return;
        // Stored as given, while the lookup uses the trimmed id; ProcessPurchase compares against
        // this stored value.
        processingProductId = productId;
        Product product = controller.products.WithStoreSpecificID(processingProductId.Trim());

        // An unknown or unavailable product starts nothing and raises no event.
        if (product != null && product.availableToPurchase)
        {
            controller.InitiatePurchase(product);
        }
    }

    /// <summary>
    /// Removes the first entry equal to _ad; an absent ad changes nothing.
    /// </summary>
    public void RemoveNewGameAd(YeniOyun _ad)
    {
        if (newGames.Contains(_ad))
            newGames.Remove(_ad);
    }

    /// <summary>
    /// Matches by enumTip, not by reference: the first free product of that type is removed and
    /// recorded through AddLocalFreeProduct. Listeners are told the store changed even when nothing
    /// matched.
    /// </summary>
    public void RemoveFreeProduct(MarketBedava free)
    {
        int index = -1;
        for (int i = 0; i < freeProducts.Count; i++)
        {
            if (freeProducts[i].enumTip == free.enumTip)
            {
                index = i;
                break;
            }
        }
        if (index != -1)
        {
            freeProducts.RemoveAt(index);
            GameManager.Instance.AddLocalFreeProduct(free);
        }
        Delegates.OnStoreRefreshed.Invoke(true);
    }
}
