/*
 * Reads a forms-availability XML file into a formsavail object. It returns null when the file is
 * missing, and also logs and returns null when the XML cannot be deserialized.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Forms.Availability {
    public class FormsAvailabilityReader {
        public static
        formsavail LoadFile(string formsAvailFile) {
            formsavail rt = null;
            // A missing file is not an error here; the caller gets null.
            if (File.Exists(formsAvailFile)) {
                using (TextReader tr = new StreamReader(formsAvailFile)) {
                    XmlSerializer serializer = new XmlSerializer(typeof(formsavail));
                    try {
                        rt = (formsavail)serializer.Deserialize(tr);
                    }
                    catch (InvalidOperationException ioe) {
                        // The deserializer raises InvalidOperationException on bad XML. This is
                        // logged together with the file name. Other exceptions are not caught and
                        // pass up to the caller.
                        Map.Logger.Instance().Error(string.Format("Exception caught when reading FormsAvailability file {0}. Details: ", formsAvailFile), ioe);
                        rt = null;
                    }
                }
            }
            return rt;
        }
    }
}
