using LiveLabs.Logging;
using Intuit.QuickBooks.POS.EDC.Common;
using System;
using System.IO;
using System.Management;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Linq;

namespace Intuit.LORVIVIO.Common
{
    /// <summary>
    /// Holds no fields, so every member works only on its arguments, the file system, the registry
    /// or the running machine. Being static is what lets GetProperty, SetProperty, Between,
    /// Pluralize and InsertAt be called as extension methods. The private helpers SetAlignment and
    /// updateCurrentNode serve ApplyCompliance, and SetFont reuses SetAlignment during a recursive
    /// walk of a node tree.
    /// </summary>
    public static class MiscUtils
    {
        /// <summary>
        /// Platform invoke into the native WinINet library. SetLastError = true makes the runtime
        /// keep the Win32 error code so Marshal.GetLastWin32Error could report why a false came
        /// back, although nothing in this class reads it.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        static extern bool InternetCheckConnection(string lpszUrl, int dwFlags, int dwReserved);
        /// <summary>
        /// Reports whether the fixed test address below can be reached by handing it straight to
        /// the native check. The call is synchronous, so the calling thread waits for the native
        /// answer; on a UI thread the window waits with it.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            // The probe target is one fixed web address, so the result reflects whether that host
            // answers rather than network connectivity in general; changing the address changes
            // what "connected" means for every caller.
            string connectionTestUrl = "http://www.intuit.com/";
            // Flag 1 and reserved 0 are passed through unchanged, and the native bool is returned
            // as is with no retry or caching, so each call makes a fresh check.
            return InternetCheckConnection(connectionTestUrl, 1, 0);
        }
        /// <summary>
        /// Loads an image file through GDI+ and returns its pixels re-encoded as JPEG, as base64
        /// text. A load failure, such as a missing file or a file that is not an image, gives an
        /// empty string instead of an exception, so callers must treat "" as failure rather than as
        /// an empty picture.
        /// </summary>
        public static string BitmapToMime(string fileName)
        {
            Bitmap im;
            try
            {
                im = new Bitmap(fileName);
            }
            catch (Exception ex)
            {
                // The exception itself is discarded; only the empty string tells the caller the
                // file could not be opened as a bitmap.
                return "";
            }


            // An in-memory buffer collects the encoded bytes; ToArray below copies the whole
            // buffer regardless of the stream position, so no rewind is needed after Save.
            MemoryStream ms = new MemoryStream();
            // The output is always JPEG whatever the source format, so a PNG or GIF input loses
            // any transparency and becomes lossy data.
            im.Save(ms, ImageFormat.Jpeg);
            // Base64 turns every 3 bytes into 4 characters, so a 3000-byte JPEG becomes a
            // 4000-character string; MimeToBitmapDirectly reverses this step.
            return Convert.ToBase64String(ms.ToArray());
        }
        /// <summary>
        /// WPF counterpart of the file overload: encodes an in-memory BitmapSource as JPEG with the
        /// encoder's default settings and returns base64. There is no try/catch, so encoding errors
        /// reach the caller. The text round-trips through MimeToBitmapDirectly, not MimeToPng,
        /// because the bytes are JPEG.
        /// </summary>
        public static string BitmapToMime(BitmapSource bitmap)
        {
            MemoryStream ms = new MemoryStream();
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            // Encoders take frames rather than sources, so the bitmap is wrapped in a single
            // BitmapFrame; one frame is all a JPEG file holds.
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            // Writes the complete encoded file into ms; an encoder can only save once, which is
            // why a new one is created per call.
            encoder.Save(ms);
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Triggers the button's click through the UI Automation invoke pattern, so the Click event
        /// and any bound command run as they would for a user click, without moving the mouse or
        /// giving the button focus first.
        /// </summary>
        public static void ButtonClick(Button btn)
        {
            // The automation peer is created on the spot for this button; it is the object that
            // exposes the invoke pattern.
            ButtonAutomationPeer peer = new ButtonAutomationPeer(btn);
            // The as cast leaves invokeProv null if the returned pattern is not an
            // IInvokeProvider, and the null check below then makes the whole call a silent no-op.
            IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
            if (invokeProv != null)
            {
                // A disabled button makes Invoke throw ElementNotEnabledException, which is not
                // caught here and reaches the caller.
                invokeProv.Invoke();
            }
        }

        /// <summary>
        /// Returns the CP subfolder of DataFolder as a path string only; the folder is neither
        /// created nor checked, so callers must handle a missing directory themselves.
        /// </summary>
        public static string GetCPFolderPath()
        {
            var dataFolder = DataFolder();
            // DataFolder's result already ends with a backslash, and Path.Combine adds none when
            // one is present, so "...\Data\" plus "CP" gives "...\Data\CP" with a single
            // separator.
            return Path.Combine(dataFolder, "CP");
        }

        /// <summary>
        /// Accepts an XML fragment whose text content is base64 JPEG, strips the markup and decodes
        /// the text through MimeToBitmapDirectly. Null, empty or whitespace input returns null
        /// without parsing; malformed XML makes XElement.Parse throw XmlException, which is not
        /// caught here.
        /// </summary>
        public static BitmapFrame MimeToBitmap(string mime)
        {
            BitmapFrame bmp = null;
            
            if (!string.IsNullOrWhiteSpace(mime))
            {
                // XElement.Value concatenates the text of the element and all its descendants, so
                // "<Sig>QUJD</Sig>" yields "QUJD"; any nested markup would be flattened into the
                // same string before decoding.
                var mimeElement = XElement.Parse(mime);
                bmp = MimeToBitmapDirectly(mimeElement.Value);
            }
            return bmp;
        }
        /// <summary>
        /// Decodes bare base64 text into the first frame of a JPEG image. Null, empty or whitespace
        /// input gives null; text that is not valid base64 throws FormatException, and bytes that
        /// are not a JPEG make the decoder throw. Nothing here is caught.
        /// </summary>
        public static BitmapFrame MimeToBitmapDirectly(string mime)
        {
            BitmapFrame bmp = null;
            if (!string.IsNullOrWhiteSpace(mime))
            {
                // The stream is kept open and referenced by the decoder; with
                // BitmapCacheOption.None the pixels are read from it when they are needed, so it
                // must stay undisposed while the frame is in use.
                var ms = new MemoryStream(Convert.FromBase64String(mime));
                // Guards the decoder against an empty byte array, which it could not read a header
                // from.
                if (ms.Length > 0)
                {
                    var decoder = new JpegBitmapDecoder(ms, BitmapCreateOptions.None, BitmapCacheOption.None);

                    // JPEG data holds a single image, so only the first frame is returned; a
                    // decoder reporting no frames leaves bmp null.
                    if (decoder.Frames.Count > 0)
                    {
                        bmp = decoder.Frames[0];
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// Same steps as the BitmapSource overload of BitmapToMime, but with the PNG encoder, so
        /// the text is lossless and keeps transparency; MimeToPng is its inverse.
        /// </summary>
        public static string PngToMime(BitmapSource bitmap)
        {
            MemoryStream ms = new MemoryStream();
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            // The bitmap is wrapped in one frame because the encoder's Frames collection is what
            // it writes out.
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(ms);
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Decodes base64 PNG text into its first frame. Only null is checked up front: "" or
        /// all-whitespace text decodes to an empty array because FromBase64String ignores
        /// whitespace, and the Length test then returns null. Invalid base64 or non-PNG bytes throw
        /// to the caller.
        /// </summary>
        public static BitmapFrame MimeToPng(string mime)
        {
            BitmapFrame bmp = null;
            if (mime != null)
            {
                // As with the JPEG decoder above, the stream stays alive for the frame because
                // BitmapCacheOption.None reads pixels from it on demand.
                var ms = new MemoryStream(Convert.FromBase64String(mime));
                if (ms.Length > 0)
                {
                    // PngBitmapDecoder rejects JPEG data, so text produced by BitmapToMime cannot
                    // be decoded here; pair this method only with PngToMime.
                    var decoder = new PngBitmapDecoder(ms, BitmapCreateOptions.None, BitmapCacheOption.None);

                    if (decoder.Frames.Count > 0)
                    {
                        bmp = decoder.Frames[0];
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// Extension that reads a public property by exact, case-sensitive name through reflection.
        /// A null source or a name with no matching property returns default(T), so 0, false or
        /// null can mean either "not found" or a real stored value.
        /// </summary>
        public static T GetProperty<T>(this object source, string propertyName)
        {
            if (source == null)
                return default(T);
            // GetType() gives the runtime type, so properties declared on a derived class are
            // found even when source is typed as a base class or object.
            var prop = source.GetType().GetProperty(propertyName);
            if (prop != null)
                return (T)prop.GetValue(source, null);
            else
                return default(T);
        }

        /// <summary>
        /// Extension that writes a public property by name through reflection; a name that matches
        /// no property is ignored silently, so typos go unnoticed. The source must not be null,
        /// because GetType is called on it before any check.
        /// </summary>
        public static void SetProperty(this object source, string propertyName, object value)
        {
            var prop = source.GetType().GetProperty(propertyName);
            if (prop == null)
                return;
            // SetValue throws if the property has no setter or if value cannot be assigned to the
            // property type, for example a string into an int property; nothing here catches that.
            prop.SetValue(source, value, null);
        }

        /// <summary>
        /// Orders two values so Item1 is the smaller: (5, 2) gives (2, 5) and (2, 5) stays (2, 5).
        /// Equal values take the first branch and come back swapped, which makes no difference. The
        /// resulting tuple is the shape Between expects.
        /// </summary>
        public static Tuple<T, T> Normalize<T>(T value1, T value2) where T : IComparable<T>
        {
            // CompareTo is called on value2, so a null reference-type value2 throws
            // NullReferenceException; a null value1 is passed in as the argument instead.
            if (value2.CompareTo(value1) <= 0)
                return Tuple.Create(value2, value1);

            return Tuple.Create(value1, value2);
        }

        /// <summary>
        /// Inclusive range test: with boundaries (2, 5), both 2 and 5 return true and 6 returns
        /// false. It assumes Item1 &lt;= Item2, as Normalize guarantees; with a reversed pair such
        /// as (5, 2) no value can pass both comparisons, so the result is always false.
        /// </summary>
        public static bool Between<T>(this T source, Tuple<T, T> boundaries) where T : IComparable<T>
        {
            return source.CompareTo(boundaries.Item1) >= 0
                && source.CompareTo(boundaries.Item2) <= 0;
        }

        /// <summary>
        /// Joins the values with a tab to form one composite key: ("a", "b") gives "a\tb". A value
        /// that itself contains a tab can collide, since ("a\tb", "c") and ("a", "b\tc") give the
        /// same key; null entries become empty segments.
        /// </summary>
        public static string StringsToKey(params string[] values)
        {
            return string.Join('\t'.ToString(), values);
        }

        /// <summary>
        /// Adds a plain "s" for every count except exactly 1, so 0, 2 and -1 all give the plural;
        /// irregular English plurals are not handled.
        /// </summary>
        public static string Pluralize(this string name, int count)
        {
            if (count == 1) return name;

            return name + "s";
        }

        /// <summary>
        /// Builds the shared data folder path under the machine-wide application-data folder, with
        /// a vendor and product subfolder whose name embeds VersionManager.CurrentVersion, so each
        /// version gets its own folder. The result always ends with a backslash. GetCPFolderPath
        /// and GetLicenseNumber both build on this path.
        /// </summary>
        public static string DataFolder()
        {
            // The folder is only composed as text; nothing checks that it exists or creates it.
            return string.Format("{0}\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(@"Intuit\QuickBooks Desktop Point of Sale {0}\", VersionManager.CurrentVersion));
        }

        /// <summary>
        /// Returns the working set in bytes of the first running process with the fixed name given
        /// below, or -1 when no such process runs or any exception occurs, for example when access
        /// to the process is denied.
        /// </summary>
        public static long GetMemoryUsedbyPos()
        {
            try
            {
                // GetProcessesByName can return several instances; only element 0 is used, and the
                // order of the array is not something this code chooses.
                Process[] posProcess = Process.GetProcessesByName("qbpos");
                // WorkingSet64 is the physical memory, in bytes, in use by that process at the
                // time it is read, not its total virtual size.
                if (posProcess.Length > 0)
                    return posProcess[0].WorkingSet64;
            }
            catch (Exception)
            {
            }
            // -1 is the single sentinel for every failure case, so callers should test for a
            // negative value rather than for zero.
            return -1;
        }

        /// <summary>
        /// Reads the LicenseNumber attribute from the root element of a registration XML file kept
        /// in DataFolder. A missing file, malformed XML or any other error yields an empty string,
        /// so "" means "no license number available" for every failure.
        /// </summary>
        public static string GetLicenseNumber()
        {
            try
            {
                var filePath = Path.Combine(DataFolder(), "qbregistration.dat");
                // Checking existence first keeps the common no-file case out of the catch block; a
                // file removed between the check and the read still ends up in the catch.
                if (File.Exists(filePath))
                {
                    // File.ReadAllText detects the encoding from a byte-order mark and otherwise
                    // reads UTF-8, and the whole file is held in memory before parsing.
                    var dataXML = File.ReadAllText(filePath);
                    var doc = new XmlDocument();
                    doc.LoadXml(dataXML);
                    if (doc.DocumentElement != null)
                    {
                        // XmlElement.GetAttribute returns an empty string, not null, when the
                        // attribute is absent, so the caller still receives "" in that case.
                        var licenseNumber = doc.DocumentElement.GetAttribute("LicenseNumber");
                        return licenseNumber;
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Queries WMI for the operating system's Name and returns its display part; any failure,
        /// or a query with no results, gives "not_known".
        /// </summary>
        public static string GetOSName()
        {
            try
            {
                // Only the Name property is requested, and only the first result is used, because
                // the loop returns during its first pass.
                var Win32_OS = new ManagementObjectSearcher("Select Name from Win32_OperatingSystem");
                foreach (ManagementObject currentOS in Win32_OS.Get())
                {
                    // Win32_OperatingSystem.Name joins the caption, the Windows folder and the
                    // boot partition with '|'; taking element 0 and trimming trailing spaces keeps
                    // only the caption, so "Windows 10
                    // Pro|C:\WINDOWS|\Device\Harddisk0\Partition2" becomes "Windows 10 Pro". A
                    // null Name would throw and fall through to "not_known".
                    var osName = currentOS["Name"].ToString().Split('|')[0].TrimEnd();
                    return osName;
                }
            }
            catch (Exception)
            {

            }
            // The same placeholder is returned for errors and for an empty result, so callers
            // cannot tell the two apart.
            return "not_known";
        }

        /// <summary>
        /// Reads the default value of the machine-wide mail-client registry key. Registry.GetValue
        /// returns null when the key does not exist, which makes ToString throw and the catch
        /// return ""; when the key exists but has no default value, the supplied "none" comes back
        /// instead.
        /// </summary>
        public static string getDefaultMailClient()
        {
            try
            {
                // The empty value name selects the key's default value; the third argument is what
                // GetValue returns when that value is absent.
                object mailClient = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Clients\\Mail", "", "none");
                return mailClient.ToString();
            }
            catch(Exception ex)
            {
                // Any failure, a missing key included, ends here with an empty string, which is
                // distinct from the "none" result above.
                return "";
            }
        }

        /// <summary>
        /// Loads templateXML and rewrites it toward the required layout. First it raises every
        /// FontSize below 8 to 8 and every Height below 32 to 35, and copies the first
        /// TREImage.REImage element's size onto the others; then, when imagename contains "40
        /// column", "Letter" or both, it runs each field section of that layout. Returns false with
        /// "" on parse or section failure, true with the new InnerXml when any layout matched, and
        /// true with "" when neither marker matches.
        /// </summary>
        public static bool ApplyCompliance(string imagename,string templateXML,out string updatedXML)
        {
            // Text Objects
            var docdatetime = "docdatetime";
            // These locals are only keys into the nested maps below; the element names they stand
            // for are the map values, so renaming a local has no effect on the XML produced.
            var GrandTotalLine = "GrandTotalLine";
            var AmountLine = "AmountLine";
            var CardName = "CardName";
            var TipTotalSignatureLine = "TipTotalSignatureLine";
            var ComplianceDisclosure = "ComplianceDisclosure";
            var TransactionDateTime = "TransactionDateTime";

            // Letter
            var docdatetimeLetter = "docdatetimeLetter";
            // Letter keys are separate strings so the Letter map can carry its own element names.
            // AuthDetail, declared at the end of this group, is used only by the 40-column map,
            // and the Letter map has no card-name or reference entry.
            var GrandTotalLineLetter = "GrandTotalLineLetter";
            var AmountLineLetter = "AmountLineLetter";
            var TipTotalSignatureLineLetter = "TipTotalSignatureLineLetter";
            var ComplinceDiscLetter = "ComplinceDiscLetter";
            var TransactionDateTimeLetter = "TransactionDateTimeLetter";
            var AuthDetail = "AuthDetail";

            //// Dicitionary to store all the values will be process for adding in the doc
            var dicFontList = new Dictionary<string, Dictionary<string, string>>() 
            {
                {"40column",
                    
                new Dictionary<string,string>(){
                { docdatetime,"TRERTIField.DocDateAndTime" },
                { GrandTotalLine, "TRERTIField.ReceiptTotal_GrandTotalLine40" },
                { AmountLine, "TRERTIField.ReceiptTender_AmountLine40" },
                { CardName, "TRERTIField.ReceiptTender_CardName40" },
                { TipTotalSignatureLine, "TRERTIField.ReceiptTender_TipTotalSignatureLine40" },
                { AuthDetail, "TRERTIField.ReceiptTender_ReferenceLine40" },
                { ComplianceDisclosure, "TRERTIField.ComplianceDisclosure" },
                { TransactionDateTime, "TRERTIField.ReceiptTender_TransactionDateTime40" }
                }
            },
                {"Letter",
                new Dictionary<string,string>(){
                { docdatetimeLetter, "TRERTIField.DocDate" },
                { GrandTotalLineLetter, "TRERTIField.ReceiptTotal_GrandTotalLine" },
                { AmountLineLetter, "TRERTIField.ReceiptTender_AmountLine" },
                { TipTotalSignatureLineLetter, "TRERTIField.ReceiptTender_TipTotalSignatureLine" },
                { ComplinceDiscLetter, "TRERTIField.ComplianceDisclosure" },
                { TransactionDateTimeLetter, "TRERTIField.ReceiptTender_TransactionDateTime" }
                }
            }
            };

            //// Creation of two dictionaries from the font list.
            var dicListOfHeadersAndFootersAvailable40Colmn = new Dictionary<string, string>();
            // Both maps start as empty placeholders and are replaced by the inner dictionaries of
            // dicFontList in the loop below; they end up as the very same instances, not copies.
            var dicListOfHeadersAndFootersAvailableLetter = new Dictionary<string, string>();

            // The keys are copied to a list before looping; any key other than the two layout
            // names would simply be ignored.
            var allFontListKeys = dicFontList.Keys.ToList();

            foreach (var keyItem in allFontListKeys)
            {
                // Layout keys are matched by exact string; with the initializer above, this loop
                // amounts to taking dicFontList["40column"] and dicFontList["Letter"] directly.
                if (keyItem == "40column")
                    dicListOfHeadersAndFootersAvailable40Colmn = dicFontList[keyItem];
                else if (keyItem == "Letter")
                    dicListOfHeadersAndFootersAvailableLetter = dicFontList[keyItem];
            }

            // The out parameter must be assigned on every path; this default is replaced by "" or
            // by the rewritten XML before each return.
            updatedXML = templateXML;

            XmlDocument doc = new XmlDocument();
            try
            {
                // Malformed or empty template text makes LoadXml throw; the method then reports
                // failure with an empty result without touching anything else.
                doc.LoadXml(templateXML);
            }
            catch (Exception ex)
            {
                updatedXML = string.Empty;
                return false;
            }
            // Selects every FontSize attribute anywhere in the document. Values are parsed with
            // Convert.ToInt32, so a non-integer such as "8.5" or an empty value throws
            // FormatException; this loop sits outside both try blocks, so that exception reaches
            // the caller. Example: 6 becomes 8, while 10 is left alone.
            XmlNodeList nodes = doc.SelectNodes("//@FontSize");
            if(nodes != null && nodes.Count > 0)
            {
                foreach (System.Xml.XmlNode node in nodes)
                {
                    if (Convert.ToInt32(node.Value) < 8)
                    {
                        node.Value = Convert.ToString(8);
                    }
                }
            }           
            // Every Height attribute, bands and images included, is changed when below 32, and it
            // is set to 35, not to 32: 20 and 31 both become 35, while 32 stays 32. Like the font
            // loop, a non-integer value throws out of the method.
            XmlNodeList hgtnodes = doc.SelectNodes("//@Height");
            if( hgtnodes != null && hgtnodes.Count > 0)
            {
                foreach (System.Xml.XmlNode node in hgtnodes)
                {
                    if (Convert.ToInt32(node.Value) < 32)
                    {
                        node.Value = Convert.ToString(35);
                    }
                }
            }
            // Finds all elements whose local name starts with TREImage.REImage, in document order,
            // and makes the second and later ones take the first one's Height and Width; that
            // Height has already passed the clamp above. With zero or one match the loop body
            // never runs; a match lacking either attribute throws NullReferenceException outside
            // the try blocks.
            XmlNodeList SignatureNode = doc.SelectNodes(@"//*[starts-with(local-name(), 'TREImage.REImage')]");
            XmlNode First = SignatureNode.Item(0);
            for (int i = 1; i < SignatureNode.Count; i++)
            {
                XmlNode imagenode = SignatureNode.Item(i);
                imagenode.Attributes["Height"].Value = First.Attributes["Height"].Value;
                imagenode.Attributes["Width"].Value = First.Attributes["Width"].Value;
            }
            // It is set in every insertion path and unconditionally in both compliance update
            // paths, so any 40-column or Letter template ends with it true; it stays false only
            // when imagename contains neither marker.
            var isNewComplAdded = false;// flag used to check if the template modified or not.
            // Every field edit runs inside this try; an exception in any section discards the
            // whole result and returns false with "", because the edited document only leaves this
            // method through doc.InnerXml.
            try
            {
                // Contains is ordinal and case-sensitive, so "40 Column" would not match. The
                // Letter check further down is a separate if, so a name containing both markers
                // runs both sets of sections against the same document, one after the other.
                if (imagename.Contains("40 column"))
                {

                    #region 40 COL TRERTIField.DocDateAndTime

                    // Inserting DocDate

                    XmlNodeList docheaderTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[docdatetime]);

                    // GetElementsByTagName searches the whole document, so a count of zero means
                    // the field element exists nowhere; an element of that name in some other band
                    // still counts as present and sends control to the update branch.
                    if (docheaderTagList.Count <= 0)
                    {
                        isNewComplAdded = true;
                        // The list and the single node below both reach the first DocumentHeader
                        // band: the list is what SetAlignment reads ObjListNames from, and the
                        // node is the parent that receives the new element.
                        XmlNodeList objDocHeaderFooter = doc.GetElementsByTagName("TREBand.DocumentHeader");
                        XmlNode objDocHeader40 = doc.SelectSingleNode("//TREBand.DocumentHeader");
                        if (objDocHeaderFooter != null || objDocHeaderFooter.Count > 0)
                        {
                            // Bands keep three records in step with their field children:
                            // ObjListCount, the CR/LF-separated ObjListNames, and the item
                            // attributes of ObjListTypes. Each insertion bumps the count by one,
                            // so "4" becomes "5"; a non-numeric count throws and is caught by the
                            // outer handler.
                            int objHeaderCountListCnt = Convert.ToInt32(objDocHeaderFooter[0].Attributes["ObjListCount"].Value);
                            objHeaderCountListCnt = objHeaderCountListCnt + 1;
                            objDocHeaderFooter[0].Attributes["ObjListCount"].Value = objHeaderCountListCnt.ToString();

                            string HeaderName = objDocHeaderFooter[0].Attributes["ObjListNames"].Value;
                            // Names are split on CR and LF with empty pieces dropped, so
                            // "A\r\nB\r\n" becomes ["A", "B"]; only the first name is used, to
                            // find the child the new element goes in front of. An empty name list
                            // makes arrlstHName[0] throw.
                            List<string> arrlstHName = HeaderName.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            // XPath to the current first listed child of the header band; if
                            // nothing matches, InsertBefore with a null reference appends the new
                            // element at the end of the band instead.
                            XmlNode objHeaders40Node = doc.SelectSingleNode(@"//TREBand.DocumentHeader/" + arrlstHName[0]);
                            // Prepending keeps the names in the same order as the children after
                            // the InsertBefore further down: "A\r\nB\r\n" becomes
                            // "TRERTIField.DocDateAndTime\r\nA\r\nB\r\n".
                            objDocHeaderFooter[0].Attributes["ObjListNames"].Value = dicListOfHeadersAndFootersAvailable40Colmn[docdatetime] + "\r\n" + objDocHeaderFooter[0].Attributes["ObjListNames"].Value;

                            // After modifying attribute with all docheader values -- it just update our new values in the template xml.
                            XmlNode docHeaderTypes = doc.SelectSingleNode("//TREBand.DocumentHeader/ObjListTypes");

                            // ObjListTypes stores one attribute per listed name, called item0,
                            // item1 and so on. A new attribute named after the current count is
                            // appended, e.g. item2 when item0 and item1 exist, and the loop below
                            // then shifts every value one slot up.
                            XmlAttribute docHeaderAttr = doc.CreateAttribute("item" + docHeaderTypes.Attributes.Count);
                            docHeaderTypes.Attributes.Append(docHeaderAttr);

                            // Walking from the top index down copies each value from its lower
                            // neighbour before that neighbour is overwritten: with item0 "3" and
                            // item1 "7", item2 gets "7", item1 gets "3", and item0 is then free.
                            // It relies on the item attributes being contiguous from item0; a gap
                            // gives a null lookup and an exception.
                            for (int i = docHeaderTypes.Attributes.Count - 1; i >= 1; i--)
                            {
                                var currentAttr = "item" + i;
                                var prevAttr = "item" + (i - 1);

                                docHeaderTypes.Attributes[currentAttr].Value = docHeaderTypes.Attributes[prevAttr].Value;
                            }

                            // The freed first slot receives type code 10 for the prepended name,
                            // so the example reads "10", "3", "7", matching the new name order.
                            docHeaderTypes.Attributes["item0"].Value = "10";

                            // Element names containing dots, such as TRERTIField.DocDateAndTime,
                            // are legal XML names; the null namespace keeps the new element in no
                            // namespace, like the plain names already in the template.
                            XmlNode docDateAndTimeNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[docdatetime], null);

                            // Every field element created in this method gets a Frame child with
                            // FrameVisible 0 as its first child.
                            XmlNode DocDateFrameNode = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            DocDateFrameNode.Attributes.Append(frameVisible);
                            docDateAndTimeNode.AppendChild(DocDateFrameNode);

                            // The new field's font is Arial at size 8, which already meets the
                            // minimum the FontSize loop enforced; that loop has finished and will
                            // not see this element.
                            XmlNode docFontAttrNode = doc.CreateNode(XmlNodeType.Element, "Font", null);
                            XmlAttribute docFontName = doc.CreateAttribute("FontName");
                            docFontName.Value = "Arial";
                            XmlAttribute docFontSize = doc.CreateAttribute("FontSize");
                            docFontSize.Value = "8";
                            docFontAttrNode.Attributes.Append(docFontName);
                            docFontAttrNode.Attributes.Append(docFontSize);
                            docDateAndTimeNode.AppendChild(docFontAttrNode);

                            // The layout attributes below are fixed values. Because the Height and
                            // FontSize clamps ran earlier, the Height of 30 set here is kept even
                            // though it is below 32. No Top is written; SetAlignment creates one.
                            XmlAttribute calcHeight = doc.CreateAttribute("CalcHeight");
                            calcHeight.Value = "1";
                            XmlAttribute docCaption = doc.CreateAttribute("Caption");
                            docCaption.Value = "Document date and time";
                            XmlAttribute docDesignOnly = doc.CreateAttribute("DesignOnly");
                            docDesignOnly.Value = "0";
                            XmlAttribute docEHeight = doc.CreateAttribute("EHeight");
                            docEHeight.Value = "9.07142857142857";
                            XmlAttribute docEWidth = doc.CreateAttribute("EWidth");
                            docEWidth.Value = "16.25";
                            XmlAttribute docFieldName = doc.CreateAttribute("FieldName");
                            docFieldName.Value = "DocDateAndTime";
                            XmlAttribute docFldReverse = doc.CreateAttribute("FldReverse");
                            docFldReverse.Value = "0";
                            XmlAttribute docFontSaved = doc.CreateAttribute("FontSaved");
                            docFontSaved.Value = "1";
                            XmlAttribute docHeight = doc.CreateAttribute("Height");
                            docHeight.Value = "30";
                            XmlAttribute docLayout = doc.CreateAttribute("Layout");
                            docLayout.Value = "1";
                            XmlAttribute docLocked = doc.CreateAttribute("Locked");
                            docLocked.Value = "0";
                            XmlAttribute docName = doc.CreateAttribute("Name");
                            docName.Value = "DocDateAndTime";
                            XmlAttribute docParentFont = doc.CreateAttribute("ParentFont");
                            docParentFont.Value = "0";
                            XmlAttribute docScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            docScaleHeightE.Value = "0";
                            XmlAttribute docScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            docScaleWidthE.Value = "0";
                            XmlAttribute singleLine = doc.CreateAttribute("SingleLine");
                            singleLine.Value = "1";
                            XmlAttribute skipEmpty = doc.CreateAttribute("SkipEmpty");
                            skipEmpty.Value = "0";
                            XmlAttribute titleOnly = doc.CreateAttribute("TitleOnly");
                            titleOnly.Value = "0";
                            XmlAttribute Width = doc.CreateAttribute("Width");
                            Width.Value = "325";

                            // XmlDocument writes attributes in the order they are appended, so
                            // this sequence is the order in which they appear in the returned
                            // InnerXml.
                            docDateAndTimeNode.Attributes.Append(calcHeight);
                            docDateAndTimeNode.Attributes.Append(docCaption);
                            docDateAndTimeNode.Attributes.Append(docDesignOnly);
                            docDateAndTimeNode.Attributes.Append(docEHeight);
                            docDateAndTimeNode.Attributes.Append(docEWidth);
                            docDateAndTimeNode.Attributes.Append(docFieldName);
                            docDateAndTimeNode.Attributes.Append(docFldReverse);
                            docDateAndTimeNode.Attributes.Append(docFontSaved);
                            docDateAndTimeNode.Attributes.Append(docHeight);
                            docDateAndTimeNode.Attributes.Append(docLayout);
                            docDateAndTimeNode.Attributes.Append(docLocked);
                            docDateAndTimeNode.Attributes.Append(docName);
                            docDateAndTimeNode.Attributes.Append(docParentFont);
                            docDateAndTimeNode.Attributes.Append(docScaleHeightE);
                            docDateAndTimeNode.Attributes.Append(docScaleWidthE);
                            docDateAndTimeNode.Attributes.Append(singleLine);
                            docDateAndTimeNode.Attributes.Append(skipEmpty);
                            docDateAndTimeNode.Attributes.Append(titleOnly);
                            docDateAndTimeNode.Attributes.Append(Width);

                            // Placed in front of the child named first in ObjListNames, so the
                            // child order and the prepended name agree.
                            objDocHeader40.InsertBefore(docDateAndTimeNode, objHeaders40Node);
                            // SetAlignment gives the new element a Top based on the listed child
                            // before it, pushes every later listed child down by 35 and adds 50 to
                            // the band's Height. It has to run after both the insertion and the
                            // ObjListNames update, because it finds children through that list.
                            SetAlignment(docDateAndTimeNode, doc, objDocHeader40, objDocHeaderFooter);
                        }
                    }
                    else
                    {
                        // The field exists somewhere; this path only looks for it as a direct
                        // child of DocumentHeader. If it lives elsewhere the result is null,
                        // updateCurrentNode then throws, and the outer catch turns the whole call
                        // into a false return.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.DocumentHeader/" + dicListOfHeadersAndFootersAvailable40Colmn[docdatetime]);
                        updateCurrentNode(updateDebug, doc);
                    }


                    #endregion

                    #region 40 COL TRERTIField.ReceiptTotal_GrandTotalLine40

                    // Inserting Grand Total
                    XmlNodeList grandTotalTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[GrandTotalLine]);

                    // Grand total goes into the Subtotals40 band and, unlike the header field, is
                    // added at the end: its name is appended to ObjListNames and its type code to
                    // the end of ObjListTypes, so name and type both take the last slot.
                    if (grandTotalTagList.Count <= 0)
                    {
                        isNewComplAdded = true;

                        XmlNodeList SubTotalClmn = doc.GetElementsByTagName("TREBand.Subtotals40");
                        XmlNode objSubtotal = doc.SelectSingleNode(@"//TREBand.Subtotals40");
                        // FooterListTypes is the reference child: the grand total lands just
                        // before it, or at the end of the band if that node is missing, because
                        // InsertBefore treats a null reference as append.
                        XmlNode objAuthDetail = doc.SelectSingleNode("//TREBand.Subtotals40/FooterListTypes");

                        // If the band is absent the section is skipped without error, yet
                        // isNewComplAdded has already been set, so the method still returns the
                        // document.
                        if (SubTotalClmn != null && SubTotalClmn.Count > 0)
                        {
                            int objAmountLinesNode = Convert.ToInt32(SubTotalClmn[0].Attributes["ObjListCount"].Value);
                            objAmountLinesNode = objAmountLinesNode + 1;
                            SubTotalClmn[0].Attributes["ObjListCount"].Value = objAmountLinesNode.ToString();
                            // Plain concatenation relies on the existing value ending with CR LF:
                            // "A\r\n" becomes
                            // "A\r\nTRERTIField.ReceiptTotal_GrandTotalLine40\r\n", while a value
                            // of "A" without the terminator would fuse with the new name.
                            SubTotalClmn[0].Attributes["ObjListNames"].Value = SubTotalClmn[0].Attributes["ObjListNames"].Value + dicListOfHeadersAndFootersAvailable40Colmn[GrandTotalLine] + "\r\n";

                            XmlNode objAmountTypes = doc.SelectSingleNode("//TREBand.Subtotals40/ObjListTypes");
                            // The new attribute's name is the current count, so with item0 to
                            // item2 present it becomes item3 holding code 10, the last slot,
                            // matching the name appended last.
                            XmlAttribute objAmountAttrType = doc.CreateAttribute("item" + objAmountTypes.Attributes.Count);
                            objAmountAttrType.Value = "10";
                            objAmountTypes.Attributes.Append(objAmountAttrType);

                            XmlNode objGrandTotalNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[GrandTotalLine], null);

                            XmlNode objGrandTotalFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objGrandTotalFrame.Attributes.Append(frameVisible);
                            objGrandTotalNode.AppendChild(objGrandTotalFrame);

                            // Unlike the header field, this one carries FontStyle 1 along with
                            // Arial 8, and FontSaved is set to 1 further down.
                            XmlNode grandTotalFontAttrNode = doc.CreateNode(XmlNodeType.Element, "Font", null);
                            XmlAttribute StpFontName = doc.CreateAttribute("FontName");
                            StpFontName.Value = "Arial";
                            XmlAttribute StpFontSize = doc.CreateAttribute("FontSize");
                            StpFontSize.Value = "8";
                            XmlAttribute StpFontStyle = doc.CreateAttribute("FontStyle");
                            StpFontStyle.Value = "1";
                            grandTotalFontAttrNode.Attributes.Append(StpFontName);
                            grandTotalFontAttrNode.Attributes.Append(StpFontSize);
                            grandTotalFontAttrNode.Attributes.Append(StpFontStyle);
                            objGrandTotalNode.AppendChild(grandTotalFontAttrNode);

                            XmlAttribute StpAlignment = doc.CreateAttribute("Alignment");
                            StpAlignment.Value = "1";
                            XmlAttribute stpCalcHeight = doc.CreateAttribute("CalcHeight");
                            stpCalcHeight.Value = "1";
                            XmlAttribute DesignEditType = doc.CreateAttribute("DesignEditType");
                            DesignEditType.Value = "2";
                            XmlAttribute stpMandatory = doc.CreateAttribute("Mandatory");
                            stpMandatory.Value = "1";
                            XmlAttribute stpCaption = doc.CreateAttribute("Caption");
                            stpCaption.Value = "Grand Total information";
                            XmlAttribute stpDesignOnly = doc.CreateAttribute("DesignOnly");
                            stpDesignOnly.Value = "0";
                            // ETop, EWidth and Width are fixed values for the 40-column layout;
                            // the Top of 5 written below is overwritten by SetAlignment once the
                            // element is in the band.
                            XmlAttribute stpETop = doc.CreateAttribute("ETop");
                            stpETop.Value = "7.44827586206897";
                            XmlAttribute stpEWidth = doc.CreateAttribute("EWidth");
                            stpEWidth.Value = "36.6666666666667";
                            XmlAttribute stpFieldName = doc.CreateAttribute("FieldName");
                            stpFieldName.Value = "ReceiptTotal_GrandTotalLine40";
                            XmlAttribute stpFldReverse = doc.CreateAttribute("FldReverse");
                            stpFldReverse.Value = "0";
                            XmlAttribute stpFontSaved = doc.CreateAttribute("FontSaved");
                            stpFontSaved.Value = "1";
                            XmlAttribute stpHeight = doc.CreateAttribute("Height");
                            stpHeight.Value = "37";
                            XmlAttribute stpLayout = doc.CreateAttribute("Layout");
                            stpLayout.Value = "1";
                            XmlAttribute stpLocked = doc.CreateAttribute("Locked");
                            stpLocked.Value = "0";
                            XmlAttribute stpName = doc.CreateAttribute("Name");
                            stpName.Value = "ReceiptTotal_GrandTotalLine40";
                            XmlAttribute stpParentFont = doc.CreateAttribute("ParentFont");
                            stpParentFont.Value = "0";
                            XmlAttribute stpScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            stpScaleHeightE.Value = "0";
                            XmlAttribute stpScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            stpScaleWidthE.Value = "1";
                            XmlAttribute stpSingleLine = doc.CreateAttribute("SingleLine");
                            stpSingleLine.Value = "1";
                            XmlAttribute stpSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            stpSkipEmpty.Value = "0";
                            XmlAttribute stpTitleOnly = doc.CreateAttribute("TitleOnly");
                            stpTitleOnly.Value = "0";
                            XmlAttribute stpTop = doc.CreateAttribute("Top");
                            stpTop.Value = "5";
                            XmlAttribute stpWidth = doc.CreateAttribute("Width");
                            stpWidth.Value = "660";

                            objGrandTotalNode.Attributes.Append(StpAlignment);
                            objGrandTotalNode.Attributes.Append(stpCalcHeight);
                            objGrandTotalNode.Attributes.Append(DesignEditType);
                            objGrandTotalNode.Attributes.Append(stpMandatory);
                            objGrandTotalNode.Attributes.Append(stpCaption);
                            objGrandTotalNode.Attributes.Append(stpDesignOnly);
                            objGrandTotalNode.Attributes.Append(stpETop);
                            objGrandTotalNode.Attributes.Append(stpEWidth);
                            objGrandTotalNode.Attributes.Append(stpFieldName);
                            objGrandTotalNode.Attributes.Append(stpFldReverse);
                            objGrandTotalNode.Attributes.Append(stpFontSaved);
                            objGrandTotalNode.Attributes.Append(stpHeight);
                            objGrandTotalNode.Attributes.Append(stpLayout);
                            objGrandTotalNode.Attributes.Append(stpLocked);
                            objGrandTotalNode.Attributes.Append(stpName);
                            objGrandTotalNode.Attributes.Append(stpParentFont);
                            objGrandTotalNode.Attributes.Append(stpScaleHeightE);
                            objGrandTotalNode.Attributes.Append(stpScaleWidthE);
                            objGrandTotalNode.Attributes.Append(stpSingleLine);
                            objGrandTotalNode.Attributes.Append(stpSkipEmpty);
                            objGrandTotalNode.Attributes.Append(stpTitleOnly);
                            objGrandTotalNode.Attributes.Append(stpTop);
                            objGrandTotalNode.Attributes.Append(stpWidth);

                            // Inserted before FooterListTypes, the same end position its appended
                            // name describes; SetAlignment then places it below the previous
                            // listed child.
                            objSubtotal.InsertBefore(objGrandTotalNode, objAuthDetail);
                            SetAlignment(objGrandTotalNode, doc, objSubtotal, SubTotalClmn);
                        }
                    }
                    else
                    {
                        // XPath allows whitespace between tokens, so the space after the slash is
                        // ignored and this selects the field as a direct child of Subtotals40.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.Subtotals40/ " + dicListOfHeadersAndFootersAvailable40Colmn[GrandTotalLine]);
                        updateCurrentNode(updateDebug, doc);
                    }
                    #endregion

                    #region 40 COL TRERTIField.ReceiptTender_TransactionDateTime40

                    // Inserting TransactionDateTime
                    XmlNodeList transactionDateTimeTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[TransactionDateTime]);
                    // Transaction date and time goes into the TenderDetail40 band. Its name is
                    // prepended to ObjListNames and the element becomes the band's first child
                    // through InsertAt, while its type entry is appended as the last item rather
                    // than shifted into slot 0.
                    if (transactionDateTimeTagList.Count <= 0)
                    {
                        isNewComplAdded = true;
                        // The tender sections each re-read the band from the live document,
                        // because every earlier insertion has already changed its count, names and
                        // children.
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail40");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail40");

                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {
                            // The count is bumped as in the header, e.g. "3" to "4", so
                            // ObjListCount rises once for each field added to this band.
                            int TenderAmountCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            TenderAmountCnt = TenderAmountCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = TenderAmountCnt.ToString();

                            // Prepended directly, with no duplicate scan, unlike the tip,
                            // reference and card sections below.
                            objTenderDetails[0].Attributes["ObjListNames"].Value = dicListOfHeadersAndFootersAvailable40Colmn[TransactionDateTime] + "\r\n" + objTenderDetails[0].Attributes["ObjListNames"].Value;

                            XmlNode objTenderType = doc.SelectSingleNode("//TREBand.TenderDetail40/ObjListTypes");
                            // Using the count as the new index puts code 10 in item4 when item0 to
                            // item3 exist.
                            XmlAttribute transactionTypeAttr = doc.CreateAttribute("item" + objTenderType.Attributes.Count);
                            transactionTypeAttr.Value = "10";
                            objTenderType.Attributes.Append(transactionTypeAttr);

                            XmlNode objTransctionDateTime = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[TransactionDateTime], null);

                            XmlNode objTransctionDateTimeFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objTransctionDateTimeFrame.Attributes.Append(frameVisible);
                            objTransctionDateTime.AppendChild(objTransctionDateTimeFrame);

                            // XML attribute names are case-sensitive, so this Skipempty and the
                            // SkipEmpty created further down become two distinct attributes on the
                            // same element, both set to 1.
                            XmlAttribute TransctionDateTimeSkipempty = doc.CreateAttribute("Skipempty");
                            TransctionDateTimeSkipempty.Value = "1";
                            XmlAttribute TransctionDateTimeDesignEditType = doc.CreateAttribute("DesignEditType");
                            TransctionDateTimeDesignEditType.Value = "2";
                            XmlAttribute TransctionDateTimeMandatory = doc.CreateAttribute("Mandatory");
                            TransctionDateTimeMandatory.Value = "1";
                            XmlAttribute TransctionDateTimeCalcHeight = doc.CreateAttribute("CalcHeight");
                            TransctionDateTimeCalcHeight.Value = "1";
                            XmlAttribute TransctionDateTimeCaption = doc.CreateAttribute("Caption");
                            TransctionDateTimeCaption.Value = "Transaction date and time";
                            XmlAttribute TransctionDateTimeDesignOnly = doc.CreateAttribute("DesignOnly");
                            TransctionDateTimeDesignOnly.Value = "0";
                            XmlAttribute TransctionDateTimeEHeight = doc.CreateAttribute("EHeight");
                            TransctionDateTimeEHeight.Value = "9.07142857142857";
                            XmlAttribute TransctionDateTimeEWidth = doc.CreateAttribute("EWidth");
                            TransctionDateTimeEWidth.Value = "36.6666666666667";
                            XmlAttribute TransctionDateTimeFieldName = doc.CreateAttribute("FieldName");
                            TransctionDateTimeFieldName.Value = "ReceiptTender_TransactionDateTime";
                            XmlAttribute TransctionDateTimeFldReverse = doc.CreateAttribute("FldReverse");
                            TransctionDateTimeFldReverse.Value = "0";
                            XmlAttribute TransctionDateTimeFontSaved = doc.CreateAttribute("FontSaved");
                            TransctionDateTimeFontSaved.Value = "0";
                            // Height 35 equals the value the clamp would produce, and no Top is
                            // written here; SetAlignment creates it from the preceding listed
                            // child.
                            XmlAttribute TransctionDateTimeHeight = doc.CreateAttribute("Height");
                            TransctionDateTimeHeight.Value = "35";
                            XmlAttribute TransctionDateTimeLayout = doc.CreateAttribute("Layout");
                            TransctionDateTimeLayout.Value = "1";
                            XmlAttribute TransctionDateTimeLocked = doc.CreateAttribute("Locked");
                            TransctionDateTimeLocked.Value = "0";
                            XmlAttribute TransctionDateTimeName = doc.CreateAttribute("Name");
                            TransctionDateTimeName.Value = "TransactionDateAndTime";
                            XmlAttribute TransctionDateTimeParentFont = doc.CreateAttribute("ParentFont");
                            TransctionDateTimeParentFont.Value = "1";
                            XmlAttribute TransctionDateTimeScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            TransctionDateTimeScaleHeightE.Value = "0";
                            XmlAttribute TransctionDateTimeScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            TransctionDateTimeScaleWidthE.Value = "0";
                            XmlAttribute TransctionDateTimeSingleLine = doc.CreateAttribute("SingleLine");
                            TransctionDateTimeSingleLine.Value = "1";
                            XmlAttribute TransctionDateTimeSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            TransctionDateTimeSkipEmpty.Value = "1";
                            XmlAttribute TransctionDateTimeTitleOnly = doc.CreateAttribute("TitleOnly");
                            TransctionDateTimeTitleOnly.Value = "0";
                            XmlAttribute TransctionDateTimeWidth = doc.CreateAttribute("Width");
                            TransctionDateTimeWidth.Value = "660";

                            objTransctionDateTime.Attributes.Append(TransctionDateTimeSkipempty);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeDesignEditType);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeMandatory);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeCalcHeight);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeCaption);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeDesignOnly);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeEHeight);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeEWidth);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeFieldName);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeFldReverse);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeFontSaved);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeHeight);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeLayout);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeLocked);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeName);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeParentFont);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeScaleHeightE);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeScaleWidthE);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeSingleLine);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeSkipEmpty);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeTitleOnly);
                            objTransctionDateTime.Attributes.Append(TransctionDateTimeWidth);

                            // InsertAt with index 0 puts the element before every existing child
                            // of the band, including non-field children such as ObjListTypes.
                            objTenderAmount.InsertAt(objTransctionDateTime, 0);

                            // With the element as first child and its name first in ObjListNames,
                            // SetAlignment finds no earlier listed child and sets its Top to 2 (1
                            // + 1), then moves each later listed child down by 35.
                            SetAlignment(objTransctionDateTime, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        // Update path for an existing element; the selection is limited to direct
                        // children of TenderDetail40, and the space after the slash is ignored by
                        // XPath.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail40/ " + dicListOfHeadersAndFootersAvailable40Colmn[TransactionDateTime]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region 40 COL TRERTIField.ReceiptTender_TipTotalSignatureLine40


                    // Inserting TipTotalSignatureLine
                    XmlNodeList TipTotalSignatureLineTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[TipTotalSignatureLine]);
                    // Tip total and signature line, again placed in TenderDetail40 as the first
                    // child. The names list is rebuilt rather than simply prepended: the loop
                    // looks for the exact literal shown, and the map's element name is put first
                    // only when that literal is absent.
                    if (TipTotalSignatureLineTagList.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail40");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail40");

                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {
                            // The count rises by one here even when the name scan below decides
                            // not to add a name.
                            int TenderAmountCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            TenderAmountCnt = TenderAmountCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = TenderAmountCnt.ToString();
                            var currentObjListNames = objTenderDetails[0].Attributes["ObjListNames"].Value;
                            bool checkForDup = false;
                            // Split keeps the existing order and drops blank entries, so trailing
                            // CR LF pairs do not produce empty names.
                            List<string> arrlstHName = currentObjListNames.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            foreach (string aItem in arrlstHName)
                            {
                                if (aItem == "TRERTIField.TipTotalSignatureLine40")
                                {
                                    checkForDup = true;
                                }
                            }
                            if (!checkForDup)
                            {
                                arrlstHName.Insert(0, dicListOfHeadersAndFootersAvailable40Colmn[TipTotalSignatureLine]);
                            }

                            // The rebuilt string ends every entry with CR LF, so ["X", "A", "B"]
                            // becomes "X\r\nA\r\nB\r\n", the terminated form that the appending
                            // sections rely on.
                            StringBuilder sbHeader = new StringBuilder();
                            foreach (var headerItem in arrlstHName)
                            {
                                sbHeader = sbHeader.Append(headerItem);
                                sbHeader = sbHeader.Append("\r\n");
                            }
                            objTenderDetails[0].Attributes["ObjListNames"].Value = sbHeader.ToString();
                            XmlNode objTenderType = doc.SelectSingleNode("//TREBand.TenderDetail40/ObjListTypes");
                            // Type code 10 is appended last, the same as in the transaction date
                            // section.
                            XmlAttribute tipTotalTypeAttr = doc.CreateAttribute("item" + objTenderType.Attributes.Count);
                            tipTotalTypeAttr.Value = "10";
                            objTenderType.Attributes.Append(tipTotalTypeAttr);

                            XmlNode tipTotalSignatureNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[TipTotalSignatureLine], null);

                            XmlNode tipTotalFrameNode = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            tipTotalFrameNode.Attributes.Append(frameVisible);
                            tipTotalSignatureNode.AppendChild(tipTotalFrameNode);

                            // This field is taller than its neighbours (Height 102) with
                            // CalcHeight 0 and Layout 2; its Top of 5 is replaced by SetAlignment.
                            XmlAttribute tipTotalCalcHeight = doc.CreateAttribute("CalcHeight");
                            tipTotalCalcHeight.Value = "0";
                            XmlAttribute tipTotalCaption = doc.CreateAttribute("Caption");
                            tipTotalCaption.Value = "Total with Tip (to be filled in):";
                            XmlAttribute tipTotalDesignEditType = doc.CreateAttribute("DesignEditType");
                            tipTotalDesignEditType.Value = "2";
                            XmlAttribute tipTotalMandatory = doc.CreateAttribute("Mandatory");
                            tipTotalMandatory.Value = "1";
                            XmlAttribute tipTotalDesignOnly = doc.CreateAttribute("DesignOnly");
                            tipTotalDesignOnly.Value = "0";
                            XmlAttribute tipTotalEHeight = doc.CreateAttribute("EHeight");
                            tipTotalEHeight.Value = "3.51724137931034";
                            XmlAttribute tipTotalETop = doc.CreateAttribute("ETop");
                            tipTotalETop.Value = "10.7586206896552";
                            XmlAttribute tipTotalEWidth = doc.CreateAttribute("EWidth");
                            tipTotalEWidth.Value = "36.6666666666667";
                            XmlAttribute tipTotalFieldName = doc.CreateAttribute("FieldName");
                            tipTotalFieldName.Value = "ReceiptTender_TipTotalSignatureLine40";
                            XmlAttribute tipTotalFldReverse = doc.CreateAttribute("FldReverse");
                            tipTotalFldReverse.Value = "0";
                            XmlAttribute tipTotalFontSaved = doc.CreateAttribute("FontSaved");
                            tipTotalFontSaved.Value = "0";
                            XmlAttribute tipTotalHeight = doc.CreateAttribute("Height");
                            tipTotalHeight.Value = "102";
                            XmlAttribute tipTotalLayout = doc.CreateAttribute("Layout");
                            tipTotalLayout.Value = "2";
                            XmlAttribute tipTotalLocked = doc.CreateAttribute("Locked");
                            tipTotalLocked.Value = "0";
                            XmlAttribute tipTotalName = doc.CreateAttribute("Name");
                            tipTotalName.Value = "ReceiptTender_TipTotalSignatureLine40";
                            XmlAttribute tipTotalParentFont = doc.CreateAttribute("ParentFont");
                            tipTotalParentFont.Value = "1";
                            XmlAttribute tipTotalScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            tipTotalScaleHeightE.Value = "0";
                            XmlAttribute tipTotalScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            tipTotalScaleWidthE.Value = "1";
                            XmlAttribute tipTotalSingleLine = doc.CreateAttribute("SingleLine");
                            tipTotalSingleLine.Value = "1";
                            XmlAttribute tipTotalSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            tipTotalSkipEmpty.Value = "1";
                            XmlAttribute tipTotalTitleOnly = doc.CreateAttribute("TitleOnly");
                            tipTotalTitleOnly.Value = "0";
                            XmlAttribute tipTotalTop = doc.CreateAttribute("Top");
                            tipTotalTop.Value = "5";
                            XmlAttribute tipTotalWidth = doc.CreateAttribute("Width");
                            tipTotalWidth.Value = "660";

                            tipTotalSignatureNode.Attributes.Append(tipTotalCalcHeight);
                            tipTotalSignatureNode.Attributes.Append(tipTotalDesignEditType);
                            tipTotalSignatureNode.Attributes.Append(tipTotalMandatory);
                            tipTotalSignatureNode.Attributes.Append(tipTotalCaption);
                            tipTotalSignatureNode.Attributes.Append(tipTotalDesignOnly);
                            tipTotalSignatureNode.Attributes.Append(tipTotalEHeight);
                            tipTotalSignatureNode.Attributes.Append(tipTotalETop);
                            tipTotalSignatureNode.Attributes.Append(tipTotalEWidth);
                            tipTotalSignatureNode.Attributes.Append(tipTotalFieldName);
                            tipTotalSignatureNode.Attributes.Append(tipTotalFldReverse);
                            tipTotalSignatureNode.Attributes.Append(tipTotalFontSaved);
                            tipTotalSignatureNode.Attributes.Append(tipTotalHeight);
                            tipTotalSignatureNode.Attributes.Append(tipTotalLayout);
                            tipTotalSignatureNode.Attributes.Append(tipTotalLocked);
                            tipTotalSignatureNode.Attributes.Append(tipTotalName);
                            tipTotalSignatureNode.Attributes.Append(tipTotalParentFont);
                            tipTotalSignatureNode.Attributes.Append(tipTotalScaleHeightE);
                            tipTotalSignatureNode.Attributes.Append(tipTotalScaleWidthE);
                            tipTotalSignatureNode.Attributes.Append(tipTotalSingleLine);
                            tipTotalSignatureNode.Attributes.Append(tipTotalSkipEmpty);
                            tipTotalSignatureNode.Attributes.Append(tipTotalTitleOnly);
                            tipTotalSignatureNode.Attributes.Append(tipTotalTop);
                            tipTotalSignatureNode.Attributes.Append(tipTotalWidth);
                            // Becomes the band's first child, ahead of the transaction date
                            // element inserted by the previous section.
                            objTenderAmount.InsertAt(tipTotalSignatureNode, 0);
                            // With its name at the front of the list, SetAlignment gives this
                            // element Top 2 and moves each listed child after it, the transaction
                            // date included, down by 35.
                            SetAlignment(tipTotalSignatureNode, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        // Existing tip line: only missing Mandatory or DesignEditType attributes
                        // are added; everything else is left as it was.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail40/ " + dicListOfHeadersAndFootersAvailable40Colmn[TipTotalSignatureLine]);
                        updateCurrentNode(updateDebug, doc);
                    }


                    #endregion

                    #region 40 COL TRERTIField.ReceiptTender_ReferenceLine40

                    // Inserting ReferenceLine 
                    XmlNodeList AuthDetailTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[AuthDetail]);
                    // Tender reference line, into TenderDetail40 as the first child. This scan
                    // compares against the map value itself, so the name is prepended only when
                    // ObjListNames does not already contain it.
                    if (AuthDetailTagList.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail40");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail40");
                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {
                            // Count bumped by one regardless of what the scan finds.
                            int TenderAmountCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            TenderAmountCnt = TenderAmountCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = TenderAmountCnt.ToString();
                            var currentObjListNames3 = objTenderDetails[0].Attributes["ObjListNames"].Value;
                            bool checkForDup3 = false;
                            List<string> arrlstHName3 = currentObjListNames3.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            foreach (string aItem in arrlstHName3)
                            {
                                if (aItem == dicListOfHeadersAndFootersAvailable40Colmn[AuthDetail])
                                {
                                    checkForDup3 = true;
                                }
                            }
                            if (!checkForDup3)
                            {
                                arrlstHName3.Insert(0, dicListOfHeadersAndFootersAvailable40Colmn[AuthDetail]);
                            }

                            StringBuilder sbHeader3 = new StringBuilder();
                            foreach (var headerItem in arrlstHName3)
                            {
                                sbHeader3 = sbHeader3.Append(headerItem);
                                sbHeader3 = sbHeader3.Append("\r\n");
                            }
                            // The rebuilt list is written back with every entry terminated by CR
                            // LF.
                            objTenderDetails[0].Attributes["ObjListNames"].Value = sbHeader3.ToString();

                            XmlNode objTenderType = doc.SelectSingleNode("//TREBand.TenderDetail40/ObjListTypes");
                            // Type code 10 goes to the next free item index at the end of
                            // ObjListTypes.
                            XmlAttribute strTenderType = doc.CreateAttribute("item" + objTenderType.Attributes.Count);
                            strTenderType.Value = "10";
                            objTenderType.Attributes.Append(strTenderType);

                            XmlNode tenderDetailSubNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[AuthDetail], null);

                            XmlNode objTDetailsFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objTDetailsFrame.Attributes.Append(frameVisible);
                            tenderDetailSubNode.AppendChild(objTDetailsFrame);

                            // Fixed layout values for the reference line; Caption and FieldName
                            // are the text stored in the template, and Height 35 matches the clamp
                            // target.
                            XmlAttribute authDetailCalcHeight = doc.CreateAttribute("CalcHeight");
                            authDetailCalcHeight.Value = "1";
                            XmlAttribute authDetailCaption = doc.CreateAttribute("Caption");
                            authDetailCaption.Value = "Tender reference information";
                            XmlAttribute authDetailEditType = doc.CreateAttribute("DesignEditType");
                            authDetailEditType.Value = "2";
                            XmlAttribute authDetailMandatory = doc.CreateAttribute("Mandatory");
                            authDetailMandatory.Value = "1";
                            XmlAttribute authDetailEDesignOnly = doc.CreateAttribute("DesignOnly");
                            authDetailEDesignOnly.Value = "0";
                            XmlAttribute authDetailETop = doc.CreateAttribute("ETop");
                            authDetailETop.Value = "2.41379310344828";
                            XmlAttribute authDetailEWidth = doc.CreateAttribute("EWidth");
                            authDetailEWidth.Value = "36.6666666666667";
                            XmlAttribute authDetailFieldName = doc.CreateAttribute("FieldName");
                            authDetailFieldName.Value = "ReceiptTender_ReferenceLine40";
                            XmlAttribute authDetailFldReverse = doc.CreateAttribute("FldReverse");
                            authDetailFldReverse.Value = "0";
                            XmlAttribute authDetailFontSaved = doc.CreateAttribute("FontSaved");
                            authDetailFontSaved.Value = "0";
                            XmlAttribute authDetailheight = doc.CreateAttribute("Height");
                            authDetailheight.Value = "35";
                            XmlAttribute authDetailLayout = doc.CreateAttribute("Layout");
                            authDetailLayout.Value = "1";
                            XmlAttribute authDetailLocked = doc.CreateAttribute("Locked");
                            authDetailLocked.Value = "0";
                            XmlAttribute authDetailName = doc.CreateAttribute("Name");
                            authDetailName.Value = "ReceiptTender_ReferenceLine40";
                            XmlAttribute authDetailParentFont = doc.CreateAttribute("ParentFont");
                            authDetailParentFont.Value = "1";
                            XmlAttribute authDetailScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            authDetailScaleHeightE.Value = "0";
                            XmlAttribute authDetailScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            authDetailScaleWidthE.Value = "1";
                            XmlAttribute authDetailSingleLine = doc.CreateAttribute("SingleLine");
                            authDetailSingleLine.Value = "1";
                            XmlAttribute authDetailSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            authDetailSkipEmpty.Value = "1";
                            XmlAttribute authDetailTitleOnly = doc.CreateAttribute("TitleOnly");
                            authDetailTitleOnly.Value = "0";
                            XmlAttribute authDetailWop = doc.CreateAttribute("Top");
                            authDetailWop.Value = "5";
                            XmlAttribute authDetailWidth = doc.CreateAttribute("Width");
                            authDetailWidth.Value = "660";

                            tenderDetailSubNode.Attributes.Append(authDetailCalcHeight);
                            tenderDetailSubNode.Attributes.Append(authDetailCaption);
                            tenderDetailSubNode.Attributes.Append(authDetailEditType);
                            tenderDetailSubNode.Attributes.Append(authDetailMandatory);
                            tenderDetailSubNode.Attributes.Append(authDetailEDesignOnly);
                            tenderDetailSubNode.Attributes.Append(authDetailETop);
                            tenderDetailSubNode.Attributes.Append(authDetailEWidth);
                            tenderDetailSubNode.Attributes.Append(authDetailFieldName);
                            tenderDetailSubNode.Attributes.Append(authDetailFldReverse);
                            tenderDetailSubNode.Attributes.Append(authDetailFontSaved);
                            tenderDetailSubNode.Attributes.Append(authDetailheight);
                            tenderDetailSubNode.Attributes.Append(authDetailLayout);
                            tenderDetailSubNode.Attributes.Append(authDetailLocked);
                            tenderDetailSubNode.Attributes.Append(authDetailName);
                            tenderDetailSubNode.Attributes.Append(authDetailParentFont);
                            tenderDetailSubNode.Attributes.Append(authDetailScaleHeightE);
                            tenderDetailSubNode.Attributes.Append(authDetailScaleWidthE);
                            tenderDetailSubNode.Attributes.Append(authDetailSingleLine);
                            tenderDetailSubNode.Attributes.Append(authDetailSkipEmpty);
                            tenderDetailSubNode.Attributes.Append(authDetailTitleOnly);
                            tenderDetailSubNode.Attributes.Append(authDetailWop);
                            tenderDetailSubNode.Attributes.Append(authDetailWidth);
                            // First child again, now ahead of the tip line and transaction date
                            // elements.
                            objTenderAmount.InsertAt(tenderDetailSubNode, 0);
                            SetAlignment(tenderDetailSubNode, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        // An existing reference line stays in place; updateCurrentNode adds only
                        // the attributes it lacks.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail40/ " + dicListOfHeadersAndFootersAvailable40Colmn[AuthDetail]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region 40 COL TRERTIField.ReceiptTender_CardName40

                    // Inserting CardName
                    XmlNodeList CardNameTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[CardName]);
                    // Card name into TenderDetail40; here the scanned literal and the inserted
                    // literal both equal the map value, so a name already listed is never added
                    // twice.
                    if (CardNameTagList.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail40");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail40");
                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {
                            // Count bump, as in the other tender sections.
                            int TenderAmountCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            TenderAmountCnt = TenderAmountCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = TenderAmountCnt.ToString();
                            var currentObjListName = objTenderDetails[0].Attributes["ObjListNames"].Value;
                            bool checkForDup = false;
                            List<string> arrlstHName = currentObjListName.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            foreach (string aItem in arrlstHName)
                            {
                                if (aItem == "TRERTIField.ReceiptTender_CardName40")
                                {
                                    checkForDup = true;
                                }
                            }
                            if (!checkForDup)
                            {
                                arrlstHName.Insert(0, "TRERTIField.ReceiptTender_CardName40");
                            }

                            StringBuilder sbHeader = new StringBuilder();
                            foreach (var headerItem in arrlstHName)
                            {
                                sbHeader = sbHeader.Append(headerItem);
                                sbHeader = sbHeader.Append("\r\n");
                            }
                            objTenderDetails[0].Attributes["ObjListNames"].Value = sbHeader.ToString();
                            XmlNode objTenderType = doc.SelectSingleNode("//TREBand.TenderDetail40/ObjListTypes");
                            // Type appended at the current count index with code 10.
                            XmlAttribute strTenderType = doc.CreateAttribute("item" + objTenderType.Attributes.Count);
                            strTenderType.Value = "10";
                            objTenderType.Attributes.Append(strTenderType);

                            XmlNode cardDetailNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[CardName], null);

                            XmlNode cardDetailFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            cardDetailFrame.Attributes.Append(frameVisible);
                            cardDetailNode.AppendChild(cardDetailFrame);

                            // Layout values mirror the reference line apart from Caption, ETop,
                            // FieldName and Name.
                            XmlAttribute cardDetailCalcHeight = doc.CreateAttribute("CalcHeight");
                            cardDetailCalcHeight.Value = "1";
                            XmlAttribute cardDetailCaption = doc.CreateAttribute("Caption");
                            cardDetailCaption.Value = "Tender credit card name";
                            XmlAttribute cardDetailEditType = doc.CreateAttribute("DesignEditType");
                            cardDetailEditType.Value = "2";
                            XmlAttribute cardDetailMandatory = doc.CreateAttribute("Mandatory");
                            cardDetailMandatory.Value = "1";
                            XmlAttribute cardDetailEDesignOnly = doc.CreateAttribute("DesignOnly");
                            cardDetailEDesignOnly.Value = "0";
                            XmlAttribute cardDetailETop = doc.CreateAttribute("ETop");
                            cardDetailETop.Value = "1.20689655172414";
                            XmlAttribute cardDetailEWidth = doc.CreateAttribute("EWidth");
                            cardDetailEWidth.Value = "36.6666666666667";
                            XmlAttribute cardDetailFieldName = doc.CreateAttribute("FieldName");
                            cardDetailFieldName.Value = "ReceiptTender_CardName40";
                            XmlAttribute cardDetailFldReverse = doc.CreateAttribute("FldReverse");
                            cardDetailFldReverse.Value = "0";
                            XmlAttribute cardDetailFontSaved = doc.CreateAttribute("FontSaved");
                            cardDetailFontSaved.Value = "0";
                            XmlAttribute cardDetailheight = doc.CreateAttribute("Height");
                            cardDetailheight.Value = "35";
                            XmlAttribute cardDetailLayout = doc.CreateAttribute("Layout");
                            cardDetailLayout.Value = "1";
                            XmlAttribute cardDetailLocked = doc.CreateAttribute("Locked");
                            cardDetailLocked.Value = "0";
                            XmlAttribute cardDetailName = doc.CreateAttribute("Name");
                            cardDetailName.Value = "ReceiptTender_CardName40";
                            XmlAttribute cardDetailParentFont = doc.CreateAttribute("ParentFont");
                            cardDetailParentFont.Value = "1";
                            XmlAttribute cardDetailScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            cardDetailScaleHeightE.Value = "0";
                            XmlAttribute cardDetailScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            cardDetailScaleWidthE.Value = "1";
                            XmlAttribute cardDetailSingleLine = doc.CreateAttribute("SingleLine");
                            cardDetailSingleLine.Value = "1";
                            XmlAttribute cardDetailSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            cardDetailSkipEmpty.Value = "1";
                            XmlAttribute cardDetailTitleOnly = doc.CreateAttribute("TitleOnly");
                            cardDetailTitleOnly.Value = "0";
                            XmlAttribute cardDetailTop = doc.CreateAttribute("Top");
                            cardDetailTop.Value = "5";
                            XmlAttribute cardDetailWidth = doc.CreateAttribute("Width");
                            cardDetailWidth.Value = "660";

                            cardDetailNode.Attributes.Append(cardDetailCalcHeight);
                            cardDetailNode.Attributes.Append(cardDetailCaption);
                            cardDetailNode.Attributes.Append(cardDetailEditType);
                            cardDetailNode.Attributes.Append(cardDetailMandatory);
                            cardDetailNode.Attributes.Append(cardDetailEDesignOnly);
                            cardDetailNode.Attributes.Append(cardDetailETop);
                            cardDetailNode.Attributes.Append(cardDetailEWidth);
                            cardDetailNode.Attributes.Append(cardDetailFieldName);
                            cardDetailNode.Attributes.Append(cardDetailFldReverse);
                            cardDetailNode.Attributes.Append(cardDetailFontSaved);
                            cardDetailNode.Attributes.Append(cardDetailheight);
                            cardDetailNode.Attributes.Append(cardDetailLayout);
                            cardDetailNode.Attributes.Append(cardDetailLocked);
                            cardDetailNode.Attributes.Append(cardDetailName);
                            cardDetailNode.Attributes.Append(cardDetailParentFont);
                            cardDetailNode.Attributes.Append(cardDetailScaleHeightE);
                            cardDetailNode.Attributes.Append(cardDetailScaleWidthE);
                            cardDetailNode.Attributes.Append(cardDetailSingleLine);
                            cardDetailNode.Attributes.Append(cardDetailSkipEmpty);
                            cardDetailNode.Attributes.Append(cardDetailTitleOnly);
                            cardDetailNode.Attributes.Append(cardDetailTop);
                            cardDetailNode.Attributes.Append(cardDetailWidth);
                            // Inserted first, so it now precedes the reference line element.
                            objTenderAmount.InsertAt(cardDetailNode, 0);
                            SetAlignment(cardDetailNode, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail40/ " + dicListOfHeadersAndFootersAvailable40Colmn[CardName]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region 40 COL TRERTIField.ReceiptTender_AmountLine40

                    // Inserting AmountLine
                    XmlNodeList amountLineTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[AmountLine]);
                    // Amount line is the last tender section and also goes first, so when all five
                    // tender fields were missing, the band's leading children end up as amount,
                    // card name, reference, tip line, transaction date, the reverse of the order
                    // the sections run; ObjListNames gets the same order through the prepends.
                    if (amountLineTagList.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail40");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail40");
                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {

                            int objTotalCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            objTotalCnt = objTotalCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = objTotalCnt.ToString();

                            // Prepended with no duplicate scan, relying on the element-absent test
                            // above.
                            objTenderDetails[0].Attributes["ObjListNames"].Value = dicListOfHeadersAndFootersAvailable40Colmn[AmountLine] + "\r\n" + objTenderDetails[0].Attributes["ObjListNames"].Value;

                            XmlNode objTenderTypes = doc.SelectSingleNode("//TREBand.TenderDetail40/ObjListTypes");
                            // Code 10 appended as the last item.
                            XmlAttribute strTenderAttr = doc.CreateAttribute("item" + objTenderTypes.Attributes.Count);
                            strTenderAttr.Value = "10";
                            objTenderTypes.Attributes.Append(strTenderAttr);

                            XmlNode strTenderTotalNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[AmountLine], null);

                            XmlNode strTenderFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisibleAttribute = doc.CreateAttribute("FrameVisible");
                            frameVisibleAttribute.Value = "0";
                            strTenderFrame.Attributes.Append(frameVisibleAttribute);
                            strTenderTotalNode.AppendChild(strTenderFrame);

                            // This element gets no Top attribute at all; SetAlignment adds one
                            // after insertion.
                            XmlAttribute strTenderCalcHeight = doc.CreateAttribute("CalcHeight");
                            strTenderCalcHeight.Value = "1";
                            XmlAttribute strTenderCaption = doc.CreateAttribute("Caption");
                            strTenderCaption.Value = "Tender amount information";
                            XmlAttribute strTenderEditType = doc.CreateAttribute("DesignEditType");
                            strTenderEditType.Value = "2";
                            XmlAttribute strTenderMandatory = doc.CreateAttribute("Mandatory");
                            strTenderMandatory.Value = "1";
                            XmlAttribute strTenderDesignOnly = doc.CreateAttribute("DesignOnly");
                            strTenderDesignOnly.Value = "0";
                            XmlAttribute strTenderEWidth = doc.CreateAttribute("EWidth");
                            strTenderEWidth.Value = "36.6666666666667";
                            XmlAttribute strTenderFieldName = doc.CreateAttribute("FieldName");
                            strTenderFieldName.Value = "ReceiptTender_AmountLine40";
                            XmlAttribute strTenderFldReverse = doc.CreateAttribute("FldReverse");
                            strTenderFldReverse.Value = "0";
                            XmlAttribute strTenderFontSaved = doc.CreateAttribute("FontSaved"); ;
                            strTenderFontSaved.Value = "0";
                            XmlAttribute strTenderHeight = doc.CreateAttribute("Height");
                            strTenderHeight.Value = "35";
                            XmlAttribute strTenderLayout = doc.CreateAttribute("Layout");
                            strTenderLayout.Value = "1";
                            XmlAttribute strTenderLocked = doc.CreateAttribute("Locked");
                            strTenderLocked.Value = "0";
                            XmlAttribute strTenderName = doc.CreateAttribute("Name");
                            strTenderName.Value = "ReceiptTender_AmountLine40";
                            XmlAttribute strTenderParentFont = doc.CreateAttribute("ParentFont");
                            strTenderParentFont.Value = "1";
                            XmlAttribute strTenderScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            strTenderScaleHeightE.Value = "0";
                            XmlAttribute strTenderScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            strTenderScaleWidthE.Value = "1";
                            XmlAttribute strTenderSingleLine = doc.CreateAttribute("SingleLine");
                            strTenderSingleLine.Value = "1";
                            XmlAttribute strTenderSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            strTenderSkipEmpty.Value = "1";
                            XmlAttribute strTenderTitleOnly = doc.CreateAttribute("TitleOnly");
                            strTenderTitleOnly.Value = "0";
                            XmlAttribute strTenderWidth = doc.CreateAttribute("Width");
                            strTenderWidth.Value = "660";

                            strTenderTotalNode.Attributes.Append(strTenderCalcHeight);
                            strTenderTotalNode.Attributes.Append(strTenderCaption);
                            strTenderTotalNode.Attributes.Append(strTenderEditType);
                            strTenderTotalNode.Attributes.Append(strTenderMandatory);
                            strTenderTotalNode.Attributes.Append(strTenderDesignOnly);
                            strTenderTotalNode.Attributes.Append(strTenderEWidth);
                            strTenderTotalNode.Attributes.Append(strTenderFieldName);
                            strTenderTotalNode.Attributes.Append(strTenderFldReverse);
                            strTenderTotalNode.Attributes.Append(strTenderFontSaved);
                            strTenderTotalNode.Attributes.Append(strTenderHeight);
                            strTenderTotalNode.Attributes.Append(strTenderLayout);
                            strTenderTotalNode.Attributes.Append(strTenderLocked);
                            strTenderTotalNode.Attributes.Append(strTenderName);
                            strTenderTotalNode.Attributes.Append(strTenderParentFont);
                            strTenderTotalNode.Attributes.Append(strTenderScaleHeightE);
                            strTenderTotalNode.Attributes.Append(strTenderScaleWidthE);
                            strTenderTotalNode.Attributes.Append(strTenderSingleLine);
                            strTenderTotalNode.Attributes.Append(strTenderSkipEmpty);
                            strTenderTotalNode.Attributes.Append(strTenderTitleOnly);
                            strTenderTotalNode.Attributes.Append(strTenderWidth);
                            objTenderAmount.InsertAt(strTenderTotalNode, 0);
                            // After this call the amount line sits at Top 2 and every listed child
                            // after it has moved down by another 35, so the earlier tender fields
                            // have each been pushed once per later insertion.
                            SetAlignment(strTenderTotalNode, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        // Direct-child lookup in TenderDetail40 for the existing amount line.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail40/ " + dicListOfHeadersAndFootersAvailable40Colmn[AmountLine]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region 40 COL TRERTIField.ComplianceDisclosure

                    // Inserting Compliance

                    XmlNodeList complTagList = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);

                    // Compliance disclosure lives in the DocumentFooter band. When missing, its
                    // name and a type code 10 are both appended last and the element goes in
                    // before FooterListTypes. This path makes no SetAlignment call, so the element
                    // keeps its fixed Top of 2150 and the footer Height is not grown.
                    if (complTagList.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objComp40 = doc.GetElementsByTagName("TREBand.DocumentFooter");
                        XmlNode docFooter40 = doc.SelectSingleNode(@"//TREBand.DocumentFooter");
                        XmlNode docFooterNode = doc.SelectSingleNode("//TREBand.DocumentFooter/FooterListTypes");

                        if (objComp40 != null || objComp40.Count > 0)
                        {
                            int CompFootCnt = Convert.ToInt32(objComp40[0].Attributes["ObjListCount"].Value);
                            CompFootCnt = CompFootCnt + 1;
                            objComp40[0].Attributes["ObjListCount"].Value = CompFootCnt.ToString();

                            // Concatenation assumes the footer names already end with CR LF.
                            objComp40[0].Attributes["ObjListNames"].Value = objComp40[0].Attributes["ObjListNames"].Value + dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure] + "\r\n";

                            XmlNode objComp40Type = doc.SelectSingleNode("//TREBand.DocumentFooter/ObjListTypes");
                            // The new item index equals the count before appending, so names and
                            // types both gain their final entry together.
                            XmlAttribute objComp40Attr = doc.CreateAttribute("item" + objComp40Type.Attributes.Count);
                            objComp40Attr.Value = "10";
                            objComp40Type.Attributes.Append(objComp40Attr);

                            XmlNode strComp40Node = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure], null);

                            XmlNode strComp40Frame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            strComp40Frame.Attributes.Append(frameVisible);
                            strComp40Node.AppendChild(strComp40Frame);

                            // As with the transaction date field, Skipempty and SkipEmpty end up
                            // as separate attributes.
                            XmlAttribute strComp40SkipEmpty = doc.CreateAttribute("Skipempty");
                            strComp40SkipEmpty.Value = "1";
                            XmlAttribute strComp40CalcHeight = doc.CreateAttribute("CalcHeight");
                            strComp40CalcHeight.Value = "1";
                            XmlAttribute strComp40Caption = doc.CreateAttribute("Caption");
                            strComp40Caption.Value = "ComplianceDisclosure";
                            XmlAttribute strComp40EditType = doc.CreateAttribute("DesignEditType");
                            strComp40EditType.Value = "2";
                            XmlAttribute strComp40DesignOnly = doc.CreateAttribute("DesignOnly");
                            strComp40DesignOnly.Value = "0";
                            XmlAttribute strComp40EHeight = doc.CreateAttribute("EHeight");
                            strComp40EHeight.Value = "1.22413793103448";
                            XmlAttribute strComp40ETop = doc.CreateAttribute("ETop");
                            strComp40ETop.Value = "74.1379310344828";
                            XmlAttribute strComp40EWidth = doc.CreateAttribute("EWidth");
                            strComp40EWidth.Value = "36.6666666666667";
                            XmlAttribute strComp40FieldName = doc.CreateAttribute("FieldName");
                            strComp40FieldName.Value = "ComplianceDisclosure";
                            XmlAttribute strComp40FldReverse = doc.CreateAttribute("FldReverse");
                            strComp40FldReverse.Value = "0";
                            XmlAttribute strComp40FontSaved = doc.CreateAttribute("FontSaved");
                            strComp40FontSaved.Value = "0";
                            // Height 80 with SingleLine 0 gives this field several lines of room,
                            // unlike the single-line tender fields.
                            XmlAttribute strComp40Height = doc.CreateAttribute("Height");
                            strComp40Height.Value = "80";
                            XmlAttribute strComp40Locked = doc.CreateAttribute("Locked");
                            strComp40Locked.Value = "0";
                            XmlAttribute strComp40Name = doc.CreateAttribute("Name");
                            strComp40Name.Value = "ComplianceDisclosure";
                            XmlAttribute strComp40ParentFont = doc.CreateAttribute("ParentFont");
                            strComp40ParentFont.Value = "1";
                            XmlAttribute strComp40ScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            strComp40ScaleHeightE.Value = "0";
                            XmlAttribute strComp40ScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            strComp40ScaleWidthE.Value = "0";
                            XmlAttribute strComp40SingleLine = doc.CreateAttribute("SingleLine");
                            strComp40SingleLine.Value = "0";
                            XmlAttribute strComp40Skip2 = doc.CreateAttribute("SkipEmpty");
                            strComp40Skip2.Value = "1";
                            XmlAttribute strComp40TitleOnly = doc.CreateAttribute("TitleOnly");
                            strComp40TitleOnly.Value = "0";
                            // Top 2150 is a fixed position; nothing later on this path adjusts it.
                            XmlAttribute strComp40Top = doc.CreateAttribute("Top");
                            strComp40Top.Value = "2150";
                            XmlAttribute strComp40Width = doc.CreateAttribute("Width");
                            strComp40Width.Value = "660";

                            strComp40Node.Attributes.Append(strComp40SkipEmpty);
                            strComp40Node.Attributes.Append(strComp40CalcHeight);
                            strComp40Node.Attributes.Append(strComp40Caption);
                            strComp40Node.Attributes.Append(strComp40EditType);
                            strComp40Node.Attributes.Append(strComp40DesignOnly);
                            strComp40Node.Attributes.Append(strComp40EHeight);
                            strComp40Node.Attributes.Append(strComp40ETop);
                            strComp40Node.Attributes.Append(strComp40EWidth);
                            strComp40Node.Attributes.Append(strComp40FieldName);
                            strComp40Node.Attributes.Append(strComp40FldReverse);
                            strComp40Node.Attributes.Append(strComp40FontSaved);
                            strComp40Node.Attributes.Append(strComp40Height);
                            strComp40Node.Attributes.Append(strComp40Locked);
                            strComp40Node.Attributes.Append(strComp40Name);
                            strComp40Node.Attributes.Append(strComp40ParentFont);
                            strComp40Node.Attributes.Append(strComp40ScaleHeightE);
                            strComp40Node.Attributes.Append(strComp40ScaleWidthE);
                            strComp40Node.Attributes.Append(strComp40SingleLine);
                            strComp40Node.Attributes.Append(strComp40Skip2);
                            strComp40Node.Attributes.Append(strComp40TitleOnly);
                            strComp40Node.Attributes.Append(strComp40Top);
                            strComp40Node.Attributes.Append(strComp40Width);
                            // The insertion point is FooterListTypes; if that node is missing, the
                            // element is appended.
                            docFooter40.InsertBefore(strComp40Node, docFooterNode);
                        }
                    }
                    #endregion
                    #region 40 COL UPDATE EXISTING COMPLIANCE
                    else
                    {
                        // The disclosure element exists. The flag is set whether or not anything
                        // changes, so this branch on its own makes the method return the rewritten
                        // XML.
                        isNewComplAdded = true;
                        XmlNodeList objComp40 = doc.GetElementsByTagName("TREBand.DocumentFooter");
                        XmlNode docFooter40 = doc.SelectSingleNode(@"//TREBand.DocumentFooter");
                        // ObjListTypes is fetched here because the disclosure's type must be moved
                        // along with its name.
                        XmlNode ComplianceDocList = doc.SelectSingleNode("//TREBand.DocumentFooter/ObjListTypes");
                        XmlNode docFooterList = doc.SelectSingleNode("//TREBand.DocumentFooter/FooterListTypes");
                        // The existing element is found as a direct child of DocumentFooter so
                        // that it can be removed and replaced below.
                        XmlNode currentComplNode = doc.SelectSingleNode(@"//TREBand.DocumentFooter/" + dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);

                        if (objComp40 != null || objComp40.Count > 0)
                        {
                            string[] FooterSep = new string[] { "\r", "\n" };
                            string FooterName = objComp40[0].Attributes["ObjListNames"].Value;

                            // Footer names in order, split on CR and LF with blanks dropped.
                            List<string> currentFooterList = FooterName.Split(FooterSep, StringSplitOptions.RemoveEmptyEntries).ToList();
                            var allItemCnt = ComplianceDocList.Attributes.Count;
                            // The reorder runs only when the disclosure is not already the last
                            // name; Last() on an empty name list throws, which the outer catch
                            // reports as false.
                            if (currentFooterList.Last() != dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure])
                            {
                                // The index is taken before removal because it is also the
                                // position of the disclosure's entry in ObjListTypes. If the name
                                // is not listed, IndexOf gives -1, no item-1 attribute exists and
                                // the lookup below throws.
                                var indexOfItem = currentFooterList.IndexOf(dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);
                                // Remove drops the first occurrence and Add puts the name last, so
                                // [A, C, B] becomes [A, B, C].
                                currentFooterList.Remove(dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);
                                currentFooterList.Add(dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);

                                StringBuilder sbHeader = new StringBuilder();
                                foreach (var headerItem in currentFooterList)
                                {
                                    sbHeader = sbHeader.Append(headerItem);
                                    sbHeader = sbHeader.Append("\r\n");
                                }
                                // The rebuilt names, each ending with CR LF, replace the old list.
                                objComp40[0].Attributes["ObjListNames"].Value = sbHeader.ToString();
                                var attrValue = "item" + indexOfItem;
                                // The disclosure's type is rotated to the end in step with its
                                // name. With types "1", "10", "5" and the disclosure at index 1:
                                // "10" is saved, item1 is blanked, the loop copies item2's "5"
                                // into item1, and the last slot receives "10", giving "1", "5",
                                // "10".
                                var AttrValueForswap = ComplianceDocList.Attributes["item" + indexOfItem].Value;
                                // The blank is only a placeholder; either the loop or the final
                                // assignment overwrites this slot.
                                ComplianceDocList.Attributes[attrValue].Value = "";
                                // Each later value moves down one slot, stopping one short of the
                                // end so item(i + 1) always exists.
                                for (int i = indexOfItem; i < ComplianceDocList.Attributes.Count - 1; i++)
                                {
                                    ComplianceDocList.Attributes["item" + i].Value = ComplianceDocList.Attributes["item" + (i + 1)].Value;
                                }
                                // The saved disclosure type lands in the top item, matching the
                                // name that is now last in ObjListNames.
                                ComplianceDocList.Attributes["item" + (ComplianceDocList.Attributes.Count - 1)].Value = AttrValueForswap;

                                // A fresh element is built with the same fixed attributes as the
                                // insertion path and replaces the old one wholesale: attributes or
                                // children of the existing disclosure, such as a customised font,
                                // are not carried over.
                                XmlNode strComp40Node = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure], null);

                                XmlNode strComp40Frame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                                XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                                frameVisible.Value = "0";
                                strComp40Frame.Attributes.Append(frameVisible);
                                strComp40Node.AppendChild(strComp40Frame);

                                XmlAttribute strComp40SkipEmpty = doc.CreateAttribute("Skipempty");
                                strComp40SkipEmpty.Value = "1";
                                XmlAttribute strComp40CalcHeight = doc.CreateAttribute("CalcHeight");
                                strComp40CalcHeight.Value = "1";
                                XmlAttribute strComp40Caption = doc.CreateAttribute("Caption");
                                strComp40Caption.Value = "ComplianceDisclosure";
                                XmlAttribute strComp40EditType = doc.CreateAttribute("DesignEditType");
                                strComp40EditType.Value = "2";
                                XmlAttribute strComp40DesignOnly = doc.CreateAttribute("DesignOnly");
                                strComp40DesignOnly.Value = "0";
                                XmlAttribute strComp40EHeight = doc.CreateAttribute("EHeight");
                                strComp40EHeight.Value = "1.22413793103448";
                                XmlAttribute strComp40ETop = doc.CreateAttribute("ETop");
                                strComp40ETop.Value = "74.1379310344828";
                                XmlAttribute strComp40EWidth = doc.CreateAttribute("EWidth");
                                strComp40EWidth.Value = "36.6666666666667";
                                XmlAttribute strComp40FieldName = doc.CreateAttribute("FieldName");
                                strComp40FieldName.Value = "ComplianceDisclosure";
                                XmlAttribute strComp40FldReverse = doc.CreateAttribute("FldReverse");
                                strComp40FldReverse.Value = "0";
                                XmlAttribute strComp40FontSaved = doc.CreateAttribute("FontSaved");
                                strComp40FontSaved.Value = "0";
                                XmlAttribute strComp40Height = doc.CreateAttribute("Height");
                                strComp40Height.Value = "80";
                                XmlAttribute strComp40Locked = doc.CreateAttribute("Locked");
                                strComp40Locked.Value = "0";
                                XmlAttribute strComp40Name = doc.CreateAttribute("Name");
                                strComp40Name.Value = "ComplianceDisclosure";
                                XmlAttribute strComp40ParentFont = doc.CreateAttribute("ParentFont");
                                strComp40ParentFont.Value = "1";
                                XmlAttribute strComp40ScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                                strComp40ScaleHeightE.Value = "0";
                                XmlAttribute strComp40ScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                                strComp40ScaleWidthE.Value = "0";
                                XmlAttribute strComp40SingleLine = doc.CreateAttribute("SingleLine");
                                strComp40SingleLine.Value = "0";
                                XmlAttribute strComp40Skip2 = doc.CreateAttribute("SkipEmpty");
                                strComp40Skip2.Value = "1";
                                XmlAttribute strComp40TitleOnly = doc.CreateAttribute("TitleOnly");
                                strComp40TitleOnly.Value = "0";
                                XmlAttribute strComp40Top = doc.CreateAttribute("Top");
                                strComp40Top.Value = "2150";
                                XmlAttribute strComp40Width = doc.CreateAttribute("Width");
                                strComp40Width.Value = "660";

                                strComp40Node.Attributes.Append(strComp40SkipEmpty);
                                strComp40Node.Attributes.Append(strComp40CalcHeight);
                                strComp40Node.Attributes.Append(strComp40Caption);
                                strComp40Node.Attributes.Append(strComp40EditType);
                                strComp40Node.Attributes.Append(strComp40DesignOnly);
                                strComp40Node.Attributes.Append(strComp40EHeight);
                                strComp40Node.Attributes.Append(strComp40ETop);
                                strComp40Node.Attributes.Append(strComp40EWidth);
                                strComp40Node.Attributes.Append(strComp40FieldName);
                                strComp40Node.Attributes.Append(strComp40FldReverse);
                                strComp40Node.Attributes.Append(strComp40FontSaved);
                                strComp40Node.Attributes.Append(strComp40Height);
                                strComp40Node.Attributes.Append(strComp40Locked);
                                strComp40Node.Attributes.Append(strComp40Name);
                                strComp40Node.Attributes.Append(strComp40ParentFont);
                                strComp40Node.Attributes.Append(strComp40ScaleHeightE);
                                strComp40Node.Attributes.Append(strComp40ScaleWidthE);
                                strComp40Node.Attributes.Append(strComp40SingleLine);
                                strComp40Node.Attributes.Append(strComp40Skip2);
                                strComp40Node.Attributes.Append(strComp40TitleOnly);
                                strComp40Node.Attributes.Append(strComp40Top);
                                strComp40Node.Attributes.Append(strComp40Width);

                                // The old element is removed before the new one goes in, so the
                                // footer never holds two children with this name that later
                                // lookups could both match.
                                docFooter40.RemoveChild(currentComplNode);
                                // Inserted just before FooterListTypes, matching the disclosure's
                                // new last place in the names.
                                docFooter40.InsertBefore(strComp40Node, docFooterList);
                                // Unlike the insertion path, this path realigns the footer: the
                                // disclosure's Top of 2150 is replaced by a value computed from
                                // the listed child before it, and the footer Height grows by 50.
                                SetAlignment(strComp40Node, doc, docFooter40, objComp40);
                            }
                        }
                        // Runs whether or not the reorder happened. A rebuilt element has
                        // DesignEditType 2 but no Mandatory attribute, so updateCurrentNode adds
                        // Mandatory 1; the space after the slash is ignored by XPath.
                        XmlNode ComplianceDisclosureNode = doc.SelectSingleNode(@"//TREBand.DocumentFooter/ " + dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);
                        updateCurrentNode(ComplianceDisclosureNode, doc);
                    }
                    #endregion
                }
                // Letter sections follow the same pattern against the Letter bands PageHeader,
                // Subtotals and TenderDetail, plus the same DocumentFooter band the 40-column
                // sections use.
                if (imagename.Contains("Letter"))
                {

                    #region LEtter TRERTIField.DocDateAndTime

                    // Inserting DocDate

                    XmlNodeList docheaderTagListLetter = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailableLetter[docdatetimeLetter]);

                    // Document date for Letter goes into PageHeader. The name goes first in
                    // ObjListNames after a duplicate scan, the type is shifted into item0 with
                    // code 10, and the element is inserted as the band's first child.
                    if (docheaderTagListLetter.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objDocHeaderFooterLetter = doc.GetElementsByTagName("TREBand.PageHeader");
                        XmlNode objDocHeaderLetter = doc.SelectSingleNode(@"//TREBand.PageHeader");
                        if (objDocHeaderFooterLetter != null || objDocHeaderFooterLetter.Count > 0)
                        {
                            // PageHeader's count rises by one even if the scan below finds the
                            // name already listed.
                            int objHeaderCountListCntLetter = Convert.ToInt32(objDocHeaderFooterLetter[0].Attributes["ObjListCount"].Value);
                            objHeaderCountListCntLetter = objHeaderCountListCntLetter + 1;
                            objDocHeaderFooterLetter[0].Attributes["ObjListCount"].Value = objHeaderCountListCntLetter.ToString();

                            var currentObjListName = objDocHeaderFooterLetter[0].Attributes["ObjListNames"].Value;
                            bool checkForDup = false;
                            List<string> arrlstHName = currentObjListName.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            foreach (string aItem in arrlstHName)
                            {
                                if (aItem == dicListOfHeadersAndFootersAvailableLetter[docdatetimeLetter])
                                {
                                    checkForDup = true;
                                }
                            }
                            if (!checkForDup)
                            {
                                // Prepended only when the scan found no exact match for the map
                                // value.
                                arrlstHName.Insert(0, dicListOfHeadersAndFootersAvailableLetter[docdatetimeLetter]);
                            }

                            StringBuilder sbHeader = new StringBuilder();
                            foreach (var headerItem in arrlstHName)
                            {
                                sbHeader = sbHeader.Append(headerItem);
                                sbHeader = sbHeader.Append("\r\n");
                            }
                            objDocHeaderFooterLetter[0].Attributes["ObjListNames"].Value = sbHeader.ToString();

                            // After modifying attribute with all docheader values -- it just update our new values in the template xml.
                            XmlNode docHeaderTypes = doc.SelectSingleNode("//TREBand.PageHeader/ObjListTypes");

                            // Same shift as the 40-column header: append item{count}, copy each
                            // value up one slot from the top, then write 10 into item0.
                            XmlAttribute docHeaderAttr = doc.CreateAttribute("item" + docHeaderTypes.Attributes.Count);
                            docHeaderTypes.Attributes.Append(docHeaderAttr);

                            for (int i = docHeaderTypes.Attributes.Count - 1; i >= 1; i--)
                            {
                                var currentAttr = "item" + i;
                                var prevAttr = "item" + (i - 1);

                                docHeaderTypes.Attributes[currentAttr].Value = docHeaderTypes.Attributes[prevAttr].Value;
                            }

                            // Slot 0 now pairs with the name at the front of ObjListNames.
                            docHeaderTypes.Attributes["item0"].Value = "10";

                            XmlNode docDateNodeLetter = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailableLetter[docdatetimeLetter], null);

                            XmlNode DocDateLetterFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            DocDateLetterFrame.Attributes.Append(frameVisible);
                            docDateNodeLetter.AppendChild(DocDateLetterFrame);

                            // Letter fields use wider geometry (Width 625, Left 1534) and an
                            // explicit Alignment of 1; the Top of 63 set below is overwritten by
                            // SetAlignment, which never touches Left.
                            XmlAttribute docDateLetterDesignEditType = doc.CreateAttribute("DesignEditType");
                            docDateLetterDesignEditType.Value = "2";
                            XmlAttribute docDateLetterMandatory = doc.CreateAttribute("Mandatory");
                            docDateLetterMandatory.Value = "1";
                            XmlAttribute docDateLetterAlignment = doc.CreateAttribute("Alignment");
                            docDateLetterAlignment.Value = "1";
                            XmlAttribute docDateLetterCalcHeight = doc.CreateAttribute("CalcHeight");
                            docDateLetterCalcHeight.Value = "1";
                            XmlAttribute docDateLetterCaption = doc.CreateAttribute("Caption");
                            docDateLetterCaption.Value = "Document Date";
                            XmlAttribute docDateLetterDesignOnly = doc.CreateAttribute("DesignOnly");
                            docDateLetterDesignOnly.Value = "0";
                            XmlAttribute docDateLetterEHeight = doc.CreateAttribute("EHeight");
                            docDateLetterEHeight.Value = "7.25714285714286";
                            XmlAttribute docDateLetterELeft = doc.CreateAttribute("ELeft");
                            docDateLetterELeft.Value = "61.36";
                            XmlAttribute docDateLetterETop = doc.CreateAttribute("ETop");
                            docDateLetterETop.Value = "1.8";
                            XmlAttribute docDateLetterEWidth = doc.CreateAttribute("EWidth");
                            docDateLetterEWidth.Value = "25";
                            XmlAttribute docDateLetterFieldName = doc.CreateAttribute("FieldName");
                            docDateLetterFieldName.Value = "DocDate";
                            XmlAttribute ddocDateLetterFldReverse = doc.CreateAttribute("FldReverse");
                            ddocDateLetterFldReverse.Value = "0";
                            XmlAttribute docDateLetterFontSaved = doc.CreateAttribute("FontSaved");
                            docDateLetterFontSaved.Value = "0";
                            XmlAttribute docDateLetterHeight = doc.CreateAttribute("Height");
                            docDateLetterHeight.Value = "40";
                            XmlAttribute docDateLetterLayout = doc.CreateAttribute("Layout");
                            docDateLetterLayout.Value = "1";
                            XmlAttribute docDateLetterLeft = doc.CreateAttribute("Left");
                            docDateLetterLeft.Value = "1534";
                            XmlAttribute docDateLetterLocked = doc.CreateAttribute("Locked");
                            docDateLetterLocked.Value = "0";
                            XmlAttribute docDateLetterName = doc.CreateAttribute("Name");
                            docDateLetterName.Value = "DocDate";
                            XmlAttribute docDateLetterParentFont = doc.CreateAttribute("ParentFont");
                            docDateLetterParentFont.Value = "0";
                            XmlAttribute docDateLetterScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            docDateLetterScaleHeightE.Value = "0";
                            XmlAttribute docDateLetterScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            docDateLetterScaleWidthE.Value = "0";
                            XmlAttribute docDateLetterSingleLine = doc.CreateAttribute("SingleLine");
                            docDateLetterSingleLine.Value = "1";
                            XmlAttribute docDateLetterSkip2 = doc.CreateAttribute("SkipEmpty");
                            docDateLetterSkip2.Value = "0";
                            XmlAttribute docDateLetterTitleOnly = doc.CreateAttribute("TitleOnly");
                            docDateLetterTitleOnly.Value = "0";
                            XmlAttribute docDateLetterTop = doc.CreateAttribute("Top");
                            docDateLetterTop.Value = "63";
                            XmlAttribute docDateLetterWidth = doc.CreateAttribute("Width");
                            docDateLetterWidth.Value = "625";

                            docDateNodeLetter.Attributes.Append(docDateLetterDesignEditType);
                            docDateNodeLetter.Attributes.Append(docDateLetterMandatory);
                            docDateNodeLetter.Attributes.Append(docDateLetterAlignment);
                            docDateNodeLetter.Attributes.Append(docDateLetterCalcHeight);
                            docDateNodeLetter.Attributes.Append(docDateLetterCaption);
                            docDateNodeLetter.Attributes.Append(docDateLetterDesignOnly);
                            docDateNodeLetter.Attributes.Append(docDateLetterETop);
                            docDateNodeLetter.Attributes.Append(docDateLetterEWidth);
                            docDateNodeLetter.Attributes.Append(docDateLetterFieldName);
                            docDateNodeLetter.Attributes.Append(ddocDateLetterFldReverse);
                            docDateNodeLetter.Attributes.Append(docDateLetterFontSaved);
                            docDateNodeLetter.Attributes.Append(docDateLetterHeight);
                            docDateNodeLetter.Attributes.Append(docDateLetterLayout);
                            docDateNodeLetter.Attributes.Append(docDateLetterLeft);
                            docDateNodeLetter.Attributes.Append(docDateLetterLocked);
                            docDateNodeLetter.Attributes.Append(docDateLetterName);
                            docDateNodeLetter.Attributes.Append(docDateLetterParentFont);
                            docDateNodeLetter.Attributes.Append(docDateLetterScaleHeightE);
                            docDateNodeLetter.Attributes.Append(docDateLetterScaleWidthE);
                            docDateNodeLetter.Attributes.Append(docDateLetterSingleLine);
                            docDateNodeLetter.Attributes.Append(docDateLetterSkip2);
                            docDateNodeLetter.Attributes.Append(docDateLetterTitleOnly);
                            docDateNodeLetter.Attributes.Append(docDateLetterTop);
                            docDateNodeLetter.Attributes.Append(docDateLetterWidth);

                            // As first child carrying the first listed name, it will get Top 2
                            // from SetAlignment, and later listed header children move down by 35.
                            objDocHeaderLetter.InsertAt(docDateNodeLetter, 0);

                            SetAlignment(docDateNodeLetter, doc, objDocHeaderLetter, objDocHeaderFooterLetter);
                        }
                    }
                    else
                    {
                        // The existing Letter date is looked up as a direct child of PageHeader.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.PageHeader/ " + dicListOfHeadersAndFootersAvailableLetter[docdatetimeLetter]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region LEtterTRERTIField.ReceiptTotal_GrandTotalLine

                    // The Letter grand total mirrors the 40-column one in the Subtotals band: name
                    // and type code 10 appended last, element inserted before FooterListTypes.
                    XmlNodeList grandTotalTagListLetter = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailableLetter[GrandTotalLineLetter]);

                    if (grandTotalTagListLetter.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList SubTotalClmnLetter = doc.GetElementsByTagName("TREBand.Subtotals");
                        XmlNode objSubtotalLetter = doc.SelectSingleNode(@"//TREBand.Subtotals");
                        XmlNode objAuthDetailLetter = doc.SelectSingleNode("//TREBand.Subtotals/FooterListTypes");

                        if (SubTotalClmnLetter != null || SubTotalClmnLetter.Count > 0)
                        {
                            // Count bumped by one.
                            int objAmountLinesNodeLetter = Convert.ToInt32(SubTotalClmnLetter[0].Attributes["ObjListCount"].Value);
                            objAmountLinesNodeLetter = objAmountLinesNodeLetter + 1;
                            SubTotalClmnLetter[0].Attributes["ObjListCount"].Value = objAmountLinesNodeLetter.ToString();
                            // Concatenation expects the existing names to end with CR LF.
                            SubTotalClmnLetter[0].Attributes["ObjListNames"].Value = SubTotalClmnLetter[0].Attributes["ObjListNames"].Value + dicListOfHeadersAndFootersAvailableLetter[GrandTotalLineLetter] + "\r\n";

                            XmlNode objAmountTypesLetter = doc.SelectSingleNode("//TREBand.Subtotals/ObjListTypes");
                            XmlAttribute objAmountAttrTypeLetter = doc.CreateAttribute("item" + objAmountTypesLetter.Attributes.Count);
                            objAmountAttrTypeLetter.Value = "10";
                            objAmountTypesLetter.Attributes.Append(objAmountAttrTypeLetter);

                            XmlNode objGrandTotalNodeLetter = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailableLetter[GrandTotalLineLetter], null);

                            XmlNode objGrandTotalFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objGrandTotalFrame.Attributes.Append(frameVisible);
                            objGrandTotalNodeLetter.AppendChild(objGrandTotalFrame);

                            // The Letter grand total font is Arial 10 with FontStyle 1, larger
                            // than the 40-column version's size 8.
                            XmlNode grandTotalFontAttrNode = doc.CreateNode(XmlNodeType.Element, "Font", null);
                            XmlAttribute StpFontName = doc.CreateAttribute("FontName");
                            StpFontName.Value = "Arial";
                            XmlAttribute StpFontSize = doc.CreateAttribute("FontSize");
                            StpFontSize.Value = "10";
                            XmlAttribute StpFontStyle = doc.CreateAttribute("FontStyle");
                            StpFontStyle.Value = "1";
                            grandTotalFontAttrNode.Attributes.Append(StpFontName);
                            grandTotalFontAttrNode.Attributes.Append(StpFontSize);
                            grandTotalFontAttrNode.Attributes.Append(StpFontStyle);
                            objGrandTotalNodeLetter.AppendChild(grandTotalFontAttrNode);

                            XmlAttribute grandTotalLetterDesignEditType = doc.CreateAttribute("DesignEditType");
                            grandTotalLetterDesignEditType.Value = "2";
                            XmlAttribute grandTotalLetterMandatory = doc.CreateAttribute("Mandatory");
                            grandTotalLetterMandatory.Value = "1";
                            XmlAttribute grandTotalLetterAlignment = doc.CreateAttribute("Alignment");
                            grandTotalLetterAlignment.Value = "1";
                            XmlAttribute grandTotalLetterCalcHeight = doc.CreateAttribute("CalcHeight");
                            grandTotalLetterCalcHeight.Value = "1";
                            XmlAttribute grandTotalLetterCaption = doc.CreateAttribute("Caption");
                            grandTotalLetterCaption.Value = "Grand Total information";
                            XmlAttribute grandTotalLetterDesignOnly = doc.CreateAttribute("DesignOnly");
                            grandTotalLetterDesignOnly.Value = "0";
                            XmlAttribute grandTotalLetterETop = doc.CreateAttribute("ETop");
                            grandTotalLetterETop.Value = "7.41176470588235";
                            XmlAttribute grandTotalLetterEWidth = doc.CreateAttribute("EWidth");
                            grandTotalLetterEWidth.Value = "38";
                            XmlAttribute grandTotalLetterFieldName = doc.CreateAttribute("FieldName");
                            grandTotalLetterFieldName.Value = "ReceiptTotal_GrandTotalLine";
                            XmlAttribute grandTotalLetterFldReverse = doc.CreateAttribute("FldReverse");
                            grandTotalLetterFldReverse.Value = "0";
                            XmlAttribute grandTotalLetterFontSaved = doc.CreateAttribute("FontSaved");
                            grandTotalLetterFontSaved.Value = "1";
                            XmlAttribute grandTotalLetterHeight = doc.CreateAttribute("Height");
                            grandTotalLetterHeight.Value = "44";
                            XmlAttribute grandTotalLetterLayout = doc.CreateAttribute("Layout");
                            grandTotalLetterLayout.Value = "1";
                            XmlAttribute grandTotalLetterLocked = doc.CreateAttribute("Locked");
                            grandTotalLetterLocked.Value = "0";
                            XmlAttribute grandTotalLetterName = doc.CreateAttribute("Name");
                            grandTotalLetterName.Value = "ReceiptTotal_GrandTotalLine";
                            XmlAttribute grandTotalLetterParentFont = doc.CreateAttribute("ParentFont");
                            grandTotalLetterParentFont.Value = "0";
                            XmlAttribute grandTotalLetterScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            grandTotalLetterScaleHeightE.Value = "0";
                            XmlAttribute grandTotalLetterScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            grandTotalLetterScaleWidthE.Value = "1";
                            XmlAttribute grandTotalLetterSingleLine = doc.CreateAttribute("SingleLine");
                            grandTotalLetterSingleLine.Value = "1";
                            XmlAttribute grandTotalLetterSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            grandTotalLetterSkipEmpty.Value = "0";
                            XmlAttribute grandTotalLetterTitleOnly = doc.CreateAttribute("TitleOnly");
                            grandTotalLetterTitleOnly.Value = "0";
                            // Top 252 is only a starting value; SetAlignment recomputes it from
                            // the previous listed child.
                            XmlAttribute grandTotalLetterTop = doc.CreateAttribute("Top");
                            grandTotalLetterTop.Value = "252";
                            XmlAttribute grandTotalLetterWidth = doc.CreateAttribute("Width");
                            grandTotalLetterWidth.Value = "1698";

                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterDesignEditType);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterMandatory);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterAlignment);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterCalcHeight);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterCaption);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterDesignOnly);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterETop);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterEWidth);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterFieldName);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterFldReverse);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterFontSaved);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterHeight);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterLayout);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterLocked);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterName);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterParentFont);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterScaleHeightE);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterScaleWidthE);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterSingleLine);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterSkipEmpty);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterTitleOnly);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterTop);
                            objGrandTotalNodeLetter.Attributes.Append(grandTotalLetterWidth);

                            // FooterListTypes is the reference child, with append as the fallback
                            // when it is missing.
                            objSubtotalLetter.InsertBefore(objGrandTotalNodeLetter, objAuthDetailLetter);
                            SetAlignment(objGrandTotalNodeLetter, doc, objSubtotalLetter, SubTotalClmnLetter);
                        }
                    }
                    else
                    {
                        // Update path for an existing Letter grand total.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.Subtotals/ " + dicListOfHeadersAndFootersAvailableLetter[GrandTotalLineLetter]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region LEtterTRERTIField.ReceiptTender_TransactionDateTime
                    // Inserting TransactionDateTime
                    XmlNodeList transactionDateTimeTagLstLetter = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailableLetter[TransactionDateTimeLetter]);
                    // Letter transaction date into TenderDetail, following the scan-and-prepend
                    // pattern: the name goes first when not already listed, type code 10 is
                    // appended last, and the element becomes the first child.
                    if (transactionDateTimeTagLstLetter.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail");

                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {
                            int TenderAmountCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            TenderAmountCnt = TenderAmountCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = TenderAmountCnt.ToString();

                            var currentObjListName = objTenderDetails[0].Attributes["ObjListNames"].Value;
                            bool checkForDup = false;
                            // Names split on CR and LF, blanks dropped.
                            List<string> arrlstHName = currentObjListName.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            foreach (string aItem in arrlstHName)
                            {
                                if (aItem == dicListOfHeadersAndFootersAvailableLetter[TransactionDateTimeLetter])
                                {
                                    checkForDup = true;
                                }
                            }
                            if (!checkForDup)
                            {
                                arrlstHName.Insert(0, dicListOfHeadersAndFootersAvailableLetter[TransactionDateTimeLetter]);
                            }

                            // Rebuilt with CR LF after every entry.
                            StringBuilder sbHeader = new StringBuilder();
                            foreach (var headerItem in arrlstHName)
                            {
                                sbHeader = sbHeader.Append(headerItem);
                                sbHeader = sbHeader.Append("\r\n");
                            }
                            objTenderDetails[0].Attributes["ObjListNames"].Value = sbHeader.ToString();

                            XmlNode objTenderType = doc.SelectSingleNode("//TREBand.TenderDetail/ObjListTypes");
                            // The type index equals the current attribute count.
                            XmlAttribute TransactionDateTimeLetterAttr = doc.CreateAttribute("item" + objTenderType.Attributes.Count);
                            TransactionDateTimeLetterAttr.Value = "10";
                            objTenderType.Attributes.Append(TransactionDateTimeLetterAttr);

                            XmlNode objTransctionDateTimeLetter = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailableLetter[TransactionDateTimeLetter], null);

                            XmlNode objTransctionDateTimeFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objTransctionDateTimeFrame.Attributes.Append(frameVisible);
                            objTransctionDateTimeLetter.AppendChild(objTransctionDateTimeFrame);

                            // Skipempty and SkipEmpty again both appear, as distinct attributes.
                            XmlAttribute TransctionDateTimeSkipemptyLetter = doc.CreateAttribute("Skipempty");
                            TransctionDateTimeSkipemptyLetter.Value = "1";
                            XmlAttribute TransctionDateTimeDesignEditTypeLetter = doc.CreateAttribute("DesignEditType");
                            TransctionDateTimeDesignEditTypeLetter.Value = "2";
                            XmlAttribute TransctionDateTimeMandatoryLetter = doc.CreateAttribute("Mandatory");
                            TransctionDateTimeMandatoryLetter.Value = "1";
                            XmlAttribute TransctionDateTimeCalcHeightLetter = doc.CreateAttribute("CalcHeight");
                            TransctionDateTimeCalcHeightLetter.Value = "1";
                            XmlAttribute TransctionDateTimeCaptionLetter = doc.CreateAttribute("Caption");
                            TransctionDateTimeCaptionLetter.Value = "Transaction date and time";
                            XmlAttribute TransctionDateTimeDesignOnlyLetter = doc.CreateAttribute("DesignOnly");
                            TransctionDateTimeDesignOnlyLetter.Value = "0";
                            XmlAttribute TransctionDateTimeETopLetter = doc.CreateAttribute("ETop");
                            TransctionDateTimeETopLetter.Value = "2.35294117647059";
                            XmlAttribute TransctionDateTimeEWidthLetter = doc.CreateAttribute("EWidth");
                            TransctionDateTimeEWidthLetter.Value = "89.9583333333333";
                            XmlAttribute TransctionDateTimeFieldNameLetter = doc.CreateAttribute("FieldName");
                            TransctionDateTimeFieldNameLetter.Value = "ReceiptTender_TransactionDateTime";
                            XmlAttribute TransctionDateTimeFldReverseLetter = doc.CreateAttribute("FldReverse");
                            TransctionDateTimeFldReverseLetter.Value = "0";
                            XmlAttribute TransctionDateTimeFontSavedLetter = doc.CreateAttribute("FontSaved");
                            TransctionDateTimeFontSavedLetter.Value = "0";
                            XmlAttribute TransctionDateTimeHeightLetter = doc.CreateAttribute("Height");
                            TransctionDateTimeHeightLetter.Value = "40";
                            XmlAttribute TransctionDateTimeLayoutLetter = doc.CreateAttribute("Layout");
                            TransctionDateTimeLayoutLetter.Value = "1";
                            XmlAttribute TransctionDateTimeLockedLetter = doc.CreateAttribute("Locked");
                            TransctionDateTimeLockedLetter.Value = "0";
                            XmlAttribute TransctionDateTimeNameLetter = doc.CreateAttribute("Name");
                            TransctionDateTimeNameLetter.Value = "ReceiptTender_TransactionDateTime";
                            XmlAttribute TransctionDateTimeParentFontLetter = doc.CreateAttribute("ParentFont");
                            TransctionDateTimeParentFontLetter.Value = "1";
                            XmlAttribute TransctionDateTimeScaleHeightELetter = doc.CreateAttribute("ScaleHeightE");
                            TransctionDateTimeScaleHeightELetter.Value = "0";
                            XmlAttribute TransctionDateTimeScaleWidthELetter = doc.CreateAttribute("ScaleWidthE");
                            TransctionDateTimeScaleWidthELetter.Value = "1";
                            XmlAttribute TransctionDateTimeSingleLineLetter = doc.CreateAttribute("SingleLine");
                            TransctionDateTimeSingleLineLetter.Value = "1";
                            XmlAttribute TransctionDateTimeSkipEmptyLetter = doc.CreateAttribute("SkipEmpty");
                            TransctionDateTimeSkipEmptyLetter.Value = "1";
                            XmlAttribute TransctionDateTimeTitleOnlyLetter = doc.CreateAttribute("TitleOnly");
                            TransctionDateTimeTitleOnlyLetter.Value = "0";
                            // Letter tender fields span Width 2159; their Top of 5 is replaced by
                            // SetAlignment.
                            XmlAttribute TransctionDateTimeTopLetter = doc.CreateAttribute("Top");
                            TransctionDateTimeTopLetter.Value = "5";
                            XmlAttribute TransctionDateTimeWidthLetter = doc.CreateAttribute("Width");
                            TransctionDateTimeWidthLetter.Value = "2159";
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeSkipemptyLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeDesignEditTypeLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeMandatoryLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeCalcHeightLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeCaptionLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeDesignOnlyLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeETopLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeEWidthLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeFieldNameLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeFldReverseLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeFontSavedLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeHeightLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeLayoutLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeLockedLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeNameLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeParentFontLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeScaleHeightELetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeScaleWidthELetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeSingleLineLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeSkipEmptyLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeTitleOnlyLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeTopLetter);
                            objTransctionDateTimeLetter.Attributes.Append(TransctionDateTimeWidthLetter);

                            // Inserted as the first child of TenderDetail.
                            objTenderAmount.InsertAt(objTransctionDateTimeLetter, 0);

                            SetAlignment(objTransctionDateTimeLetter, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        // Existing element: direct-child lookup, then the attribute top-up.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail/ " + dicListOfHeadersAndFootersAvailableLetter[TransactionDateTimeLetter]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region LEtter TRERTIField.ReceiptTender_TipTotalSignatureLine

                    // Inserting TipTotalSignatureLine
                    XmlNodeList TipTotalSignatureLineTagListLetter = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailableLetter[TipTotalSignatureLineLetter]);
                    // Letter tip line: the duplicate scan here compares with the map value, so a
                    // name already listed is not prepended a second time.
                    if (TipTotalSignatureLineTagListLetter.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail");

                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {
                            // The count bump happens before the scan and regardless of its result.
                            int TenderAmountCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            TenderAmountCnt = TenderAmountCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = TenderAmountCnt.ToString();

                            var currentObjListName = objTenderDetails[0].Attributes["ObjListNames"].Value;
                            bool checkForDup = false;
                            List<string> arrlstHName = currentObjListName.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            foreach (string aItem in arrlstHName)
                            {
                                if (aItem == dicListOfHeadersAndFootersAvailableLetter[TipTotalSignatureLineLetter])
                                {
                                    checkForDup = true;
                                }
                            }
                            if (!checkForDup)
                            {
                                arrlstHName.Insert(0, dicListOfHeadersAndFootersAvailableLetter[TipTotalSignatureLineLetter]);
                            }

                            StringBuilder sbHeader = new StringBuilder();
                            foreach (var headerItem in arrlstHName)
                            {
                                sbHeader = sbHeader.Append(headerItem);
                                sbHeader = sbHeader.Append("\r\n");
                            }
                            objTenderDetails[0].Attributes["ObjListNames"].Value = sbHeader.ToString();
                            XmlNode objTenderType = doc.SelectSingleNode("//TREBand.TenderDetail/ObjListTypes");
                            // Type code 10 appended last.
                            XmlAttribute TipTotalSignatureLineLetterAttr = doc.CreateAttribute("item" + objTenderType.Attributes.Count);
                            TipTotalSignatureLineLetterAttr.Value = "10";
                            objTenderType.Attributes.Append(TipTotalSignatureLineLetterAttr);

                            XmlNode TipTotalSignatureLineNodeLetter = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailableLetter[TipTotalSignatureLineLetter], null);

                            XmlNode objTipTotalSignatureLineFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objTipTotalSignatureLineFrame.Attributes.Append(frameVisible);
                            TipTotalSignatureLineNodeLetter.AppendChild(objTipTotalSignatureLineFrame);

                            // Like its 40-column counterpart, this is the tall field (Height 102,
                            // CalcHeight 0, Layout 2).
                            XmlAttribute TipAmountLineLetterDesignEditType = doc.CreateAttribute("DesignEditType");
                            TipAmountLineLetterDesignEditType.Value = "2";
                            XmlAttribute TipAmountLineLetterMandatory = doc.CreateAttribute("Mandatory");
                            TipAmountLineLetterMandatory.Value = "1";
                            XmlAttribute TipAmountLineLetterCalcHeight = doc.CreateAttribute("CalcHeight");
                            TipAmountLineLetterCalcHeight.Value = "0";
                            XmlAttribute TipAmountLineLetterCaption = doc.CreateAttribute("Caption");
                            TipAmountLineLetterCaption.Value = "Total with Tip (to be filled in):";
                            XmlAttribute TipAmountLineLetterDesignOnly = doc.CreateAttribute("DesignOnly");
                            TipAmountLineLetterDesignOnly.Value = "0";
                            XmlAttribute TipAmountLineLetterEHeight = doc.CreateAttribute("EHeight");
                            TipAmountLineLetterEHeight.Value = "3";
                            XmlAttribute TipAmountLineLetterETop = doc.CreateAttribute("ETop");
                            TipAmountLineLetterETop.Value = "7.70588235294118";
                            XmlAttribute TipAmountLineLetterEWidth = doc.CreateAttribute("EWidth");
                            TipAmountLineLetterEWidth.Value = "89.9583333333333";
                            XmlAttribute TipAmountLineLetterFieldName = doc.CreateAttribute("FieldName");
                            TipAmountLineLetterFieldName.Value = "ReceiptTender_TipTotalSignatureLine";
                            XmlAttribute TipAmountLineLetterFldReverse = doc.CreateAttribute("FldReverse");
                            TipAmountLineLetterFldReverse.Value = "0";
                            XmlAttribute TipAmountLineLetterFontSaved = doc.CreateAttribute("FontSaved");
                            TipAmountLineLetterFontSaved.Value = "0";
                            XmlAttribute TipAmountLineLetterHeight = doc.CreateAttribute("Height");
                            TipAmountLineLetterHeight.Value = "102";
                            XmlAttribute TipAmountLineLetterLayout = doc.CreateAttribute("Layout");
                            TipAmountLineLetterLayout.Value = "2";
                            XmlAttribute TipAmountLineLetterLocked = doc.CreateAttribute("Locked");
                            TipAmountLineLetterLocked.Value = "0";
                            XmlAttribute TipAmountLineLetterName = doc.CreateAttribute("Name");
                            TipAmountLineLetterName.Value = "ReceiptTender_TipTotalSignatureLine";
                            XmlAttribute TipAmountLineLetterParentFont = doc.CreateAttribute("ParentFont");
                            TipAmountLineLetterParentFont.Value = "1";
                            XmlAttribute TipAmountLineLetterScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            TipAmountLineLetterScaleHeightE.Value = "0";
                            XmlAttribute TipAmountLineLetterScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            TipAmountLineLetterScaleWidthE.Value = "1";
                            XmlAttribute TipAmountLineLetterSingleLine = doc.CreateAttribute("SingleLine");
                            TipAmountLineLetterSingleLine.Value = "1";
                            XmlAttribute TipAmountLineLetterSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            TipAmountLineLetterSkipEmpty.Value = "1";
                            XmlAttribute TipAmountLineLetterTitleOnly = doc.CreateAttribute("TitleOnly");
                            TipAmountLineLetterTitleOnly.Value = "0";
                            XmlAttribute TipAmountLineLetterTop = doc.CreateAttribute("Top");
                            TipAmountLineLetterTop.Value = "5";
                            XmlAttribute TipAmountLineLetterWidth = doc.CreateAttribute("Width");
                            TipAmountLineLetterWidth.Value = "2159";

                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterDesignEditType);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterMandatory);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterCalcHeight);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterCaption);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterDesignOnly);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterEHeight);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterETop);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterEWidth);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterFieldName);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterFldReverse);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterFontSaved);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterHeight);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterLayout);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterLocked);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterName);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterParentFont);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterScaleHeightE);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterScaleWidthE);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterSingleLine);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterSkipEmpty);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterTitleOnly);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterTop);
                            TipTotalSignatureLineNodeLetter.Attributes.Append(TipAmountLineLetterWidth);
                            // Becomes the first child, ahead of the transaction date element.
                            objTenderAmount.InsertAt(TipTotalSignatureLineNodeLetter, 0);
                            SetAlignment(TipTotalSignatureLineNodeLetter, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        // Existing tip line: only missing attributes are added.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail/ " + dicListOfHeadersAndFootersAvailableLetter[TipTotalSignatureLineLetter]);
                        updateCurrentNode(updateDebug, doc);
                    }
                    #endregion

                    #region LEtter TRERTIField.ReceiptTender_AmountLine
                    // Inserting AmountLine
                    XmlNodeList AmountLineTagListLetter = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailableLetter[AmountLineLetter]);
                    // Letter amount line, prepended without a duplicate scan and inserted first.
                    // When all Letter tender fields were missing, the leading order ends as
                    // amount, tip line, transaction date, since Letter has no card-name or
                    // reference sections.
                    if (AmountLineTagListLetter.Count <= 0)
                    {
                        isNewComplAdded = true;
                        XmlNodeList objTenderDetails = doc.GetElementsByTagName("TREBand.TenderDetail");
                        XmlNode objTenderAmount = doc.SelectSingleNode(@"//TREBand.TenderDetail");
                        if (objTenderDetails != null || objTenderDetails.Count > 0)
                        {

                            int objTotalCnt = Convert.ToInt32(objTenderDetails[0].Attributes["ObjListCount"].Value);
                            objTotalCnt = objTotalCnt + 1;
                            objTenderDetails[0].Attributes["ObjListCount"].Value = objTotalCnt.ToString();

                            // Direct prepend; relies on the rest of the value already being CR LF
                            // separated.
                            objTenderDetails[0].Attributes["ObjListNames"].Value = dicListOfHeadersAndFootersAvailableLetter[AmountLineLetter] + "\r\n" + objTenderDetails[0].Attributes["ObjListNames"].Value;

                            XmlNode objAmountLineLetterTypes = doc.SelectSingleNode("//TREBand.TenderDetail/ObjListTypes");
                            XmlAttribute AmountLineLetterAttr = doc.CreateAttribute("item" + objAmountLineLetterTypes.Attributes.Count);
                            AmountLineLetterAttr.Value = "10";
                            objAmountLineLetterTypes.Attributes.Append(AmountLineLetterAttr);

                            // The attributes are created before the element itself; only the order
                            // of the Append calls decides their order in the output.
                            XmlAttribute AmountLineLetterDesignEditType = doc.CreateAttribute("DesignEditType");
                            AmountLineLetterDesignEditType.Value = "2";
                            XmlAttribute AmountLineLetterMandatory = doc.CreateAttribute("Mandatory");
                            AmountLineLetterMandatory.Value = "1";
                            XmlAttribute AmountLineLetterCalcHeight = doc.CreateAttribute("CalcHeight");
                            AmountLineLetterCalcHeight.Value = "1";
                            XmlAttribute AmountLineLetterCaption = doc.CreateAttribute("Caption");
                            AmountLineLetterCaption.Value = "Tender amount information";
                            XmlAttribute AmountLineLetterDesignOnly = doc.CreateAttribute("DesignOnly");
                            AmountLineLetterDesignOnly.Value = "0";
                            XmlAttribute AmountLineLetterEWidth = doc.CreateAttribute("EWidth");
                            AmountLineLetterEWidth.Value = "89.9583333333333";
                            XmlAttribute AmountLineLetterFieldName = doc.CreateAttribute("FieldName");
                            AmountLineLetterFieldName.Value = "ReceiptTender_AmountLine";
                            XmlAttribute AmountLineLetterFldReverse = doc.CreateAttribute("FldReverse");
                            AmountLineLetterFldReverse.Value = "0";
                            XmlAttribute AmountLineLetterFontSaved = doc.CreateAttribute("FontSaved");
                            AmountLineLetterFontSaved.Value = "0";
                            XmlAttribute AmountLineLetterHeight = doc.CreateAttribute("Height");
                            AmountLineLetterHeight.Value = "40";
                            XmlAttribute AmountLineLetterLayout = doc.CreateAttribute("Layout");
                            AmountLineLetterLayout.Value = "1";
                            XmlAttribute AmountLineLetterLocked = doc.CreateAttribute("Locked");
                            AmountLineLetterLocked.Value = "0";
                            XmlAttribute AmountLineLetterName = doc.CreateAttribute("Name");
                            AmountLineLetterName.Value = "ReceiptTender_AmountLine";
                            XmlAttribute AmountLineLetterParentFont = doc.CreateAttribute("ParentFont");
                            AmountLineLetterParentFont.Value = "1";
                            XmlAttribute AmountLineLetterScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            AmountLineLetterScaleHeightE.Value = "0";
                            XmlAttribute AmountLineLetterScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            AmountLineLetterScaleWidthE.Value = "1";
                            XmlAttribute AmountLineLetterSingleLine = doc.CreateAttribute("SingleLine");
                            AmountLineLetterSingleLine.Value = "1";
                            XmlAttribute AmountLineLetterSkipEmpty = doc.CreateAttribute("SkipEmpty");
                            AmountLineLetterSkipEmpty.Value = "1";
                            XmlAttribute AmountLineLetterTitleOnly = doc.CreateAttribute("TitleOnly");
                            AmountLineLetterTitleOnly.Value = "0";
                            XmlAttribute AmountLineLetterWidth = doc.CreateAttribute("Width");
                            AmountLineLetterWidth.Value = "2159";

                            XmlNode strAmountNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailableLetter[AmountLineLetter], null);
                            XmlNode objAmountLineLetterFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objAmountLineLetterFrame.Attributes.Append(frameVisible);
                            strAmountNode.AppendChild(objAmountLineLetterFrame);

                            strAmountNode.Attributes.Append(AmountLineLetterDesignEditType);
                            strAmountNode.Attributes.Append(AmountLineLetterMandatory);
                            strAmountNode.Attributes.Append(AmountLineLetterCalcHeight);
                            strAmountNode.Attributes.Append(AmountLineLetterCaption);
                            strAmountNode.Attributes.Append(AmountLineLetterDesignOnly);
                            strAmountNode.Attributes.Append(AmountLineLetterEWidth);
                            strAmountNode.Attributes.Append(AmountLineLetterFieldName);
                            strAmountNode.Attributes.Append(AmountLineLetterFldReverse);
                            strAmountNode.Attributes.Append(AmountLineLetterFontSaved);
                            strAmountNode.Attributes.Append(AmountLineLetterHeight);
                            strAmountNode.Attributes.Append(AmountLineLetterLayout);
                            strAmountNode.Attributes.Append(AmountLineLetterLocked);
                            strAmountNode.Attributes.Append(AmountLineLetterName);
                            strAmountNode.Attributes.Append(AmountLineLetterParentFont);
                            strAmountNode.Attributes.Append(AmountLineLetterScaleHeightE);
                            strAmountNode.Attributes.Append(AmountLineLetterScaleWidthE);
                            strAmountNode.Attributes.Append(AmountLineLetterSingleLine);
                            strAmountNode.Attributes.Append(AmountLineLetterSkipEmpty);
                            strAmountNode.Attributes.Append(AmountLineLetterTitleOnly);
                            strAmountNode.Attributes.Append(AmountLineLetterWidth);

                            // First child of TenderDetail; SetAlignment gives it Top 2 and shifts
                            // later listed children down by 35.
                            objTenderAmount.InsertAt(strAmountNode, 0);
                            SetAlignment(strAmountNode, doc, objTenderAmount, objTenderDetails);
                        }
                    }
                    else
                    {
                        // An existing Letter amount line gets only the attributes it lacks.
                        XmlNode updateDebug = doc.SelectSingleNode(@"//TREBand.TenderDetail/ " + dicListOfHeadersAndFootersAvailableLetter[AmountLineLetter]);
                        updateCurrentNode(updateDebug, doc);
                    }

                    #endregion

                    #region LEtter TRERTIField.ComplianceDisclosure

                    // Inserting Compliance

                    XmlNodeList complTagListLetter = doc.GetElementsByTagName(dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter]);

                    // The Letter disclosure uses the same DocumentFooter band and the same element
                    // name as the 40-column one, so for a name containing both markers the element
                    // inserted by the 40-column pass is already present and this pass takes the
                    // update branch.
                    if (complTagListLetter.Count <= 0)
                    {
                        isNewComplAdded = true;
                        // No SetAlignment follows on this path, so Top stays 2150 and the footer
                        // Height is unchanged.
                        XmlNodeList objCompLetter = doc.GetElementsByTagName("TREBand.DocumentFooter");
                        XmlNode docFooterLetter = doc.SelectSingleNode(@"//TREBand.DocumentFooter");
                        XmlNode docFooterListLetter = doc.SelectSingleNode("//TREBand.DocumentFooter/FooterListTypes");

                        if (objCompLetter != null || objCompLetter.Count > 0)
                        {
                            int CompFootCntLetter = Convert.ToInt32(objCompLetter[0].Attributes["ObjListCount"].Value);
                            CompFootCntLetter = CompFootCntLetter + 1;
                            objCompLetter[0].Attributes["ObjListCount"].Value = CompFootCntLetter.ToString();

                            // Concatenation expects the existing names to end with CR LF.
                            objCompLetter[0].Attributes["ObjListNames"].Value = objCompLetter[0].Attributes["ObjListNames"].Value + dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter] + "\r\n";

                            XmlNode objCompLetterType = doc.SelectSingleNode("//TREBand.DocumentFooter/ObjListTypes");
                            XmlAttribute objCompLetterAttr = doc.CreateAttribute("item" + objCompLetterType.Attributes.Count);
                            // Like the other appended footer entries, the disclosure's type is
                            // appended last, matching its name. Code 2 is what it gets.
                            objCompLetterAttr.Value = "2";
                            objCompLetterType.Attributes.Append(objCompLetterAttr);

                            XmlNode strCompLetterNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter], null);
                            XmlNode objComplinceDiscLetterFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                            XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                            frameVisible.Value = "0";
                            objComplinceDiscLetterFrame.Attributes.Append(frameVisible);
                            strCompLetterNode.AppendChild(objComplinceDiscLetterFrame);

                            // Attribute values match the 40-column disclosure, Width 660 included,
                            // so the Letter footer copy has the same element definition.
                            XmlAttribute ComplinceDiscLetterSkipempty = doc.CreateAttribute("Skipempty");
                            ComplinceDiscLetterSkipempty.Value = "1";
                            XmlAttribute ComplinceDiscLetterCalcHeight = doc.CreateAttribute("CalcHeight");
                            ComplinceDiscLetterCalcHeight.Value = "1";
                            XmlAttribute ComplinceDiscLetterCaption = doc.CreateAttribute("Caption");
                            ComplinceDiscLetterCaption.Value = "ComplianceDisclosure";
                            XmlAttribute ComplinceDiscLetterDesignEditType = doc.CreateAttribute("DesignEditType");
                            ComplinceDiscLetterDesignEditType.Value = "2";
                            XmlAttribute ComplinceDiscLetterDesignOnly = doc.CreateAttribute("DesignOnly");
                            ComplinceDiscLetterDesignOnly.Value = "0";
                            XmlAttribute ComplinceDiscLetterEHeight = doc.CreateAttribute("EHeight");
                            ComplinceDiscLetterEHeight.Value = "1.22413793103448";
                            XmlAttribute ComplinceDiscLetterETop = doc.CreateAttribute("ETop");
                            ComplinceDiscLetterETop.Value = "74.1379310344828";
                            XmlAttribute ComplinceDiscLetterEWidth = doc.CreateAttribute("EWidth");
                            ComplinceDiscLetterEWidth.Value = "36.6666666666667";
                            XmlAttribute ComplinceDiscLetterFieldName = doc.CreateAttribute("FieldName");
                            ComplinceDiscLetterFieldName.Value = "ComplianceDisclosure";
                            XmlAttribute ComplinceDiscLetterFldReverse = doc.CreateAttribute("FldReverse");
                            ComplinceDiscLetterFldReverse.Value = "0";
                            XmlAttribute ComplinceDiscLetterFontSaved = doc.CreateAttribute("FontSaved");
                            ComplinceDiscLetterFontSaved.Value = "0";
                            XmlAttribute ComplinceDiscLetterHeight = doc.CreateAttribute("Height");
                            ComplinceDiscLetterHeight.Value = "80";
                            XmlAttribute ComplinceDiscLetterLocked = doc.CreateAttribute("Locked");
                            ComplinceDiscLetterLocked.Value = "0";
                            XmlAttribute ComplinceDiscLetterName = doc.CreateAttribute("Name");
                            ComplinceDiscLetterName.Value = "ComplianceDisclosure";
                            XmlAttribute ComplinceDiscLetterParentFont = doc.CreateAttribute("ParentFont");
                            ComplinceDiscLetterParentFont.Value = "1";
                            XmlAttribute ComplinceDiscLetterScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                            ComplinceDiscLetterScaleHeightE.Value = "0";
                            XmlAttribute ComplinceDiscLetterScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                            ComplinceDiscLetterScaleWidthE.Value = "0";
                            XmlAttribute ComplinceDiscLetterSingleLine = doc.CreateAttribute("SingleLine");
                            ComplinceDiscLetterSingleLine.Value = "0";
                            XmlAttribute ComplinceDiscLetterSkip2 = doc.CreateAttribute("SkipEmpty");
                            ComplinceDiscLetterSkip2.Value = "1";
                            XmlAttribute ComplinceDiscLetterTitleOnly = doc.CreateAttribute("TitleOnly");
                            ComplinceDiscLetterTitleOnly.Value = "0";
                            XmlAttribute ComplinceDiscLetterTop = doc.CreateAttribute("Top");
                            ComplinceDiscLetterTop.Value = "2150";
                            XmlAttribute ComplinceDiscLetterWidth = doc.CreateAttribute("Width");
                            ComplinceDiscLetterWidth.Value = "660";

                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterSkipempty);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterCalcHeight);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterCaption);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterDesignEditType);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterDesignOnly);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterEHeight);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterETop);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterEWidth);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterFieldName);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterFldReverse);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterFontSaved);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterHeight);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterLocked);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterName);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterParentFont);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterScaleHeightE);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterScaleWidthE);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterSingleLine);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterSkip2);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterTitleOnly);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterTop);
                            strCompLetterNode.Attributes.Append(ComplinceDiscLetterWidth);
                            // Inserted before FooterListTypes, or appended when that node is
                            // missing.
                            docFooterLetter.InsertBefore(strCompLetterNode, docFooterListLetter);
                        }
                    }
                    #endregion
                    #region LETTER UPDATE EXISTING COMPLIANCE
                    else
                    {
                        // Update path for the Letter disclosure; the flag is set regardless of
                        // changes, as in the 40-column branch.
                        isNewComplAdded = true;
                        XmlNodeList objCompLetter = doc.GetElementsByTagName("TREBand.DocumentFooter");
                        XmlNode docFooterLetter = doc.SelectSingleNode(@"//TREBand.DocumentFooter");
                        XmlNode docFooterListLetter = doc.SelectSingleNode("//TREBand.DocumentFooter/FooterListTypes");
                        // ObjListTypes is needed so the disclosure's type can move along with its
                        // name.
                        XmlNode ComplinceDiscLetterTypes = doc.SelectSingleNode("//TREBand.DocumentFooter/ObjListTypes");
                        // Direct-child lookup, which RemoveChild below requires.
                        XmlNode currentLetterNode = doc.SelectSingleNode(@"//TREBand.DocumentFooter/" + dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter]);

                        if (objCompLetter != null || objCompLetter.Count > 0)
                        {
                            string[] FooterSep = new string[] { "\r", "\n" };
                            string FooterNameLetter = objCompLetter[0].Attributes["ObjListNames"].Value;

                            List<string> currentFooterList = FooterNameLetter.Split(FooterSep, StringSplitOptions.RemoveEmptyEntries).ToList();
                            // Reorder only when the disclosure is not already the last name.
                            if (currentFooterList.Last() != dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter])
                            {
                                // The index is taken from the Letter key before removal; it
                                // locates the matching ObjListTypes item.
                                var indexOfItem = currentFooterList.IndexOf(dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter]);
                                // Remove and Add use the 40-column map entry, but both maps hold
                                // the same element name, so they act on the same list entry.
                                currentFooterList.Remove(dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);
                                currentFooterList.Add(dicListOfHeadersAndFootersAvailable40Colmn[ComplianceDisclosure]);

                                StringBuilder sbHeader = new StringBuilder();
                                foreach (var headerItem in currentFooterList)
                                {
                                    sbHeader = sbHeader.Append(headerItem);
                                    sbHeader = sbHeader.Append("\r\n");
                                }
                                objCompLetter[0].Attributes["ObjListNames"].Value = sbHeader.ToString();
                                var attrValue = "item" + indexOfItem;
                                // Same rotation as the 40-column footer: save the disclosure's
                                // type, shift the later ones down, store it in the last slot.
                                var AttrValueForswap = ComplinceDiscLetterTypes.Attributes["item" + indexOfItem].Value;
                                ComplinceDiscLetterTypes.Attributes[attrValue].Value = "";
                                for (int i = indexOfItem; i < ComplinceDiscLetterTypes.Attributes.Count - 1; i++)
                                {
                                    ComplinceDiscLetterTypes.Attributes["item" + i].Value = ComplinceDiscLetterTypes.Attributes["item" + (i + 1)].Value;
                                }
                                ComplinceDiscLetterTypes.Attributes["item" + (ComplinceDiscLetterTypes.Attributes.Count - 1)].Value = AttrValueForswap;

                                // The replacement element is built from fixed values; attributes
                                // and children of the old element are not kept.
                                XmlNode strCompLetterNode = doc.CreateNode(XmlNodeType.Element, dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter], null);
                                XmlNode objComplinceDiscLetterFrame = doc.CreateNode(XmlNodeType.Element, "Frame", null);
                                XmlAttribute frameVisible = doc.CreateAttribute("FrameVisible");
                                frameVisible.Value = "0";
                                objComplinceDiscLetterFrame.Attributes.Append(frameVisible);
                                strCompLetterNode.AppendChild(objComplinceDiscLetterFrame);

                                XmlAttribute ComplinceDiscLetterSkipempty = doc.CreateAttribute("Skipempty");
                                ComplinceDiscLetterSkipempty.Value = "1";
                                XmlAttribute ComplinceDiscLetterCalcHeight = doc.CreateAttribute("CalcHeight");
                                ComplinceDiscLetterCalcHeight.Value = "1";
                                XmlAttribute ComplinceDiscLetterCaption = doc.CreateAttribute("Caption");
                                ComplinceDiscLetterCaption.Value = "ComplianceDisclosure";
                                XmlAttribute ComplinceDiscLetterDesignEditType = doc.CreateAttribute("DesignEditType");
                                ComplinceDiscLetterDesignEditType.Value = "2";
                                XmlAttribute ComplinceDiscLetterDesignOnly = doc.CreateAttribute("DesignOnly");
                                ComplinceDiscLetterDesignOnly.Value = "0";
                                XmlAttribute ComplinceDiscLetterEHeight = doc.CreateAttribute("EHeight");
                                ComplinceDiscLetterEHeight.Value = "1.22413793103448";
                                XmlAttribute ComplinceDiscLetterETop = doc.CreateAttribute("ETop");
                                ComplinceDiscLetterETop.Value = "74.1379310344828";
                                XmlAttribute ComplinceDiscLetterEWidth = doc.CreateAttribute("EWidth");
                                ComplinceDiscLetterEWidth.Value = "36.6666666666667";
                                XmlAttribute ComplinceDiscLetterFieldName = doc.CreateAttribute("FieldName");
                                ComplinceDiscLetterFieldName.Value = "ComplianceDisclosure";
                                XmlAttribute ComplinceDiscLetterFldReverse = doc.CreateAttribute("FldReverse");
                                ComplinceDiscLetterFldReverse.Value = "0";
                                XmlAttribute ComplinceDiscLetterFontSaved = doc.CreateAttribute("FontSaved");
                                ComplinceDiscLetterFontSaved.Value = "0";
                                XmlAttribute ComplinceDiscLetterHeight = doc.CreateAttribute("Height");
                                ComplinceDiscLetterHeight.Value = "80";
                                XmlAttribute ComplinceDiscLetterLocked = doc.CreateAttribute("Locked");
                                ComplinceDiscLetterLocked.Value = "0";
                                XmlAttribute ComplinceDiscLetterName = doc.CreateAttribute("Name");
                                ComplinceDiscLetterName.Value = "ComplianceDisclosure";
                                XmlAttribute ComplinceDiscLetterParentFont = doc.CreateAttribute("ParentFont");
                                ComplinceDiscLetterParentFont.Value = "1";
                                XmlAttribute ComplinceDiscLetterScaleHeightE = doc.CreateAttribute("ScaleHeightE");
                                ComplinceDiscLetterScaleHeightE.Value = "0";
                                XmlAttribute ComplinceDiscLetterScaleWidthE = doc.CreateAttribute("ScaleWidthE");
                                ComplinceDiscLetterScaleWidthE.Value = "0";
                                XmlAttribute ComplinceDiscLetterSingleLine = doc.CreateAttribute("SingleLine");
                                ComplinceDiscLetterSingleLine.Value = "0";
                                XmlAttribute ComplinceDiscLetterSkip2 = doc.CreateAttribute("SkipEmpty");
                                ComplinceDiscLetterSkip2.Value = "1";
                                XmlAttribute ComplinceDiscLetterTitleOnly = doc.CreateAttribute("TitleOnly");
                                ComplinceDiscLetterTitleOnly.Value = "0";
                                XmlAttribute ComplinceDiscLetterTop = doc.CreateAttribute("Top");
                                ComplinceDiscLetterTop.Value = "2150";
                                XmlAttribute ComplinceDiscLetterWidth = doc.CreateAttribute("Width");
                                ComplinceDiscLetterWidth.Value = "660";

                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterSkipempty);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterCalcHeight);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterCaption);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterDesignEditType);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterDesignOnly);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterEHeight);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterETop);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterEWidth);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterFieldName);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterFldReverse);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterFontSaved);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterHeight);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterLocked);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterName);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterParentFont);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterScaleHeightE);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterScaleWidthE);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterSingleLine);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterSkip2);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterTitleOnly);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterTop);
                                strCompLetterNode.Attributes.Append(ComplinceDiscLetterWidth);
                                // The old element is removed first so only one disclosure child
                                // remains.
                                docFooterLetter.RemoveChild(currentLetterNode);
                                docFooterLetter.InsertBefore(strCompLetterNode, docFooterListLetter);
                                // Realigns the footer, replacing Top 2150 and adding 50 to the
                                // footer Height.
                                SetAlignment(strCompLetterNode, doc, docFooterLetter, objCompLetter);
                            }
                        }
                        // Runs in both cases; a rebuilt element lacks Mandatory, so
                        // updateCurrentNode adds it.
                        XmlNode ComplinceDiscLetterNode = doc.SelectSingleNode(@"//TREBand.DocumentFooter/ " + dicListOfHeadersAndFootersAvailableLetter[ComplinceDiscLetter]);
                        updateCurrentNode(ComplinceDiscLetterNode, doc);
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                // Any exception in the sections above ends here; since the document only leaves
                // through InnerXml, none of the partial edits reach the caller.
                updatedXML = "";
                return false;
            }

            // The flag decides whether the caller gets XML at all.
            if (isNewComplAdded)//new compliance is added
            {
                // InnerXml serialises every node of the document, a declaration included if the
                // template had one, as a single string without added indentation.
                updatedXML = doc.InnerXml;
            }
            else
            {
                // With no recognised layout marker, the font, height and image-size edits already
                // made are dropped along with the rest, and the caller receives an empty string.
                updatedXML = "";
            }
            // True covers both outcomes above, so callers must also check whether updatedXML is
            // empty to know if there is anything to store.
            return true;
        }

        //Insert at specific index
        public static void InsertAt(this XmlNode node, XmlNode insertingNode, int index = 0)
        {
            // Extension used by the field sections to place a node by child position. A null node
            // to insert is ignored, a negative index counts as 0, an index at or past the child
            // count appends, and any other index inserts before the child there: with children [a,
            // b, c], index 1 gives [a, x, b, c] and index 5 gives [a, b, c, x].
            if (insertingNode == null)
                return;
            if (index < 0)
                index = 0;

            // ChildNodes counts every kind of child node, comments and text included, so the index
            // is a node position, not an element position.
            XmlNodeList nodes = node.ChildNodes;

            int size = nodes.Count;
            if (index >= size)
            {
                node.AppendChild(insertingNode);
                return;
            }

            // Inserting before the current occupant shifts it and every later child one place to
            // the right.
            XmlNode refNode = nodes[index];
            node.InsertBefore(insertingNode, refNode);
        }

        /// <summary>
        /// Recomputes Top for a field just placed in ParentNode and for the listed fields after it,
        /// then grows the band. Only children whose names appear in DocHeader[0]'s ObjListNames
        /// take part. The field's Top becomes the previous listed child's Height plus Top, or 2
        /// when it comes first; each later listed child moves down by 35; ParentNode's Height grows
        /// by 50. Example: previous Height 35, Top 5 gives Top 40.
        /// </summary>
        private static void SetAlignment(XmlNode currentNode, XmlDocument xdoc, XmlNode ParentNode, XmlNodeList DocHeader)
        {
            // DocHeader[0] is the band whose names decide which children count; ApplyCompliance
            // always pairs it with the same band as ParentNode. A missing ObjListNames attribute
            // throws.
            string HeaderName = DocHeader[0].Attributes["ObjListNames"].Value;
            // CR and LF both become spaces before splitting, so "A\r\nB\r\n" gives ["A", "", "B",
            // "", ""] and RemoveAll below leaves ["A", "B"]; XML names cannot contain spaces, so
            // no name is cut in two.
            HeaderName = HeaderName.Replace("\r", " ");
            HeaderName = HeaderName.Replace("\n", " ");
            List<string> arrlstHName = HeaderName.Split(' ').ToList();
            arrlstHName.RemoveAll(s => s == string.Empty);
            // prevNd tracks the last listed child seen so far; nextItem turns on once the current
            // field has been passed.
            XmlNode prevNd = null;
            bool nextItem = false;
            foreach (XmlNode childNode in ParentNode.ChildNodes)
            {
                // Membership is by exact name through IndexOf; unlisted children such as Frame or
                // ObjListTypes neither move nor count as the previous node.
                if (arrlstHName.IndexOf(childNode.Name) >= 0)
                {
                    // Starting values for when no listed child came before: Height 35 and Top 1,
                    // with Height replaced by 1 in the first-child case below.
                    int hdrht = 35;
                    int hdrtop = 1;
                    if (prevNd != null)
                    {
                        // A previous sibling lacking Height is given Height 5, which is both
                        // written into the template and used in the sum.
                        if (prevNd.Attributes == null || prevNd.Attributes["Height"] == null)
                        {
                            XmlAttribute attrht = xdoc.CreateAttribute("Height");
                            attrht.Value = "5";
                            prevNd.Attributes.Append(attrht);
                        }
                        // TryParse sets hdrht to 0 on a non-numeric value instead of keeping the
                        // default, so a bad Height contributes nothing to the sum.
                        int.TryParse(prevNd.Attributes["Height"].Value, out hdrht);
                        // A missing Top on the previous child is likewise written as 5.
                        if (prevNd.Attributes == null || prevNd.Attributes["Top"] == null)
                        {
                            XmlAttribute attrht = xdoc.CreateAttribute("Top");
                            attrht.Value = "5";
                            prevNd.Attributes.Append(attrht);
                        }
                        int.TryParse(prevNd.Attributes["Top"].Value, out hdrtop);
                    }
                    // Matching is by name, so any listed child with the same name as currentNode
                    // is treated as the current one.
                    if (childNode.Name == currentNode.Name)
                    {
                        // First listed child: Top becomes 1 + 1 = 2.
                        if (prevNd == null)
                            hdrht = 1;

                        if (currentNode.Attributes == null || currentNode.Attributes["Top"] == null)
                        {
                            XmlAttribute attrht = xdoc.CreateAttribute("Top");
                            attrht.Value = "1";
                            currentNode.Attributes.Append(attrht);
                        }
                        // Top = previous Height + previous Top, e.g. 35 + 5 = 40; the listed
                        // children after it are handled by the shifting branch below.
                        currentNode.Attributes["Top"].Value = ((hdrht + hdrtop)).ToString();
                        nextItem = true;
                    }
                    else if (nextItem)
                    {
                        // Children after the current one are shifted, not recomputed: a missing
                        // Top is first written as 5 and then moved, and a Top of 40 becomes 75.
                        // hdrtop is reused here as scratch, but the next pass reads fresh values
                        // from prevNd before using it.
                        if (childNode.Attributes == null || childNode.Attributes["Top"] == null)
                        {
                            XmlAttribute attrht = xdoc.CreateAttribute("Top");
                            attrht.Value = "5";
                            childNode.Attributes.Append(attrht);
                        }
                        int.TryParse(childNode.Attributes["Top"].Value, out hdrtop);
                        childNode.Attributes["Top"].Value = ((hdrtop + 35)).ToString();
                    }

                    // Only listed children become the previous node, so unlisted nodes between two
                    // fields are skipped over.
                    prevNd = childNode;
                }
            }
            // Each call grows the band by 50 however many children moved, e.g. Height 200 becomes
            // 250; a non-numeric Height counts as 0, and a band without a Height attribute throws.
            int ht = 0;
            int.TryParse(ParentNode.Attributes["Height"].Value, out ht);
            ParentNode.Attributes["Height"].Value = (ht + 50).ToString();
        }

        /// <summary>
        /// Tops up an existing field element: Mandatory 1 and DesignEditType 2 are added only when
        /// absent, so an existing Mandatory of "0" stays as it is. The node must not be null; a
        /// null currentNode throws NullReferenceException, which ApplyCompliance's catch turns into
        /// a false return.
        /// </summary>
        private static void updateCurrentNode(XmlNode currentNode, XmlDocument xdoc)
        {
            if (currentNode.Attributes == null || currentNode.Attributes["Mandatory"] == null)
            {
                XmlAttribute attrht = xdoc.CreateAttribute("Mandatory");
                attrht.Value = "1";
                currentNode.Attributes.Append(attrht);
            }

            if (currentNode.Attributes == null || currentNode.Attributes["DesignEditType"] == null)
            {
                XmlAttribute attrht = xdoc.CreateAttribute("DesignEditType");
                attrht.Value = "2";
                currentNode.Attributes.Append(attrht);
            }
        }
        /// <summary>
        /// Walks ParentNode's children recursively. For each child it looks up a Font under any
        /// element of the same name in the whole document; when one is found, a FontSize below 8
        /// becomes 8 and, only in that case, the child's Height below 35 becomes 35, and
        /// SetAlignment runs for the child. Each of those SetAlignment calls adds 50 to
        /// ParentNode's Height, so three matching children add 150.
        /// </summary>
        private static void SetFont(XmlNode ParentNode, XmlDocument xdoc, XmlNodeList DocHeader)
        {
            foreach (XmlNode childNode in ParentNode.ChildNodes)
            {
                XmlNode cNode = childNode;
                // The XPath "//" plus the name returns the first match anywhere in the document,
                // which may belong to a different element of the same name than childNode; a child
                // whose Name is not a valid XPath name, such as a text node's "#text", makes
                // SelectSingleNode throw.
                var fnt = xdoc.SelectSingleNode("//" + childNode.Name + "/Font");
                if (fnt != null)
                {
                    // A Font without a FontSize attribute, or a non-integer size, throws here.
                    if (Convert.ToInt32(fnt.Attributes["FontSize"].Value) < 8)
                    {
                        fnt.Attributes["FontSize"].Value = "8";
                        // Height is adjusted only when the font was raised, and only if the child
                        // has a Height attribute.
                        if (cNode.Attributes["Height"] != null && Convert.ToInt32(cNode.Attributes["Height"].Value) < 35)
                        {
                            cNode.Attributes["Height"].Value = "35";
                        }
                    }
                    // Runs whenever a Font was found, whether or not anything was raised.
                    SetAlignment(cNode, xdoc, ParentNode, DocHeader);
                }
                // Recursion goes into every child that has children of its own, using the same
                // DocHeader name list at every depth.
                if (cNode != null && cNode.ChildNodes.Count != 0)
                {
                    SetFont(cNode, xdoc, DocHeader);
                }
            }
        }
    }
}
