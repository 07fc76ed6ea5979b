using System;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// A group of files with a common root
	/// </summary>
	[Serializable]
	public class FileGroup
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="localRoot"> The local root directory for the file group </param>
		/// <param name="fileContent"> The file content data </param>
		public FileGroup(string localRoot, FileContentData fileContent)
		{
			// Both values are checked here, and since the setters are private, LocalRoot and
			// FileContent are never null after construction.
			ParamValidator.CheckIsNotNullOrEmptyString(localRoot, "localRoot");
			ParamValidator.CheckIsNotNull(fileContent, "fileContent");

			this.LocalRoot = localRoot;
			this.FileContent = fileContent;
		}

		/// <summary>
		/// The local root directory for the file group
		/// </summary>
		public string LocalRoot { get; private set; }

		/// <summary>
		/// The file content data
		/// </summary>
		public FileContentData FileContent { get; private set; }
	}
}
