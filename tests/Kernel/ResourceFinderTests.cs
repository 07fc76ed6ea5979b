/*
 * Shows ResourceFinder taking its search folders from the resource-location module of
 * SpcfConfigurationManager. The test makes a temp folder that holds both an XML configuration,
 * whose "images" entry names that same folder, and a 3x2 PNG. It then points the meta
 * configuration at that XML file. FindImage("logo") must load the PNG, and an unknown name must
 * give null. The finally block resets the singleton and deletes the folder with everything in it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Resource;
using Intuit.Jalrato.Foundations.Primary.Config;
using Xunit;

namespace Tests.Kernel
{
    public class ResourceFinderTests
    {
        // The folders come from the resource-location module; a name without extension matches any.
        [Fact]
        public void ImageIsFoundInAConfiguredFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "kernel-images-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            string config = Path.Combine(dir, "locations.xml");
            File.WriteAllText(config, "<configuration><entry key=\"images\">" + dir + "</entry></configuration>");
            // The odd 3-pixel width lets the assertion prove that this exact file was loaded.
            using (var bitmap = new Bitmap(3, 2))
            {
                bitmap.Save(Path.Combine(dir, "logo.png"), ImageFormat.Png);
            }
            try
            {
                SpcfConfigurationManager.TestOnlyResetInstance();
                SpcfConfigurationManager.MetaConfiguration =
                    "<meta-config><module id=\"" + ConfigurationStrings.ResourceLocationModuleName + "\"><xml file=\"" + config + "\" /></module></meta-config>";

                var finder = new ResourceFinder();
                // The caller owns the returned image and disposes it.
                using (Image image = finder.FindImage("logo"))
                {
                    Assert.Equal(3, image.Width);
                }
                // An unmatched name gives null rather than throwing.
                Assert.Null(finder.FindImage("absent"));
            }
            finally
            {
                SpcfConfigurationManager.TestOnlyResetInstance();
                Directory.Delete(dir, true);
            }
        }
    }
}
