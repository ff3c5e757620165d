// Stand-in for the store's billing: nothing can be bought here, so every product answers not bought; only a test's own call marks one bought, until the engine is reset.
using System.Collections.Generic;
using UnityEngine;

public static class Billing
{
    private static readonly HashSet<string> bought = new HashSet<string>();

    static Billing()
    {
        EngineHost.Resetting += bought.Clear;
    }

    public static bool IsBought(string productIdentifier)
    {
        return bought.Contains(productIdentifier);
    }

    /// <summary>
    /// For tests only: the product counts as bought until the next engine reset.
    /// </summary>
    public static void SetBoughtForTest(string productIdentifier)
    {
        bought.Add(productIdentifier);
    }
}
