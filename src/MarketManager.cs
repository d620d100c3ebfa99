/*
 * Runs in-app coin purchases through UM_InAppPurchaseManager and shows status text with OnGUI.
 * Start hooks the billing-connect action and calls Init. BuyCoin maps a coin amount to a product
 * id, remembers the amount in the static coinBuy, and subscribes a one-shot completion handler.
 * That handler credits the player's cash and shows the success panel. The CEvent listeners added
 * in Awake only update the status label.
 */
using UnityEngine;
using UnionAssets.FLE;

public class MarketManager : MonoBehaviour
{
    public GameObject succesPanel;

    public const string product1 = "para_50bin";
    public const string product2 = "para_150bin";
    public const string product3 = "para_300bin";
    public const string product4 = "para_500bin";
    public const string product5 = "para_1milyon";

    private string connected = string.Empty;

    /// <summary>
    /// Static, so the pending amount outlives this instance until a successful purchase resets it
    /// to 0.
    /// </summary>
    private static int coinBuy = 0;

    void Awake()
    {
        SA_Singleton<UM_InAppPurchaseManager>.instance.addEventListener("on_purchase_flow_finished", OnPurchaseFinished);
        SA_Singleton<UM_InAppPurchaseManager>.instance.addEventListener("on_billing_connect_finished", OnConnectFinished);
    }

    void Start()
    {
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.instance.Init();

        connected = "Connecting...";
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10f, Screen.height - 30, Screen.width, 40f), connected);
    }

    public void BuyCoin(int coin)
    {
        coinBuy = coin;
        string product = string.Empty;

        // For example, BuyCoin(150000) selects para_150bin; any amount not listed here leaves
        // product as string.Empty.
        if (coin == 50000)
        {
            product = product1;
        }
        if (coin == 150000)
        {
            product = product2;
        }
        if (coin == 300000)
        {
            product = product3;
        }
        if (coin == 500000)
        {
            product = product4;
        }
        if (coin == 1000000)
        {
            product = product5;
        }

        // The handler is subscribed per purchase and removes itself when the flow finishes,
        // whether the purchase succeeded or failed.
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(product);

        connected = "Start purchsing " + product + " product";
    }

    public void CloseSuccessPanel()
    {
        succesPanel.SetActive(false);
    }

    private void OnPurchaseFinished(CEvent e)
    {
        UM_PurchaseResult res = e.data as UM_PurchaseResult;
        if (res.isSuccess)
        {
            connected = "Product " + res.product.id + " purchase Success";
        }
        else
        {
            connected = "Product " + res.product.id + " purchase Failed";
        }
    }

    private void OnConnectFinished(CEvent e)
    {
        UM_BillingConnectionResult res = e.data as UM_BillingConnectionResult;

        if (res.isSuccess)
        {
            connected = "Billing init Success";
        }
        else
        {
            connected = "Billing init Failed";
        }
    }

    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;

        if (result.isSuccess)
        {
            // Credits the amount that BuyCoin saved; for example, 150000 is added to the current
            // PlayerCash.
            PlayerProfile.SetPlayerCash(PlayerProfile.PlayerCash + coinBuy);
            succesPanel.SetActive(true);
            // Reset only on success; after a failure, coinBuy keeps its old amount until the next
            // BuyCoin overwrites it.
            coinBuy = 0;
        }
        else
        {
            connected = "Product " + result.product.id + " purchase Failed";
        }
    }

    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // Unsubscribes on the first result, so later connection results reach only
        // OnConnectFinished.
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;

        if (result.isSuccess)
        {
            connected = "Connected";
        }
        else
        {
            connected = "Failed";
        }
    }
}
