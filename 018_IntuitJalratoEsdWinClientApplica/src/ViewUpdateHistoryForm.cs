/*
 * Shows a dialog with two tabs of update history and fills each from Model at a different time. On
 * Load, LoadCurrentlyInstalledUpdates builds one RecentUpdatePanel per installed update, newest
 * first, in the first tab. The first time the second tab is selected, LoadDetailedUpdateHistory
 * turns every UpdateActivity into a coloured ListView row, and the mDetailedUpdateHistoryLoaded
 * flag stops it from loading twice. ApplySkin localises the text, sets colours and the theme, and
 * writes the last-check date. Column clicks re-sort rows through DetailsViewSorter, Ctrl+C copies
 * a row, and the remaining handlers send diagnostics, open help and close the form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.BusinessLogic;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
	public partial class ViewUpdateHistoryForm : BaseForm
	{
		// *** Static Fields ***
		private static readonly ClientLogger sLogger = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		
		// *** Private Fields ***
		private bool mDetailedUpdateHistoryLoaded;
		
		#region Construction
		
		/// <summary>
		/// Creates a new view update history form
		/// </summary>
		public ViewUpdateHistoryForm()
		{
			// Builds the controls and wires the event handlers defined in the designer part; the
			// visible text there is placeholder English until ApplySkin replaces it.
			InitializeComponent();
		}
		
		#endregion
		
		#region Methods
		
		
		/// <summary>
		/// Applies the current skin to the non-static elements of the form
		/// </summary>
		public override void ApplySkin(Intuit.Jalrato.Esd.WinClient.Api.Internal.UX.UXDialogData dialogData)
		{
			// Paired with the ResumeLayout at the end, so the many text and font changes below
			// cause one layout pass instead of one per change.
			mMainTableLayoutPanel.SuspendLayout();
			
			// Runs the base skinning first; every property set after this call in this method
			// therefore replaces whatever the base applied to the same control.
			base.ApplySkin(dialogData);
			
			// Title is "<DisplayName> - <localised Updater string>".
			this.Text = DisplayName + " - " + UXResourceManager.GetString("Updater", new CultureInfo(ProductLocale));
			
			// Set the banner image:
			mBannerImagePictureBox.Image = BannerImage;
			
			// Load last check for updates date
			LoadCheckForUpdatesDate();
			
			// Set up currently installed updates tab
			mUpdatesCurrentlyInstalledTab.Text = UXResourceManager.GetString("UpdatesCurrentlyInstalled", new CultureInfo(ProductLocale));
			// The border panel behind this one is ControlDark with 1 pixel of padding, so that
			// colour shows as a thin frame around this highlight-coloured area.
			mInstalledUpdatesPanel.BackColor = HighlightColor;
			// The link is hidden again in LoadCurrentlyInstalledUpdates, which runs on Load after
			// skinning.
			mHowToLabel.Text = UXResourceManager.GetString("HowToUninstallUpdatesLinkLabelText", new CultureInfo(ProductLocale));
			
			// Set up detailed update history tab; data is not loaded until/unless user goes to tab
			mDetailedUpdateHistoryTab.Text = UXResourceManager.GetString("DetailedUpdateHistory", new CultureInfo(ProductLocale));
			// Gives the details list the same highlight background as the installed-updates panel.
			mDetailsView.BackColor = HighlightColor;
			mSendDiagnosticInformationDetailsLabel.Text = UXResourceManager.GetString("SendDiagnosticInformationDetails", new CultureInfo(ProductLocale));
			mSendDiagnosticInformationButton.FlatStyle = BaseFlatStyle;
			mSendDiagnosticInformationButton.Text = UXResourceManager.GetString("SendDiagnosticInformation", new CultureInfo(ProductLocale));
			
			// Close button:
			mCloseButton.Text = UXResourceManager.GetString("CloseButtonText", new CultureInfo(ProductLocale));
			
			// The close button uses a bold font and has a flatter style if not using the Native theme:
			if (dialogData.UXSettings.ApplicableUXSettings.Theme == Intuit.Jalrato.Esd.WinClient.Api.UXSettingsDescriptor.UXTheme.Native)
			{
				// In the Native theme the primary-button styling is delegated to ThemeUtilities,
				// and the button keeps its own font.
				ThemeUtilities.StylePrimaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mCloseButton);
			}
			else
			{
				// Other themes share the form's flat style and bold font.
				mCloseButton.FlatStyle = BaseFlatStyle;
				mCloseButton.Font = BoldFont;
			}
			
			// If the mCloseButton had the focus at design time it will no longer have it because Visual Studio
			// does something that changes the tab order.  Re-setting the focus fixes this.
			mCloseButton.Select();
			// Closes the SuspendLayout taken at the start of this method.
			mMainTableLayoutPanel.ResumeLayout();
		}
		#endregion
		
		#region Events
		
		
		
		#region Form Events
		
		/// <summary>
		/// Called when form is initially loaded.  Loads currently installed updates.
		/// </summary>
		private void ViewUpdateHistoryForm_Load(object sender, EventArgs e)
		{	
			// Only the first tab is filled here; the detailed history waits for the tab switch
			// handler.
			sLogger.Debug("Form loading");					
			LoadCurrentlyInstalledUpdates();
		}
		
		#endregion
		
		
		#region Control Events
		/// <summary>
		/// The sorter keeps the clicked column and direction between clicks. At first its Column is
		/// 0 and Ascending is false, so a first click on Date/Time flips it to ascending. A click
		/// on Event sets Column 1 and descending order.
		/// </summary>
		private void mDetailsView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// This cast only holds once LoadDetailedUpdateHistory has installed a
			// DetailsViewSorter, which happens before any rows exist to click.
			DetailsViewSorter sorter = (DetailsViewSorter)mDetailsView.ListViewItemSorter;
			
			// Clicking the column already in use reverses the order.
			if (sorter.Column == e.Column)
			{
				sorter.Ascending = !sorter.Ascending;
			}
			else
			{
				// A newly chosen column always starts in descending order.
				sorter.Ascending = false;
				sorter.Column = e.Column;
			}
			
			// Re-sorts every item with the updated sorter. Column 0 compares EndDateTime from each
			// item's Tag, so dates sort in time order rather than by their display text.
			mDetailsView.Sort();
		}
		#endregion
		
		#endregion
		
		#region Private Methods
		
		/// <summary>
		/// Loads the detailed update history information into the appropriate grid
		/// </summary>
		private void LoadDetailedUpdateHistory()
		{
			// If any step throws, the error is logged and rethrown, and
			// mDetailedUpdateHistoryLoaded is not set.
			try
			{
				// Prevent concurrent access
				lock (this)
				{
				      
// If the update history has been loaded then go no further
					if (mDetailedUpdateHistoryLoaded)
					{
						// A second call after a successful load does nothing.
						return;
					}
					mDetailsView.SuspendLayout();
					mDetailedUpdateHistoryTab.SuspendLayout();
					// Load detailed update history
					mDetailsView.ListViewItemSorter = new DetailsViewSorter();
					// All three filter arguments are passed as null.
					ReadOnlyCollection<UpdateActivity> updateActivities = Model.GetUpdateHistory(null, null, null);
					
					
					sLogger.Debug("before updateActivities");
					
					foreach (UpdateActivity updateActivity in updateActivities)
					{
						// ProcessActivity supplies the three cell texts (date/time, event,
						// details), in the same order as the designer's three columns.
						ListViewItem item = ProcessActivity(updateActivity);
						// DetailsViewSorter casts Tag to UpdateActivity when sorting on column 0,
						// so every row must carry its activity here.
						item.Tag = updateActivity;
						// Failed activities stand out as bold red; successful ones use the form's
						// own colour and font, which ApplySkin may have changed.
						if (!updateActivity.IsSuccessful)
						{
							item.ForeColor = Color.Red;
							item.Font = BoldFont;
						}
						else
						{
							item.ForeColor = ForeColor;
							item.Font = Font;
						}
						mDetailsView.Items.Add(item);
					}
					
					sLogger.Debug("after updateActivities");
					
					
					// Localise the column headings:
					mDateTimeColumn.Text = UXResourceManager.GetString("DateTimeColumn", new CultureInfo(ProductLocale));
					// Headings are localised here, not in ApplySkin, because this runs only when
					// the tab is first shown.
					mEventColumn.Text = UXResourceManager.GetString("EventColumn", new CultureInfo(ProductLocale));
					mDetailsColumn.Text = UXResourceManager.GetString("DetailsColumn", new CultureInfo(ProductLocale));
					
// Size the columns to fit their content:
					if (updateActivities.Count > 0)
					{
						// With rows present each column fits its widest cell. With none, the
						// header size keeps the designer's narrow widths (12, 20 and 20 pixels)
						// from hiding the headings.
						mEventColumn.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
						mDateTimeColumn.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
						mDetailsColumn.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
					}
					else
					{
						mEventColumn.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
						mDateTimeColumn.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
						mDetailsColumn.AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
					}
					mDetailsView.ResumeLayout();
					mDetailedUpdateHistoryTab.ResumeLayout();
					
					// Set only at the end, so it is true only after the whole list has been built.
					mDetailedUpdateHistoryLoaded = true;
				}
			}
			catch (Exception exception)
			{
				sLogger.Error("LoadDetailedUpdateHistory: " , exception);
				throw;
			}
		}
		/// <summary>
		/// 
		/// Process update activity
		/// </summary>
		/// <param name="update">the activity to handle</param>
		/// <returns>the listview item to add</returns>
		private ListViewItem ProcessActivity(UpdateActivity update)
		{
			try
			{
				sLogger.Debug("before get display title in ProcessActivity");
				
				// Short date and time use the thread's current culture, while the event and
				// details text use ProductLocale.
				String dateTime = update.EndDateTime.ToShortDateString() + " " + update.EndDateTime.ToShortTimeString();
				String eventDescription, details;
				String packageDisplayTitle = String.Empty;
				// At most one of these casts is used: the if/else chain below tests install first,
				// then download, then check.
				InstallUpdateActivity installActivity = update as InstallUpdateActivity;
				DownloadUpdateActivity downloadActivity = update as DownloadUpdateActivity;
				CheckForUpdatesActivity checkForUpdatesActivity = update as CheckForUpdatesActivity;
				
				
				// Get localised display title.
				// this is needed because of API bug. Details.UpdatePackage contains localisation only for language it 
				// was originally installed. Have to do extra check on installed package
				if ((installActivity != null || downloadActivity != null) && update.UpdatePackage != null)
				{
					sLogger.Debug("getting localised display title.");
					
					if (update.UpdatePackage.LocalizedDisplayTitle != null && update.UpdatePackage.LocalizedDisplayTitle.Length > 0)
					{
						// Takes the first localised title whose Locale equals ProductLocale and
						// falls back to DisplayTitle when none matches.
						List<Intuit.Jalrato.Esd.Core.Portable.Definitions.LocalizedText> displayLocalization = (from x in update.UpdatePackage.LocalizedDisplayTitle where x.Locale == ProductLocale select x).ToList();
						if (displayLocalization != null && displayLocalization.Count > 0)
						{
							packageDisplayTitle = displayLocalization[0].Text;
						}
						else
						{
							packageDisplayTitle = update.UpdatePackage.DisplayTitle;
						}
					}
					else
					{
						sLogger.Debug("localised display title not found. setting to default displayTitle");
						
						packageDisplayTitle = update.UpdatePackage.DisplayTitle;
					}
				}
				
				if (installActivity != null)
				{
					
					sLogger.Debug("before installActivity");
					
					if (update.IsSuccessful)
					{
						eventDescription = UXResourceManager.GetString("InstallSucceeded", new CultureInfo(ProductLocale));
						details = packageDisplayTitle;
					}
					else
					{
						eventDescription = UXResourceManager.GetString("InstallFailed", new CultureInfo(ProductLocale));
						// ResultCode is nullable, and a code is appended only when present. For
						// code 5 the text reads "<InstallFailed> (<Error> 5)".
						if (update.ResultCode != null)
						{
							eventDescription += " (" + UXResourceManager.GetString("Error", new CultureInfo(ProductLocale)) + " " + update.ResultCode.Value + ")";
						}
						// Failed rows put the localised error message after the package title,
						// separated by " - ".
						details = packageDisplayTitle + " - " + ViewerUtilities.LocaliseErrorMessage(update.ErrorMessage);
					}
					sLogger.Debug("after installActivity");
					
				}
				
				else
				if (downloadActivity != null)
				{
					sLogger.Debug("before downloadActivity");
					
					if (update.IsSuccessful)
					{
						eventDescription = UXResourceManager.GetString("DownloadSucceeded", new CultureInfo(ProductLocale));
						details = packageDisplayTitle;
					}
					else
					{
						eventDescription = UXResourceManager.GetString("DownloadFailed", new CultureInfo(ProductLocale));
						if (update.ResultCode != null)
						{
							eventDescription += " (" + UXResourceManager.GetString("Error", new CultureInfo(ProductLocale)) + " " + update.ResultCode.Value + ")";
						}
						details = packageDisplayTitle + " - " + ViewerUtilities.LocaliseErrorMessage(update.ErrorMessage);
					}
					
					sLogger.Debug("after downloadActivity ");
					
				}
				
				else
				if (checkForUpdatesActivity != null)
				{
					sLogger.Debug("before checkForUpdatesActivity");
					if (update.IsSuccessful)
					{
						eventDescription = UXResourceManager.GetString("ProcessActivityServerCheckSucceeded", new CultureInfo(ProductLocale));
						details = UXResourceManager.GetString("ProcessActivityServerCheckSucceeded", new CultureInfo(ProductLocale));
					}
					else
					{
						eventDescription = UXResourceManager.GetString("ProcessActivityServerCheckFailed", new CultureInfo(ProductLocale));
						if (update.ResultCode != null)
						{
							eventDescription += " (" + UXResourceManager.GetString("Error", new CultureInfo(ProductLocale)) + " " + update.ResultCode.Value + ")";
						}
						// The raw ErrorMessage is used here, without the ViewerUtilities
						// localisation used for installs and downloads.
						details = update.ErrorMessage;
					}
					
					sLogger.Debug("before checkForUpdatesActivity");
					
				}
				
				else
				{
					// Any other activity type aborts the whole detailed-history load, because the
					// exception is rethrown below and again by LoadDetailedUpdateHistory.
					throw new NotImplementedException("Unsupported activity type: " + (update).GetType().ToString());
				}
				
				sLogger.Debug("after get display title in ProcessActivity");
				
				return new ListViewItem(new string[] { dateTime, eventDescription, details });
			}
			catch (Exception exception)
			{
				sLogger.Error("ProcessActivity : " , exception);
				throw;
			}
		}

		/// <summary>
		/// Loads currently installed updates into the appropriate panel
		/// </summary>
		private void LoadCurrentlyInstalledUpdates()
		{
			try
			{
				sLogger.Debug("before LoadCurrentlyInstalledUpdates");
				
				mInstalledUpdatesPanel.SuspendLayout();
				mCurrentUpdatesTableLayoutPanel.SuspendLayout();
				
				bool showHowToLabel = false;
				
				// Arrives already ordered newest first.
				Collection<InstallUpdateActivity> installUpdateActivites = GetCurrentlyInstalledUpdates();
				
				sLogger.Debug("LoadCurrentlyInstalledUpdates");
				
				// An empty result shows a single localised "None" label instead of update panels.
				if (installUpdateActivites.Count == 0)
				{
					Label noneLabel = new Label();
					noneLabel.Margin = new Padding(5);
					noneLabel.Text = UXResourceManager.GetString("None", new CultureInfo(ProductLocale));
					mInstalledUpdatesPanel.Controls.Add(noneLabel);
				}
				else
				{
					// Subtracts 2 for the border panel's 1-pixel padding on each side and 10 for
					// each update panel's 5-pixel margin on each side. It also reserves room for a
					// vertical scroll bar. With the designer's 544-pixel width and a 17-pixel
					// scroll bar, the result is 515.
					int textLabelWidth = mInstalledUpdatesBorderPanel.ClientSize.Width - 2 - 10 - SystemInformation.VerticalScrollBarWidth;
					
					sLogger.Debug(" LoadCurrentlyInstalledUpdates");
					
					foreach (InstallUpdateActivity updateActivity in installUpdateActivites)
					{
						// The second argument tells each panel whether it is the only installed
						// update.
						RecentUpdatePanel recentUpdatePanel = new RecentUpdatePanel(updateActivity, installUpdateActivites.Count == 1);
						recentUpdatePanel.Font = Font;
						recentUpdatePanel.ForeColor = ForeColor;
						recentUpdatePanel.Margin = new Padding(5);
						
						// Equal minimum and maximum widths fix the panel's width, and a height of
						// 0 leaves its height free to grow with its text.
						recentUpdatePanel.MaximumSize = new Size(textLabelWidth, 0);
						recentUpdatePanel.MinimumSize = new Size(textLabelWidth, 0);
						
						mInstalledUpdatesPanel.Controls.Add(recentUpdatePanel);
						// A flow break after every panel stacks them in a single column, even when
						// two would fit side by side.
						mInstalledUpdatesPanel.SetFlowBreak(recentUpdatePanel, true);
						
						sLogger.Debug(" LoadCurrentlyInstalledUpdates ");
						
					}
				}
				
				if (!showHowToLabel)
				{
					mHowToLabel.Visible = false;
				}
				
				mInstalledUpdatesPanel.ResumeLayout();
				mCurrentUpdatesTableLayoutPanel.ResumeLayout();
				
				sLogger.Debug("after LoadCurrentlyInstalledUpdates");
			}
			catch (Exception exception)
			{
				sLogger.Error("LoadCurrentlyInstalledUpdates:" , exception);
				throw;
			}
		}
		
		/// <summary>
		/// Loads the date of the last check for updates with the appropriate panel
		/// </summary>
		private void LoadCheckForUpdatesDate()
		{
			try
			{
				
				sLogger.Debug("before LoadCheckForUpdatesDate");
				
				Intuit.Jalrato.Esd.WinClient.Api.Configuration.Settings settings = Intuit.Jalrato.Esd.WinClient.Api.Configuration.ConfigurationManager.GetSettings(ApplicationId);
				DateTime? lastCheck = settings.LastServerCheck;
				
				if (lastCheck != null)
				{
					// Builds the date by hand: day number, the month name in ProductLocale, then
					// the year. Day 7 of month 3 becomes "7 <month 3 name> <year>".
					string lastCheckDateString = lastCheck.Value.Day.ToString() + " " + lastCheck.Value.ToString("MMMM", new CultureInfo(ProductLocale)) + " " + lastCheck.Value.Year.ToString();
					// The time part comes from ToShortTimeString and so follows the thread's
					// current culture.
					mMostRecentCheckDescriptionLabel.Text = UXResourceManager.GetString("MostRecentCheckForUpdatesLabel", new CultureInfo(ProductLocale)) + " " + lastCheckDateString
					+ " " + lastCheck.Value.ToShortTimeString();
				}
				else
				{
					// A null LastServerCheck is shown as the localised "Never".
					mMostRecentCheckDescriptionLabel.Text = UXResourceManager.GetString("MostRecentCheckForUpdatesLabel", new CultureInfo(ProductLocale))
					+ " " + UXResourceManager.GetString("Never", new CultureInfo(ProductLocale));
				}
				
				sLogger.Debug("after LoadCheckForUpdatesDate");
			}
			catch (Exception exception)
			{
				sLogger.Error("LoadCheckForUpdatesDate: ", exception);
				throw;
			}
		}

		private void mSendDiagnosticInformationButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Disabling the button and showing the wait cursor before the call stops a second
				// click while diagnostics are being sent.
				mSendDiagnosticInformationButton.Enabled = false;
				this.UseWaitCursor = true;
				// Lets the disabled button and the wait cursor repaint before SendDiagnostics
				// blocks the UI thread.
				System.Windows.Forms.Application.DoEvents();
				SendDiagnostics(null);
				
			}
			catch (Exception exception)
			{
				sLogger.Error("Failed to send diagnostic information." , exception);
				throw;
			}
			finally
			{
				// Restores the button and cursor even when sending throws.
				this.UseWaitCursor = false;
				mSendDiagnosticInformationButton.Enabled = true;
			}
		}
		#endregion

		private void mHowToLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShowHelpTopic(HelpTopic.UninstallingUpdates);
		}
		
		private void mCloseButton_Click(object sender, EventArgs e)
		{
			// Disabling first ignores further clicks while the form closes. Enter and Esc also
			// route here, because the designer makes this button both AcceptButton and
			// CancelButton.
			mCloseButton.Enabled = false;
			Close();
		}
		/// <summary>
		/// Gets a descending order sorted list of installed update activities 
		/// </summary>
		/// <returns>currently installed update activities, most recent first</returns>
		private Collection<InstallUpdateActivity> GetCurrentlyInstalledUpdates()
		{
			try
			{
				sLogger.Debug("before GetCurrentlyInstalledUpdates ");
				
				// The read-only result is copied into a Collection so it can be reordered in place
				// below.
				ReadOnlyCollection<InstallUpdateActivity> readOnlyCurrentlyInstalledUpdate = Model.GetCurrentlyInstalledUpdates(true);
				Collection<InstallUpdateActivity> currentlyInstalledUpdate = new Collection<InstallUpdateActivity>();
				foreach (InstallUpdateActivity activity in readOnlyCurrentlyInstalledUpdate)
				{
					currentlyInstalledUpdate.Add(activity);
				}
				
				
				sLogger.Debug(" GetCurrentlyInstalledUpdates" );
				
				// Selection sort, newest EndDateTime first. An empty or one-item list skips the
				// loop. For end times Jan, Mar, Feb, pass 0 moves Mar to the front, giving Mar,
				// Jan, Feb, and pass 1 moves Feb up, giving Mar, Feb, Jan.
				for (int i = 0; i < currentlyInstalledUpdate.Count - 1; i++)
				{
					int max = i;
					DateTime maxDate = currentlyInstalledUpdate[i].EndDateTime;
					for (int j = i + 1; j < currentlyInstalledUpdate.Count; j++)
					{
						// The strict comparison keeps the earliest of several equal end times at
						// the front.
						if (currentlyInstalledUpdate[j].EndDateTime.CompareTo(maxDate) > 0)
						{
							max = j;
							maxDate = currentlyInstalledUpdate[j].EndDateTime;
						}
					}
					
					sLogger.Debug(" GetCurrentlyInstalledUpdates");
					
					if (max != i)
					{
						// Removing and re-inserting shifts the items in between down by one
						// instead of swapping, so their relative order is kept.
						InstallUpdateActivity maxActivity = currentlyInstalledUpdate[max];
						currentlyInstalledUpdate.RemoveAt(max);
						currentlyInstalledUpdate.Insert(i, maxActivity); ;
					}
				}
				
				sLogger.Debug(" GetCurrentlyInstalledUpdates ");
				
				return currentlyInstalledUpdate;
				
			}
			catch (Exception exception)
			{
				sLogger.Debug("GetCurrentlyInstalledUpdates: " , exception);
				throw;
			}
			
		}

		private void ViewUpdateHistoryForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Forces OK whatever the close reason, including the title-bar close box.
			DialogResult = DialogResult.OK;
			sLogger.Debug(string.Format("Form closing with DialogResult: '{0}', CloseReason: '{1}'", DialogResult, e.CloseReason));
		}

		private void ViewUpdateHistoryForm_ResizeBegin(object sender, EventArgs e)
		{
			// Paired with ResumeLayout in ResizeEnd, so layout runs once when the drag finishes
			// instead of on every step.
			SuspendLayout();
		}
		
		private void ViewUpdateHistoryForm_ResizeEnd(object sender, EventArgs e)
		{
			ResumeLayout();
		}
		
		private void mViewUpdateHistoryTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// If the user switches to the detailed update history tab and we haven't loaded it yet, then do so.
			if (mViewUpdateHistoryTabControl.SelectedIndex == 1 && !mDetailedUpdateHistoryLoaded)
			{
				LoadDetailedUpdateHistory();
			}
		}
		
		private void mDetailsView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			try
			{
				// Check for Control + C:
				if (e.Control && e.KeyCode == Keys.C && mDetailsView.SelectedItems.Count == 1)
				{
					
					// Make a big string containing the data in the row
					StringBuilder sb = new StringBuilder();
					// Joins the date/time, event and details cells with tab separators.
					for (int j = 0; j < mDetailsView.SelectedItems[0].SubItems.Count; j++)
					{
						sb.Append(mDetailsView.SelectedItems[0].SubItems[j].Text + "\t");
					}
					
					try
					{
						// Trim removes the trailing tab, and any spaces at either end, before
						// copying.
						Clipboard.SetText(sb.ToString().Trim(), TextDataFormat.UnicodeText);
					}
					catch (Exception exception)
					{
						// Clipboard failures are logged and swallowed, so a copy that fails does
						// not end the key handling with an exception.
						sLogger.Error("Failed to copy text to clipboard.", exception);
					}
				}
			}
			catch (Exception exception)
			{
				sLogger.Debug("mDetailsView_PreviewKeyDown: " , exception);
				throw;
			}
		}
	}
}
