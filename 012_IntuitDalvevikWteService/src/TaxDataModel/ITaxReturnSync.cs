/*
 * Fetching and storing returns is asynchronous and works by a return key string or a
 * TaxReturnInfo. The link between a local return and its cloud backup is read and cut
 * synchronously, by TaxReturnProject or by local file path. ConvertToTaxReturnInfo turns an open
 * TaxReturnProject into the TaxReturnInfo that DeleteTaxReturnAsync and GetLocalCopyID take.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
  /// <summary>
  /// Lists, opens, saves and deletes returns in the cloud return store.
  /// </summary>
  public interface ITaxReturnSync
  {
    Task<IList<TaxReturnInfo>> ListTaxReturnsAsync();
    Task<TaxReturnDocument> GetTaxReturnAsync(string taxReturnKey);
    Task<TaxReturnDocument> OpenTaxReturnAsync(string taxReturnKey);
    Task<TaxReturnInfo> SaveCurrentTaxReturnAsync();
    Task<TaxReturnInfo> SaveCurrentTaxReturnAsync(bool isExperimentInvoked);
    Task<TaxReturnInfo> SaveTaxReturnAsync(TaxReturnDocument taxReturnDoc);
    Task<bool> DeleteTaxReturnAsync(TaxReturnInfo taxReturnInfo);
    Task<bool> SyncWithCloudCopyAsync(TaxReturnProject taxReturnProject);
    bool HasCloudCopy(TaxReturnProject taxReturnProject);
    string GetCloudBackupID(TaxReturnProject taxReturnProject);
    string GetLocalCopyID(TaxReturnInfo taxReturnInfo);
    void UnlinkCloudBackup(string localTaxReturnFile);
    DateTime GetLastBackupDateTime(string localTaxReturnFilePath);
    TaxReturnInfo ConvertToTaxReturnInfo(TaxReturnProject taxReturnProject);
  }
}
