namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Events of the add/remove state screens.
  /// </summary>
  public static class TaxReturnStatesConsts
  {
    public const string StateAddedToReturn = "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnStates.StateAddedToReturn";
  }
}
