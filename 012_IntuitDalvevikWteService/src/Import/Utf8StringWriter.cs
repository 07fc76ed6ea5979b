/*
 * Reports UTF-8 as its encoding, so XML writers built on it declare utf-8.
 */
using System.IO;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Import
{
    class Utf8StringWriter : StringWriter
    {
        public override Encoding Encoding
        {
            get { return new UTF8Encoding(); }
        }
    }
}
