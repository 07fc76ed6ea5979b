/*
 * Checks how file descriptions from a delivery package are judged against the local machine. The
 * tests cover version comparison for basic files, finding a file's size and compression through
 * the package's file references, and whether an installer or patch applies. Package() builds a
 * fresh package with three references, one of them gzipped, and each file description resolves its
 * details against it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Install;
using Xunit;

namespace Tests.Install
{
	public class ApplicabilityTests
	{
		private static DeliveryPackageData Package()
		{
			return new DeliveryPackageData
			{
				FileContent = new FileContentData
				{
					ContentNetworkBaseUri = "http://127.0.0.1/content",
					FileReferences = new[]
					{
						new FileReferenceData { LocalPath = "app.dll", ContentNetworkPath = "app.dll", FileSize = 10 },
						new FileReferenceData { LocalPath = "setup.msi", ContentNetworkPath = "setup.msi.gz", FileSize = 20 },
						new FileReferenceData { LocalPath = "fix.msp", ContentNetworkPath = "fix.msp", FileSize = 30 }
					}
				}
			};
		}

		private static BasicFileInfo AppDll(string version)
		{
			// Each description takes its file data together with the package, whose file
			// references supply the size and compression flag.
			return new BasicFileInfo(new BasicFileData { FileName = "app.dll", FileVersion = version, Hash = new HashData { Algorithm = "SHA256", Value = "x" } }, Package());
		}

		[Fact]
		public void BasicFileIsNewerOnlyThanAnOlderOrUnversionedFile()
		{
			// GetTempFileName creates an empty file, so it has no version resource and counts as
			// unversioned.
			var unversioned = Path.GetTempFileName();
			// The core library's assembly file carries a real file version to compare against.
			var versioned = typeof(object).Assembly.Location;
			var installedVersion = new Version(FileVersionInfo.GetVersionInfo(versioned).FileVersion);

			Assert.True(AppDll("1.0.0.0").IsNewerThanFile(unversioned));
			Assert.False(AppDll("1.0.0.0").IsNewerThanFile(versioned));
			// One major version above the installed one is newer. If the installed file were
			// 4.8.x.y, this would pass 5.0.0.0.
			Assert.True(AppDll(new Version(installedVersion.Major + 1, 0, 0, 0).ToString()).IsNewerThanFile(versioned));
			// A description with no version throws, even when compared to an unversioned file.
			Assert.Throws<GeneralException>(() => AppDll(null).IsNewerThanFile(unversioned));
		}

		[Fact]
		public void FileInASubfolderFindsItsReferenceWhenNamedWithForwardSlashes()
		{
			var package = Package();
			package.FileContent.FileReferences = new[] { new FileReferenceData { LocalPath = @"bin\app.dll", ContentNetworkPath = "bin/app.dll.gz", FileSize = 10 } };
			// The reference's LocalPath uses a backslash while FileName uses forward slashes, and
			// the test expects the two to match. Its .gz content path is what makes IsCompressed
			// true.
			var file = new BasicFileInfo(new BasicFileData { FileName = "bin/app.dll", Hash = new HashData { Algorithm = "SHA256", Value = "x" } }, package);

			Assert.Equal(10, file.FileSize);
			Assert.True(file.IsCompressed);
		}

		[Fact]
		public void InstallerAndPatchAreDecidedByWhatIsInstalled()
		{
			var installer = new MicrosoftInstallerFileInfo(
				new MicrosoftInstallerData { InstallerFileName = "setup.msi", ProductCode = "{00000000-0000-0000-0000-000000000001}", ProductVersion = "1.2.3" }, Package());
			var patch = new MicrosoftPatchFileInfo(new MicrosoftPatchData { PatchFileName = "fix.msp", PatchXml = "<MsiPatch />" }, Package());

			// The product is expected not to be installed on the machine running the test, so any
			// installer version counts as newer.
			Assert.False(installer.IsProductInstalled());
			Assert.True(installer.IsNewerThanInstalledProduct());
			// setup.msi is served as setup.msi.gz in Package(), hence compressed.
			Assert.True(installer.IsCompressed);
			Assert.False(patch.IsApplicable());
		}
	}
}
