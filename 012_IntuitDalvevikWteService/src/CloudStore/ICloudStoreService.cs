using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.CloudStore
{
    /// <summary>
    /// How a backup is started: quietly, through the backup dialog, by the user, or always.
    /// </summary>
    public enum BackupMode
    {
        Silent,
        OpenDialog,
        User,
        AlwaysBackup
    }

    /// <summary>
    /// Backs the active return up to the cloud store and restores returns from it.
    /// </summary>
    public interface ICloudStoreService
    {
        bool CanBackupTaxReturn();
        Task BackupTaxReturnAsync(BackupMode backupMode);
        Task BackupTaxReturnAsync();
        bool CanRestoreTaxReturn();
        Task RestoreTaxReturnAsync();
        void UnlinkCloudBackup(string localTaxReturnFile);
        bool IsBackupToCloudEnabled();
        DateTime GetLastBackupDateTime(string localTaxReturnFilePath);
        Task ExecuteSaveCurrentReturnToCFPCommandAsync();
        Task<ICollection<TaxReturnInfo>> LoadTaxReturnsListAsync();
    }
}
