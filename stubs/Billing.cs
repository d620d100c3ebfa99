// Stand-in for the in-app billing plug-in (UnionAssets.FLE events, SA_Singleton,
// UM_InAppPurchaseManager and its results), a store that is not rebuilt here. Init connects and
// reports success; Purchase answers on a later frame, as a store does after its dialog, and always
// unpaid: only a test's own call to PayNextPurchase makes the next answer paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
    public class CEvent
    {
        public CEvent(string name, object data)
        {
            this.name = name;
            this.data = data;
        }

        public string name { get; private set; }

        public object data { get; private set; }
    }
}

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
{
    private static T current;

    public static T instance
    {
        get
        {
            if (current == null)
                current = new GameObject(typeof(T).Name).AddComponent<T>();
            return current;
        }
    }
}

public class UM_InAppProduct
{
    public string id;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    private readonly Dictionary<string, List<Action<CEvent>>> listeners = new Dictionary<string, List<Action<CEvent>>>();
    private readonly List<(int frame, CEvent answer)> answers = new List<(int, CEvent)>();
    private bool payNext;

    public void addEventListener(string eventName, Action<CEvent> listener)
    {
        if (!listeners.ContainsKey(eventName))
            listeners[eventName] = new List<Action<CEvent>>();
        listeners[eventName].Add(listener);
    }

    public void Init()
    {
        answers.Add((Time.frameCount, new CEvent("on_billing_connect_finished", new UM_BillingConnectionResult { isSuccess = true })));
    }

    public void Purchase(string productId)
    {
        UM_PurchaseResult result = new UM_PurchaseResult { isSuccess = payNext, product = new UM_InAppProduct { id = productId } };
        payNext = false;
        answers.Add((Time.frameCount, new CEvent("on_purchase_flow_finished", result)));
    }

    // For tests only: nothing in the game or the example calls it.
    public void PayNextPurchase()
    {
        payNext = true;
    }

    void Update()
    {
        foreach ((int frame, CEvent answer) in answers.Where(a => a.frame < Time.frameCount).ToList())
        {
            answers.Remove((frame, answer));
            if (listeners.TryGetValue(answer.name, out List<Action<CEvent>> list))
                list.ToList().ForEach(l => l(answer));
            if (answer.data is UM_PurchaseResult result)
                OnPurchaseFlowFinishedAction?.Invoke(result);
            else
                OnBillingConnectFinishedAction?.Invoke((UM_BillingConnectionResult)answer.data);
        }
    }
}
