namespace Valbezo
{
  /// <summary>
  /// The shop's side of the store: the results a purchase can end with.
  /// </summary>
  public class PrivateShopInternalFacade
  {
    public enum EPurchaseResult
    {
      E_PURCHASE_SUCCEEDED,
      E_PURCHASE_FAILED,
      E_PURCHASE_CANCELLED
    }
  }
}
