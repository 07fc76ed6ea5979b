/*
 * Drives a dialog for valuing donated items. The user browses or searches a category tree from
 * DeductionsValuationService, enters high- or medium-quality quantities on leaf items, adds custom
 * items or edits a copied list, and finally saves the accumulated rows back to the service.
 * Navigation mostly goes through the SelectedCategoryItem setter, which invalidates the lazily
 * loaded DeductionCategoryList so the next binding read reloads children or search results.
 * QueryForSave offers to keep pending quantities before most navigation, and DataChanged plus
 * SaveButtonClicked decide whether CanClose must warn. Every button is routed through one
 * string-keyed ActionCommand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Map.UI;
using Intuit.Dalvevik.Map.ViewModel;
using Intuit.Dalvevik.Wte.Service.DeductionValuation.WPF;
using Intuit.Dalvevik.Wte.UseCase;

namespace Intuit.Dalvevik.Wte.Service.DeductionValuation.ViewModel
{
	public class DeductionsValuationViewModel : ViewModelBase
	{
		private object myControlContent;
		private string myName;
		private string myDate;
		/// <summary>
		/// Top-level category currently opened; null at the root.
		/// </summary>
		private DeductionValuationData myCategoryItem;
		/// <summary>
		/// Latest selection made below CategoryItem, or null.
		/// </summary>
		private DeductionValuationData mySubCategoryItem;
		private DeductionValuationData mySelectedCategoryItem;
		/// <summary>
		/// Cache behind DeductionCategoryList; null means the next read reloads it from the
		/// service.
		/// </summary>
		private ICollection<DeductionValuationData> myDeductionCategoryList;
		private ObservableCollection<DeductionsUserData> myDeductionUserDataList;
		/// <summary>
		/// Working copy shown in EditDonationsView; it replaces the real list only on
		/// EditDonationsContinue.
		/// </summary>
		private ObservableCollection<DeductionsUserData> myDeductionUserDataCloneList;
		private string mySearchKeywords = "";
		private RelayCommand<string> myActionCommand;
		
		public event EventHandler RequestClose = delegate {};
		public event EventHandler RequestReset = delegate {};

		/// <summary>
		/// Per-row total limits used by ValidateDedcutionsUserData; custom rows get the lower
		/// limit.
		/// </summary>
		private readonly double kMaxItemValue = 5000.0;
		private readonly double kMaxCustomItemValue = 500.0;

		public DeductionsValuationViewModel()
		{
			SaveButtonClicked = false;
			ControlContent = new AddDonationsView();
			// Id -1 marks the root; the setter clears CategoryItem and SubCategoryItem and
			// invalidates the category cache.
			SelectedCategoryItem = new DeductionValuationData{ Id = -1};
		}

		public object ControlContent
		{
			get
			{
				return myControlContent;
			}
			set
			{
				myControlContent = value;
				OnPropertyChanged("ControlContent");
				// Title depends on which view is shown, so it is refreshed together with it.
				OnPropertyChanged("Title");
			}
		}

		public string Title
		{
			get
			{
				string title = "";
				if (ControlContent is AddDonationsView)
				{
					// Loaded leaf items take precedence; empty category and item lists together
					// mean nothing was found, e.g. after a search with no leaf results, which
					// clears both.
					if (DeductionItemsList != null && DeductionItemsList.Count > 0)
					{
                        title = "Enter Items";
					}
					else if (DeductionCategoryList != null && DeductionCategoryList.Count == 0 && DeductionItemsList != null && DeductionItemsList.Count == 0)
					{
						title = "Item Not Found";
					}
					else
					{
                        title = "Browse by Category";
					}
				}
				else if (ControlContent is EditDonationsView)
				{
					title = "Edit or Delete Items";
				}
				else if (ControlContent is AddCustomItemView)
				{
					title = "Enter your custom item";
				}
				// Reading Title also notifies the two visibility flags, so bindings re-evaluate
				// them whenever the title is refreshed.
				OnPropertyChanged("IsAddDonationsViewVisible");
				OnPropertyChanged("IsEditDonationsViewVisible");
				return title;
			}
		}

		public bool IsAddDonationsViewVisible
		{
			get { return ControlContent is AddDonationsView; }
		}

		public bool IsEditDonationsViewVisible
		{
			get { return ControlContent is EditDonationsView; }
		}

		public CustomDeductionItem CustomDeductionItem { get; set; }

		public bool DataChanged { get; set; }

		public bool SaveButtonClicked { get; set; }

		public string Name
		{
			get
			{
				// Header text is fetched lazily; while it stays empty, each read calls the service
				// again.
				if (string.IsNullOrEmpty(myName))
				{
					myName = DeductionsValuationService.Instance.GetHeaderText("name");
				}
				return myName;
			}
			set
			{
				myName = value;
				OnPropertyChanged("Name");
			}
		}

		public string Date
		{
			get
			{
				if (string.IsNullOrEmpty(myDate))
				{
					myDate = DeductionsValuationService.Instance.GetHeaderText("date");
				}
				return myDate;
			}
			set
			{
				myDate = value;
				OnPropertyChanged("Date");
			}
		}

		public DeductionValuationData CategoryItem
		{
			get
			{
				return myCategoryItem;
			}
			set
			{
				myCategoryItem = value;
				OnPropertyChanged("CategoryItem");
			}
		}

		public DeductionValuationData SubCategoryItem
		{
			get
			{
				return mySubCategoryItem;
			}
			set
			{
				mySubCategoryItem = value;
				OnPropertyChanged("SubCategoryItem");
			}
		}

		public DeductionValuationData SelectedCategoryItem
		{
			get
			{
				return mySelectedCategoryItem;
			}
			set
			{
				// Null is ignored, leaving all selection state unchanged.
				if (value == null)
				{
		    		return;
				}
				// From the root or first use, a real item becomes CategoryItem. Otherwise a
				// different real item becomes SubCategoryItem, Id -1 returns to the root clearing
				// both, and reselecting CategoryItem drops the subcategory. Example: at the root,
				// picking 5 sets CategoryItem=5; picking 9 then sets SubCategoryItem=9; picking 5
				// again clears SubCategoryItem.
				if ((mySelectedCategoryItem == null || mySelectedCategoryItem.Id == -1) && value.Id != -1)
				{
					CategoryItem = value; 
				}
				else
				{
					if (CategoryItem != null && CategoryItem != value && value.Id != -1)
					{
						SubCategoryItem = value;
					}
					else if (value.Id == -1)
					{
						CategoryItem = null;
						SubCategoryItem = null;
					}
					else if (CategoryItem == value)
					{
						SubCategoryItem = null;
					}
				}
				mySelectedCategoryItem = value;
				OnPropertyChanged("SelectedCategoryItem");
				// Dropping the cache makes DeductionCategoryList reload for the new selection or
				// search when rebound; the edit copy and custom item are discarded and the add
				// view is restored.
				myDeductionCategoryList = null;
				OnPropertyChanged("DeductionCategoryList");
				OnPropertyChanged("UserDataTotal");
				CustomDeductionItem = null;
				DeductionUserDataCloneList = null;
				if (!(ControlContent is AddDonationsView))
				{
					ControlContent = new AddDonationsView();
				}
				OnPropertyChanged("Title");
			}
		}

		public string SearchKeywords
		{
			get
			{
				return mySearchKeywords;
			}
			set
			{
				mySearchKeywords = value;
				OnPropertyChanged("SearchKeywords");
				// Resetting to the root also clears the category cache, so the next read of
				// DeductionCategoryList runs the keyword lookup.
				SelectedCategoryItem = new DeductionValuationData { Id = -1 };
			}
		}
		
        public double UserDataTotal
        {
            get
            {
                double total = 0;
                if (DeductionUserDataList != null && DeductionUserDataList.Count > 0)
                {
                    total = DeductionUserDataList.Sum(d => d.Total);
                }
                return total;
            }
        }

        public double UserDataCloneTotal
        {
            get
            {
                double total = 0;
                if (DeductionUserDataCloneList != null && DeductionUserDataCloneList.Count > 0)
                {
                    total = DeductionUserDataCloneList.Sum(d => d.Total);
                }
                return total;
            }
        }

		public double ItemsTotal
		{
			get
			{
				double total = 0;
				if (DeductionItemsList != null && DeductionItemsList.Count > 0)
				{
					total = DeductionItemsList.Sum(d => d.Total);
				}
				return total;
			}
		}

		public int UserDataCloneItemCount
		{
			get
			{
				// Sums the parsed high and medium quantities of the edit copy; unparsable entries
				// add nothing, e.g. High "2" and Medium "" give 2.
				int count = 0;
				int quantity = 0;
				if (DeductionUserDataCloneList != null && DeductionUserDataCloneList.Count > 0)
				{
					foreach (DeductionsUserData d in DeductionUserDataCloneList)
					{
						if (int.TryParse(d.HighQuantity, out quantity))
						{
							count += quantity;
						}
						if (int.TryParse(d.MediumQuantity, out quantity))
						{
							count += quantity;
						}
					}
					return count;
				}
				return count;
			}
		}

		private ObservableCollection<DeductionsUserData> myDeductionItemsList = new ObservableCollection<DeductionsUserData>();
		public ObservableCollection<DeductionsUserData> DeductionItemsList
		{
			get
			{
				return myDeductionItemsList;
			}
			set
			{
				myDeductionItemsList = value;
				OnPropertyChanged("DeductionItemsList");
				OnPropertyChanged("Title");
			}
		}

		public ICollection<DeductionValuationData> DeductionCategoryList
		{
			get
			{
				// Without keywords it fetches the children of the selected node; with keywords it
				// first offers to save pending quantities, then runs a lookup.
				if (myDeductionCategoryList == null)
				{
					if (string.IsNullOrEmpty(SearchKeywords))
					{
						myDeductionCategoryList = DeductionsValuationService.Instance.GetChildren(SelectedCategoryItem.Id);
					}
					else
					{
						QueryForSave();
						myDeductionCategoryList = DeductionsValuationService.Instance.Lookup(SearchKeywords);
					}
					if (myDeductionCategoryList != null)
					{
						// If the result has leaf items, or a search ran, they become
						// DeductionItemsList for quantity entry and the returned category
						// collection is emptied. A browse result holding only subcategories leaves
						// DeductionItemsList untouched.
						ObservableCollection<DeductionsUserData> list = ParseDonationItems(myDeductionCategoryList);
						if (list != null)
						{
							if (list.Count > 0 || !string.IsNullOrEmpty(SearchKeywords))
							{
								DeductionItemsList = list;
								myDeductionCategoryList.Clear();
							}
						}
					}
				}
				return myDeductionCategoryList;
			}
		}
		
		public ObservableCollection<DeductionsUserData> DeductionUserDataList
		{
		    get
		    {
		        if (myDeductionUserDataList == null)
		        {
			        // The first read loads the user's rows from the service with argument 0.
			        myDeductionUserDataList = DeductionsValuationService.Instance.GetUserData(0).ToObservableCollection();
		        }
		        return myDeductionUserDataList;
		    }
		    set
		    {
		        myDeductionUserDataList = value;
		        OnPropertyChanged("DeductionUserDataList");
		    }
		}
        
        public ObservableCollection<DeductionsUserData> DeductionUserDataCloneList
        {
            get
            {
                return myDeductionUserDataCloneList;
            }
            set
            {
                myDeductionUserDataCloneList = value;
                OnPropertyChanged("DeductionUserDataCloneList");
                OnPropertyChanged("UserDataCloneTotal");
                OnPropertyChanged("UserDataCloneItemCount");
            }
        }

        public bool CanClose()
        {
	        // Prompts only when rows were added or edited and Done was not pressed; a missing
	        // prompt result allows closing.
	        if (!SaveButtonClicked && DataChanged)
	        {
		        AlertEventArgs args = new AlertEventArgs(
			        "You have not saved this donation to your tax return. If you close it now, you will lose all the items entered so far.\n\nDo you still want to proceed?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
		        AlertEventArgs result = UseCaseMeditor.CommandMediator.Publish(Commands.AlertPrompt, null, args) as AlertEventArgs;
		        if (result != null)
		        {
			        return result.Result == System.Windows.Forms.DialogResult.Yes;
		        }
	        }
	        return true;
        }

		private void Close(bool dataChanged,Collection<DeductionsUserData> list)
        {
            // Persists the rows only when something changed, then asks the owner to close.
            if (dataChanged)
            {
                DeductionsValuationService.Instance.UpdateDetails(list);
            }
            RequestClose(this, new EventArgs());
        }

		public void RemoveDonation(DeductionsUserData donation)
		{
			// Deletion affects only the edit copy; the real list changes when
			// EditDonationsContinue commits it.
			AlertEventArgs args = new AlertEventArgs(
				string.Concat("\nYou are about to delete:\n\n" + string.Format("  {0} ({1}) ", donation.Description, CreateSummary(donation)), "\n\nDo you wish to proceed?"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
			AlertEventArgs response = UseCaseMeditor.CommandMediator.Publish(Commands.AlertPrompt, null, args) as AlertEventArgs;
			if (response != null)
			{
				if (response.Result == System.Windows.Forms.DialogResult.Yes)
				{
					DeductionUserDataCloneList.Remove(donation);
				}
			}
		}

		public bool ValidateDedcutionsUserData(DeductionsUserData d)
		{
			// A null row fails without an alert; otherwise a row over its limit fails with a
			// warning. Example: a custom row totalling 600 fails, while a regular row totalling
			// 600 passes.
			if (d == null)
			{
				return false;
			}
			if (d.Custom)
			{
				if (d.Total <= kMaxCustomItemValue)
				{
					return true;
				}
				AlertEventArgs anotherArgs = new AlertEventArgs(
					"Custom item values must be less than or equal to $500. Please return to TurboTax to enter this value.",
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				UseCaseMeditor.CommandMediator.Publish(Commands.AlertPrompt, null, anotherArgs);
			}
			else
			{
				if (d.Total <= kMaxItemValue)
				{
					return true;
				}
				AlertEventArgs anotherArgs = new AlertEventArgs(
					"Item donations over $5,000 cannot be entered here, please add this as a separate Item donation within TurboTax",
					System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				UseCaseMeditor.CommandMediator.Publish(Commands.AlertPrompt, null, anotherArgs);
			}
			return false;
		}

		internal void QueryForSave()
		{
			// Counts the pending quantities in DeductionItemsList and, if there are any, asks
			// whether to add them; Yes copies them via AddItems. The pending list is cleared
			// whatever the answer, so this runs before navigating away.
			int total = 0;
			int quantity = 0;
			if (DeductionItemsList != null)
			{
				foreach (DeductionsUserData d in DeductionItemsList)
				{
					if (int.TryParse(d.HighQuantity, out quantity))
					{
						total += quantity;
					}
					if (int.TryParse(d.MediumQuantity, out quantity))
					{
						total += quantity;
					}
				}
				if (total > 0)
				{
					AlertEventArgs args = new AlertEventArgs(string.Format("You've entered {0} items. \n\nWould you like to add them?", total), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
					AlertEventArgs e = UseCaseMeditor.CommandMediator.Publish(Commands.AlertPrompt, null, args) as AlertEventArgs;
					if (e != null && e.Result == System.Windows.Forms.DialogResult.Yes)
					{
						AddItems(false);
					}
				}
				DeductionItemsList.Clear();
			}
		}

		private void AddItems(bool reset)
		{
			// Copies each pending row with a positive high or medium quantity into
			// DeductionUserDataList: High "0", Medium "3" is added; High "", Medium "abc" is
			// skipped.
			foreach (DeductionsUserData d in DeductionItemsList)
			{
				int i = 0;
				string highQuantity = "";
				string mediumQuantity = "";
				if (int.TryParse(d.HighQuantity, out i) && i > 0)
				{
					highQuantity = i.ToString();
				}
				if (int.TryParse(d.MediumQuantity, out i) && i > 0)
				{
					mediumQuantity = i.ToString();
				}
				if (highQuantity.Length > 0 || mediumQuantity.Length > 0)
				{
					DeductionsUserData donation = DeepCopy(d);
					DeductionUserDataList.Add(donation);
					DataChanged = true;
				}
			}
			DeductionItemsList.Clear();
			// When reset is true, the owner is asked to reset the view after the items are added.
			if (reset)
			{
				RequestReset(this, new EventArgs());
			}
		}

		internal static ObservableCollection<DeductionsUserData> ParseDonationItems(ICollection<DeductionValuationData> deductionCategoryList)
		{
			// Returns every non-category entry as a fresh row without quantities, or an empty list
			// if there is none; the outer loop only detects whether any leaf exists. Example:
			// [category, A, category, B] gives rows A and B.
			ObservableCollection<DeductionsUserData> userList = new ObservableCollection<DeductionsUserData>();
			if (deductionCategoryList != null)
			{
				foreach (DeductionValuationData d in deductionCategoryList)
				{
					if (!d.IsCategory)
					{
						foreach (DeductionValuationData value in deductionCategoryList)
						{
							if (!value.IsCategory)
							{
								DeductionsUserData data = new DeductionsUserData();
								data.Custom = false;
								data.Description = value.Description;
								data.HighValue = value.HighValue;
								data.MedValue = value.MedValue;
								userList.Add(data);
							}
						}
						break;
					}
				}
			}
			return userList;
		}

		internal static string CreateSummary(DeductionsUserData d)
		{
			// Example: High "2" and Medium "1" give "high quality: 2 , medium quality: 1"; empty
			// quantities are left out.
			string summary = "";
			if (!string.IsNullOrEmpty(d.HighQuantity))
			{
				summary = string.Format("high quality: {0} ", d.HighQuantity);
			}
			if (!string.IsNullOrEmpty(d.MediumQuantity))
			{
				if (summary.Length > 0)
				{
					summary += ", ";
				}
				summary += string.Format("medium quality: {0}", d.MediumQuantity);
			}
			return summary;
		}
        
		internal static DeductionsUserData DeepCopy(DeductionsUserData d)
		{
			// Copies the six settable fields into a new row, so edits on the copy leave the source
			// row unchanged.
			return new DeductionsUserData {
				Description = d.Description,
				HighValue = d.HighValue,
				HighQuantity = d.HighQuantity,
				MedValue = d.MedValue,
				MediumQuantity = d.MediumQuantity,
				Custom = d.Custom
			};
		}

		public ICommand ActionCommand
		{
			get
			{
				if (myActionCommand == null)
				{
					// Created once; CanExecuteAction decides, per string parameter, whether the
					// button is enabled.
					myActionCommand = new RelayCommand<string>(o => ExecuteAction(o), o => CanExecuteAction(o));
				}
				return myActionCommand;
			}
		}

		private bool CanExecuteAction(string param)
		{
			if (param == "AddDonationsContinue")
			{
				if (ItemsTotal > 0)
				{
					return true;
				}
			}
			else if (param == "Home" ||
				param == "SelectPreviousCategory" || 
				param == "AddDonationsBack" || 
				param == "SelectCustomContinue" ||
				param == "CustomDonationBack" ||
				param == "EditDonationsBack" || 
				param == "SelectDonationValueHelp" || 
				param == "SelectDone")
			{
				return true;
			}
			else if (param == "CustomDonationContinue")
			{
				// Continuing a custom item needs a description, a Value whose integer is above
				// zero and a positive total.
				if (CustomDeductionItem != null && !string.IsNullOrEmpty(CustomDeductionItem.Description) && ((int)CustomDeductionItem.Value > 0 && CustomDeductionItem.Total > 0))
				{
					return true;
				}
			}
			else if (param == "SelectEditDonations")
			{
				return DeductionUserDataList != null && DeductionUserDataList.Count > 0;
			}
            else if (param == "EditDonationsContinue")
            {
                if (DeductionUserDataList != null && DeductionUserDataCloneList != null)
                {
                    // Also notifies the copy's totals, so the summary refreshes whenever command
                    // state is requeried.
                    OnPropertyChanged("UserDataCloneTotal");
                    OnPropertyChanged("UserDataCloneItemCount"); 
                    return true;
                }
            }
			return false;
		}

		private void ExecuteAction(string param)
		{
			if (param == "Home")
			{
				QueryForSave();
				RequestReset(this, new EventArgs());
			}
			else if (param == "SelectPreviousCategory")
			{
				// At a subcategory this goes back to CategoryItem, whose reselection clears
				// SubCategoryItem; at the root CategoryItem is null and the setter ignores it.
				if (CategoryItem != SelectedCategoryItem)
				{
					QueryForSave();
					SelectedCategoryItem = CategoryItem;
				}
			}
			else if (param == "AddDonationsBack")
			{
				DeductionItemsList.Clear();
				RequestReset(this, new EventArgs());
			}
			else if (param == "AddDonationsContinue")
			{
				AddItems(true);
			}
			else if (param == "SelectCustomContinue")
			{
				QueryForSave();
				CustomDeductionItem = new CustomDeductionItem();
				ControlContent = new AddCustomItemView();
			}
			else if (param == "CustomDonationBack")
			{
				RequestReset(this, new EventArgs());
			}
			else if (param == "CustomDonationContinue")
			{
				// Quantity and price go into the high or medium slot chosen by Value; the row is
				// added only if it passes the custom limit.
				DeductionsUserData d = new DeductionsUserData();
				d.Custom = true;
				d.Description = CustomDeductionItem.Description + " (custom item)";
				if (CustomDeductionItem.Value == ValueType.High)
				{
					d.HighQuantity = CustomDeductionItem.Quantity.ToString();
					d.HighValue = CustomDeductionItem.Price.ToString();
				}
				else if (CustomDeductionItem.Value == ValueType.Medium)
				{
					d.MediumQuantity = CustomDeductionItem.Quantity.ToString();
					d.MedValue = CustomDeductionItem.Price.ToString();
				}
				if (ValidateDedcutionsUserData(d))
				{
					DeductionUserDataList.Add(d);
					DataChanged = true;
					RequestReset(this, new EventArgs());
				}
			}
			else if (param == "SelectEditDonations")
			{
				QueryForSave();
				// Edits work on deep copies, so EditDonationsBack can discard them.
				DeductionUserDataCloneList = new ObservableCollection<DeductionsUserData>();
				foreach (DeductionsUserData d in DeductionUserDataList)
				{
					DeductionsUserData copy = DeepCopy(d);
					DeductionUserDataCloneList.Add(copy);
				}
				ControlContent = new EditDonationsView();
			}
			else if (param == "EditDonationsBack")
			{
				RequestReset(this, new EventArgs());
			}
			else if (param == "EditDonationsContinue")
			{
				// Commits the edited copies as the real list; DataChanged is set even if nothing
				// was edited.
				DeductionUserDataList = DeductionUserDataCloneList;
				DataChanged = true;
				RequestReset(this, new EventArgs());
			}
			else if (param == "SelectDonationValueHelp")
			{
				HelpWindow help = new HelpWindow();
				help.ShowDialog();
			}
			else if (param == "SelectDone")
			{
				// Marking the dialog as saved makes CanClose skip its warning; Close then persists
				// only if data changed.
				SaveButtonClicked = true;
				Close(DataChanged, DeductionUserDataList);
			}
		}
	}
}
