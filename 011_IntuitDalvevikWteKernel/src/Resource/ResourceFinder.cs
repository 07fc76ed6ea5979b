using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using Intuit.Dalvevik.Map;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Primary.Config;

namespace Intuit.Dalvevik.Wte.Kernel.Resource
{
	/// <summary>
	/// This class provides service to find resource outside an assembly.
	/// </summary>
    public class ResourceFinder : IResourceFinder
	{
        #region Private member fields...
        /// <summary> 
		/// List of locations to search for resources.
		/// </summary>
		private List<string> myResourceLocations;
        #endregion

        #region Constructor methods...
        /// <summary>
        /// Constructor.
        /// </summary>
		public ResourceFinder()
		{
			myResourceLocations = new List<string>();
			InitializeLocations();
		}

        /// <summary>
        /// This function initializes the locations used to find a resource.   
        /// </summary>
        private void InitializeLocations()
        {
            // The execution directory is added first, so it is searched first. Configured
            // locations follow in configuration order.
            string absPath = PathFinder.GetCompleteExecutionPath("");
            myResourceLocations.Add(absPath);

            // Add configured locations.
            ISpcfConfiguration configuration = SpcfConfigurationManager.Instance.GetConfiguration(ConfigurationStrings.ResourceLocationModuleName);
            
            foreach (SpcfPair<string, object> pair in configuration.ConfigurationEntries)
            {
                // ValueItem must not be null, or ToString throws.
                string unvalue = pair.ValueItem.ToString(); 

                // Always use complete path.
                string path = PathFinder.GetCompleteExecutionPath(unvalue);
                // Duplicates are detected after path completion, using an exact string match.
                // Differences in case or a trailing separator therefore keep both entries.
                if (!myResourceLocations.Contains(path))
                {
                    myResourceLocations.Add(path);
                }
            }
        }
		#endregion

        #region Public properties...
        /// <summary>
        /// Gets the list of locations to search for a resource.
        /// </summary>
		/// <value>List of locations to search.</value>
        public IList<string> Locations
        {
            // Returns the live list, so a caller's changes alter what is searched and in what
            // order.
            get { return myResourceLocations; }
        }
        #endregion

        #region Public methods...
        /// <summary>
        /// This function adds a location to find the resource.
        /// For an example location = @"c:\foo" then any call to 
        /// FindImage looks in the c:\foo directory 
        /// for that file.
        /// </summary>
        /// <param name="location">The path to search for resources.</param>
        public void AddLocation(string location)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            // Same duplicate rule as at start-up: the completed path is compared with an exact
            // string match.
            string path = PathFinder.GetCompleteExecutionPath(location);
            if (!myResourceLocations.Contains(path))
            {
                myResourceLocations.Add(path);
            }
        }
        #endregion

        #region IResourceFinder Members...
        /// <summary> 
		/// This function finds an image given the name.
		/// </summary>
		/// <param name="name">File name of an image to search for.</param>
        /// <returns>An image.</returns>
        public Image FindImage(string name)
        {
            // An empty path means no match, and null is returned. Image.FromFile throws
            // OutOfMemoryException for a file it cannot read as an image, so such a file also
            // yields null. Other exceptions propagate.
            string path = FindResourcePath(name);
            Image image = null;
            if (path.Length > 0)
            {
                try
                {
                    image = Image.FromFile(path);
                }
                catch (OutOfMemoryException)
                {
                }
            }

            return image;
        }
        #endregion

        #region Private methods...
        /// <summary> 
		/// This function finds a resource file path given the name.
		/// </summary>
        /// <param name="name">Name of the resource file to search for.</param>
        /// <returns>Path of the resource file found</returns>
        private string FindResourcePath(string name)
        {
            string searchFileName;

            // The first location containing a match wins. name must not be null.
            foreach (string location in myResourceLocations)
            {
                // Only do a search if there was no file extension.  If there 
				// was a file extension assume they know what they are looking 
				// for and it's an exact file name.
				searchFileName = name;
                // A name with no dot, or with a dot only at index 0 such as ".png", gets ".*"
                // appended. Example: "logo" becomes "logo.*", which matches logo.png or logo.gif.
                // Which one list[0] returns then depends on the order Directory.GetFiles returns
                // them.
                if (name.IndexOf('.') <= 0)
                {
                    searchFileName += ".*";
                }
                
                // A missing directory is skipped. Other I/O or access exceptions propagate to the
                // caller.
                try
                {
                    string[] list = Directory.GetFiles(location, searchFileName);
                    if (list.Length > 0)
                    {
                        // If we get a list of file names just return the first one.
                        return list[0];
                    }
                }
                catch (DirectoryNotFoundException)
                {
                }
            }

            return "";
        }
        #endregion
    }
}
