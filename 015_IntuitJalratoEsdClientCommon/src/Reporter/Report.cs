using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// A report: a list of report infos written as one XML document, plus files attached as they
    /// are. <see cref="GetZipData"/> packs both into one zip for the senders.
    /// </summary>
    public class Report
    {
        private readonly List<ReportInfo> mInfos = new List<ReportInfo>();
        private readonly List<string> mAttachments = new List<string>();

        public void AddInfo(ReportInfo info)
        {
            mInfos.Add(info);
        }

        public ReportInfoEnumerator ReportInfos
        {
            get { return new ReportInfoEnumerator(mInfos.ToArray()); }
        }

        /// <summary>
        /// Attaches a file; a file that does not exist or is already attached is skipped.
        /// </summary>
        public void AddAttachment(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                string fullPath = Path.GetFullPath(path);
                if (!mAttachments.Contains(fullPath))
                {
                    mAttachments.Add(fullPath);
                }
            }
        }

        /// <summary>
        /// Attaches the files of a folder, and of its subfolders when recursive; a missing folder
        /// adds nothing.
        /// </summary>
        public void AddAttachments(string directory, bool recursive)
        {
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                foreach (string file in Directory.GetFiles(directory, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    AddAttachment(file);
                }
            }
        }

        public IList<string> Attachments
        {
            get { return mAttachments.AsReadOnly(); }
        }

        public string GetXml()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Report");
                writer.WriteAttributeString("created", DateTime.UtcNow.ToString("o"));
                foreach (ReportInfo info in mInfos)
                {
                    info.Write(writer);
                }
                writer.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// A zip holding Report.xml and each attachment under its folder's name, so files of the
        /// same name from different folders stay apart; an attachment that can't be read is left out.
        /// </summary>
        public byte[] GetZipData()
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                using (ZipOutputStream zip = new ZipOutputStream(outStream))
                {
                    zip.SetLevel(6);
                    AddZipEntry(zip, "Report.xml", Encoding.UTF8.GetBytes(GetXml()));
                    for (int i = 0; i < mAttachments.Count; i++)
                    {
                        byte[] data;
                        try
                        {
                            using (FileStream fs = new FileStream(mAttachments[i], FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                            using (MemoryStream ms = new MemoryStream())
                            {
                                fs.CopyTo(ms);
                                data = ms.ToArray();
                            }
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        string folder = Path.GetFileName(Path.GetDirectoryName(mAttachments[i]));
                        AddZipEntry(zip, "Attachments/" + i + "_" + folder + "/" + Path.GetFileName(mAttachments[i]), data);
                    }
                    zip.Finish();
                }
                return outStream.ToArray();
            }
        }

        private static void AddZipEntry(ZipOutputStream zip, string name, byte[] data)
        {
            zip.PutNextEntry(new ZipEntry(name) { DateTime = DateTime.Now, Size = data.Length });
            zip.Write(data, 0, data.Length);
            zip.CloseEntry();
        }
    }

    /// <summary>
    /// A report about one problem: the product, and the exception when there is one. An exception
    /// that implements <see cref="IReportErrorOverride"/> gives the error code and, where it sets
    /// them, the product values.
    /// </summary>
    public class ProblemReport : Report
    {
        public ProblemReport(ProductInfo productInfo)
            : this(null, productInfo)
        {
        }

        public ProblemReport(Exception exception, ProductInfo productInfo)
        {
            Exception = exception;
            IReportErrorOverride errorOverride = exception as IReportErrorOverride;
            if (errorOverride != null && errorOverride.ProductName != null)
            {
                productInfo = new ProductInfo(errorOverride.ProductName, errorOverride.SubProductName, errorOverride.Version, errorOverride.Release);
            }
            ProductInfo = productInfo;
            ErrorCode = errorOverride != null ? errorOverride.ErrorCode : exception != null ? exception.HResult : 0;
            AddInfo(productInfo);
            if (exception != null)
            {
                AddInfo(new ExceptionInfo(exception));
            }
            IReportAppender appender = exception as IReportAppender;
            if (appender != null)
            {
                appender.AppendToReport(this);
            }
        }

        public ProductInfo ProductInfo { get; private set; }

        public Exception Exception { get; private set; }

        public int ErrorCode { get; private set; }
    }

    /// <summary>
    /// Walks the infos that a report held when it was asked for them.
    /// </summary>
    public class ReportInfoEnumerator
    {
        private readonly ReportInfo[] mInfos;
        private int mIndex = -1;

        internal ReportInfoEnumerator(ReportInfo[] infos)
        {
            mInfos = infos;
        }

        public bool MoveNext()
        {
            return ++mIndex < mInfos.Length;
        }

        public ReportInfo Current
        {
            get { return mInfos[mIndex]; }
        }

        public void Reset()
        {
            mIndex = -1;
        }
    }

    /// <summary>
    /// Something that adds what it knows to a report.
    /// </summary>
    public interface IReportAppender
    {
        void AppendToReport(Report report);
    }

    /// <summary>
    /// An exception that sets the error code and product of the problem report made from it;
    /// Handled marks an exception that the program has already dealt with.
    /// </summary>
    public interface IReportErrorOverride
    {
        bool Handled { get; set; }
        int ErrorCode { get; set; }
        string ProductName { get; set; }
        string Version { get; set; }
        string SubProductName { get; set; }
        string Release { get; set; }
    }

    /// <summary>
    /// An appender that adds to a report in the background and tells when it is done.
    /// </summary>
    public abstract class AsyncReportAppender
    {
        public event ProgressChangedEventHandler AppendToReportProgressChanged;
        public event AsyncCompletedEventHandler AppendToReportCompleted;

        public abstract void AppendToReportAsync(Report report);

        public abstract void CancelAppendToReportAsync();

        protected void OnAppendToReportProgressChanged(int progressPercentage, object userState)
        {
            ProgressChangedEventHandler handler = AppendToReportProgressChanged;
            if (handler != null)
            {
                handler(this, new ProgressChangedEventArgs(progressPercentage, userState));
            }
        }

        protected void OnAppendToReportCompleted(Exception error, bool cancelled, object userState)
        {
            AsyncCompletedEventHandler handler = AppendToReportCompleted;
            if (handler != null)
            {
                handler(this, new AsyncCompletedEventArgs(error, cancelled, userState));
            }
        }
    }

    /// <summary>
    /// Asks the handlers to add to the report; Canceled turns true when the user gives up
    /// waiting, and the handlers stop.
    /// </summary>
    public class AppendToReportEventArgs : EventArgs
    {
        public AppendToReportEventArgs(Report report)
        {
            Report = report;
        }

        public Report Report { get; private set; }

        public bool Canceled { get; set; }
    }
}
