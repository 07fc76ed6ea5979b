/*
 * Message-display contracts. IMessageContent holds text, a default button label and a read-only
 * type. IMessageBox offers a plain show, plus ShowMessageAsync overloads that return an
 * IObservable of the chosen MessageBoxResult and can add a cancel button and custom OK and cancel
 * labels.
 */
using System;
using System.Reactive.Linq;
using System.Windows;

namespace Intuit.LORVIVIO.Common
{
    public enum MessageType
    {
        Information,
        Question
    }

    public interface IMessageContent
    {
        string Message { get; set; }

        string DefaultButton { get; set; }

        MessageType MessageType { get; }
    }

    public interface IMessageBox
    {
        void ShowMessage(string body);

        IObservable<MessageBoxResult> ShowMessageAsync(string body, bool needsCancel);

        IObservable<MessageBoxResult> ShowMessageAsync(string body,
                                                       bool needsCancel,
                                                       string okText,
                                                       string cancelText);
    }
}
