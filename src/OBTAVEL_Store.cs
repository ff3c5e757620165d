/*
 * Declares global delegate types for store callbacks: a loaded StoreKitProduct array, restore
 * completion or failure, and per-product cancel, fail, purchase and restore notices keyed by
 * identifier string.
 */
#region namespaces

using FenveFen;
using FenveFen.IAP;
using UnityEngine;

#endregion namespaces

public delegate void ProductsLoadedEventHandler(StoreKitProduct[] products);

public delegate void RestoreCompletedEventHandler();

public delegate void RestoreFailedEventHandler(string errorMessage);

public delegate void TransactionCancelledEventHandler(string productIdentifier);

public delegate void TransactionFailedEventHandler(string productIdentifier, string errorMessage);

public delegate void TransactionPurchasedEventHandler(string productIdentifier);

public delegate void TransactionRestoredEventHandler(string productIdentifier);
