/*
 * Builds the data behind the electronic filing history dialog and prints it. The constructor
 * resolves the filing status interop and turns each history message into a display item, or adds
 * one placeholder item when there is no history. `Messages` and `myCanPrint` are set once, in the
 * constructor. `PrintCommand` reads `myCanPrint` to decide whether printing is enabled. Printing
 * builds a `FlowDocument` from `Messages` and sends it to a WPF `PrintDialog`.
 */
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.Filing;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
	/// <summary>
	/// ViewModel for Electronic Filing History Dialog
	/// </summary>
	public class ElectronicFilingHistoryViewModel : ViewModelBase
	{
		/// <summary>
		/// Placeholder heading for the single item shown when the history is null or empty.
		/// </summary>
		private const string     kNoCSM           = "There is no electronic filing history at this time.";
		private const string     kMessageTitle    = "Electronic Filing History";

		/// <summary>
		/// True only when the constructor loaded at least one history message; nothing changes it
		/// afterwards.
		/// </summary>
		private bool             myCanPrint;
		private RelayCommand     myPrintCommand;

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ElectronicFilingHistoryViewModel()
		{
			// Set before the interop check, so the dialog keeps its title even when the
			// constructor returns early.
			MessageTitle = kMessageTitle;

			// activate the electronic filing interop...
			IFilingStatusInterop efInterop = Ioc.TryResolve<IFilingStatusInterop>();
			// Without the interop, `Messages` stays null and `myCanPrint` stays false, so the
			// print command is disabled.
			if (efInterop == null)
				return;

			// get the messages...
			List<HistoryMessageItem> history = efInterop.GetHistoryMessages();
			if (null != history && history.Count > 0)
			{
				ObservableCollection<CustomerServiceMessageItem> messageCollection = new ObservableCollection<CustomerServiceMessageItem>();
				foreach (HistoryMessageItem currHistoryMsg in history)
				{
					CustomerServiceMessageItem newItem = new CustomerServiceMessageItem();
					// The heading joins the reply date/time and the form name with five spaces
					// between them.
					newItem.ReplyDateTime = currHistoryMsg.ReplyDateTime + "     " + currHistoryMsg.FormName;
					newItem.ReplyMessage = currHistoryMsg.ReplyMessage.Trim();
					messageCollection.Add(newItem);
				}

				Messages = messageCollection;
				myCanPrint = true;
			}
			else
			{
				CustomerServiceMessageItem newItem = new CustomerServiceMessageItem();
				newItem.ReplyDateTime = kNoCSM;
				newItem.ReplyMessage = "";
				
				ObservableCollection<CustomerServiceMessageItem> messageCollection = new ObservableCollection<CustomerServiceMessageItem>();
				messageCollection.Add(newItem);

				Messages = messageCollection;
				// Printing stays off so that the placeholder text alone is never printed.
				myCanPrint = false;
			}
		}
		#endregion

		#region Print Command
		/// <summary>
		/// Print Command
		/// </summary>
		public ICommand PrintCommand
        {
            get
            {
                if (myPrintCommand == null)
                {
                    // Created on first access and reused. Its can-execute check reads
                    // `myCanPrint`, which is fixed after construction.
                    myPrintCommand = new RelayCommand(
                        () => ExecutePrint(),
                        () => CanExecutePrint
                        );
                }

                return myPrintCommand;
            }   
        }

		internal Boolean CanExecutePrint
		{
			get
			{
				return myCanPrint;
			}
		}

		private void ExecutePrint()
        {
            PrintDialog pd = new PrintDialog();
			// `ShowDialog` returns a nullable bool. Only an explicit true (the user confirmed)
			// prints; cancel or null skips printing.
			if (pd.ShowDialog() == true)
			{
				// Custom Print content...
				try
				{
					FlowDocument doc = BuildDocument();
					// `FlowDocument` implements `IDocumentPaginatorSource`, and this cast supplies
					// the paginator that `PrintDocument` needs. The title is passed as the print
					// job description.
					pd.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, kMessageTitle);
				}
				catch (InvalidOperationException opEx)
				{
					// Only `InvalidOperationException` is logged here; any other exception
					// propagates to the caller.
					Logger.Instance().Error(opEx);
				}
			}
        }

		/// <summary>
		/// Expects `Messages` to be set. The print path reaches it only after history was loaded,
		/// since printing is enabled only then.
		/// </summary>
		internal FlowDocument BuildDocument()
		{
			FlowDocument doc = new FlowDocument();
			doc.PagePadding = new Thickness(96);
			// An infinite column width keeps one column across the page instead of
			// `FlowDocument`'s automatic multi-column layout.
			doc.ColumnWidth = double.PositiveInfinity;

			// Add title
			Paragraph title = new Paragraph();
			title.FontSize = 24;
			title.FontWeight = FontWeights.Bold;
			title.TextAlignment = TextAlignment.Center;
			title.Inlines.Add(new Run(kMessageTitle));
			doc.Blocks.Add(title);

			// Add messages
			foreach (CustomerServiceMessageItem currMessage in Messages)
			{
				Paragraph replyDate = new Paragraph();
				replyDate.FontSize = 18;
				replyDate.FontWeight = FontWeights.Bold;
				replyDate.Inlines.Add(new Run(currMessage.ReplyDateTime));
				doc.Blocks.Add(replyDate);

				Paragraph message = new Paragraph();
				message.FontSize = 12;
				// Each message adds two blocks: a bold 18-point heading and a 12-point body.
				message.Inlines.Add(new Run(currMessage.ReplyMessage));
				doc.Blocks.Add(message);
			}

			return doc;
		}
		#endregion

		#region Accessors
		/// <summary> Messages Window Properties </summary>
		public ObservableCollection<CustomerServiceMessageItem> Messages { get; set; }
		public String MessageTitle { get; set; }

		#endregion Accessors
	}
}
