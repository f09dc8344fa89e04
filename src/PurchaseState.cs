/// <summary>
/// Outcome of a store purchase or restore, raised by StoreManager.
/// </summary>
public enum PurchaseState
{
    PurchaseSuccessful,
    PurchaseSuccessfulNoAlarm,
    PurchaseFailed,
    RestoreSuccessful,
    RestoreFailed
}
