/*
 * Checks that the return service lists saved returns from a per-test registry key under the
 * current user. Three entries under one template point at two real files and one missing path.
 * After listing, the missing entry must be gone from the registry, and the two remaining returns
 * must sort newest first. The registry key and the temp folder are removed in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;
using Microsoft.Win32;
using Xunit;

namespace Tests.Returns
{
    [Collection("ConfigManager")]
    public class ExistingReturnsTests
    {
        // The returns saved this year are listed from the user's registry under each configured
        // template; an entry whose file is gone is dropped from the registry, and the newest
        // return sorts first.
        [Fact]
        public void SavedReturnsAreListedAndMissingFilesForgotten()
        {
            // A GUID in the key keeps runs from reading each other's entries.
            string regKey = @"Software\ReturnsTests\" + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Path.GetTempPath(), "returns-returns-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string older = Path.Combine(folder, "Smith 2022.tax2023");
            string newer = Path.Combine(folder, "Smith 2023.tax2023");
            string gone = Path.Combine(folder, "Gone.tax2023");
            File.WriteAllText(older, "x");
            File.WriteAllText(newer, "x");
            // The write times are set a month apart so the expected order does not depend on when
            // the files were created.
            File.SetLastWriteTime(older, new DateTime(2024, 2, 1, 9, 0, 0));
            File.SetLastWriteTime(newer, new DateTime(2024, 3, 1, 9, 0, 0));
            // The template key holds FileN values with paths. Its Status subkey holds a value
            // under each of the same FileN names.
            using (RegistryKey template = Registry.CurrentUser.CreateSubKey(regKey + @"\US1040PER"))
            using (RegistryKey status = Registry.CurrentUser.CreateSubKey(regKey + @"\US1040PER\Status"))
            {
                template.SetValue("File1", older);
                template.SetValue("File2", gone);
                template.SetValue("File3", newer);
                status.SetValue("File1", "1");
                status.SetValue("File2", "1");
                status.SetValue("File3", "1");
            }

            // The configuration points the service at the test key and names two templates. The
            // second has no key here, and the listing must still succeed.
            using (new WntaConfig(new Dictionary<string, string>
            {
                { TaxReturnService.CurrentYearRegistryKey, regKey },
                { "Intuit.Dalvevik.Wte.Service.TaxDataModel.TaxReturnServce.GroupTemplatesKey", "US1040PER;US1040BUS" }
            }))
            {
                try
                {
                    List<ReturnInfo> returns = TaxReturnService.Instance.GetExistingReturns().ToList();
                    returns.Sort(new MostRecentlyUsedExistingReturnComparer());

                    // The newer file sorts first by last-write time, and the missing path is
                    // absent from the result.
                    Assert.Equal(new[] { newer, older }, returns.Select(r => r.FileName));
                    Assert.Equal("US1040PER", returns[0].TemplateId);
                    // Reading the key back shows the listing itself removed the File2 value.
                    using (RegistryKey template = Registry.CurrentUser.OpenSubKey(regKey + @"\US1040PER"))
                        Assert.DoesNotContain("File2", template.GetValueNames());
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(regKey);
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
