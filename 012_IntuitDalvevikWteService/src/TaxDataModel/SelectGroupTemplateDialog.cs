/*
 * Lists the presenter's group templates, one row each with a display name and a TaxYear.Version
 * string, keeping the template in the row's Tag. Start, a row double-click and the internal
 * automation methods all end in okButton_Click, which reads the selected row's Tag into
 * myGroupTemplate and closes with DialogResult.OK. Selection changes keep Start enabled only while
 * a row is selected.
 */
namespace Intuit.Dalvevik.Wte.Service.TaxDataModel
{
   using System;
   using System.Globalization;
   using System.Windows.Forms;
   using Infragistics.Win.UltraWinListView;

   /// <summary>
   /// Dialog that allows the user to select from the list of available 
   /// Group Templates
   /// </summary>
   ///-----------------------------------------------------------------------
   public partial class SelectGroupTemplateDialog : Form
   {
      #region Constructors :
      /// <summary>
      /// Supplies the templates, read once while the rows are built.
      /// </summary>
      TaxReturnPresenter myPresenter;
      /// <summary>
      /// Backs Template; null until a row is confirmed or set, except when exactly one template is
      /// listed.
      /// </summary>
      GroupTemplate myGroupTemplate;
      public SelectGroupTemplateDialog(TaxReturnPresenter presenter)
      {
         myPresenter = presenter;
         SelectGroupTemplateDialogInit();
      }

      /// <summary>
      /// Falls back to a new TaxReturnPresenter when none is supplied.
      /// </summary>
      public SelectGroupTemplateDialog()
      {
         myPresenter = new TaxReturnPresenter();
         SelectGroupTemplateDialogInit();
      }
      /// <summary>
      /// Needs myPresenter assigned first, since it reads myPresenter.GroupTemplates.
      /// </summary>
      private void SelectGroupTemplateDialogInit()
      {
         this.InitializeComponent();//initialize the controls
         
         string lblStrToDisplay;
         string strTaxyrVer;
        
         foreach (GroupTemplate groupTemplate in myPresenter.GroupTemplates)
         {
            // The name falls back from Title to LongName to ShortName, skipping null or empty
            // values; with none of them the row shows RuntimeId and Id joined by a colon.
            if (!string.IsNullOrEmpty(groupTemplate.Title))
            {
               lblStrToDisplay = groupTemplate.Title;
            }
            else if (!string.IsNullOrEmpty(groupTemplate.LongName))
            {
               lblStrToDisplay = groupTemplate.LongName;
            }
            else if (!string.IsNullOrEmpty(groupTemplate.ShortName))
            {
               lblStrToDisplay = groupTemplate.ShortName;
            }
            else
            {
               lblStrToDisplay = groupTemplate.RuntimeId + ":" + groupTemplate.Id;
            }
            // Fills the Version column, e.g. TaxYear 10 and Version 2 give "10.2".
            strTaxyrVer = string.Format(CultureInfo.CurrentCulture,
                                        "{0}.{1}",
                                        groupTemplate.TaxYear,
                                        groupTemplate.Version);
            UltraListViewItem lvItem = new UltraListViewItem(lblStrToDisplay, new object[] { strTaxyrVer });
            // Template, SelectedItem and okButton_Click use this Tag to map a row back to its
            // template.
            lvItem.Tag = groupTemplate;
            groupTemplateList.Items.Add(lvItem);
         }
          
        //  if there is only one template, let's assume that is the only one the user will choose
         if (groupTemplateList.Items.Count == 1)
         {
            // Setting Template also selects the row, so Template returns the single template even
            // before Start is pressed.
            Template = myGroupTemplate = (GroupTemplate)groupTemplateList.Items[0].Tag;
         }
         if (this.groupTemplateList.Items.Count > 0)
         {
            this.groupTemplateList.SelectedItems.Add(this.groupTemplateList.Items[0]);
         }
         else
         {
            // With no rows, Start stays disabled.
            this.okButton.Enabled = false;
         }
      }

      #endregion Constructors

      #region Accessors :

      /// <summary>
      /// gets/sets the selected group tempate
      /// </summary>
      public GroupTemplate Template
      {
         get { return this.myGroupTemplate; }
         // Selects and stores the first row whose template equals value; if no row matches, the
         // selection and stored template are left unchanged.
         set
         {
            foreach (UltraListViewItem item in this.groupTemplateList.Items)
            {
               GroupTemplate template = item.Tag as GroupTemplate;
               if (template != null && template.Equals(value))
               {
                  this.groupTemplateList.SelectedItems.Clear();
                  this.groupTemplateList.SelectedItems.Add(item);
                  this.myGroupTemplate = template;
                  break;
               }
            }
         }
      }

      #endregion Accessors

      #region Methods :

      // only called by the automation library
      internal void InternalOkClick()
      {
         this.okButton.PerformClick();
      }

      // only called by the automation library
      internal void InternalCancelClick()
      {
         this.cancelButton.PerformClick();
      }

      private void okButton_Click(object sender, EventArgs e)
      {
         
         // With no selected row nothing happens; a row whose Tag is not a GroupTemplate leaves
         // myGroupTemplate null and the dialog open.
         foreach (UltraListViewItem templateItem in this.groupTemplateList.SelectedItems)
         {
            myGroupTemplate = templateItem.Tag as GroupTemplate;
            
            if (myGroupTemplate != null)
            {
               
               DialogResult = DialogResult.OK;
               Close();
            }
         }
      }

      // only called by the automation library
      internal void InternalDoubleClick(GroupTemplate templateItem)
      {
         // clear any previously selected items and select the item  
         // specified by the caller
         this.groupTemplateList.SelectedItems.Clear();
         // Selecting and then calling okButton_Click behaves like a double-click on that row.
         this.SelectedItem = templateItem;
         this.okButton_Click(this.groupTemplateList, new EventArgs());
      }

      private void cancelButton_Click(object sender, EventArgs e)
      {
         DialogResult = DialogResult.Cancel;
         Close();
      }
      #endregion Methods

      #region Accessors

      internal GroupTemplate SelectedItem
      {
         get
         {
            if (groupTemplateList.SelectedItems.Count > 0)
            {
               return groupTemplateList.SelectedItems[0].Tag as GroupTemplate;
            }
            return null;
         }
         // value must not be null, because Equals is called on it; every row whose template it
         // equals is selected.
         set
         {
            // clear any previously selected items
            groupTemplateList.SelectedItems.Clear();

            // loop through all the items in the list and select the
            // ones that match the new one (assuming there is a match)
            foreach (UltraListViewItem item in groupTemplateList.Items)
            {
               GroupTemplate template = item.Tag as GroupTemplate;
               if (value.Equals(template))
               {
                  this.groupTemplateList.SelectedItems.Add(item);
               }
            }
         }
      }

      internal UltraListView InternalTemplateList
      {
         get { return this.groupTemplateList; }
      }

      #endregion Accessors

      /// <summary>
      /// Double-clicking a row confirms it as Start does.
      /// </summary>
      private void groupTemplateList_ItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
      {
         okButton_Click(this.groupTemplateList, new EventArgs());
      }

      private void groupTemplateList_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
      {
         // Start is enabled only while SelectedItem returns a template, so okButton_Click has
         // something to confirm.
         okButton.Enabled = (SelectedItem != null);
      }
   }

}
