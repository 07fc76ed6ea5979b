/*
 * Wraps debug-trace notifications in event-argument objects and publishes them through
 * EventMediator on named EasyStepDebugTransactions channels, with a null sender on every publish.
 * Web traffic is split by source: Import data goes to the Import channel and every other source
 * goes to WebTransaction. The async variant hands publishing to the WPF application dispatcher, so
 * subscribers run on the UI thread; the other methods publish on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Intuit.Dalvevik.Map;
using static Intuit.Dalvevik.Wte.Kernel.ServiceMediator;
using Intuit.Dalvevik.Wte.Service.Outline;

namespace Intuit.Dalvevik.Wte.Service.EasyStep {
    public class EasyStepDebugTrace : IEasyStepDebugTrace {
        public void PostWebTransaction(string title, bool response, WebDataSource source, string data, WebDataType type) {
            EasyStepDebugWebTransactionEventArgs eventArgs = new EasyStepDebugWebTransactionEventArgs {
                Title = title,
                IsResponse = response,
                Source = source,
                DataType = type,
                Data = data
            };

            // Import is the only source routed separately; Web and any other value fall through to
            // the WebTransaction channel.
            if (source == WebDataSource.Import) {
                EventMediator.Publish(EasyStepDebugTransactions.Import, null, eventArgs);
            }
            else {
                EventMediator.Publish(EasyStepDebugTransactions.WebTransaction, null, eventArgs);
            }
        }

        public void PostWebTransactionAsync(string title, bool response, WebDataSource source, string data, WebDataType type) {
            EasyStepDebugWebTransactionEventArgs eventArgs = new EasyStepDebugWebTransactionEventArgs {
                Title = title,
                IsResponse = response,
                Source = source,
                DataType = type,
                Data = data
            };

            // BeginInvoke queues the publish at Normal priority and returns at once, so this
            // method finishes before subscribers see the event; the arguments were already built
            // above on the calling thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
                if (source == WebDataSource.Import) {
                    EventMediator.Publish(EasyStepDebugTransactions.Import, null, eventArgs);
                }
                else {
                    EventMediator.Publish(EasyStepDebugTransactions.WebTransaction, null, eventArgs);
                }
            }));
        }

        /// <summary>
        /// Publishes a bare EventArgs, so listeners get only the signal that the counter changed,
        /// with no value attached.
        /// </summary>
        public void PostEFCounterChanged() {
            EventMediator.Publish(EasyStepDebugTransactions.EFCounterUpdate, null, new EventArgs());
        }

        public void PostEFValidationFile(string fileName) {
            EFValidationFileEventArgs eventArgs = new EFValidationFileEventArgs {
                FileName = fileName
            };
            EventMediator.Publish(EasyStepDebugTransactions.EFValidationFile, null, eventArgs);
        }

        public void PostEvent(string eventType, string eventName, IList<KeyValuePair<string, string>> eventArgs, bool success) {
            EasyStepDebugEventArgs args = new EasyStepDebugEventArgs {
                EventType = eventType,
                Name = eventName,
                Args = eventArgs,
                Success = success
            };
            EventMediator.Publish(EasyStepDebugTransactions.Event, null, args);
        }
    }
}
