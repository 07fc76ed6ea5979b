namespace Intuit.Dalvevik.Map.Security
{
	using System;
	using System.Xml;
	using Intuit.Dalvevik.Map;
	using Intuit.Dalvevik.Map.Resources;

	/// <content>Base class for handling status protected files</content>
	/// <content>Decorator Pattern used for establishing a protection scheme</content>
	/// <remarks>Sample chain of decoration:</remarks>
	/// <example>: [[BaseClass]] -> [[Signature]] -> [[CheckSum]] -> [[Compression]] -> [[Encryption]]</example>
	public abstract class ProtectedFile
	{
		/// <content>Initializes a new instance of the ProtectedFile class.</content>
		/// <param name="fileName">Required argument name to the base file</param>
		public ProtectedFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				// A decorator takes its file name from the wrapped file, so only the innermost
				// file needs a name.
				throw new ArgumentNullException("ProtectedFile(string fileName) : Null or Empty fileName");
			}
			this.FileName = fileName;
		}

		/// <content>Initializes a new instance of the ProtectedFile class.</content>
		/// <param name="file">Required argument containing the decorated (Scheme2Type2) file</param>
		public ProtectedFile(ProtectedFile file)
		{
			if (file == null)
			{
				throw new ArgumentNullException("ProtectedFile(ProtectedFile file) : Input file argument is null");
			}

			decoratedFile = file;
		}

		/// <content>Gets or sets file name</content>
		protected string FileName
		{
            get
            {
                // The name always comes from the innermost file in the chain.
                if (decoratedFile != null)
                {
                    return decoratedFile.FileName;
                }
                return _fileName;
            }
            private set { _fileName = value; }
		}

		/// <content>Loads file and returns protected XML Document or null if decorated</content>
		/// <returns>XML document</returns>
		public virtual XmlDocument Load()
		{
            if (decoratedFile != null)
            {
                // A plain base file returns null; a decorator returns whatever its wrapped file
                // loads.
                return decoratedFile.Load();
            }
            return null;
		}

        /// <content>Stores the inner ProtectedFile if this is a decorator</content>
        private ProtectedFile decoratedFile = null;
        private string _fileName = string.Empty;
    } //// public abstract class ProtectedFile
	

    /// <content>Derived class representing a signed file</content>
	public class SignedFile : ProtectedFile
	{
		/// <content>Initializes a new instance of the SignedFile class.</content>
		/// <param name="fileName">Required argument with the file path/name</param>
		public SignedFile(string fileName)
            : base(fileName)
		{
		}

		/// <content>Initializes a new instance of the SignedFile class.</content>
		/// <param name="file">Required argument with the decorated (Scheme2Type2) file</param>
		public SignedFile(ProtectedFile file)
            : base(file)
		{		  
		}

		/// <content>Verifies signature and load clear text / option protected xml</content>
		/// <returns>XML Document</returns>
		public override XmlDocument Load()
		{
			XmlDocument retVal = base.Load();

			FileSignatureHandler handler = new FileSignatureHandler();

		    // The signature is checked on the file by name before either document is returned,
		    // whether the document came from a wrapped file or is read directly.
		    handler.VerifySignature(this.FileName);

			// If file is protected by other means and was loaded properly, use it
			if (retVal != null)
			{
				return retVal;
			} 

			// Otherwise assume file is scheme 1 type 2 and could be loaded as is
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(this.FileName);
			return xmlDoc;
		}
    } //// class SignedFile
}
