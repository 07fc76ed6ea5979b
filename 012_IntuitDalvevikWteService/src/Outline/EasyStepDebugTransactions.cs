using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Event keys under which the EasyStep debug viewers hear what the interview does.
    /// </summary>
    public static class EasyStepDebugTransactions
    {
        public const string GenericAction = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.GenericAction";
        public const string History = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.History";
        public const string WebTransaction = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.WebTransaction";
        public const string Import = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.Import";
        public const string URLFilterEvent = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.URLFilterEvent";
        public const string Event = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.Event";
        public const string EFCounterUpdate = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.EFCounterUpdate";
        public const string EFValidationFile = "Intuit.Dalvevik.Wte.Service.EasyStepDebug.EFValidationFile";
    }

    /// <summary>A generic action that ran, or could not be found.</summary>
    public class EasyStepDebugGenericActionEventArgs : EventArgs
    {
        public string Action { get; set; }
        public bool IsGenericStep { get; set; }
        public bool IsError { get; set; }
        public string ErrorMessage { get; set; }
        public string ButtonResult { get; set; }
        public GenericStepResult StepResult { get; set; }
        public Dictionary<string, string> KeyValuePairs { get; set; }
    }

    /// <summary>The history after a change.</summary>
    public class EasyStepDebugHistoryEventArgs : EventArgs
    {
        public string Action { get; set; }
        public List<HistoryItem> History { get; set; }
    }

    /// <summary>Where a web transaction comes from.</summary>
    public enum WebDataSource
    {
        Web,
        Import,
        CFP,
        Create,
        Simple,
        Other
    }

    /// <summary>What a web transaction carries.</summary>
    public enum WebDataType
    {
        String,
        Text,
        Xml,
        XML,
        Json,
        OFX
    }

    /// <summary>A request or response sent over the network.</summary>
    public class EasyStepDebugWebTransactionEventArgs : EventArgs
    {
        public string Title { get; set; }
        public bool IsResponse { get; set; }
        public WebDataSource Source { get; set; }
        public WebDataType DataType { get; set; }
        public string Data { get; set; }
    }

    /// <summary>An event the interview reports.</summary>
    public class EasyStepDebugEventArgs : EventArgs
    {
        public string EventType { get; set; }
        public string Name { get; set; }
        public IList<KeyValuePair<string, string>> Args { get; set; }
        public bool Success { get; set; }
    }

    /// <summary>An e-file validation file written.</summary>
    public class EFValidationFileEventArgs : EventArgs
    {
        public string FileName { get; set; }
    }

    /// <summary>
    /// Posts what the interview does to the debug viewers.
    /// </summary>
    public interface IEasyStepDebugTrace
    {
        void PostWebTransaction(string title, bool response, WebDataSource source, string data, WebDataType type = WebDataType.Text);
        void PostWebTransactionAsync(string title, bool response, WebDataSource source, string data, WebDataType type);
        void PostEFCounterChanged();
        void PostEFValidationFile(string fileName);
        void PostEvent(string eventType, string eventName, IList<KeyValuePair<string, string>> eventArgs, bool success);
    }
}
