/*
 * Shows one radio button for each AutomaticUpdateSetting value, with the stored value checked.
 * When OK is clicked, it writes the chosen value back to the model. Model must be set before
 * ApplySkin runs, because ApplySkin reads the current setting; CopySkin sets it in that order.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Lets the user choose how far the update client goes on its own, and keeps the choice in
    /// the model.
    /// </summary>
    public class SetAutomaticUpdateSettingForm : BaseForm
    {
        private readonly FlowLayoutPanel mOptionsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10), WrapContents = false };
        private readonly Button mOkButton = new Button { DialogResult = DialogResult.OK, AutoSize = true };
        private readonly Button mCancelButton = new Button { DialogResult = DialogResult.Cancel, AutoSize = true };

        public SetAutomaticUpdateSettingForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            // A right-to-left flow puts the first-added Cancel button at the far right, with OK to
            // its left.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Padding = new Padding(5) };
            buttons.Controls.Add(mCancelButton);
            buttons.Controls.Add(mOkButton);
            Controls.Add(mOptionsPanel);
            Controls.Add(buttons);
            AcceptButton = mOkButton;
            CancelButton = mCancelButton;
            // Saving happens only on OK. Cancel leaves the model as it was, and each button's
            // DialogResult ends a dialog shown with ShowDialog.
            mOkButton.Click += (s, e) => Model.AutomaticUpdateSetting = SelectedSetting;
        }

        public AutomaticUpdateSetting SelectedSetting
        {
            get
            {
                foreach (Control control in mOptionsPanel.Controls)
                {
                    RadioButton option = control as RadioButton;
                    if (option != null && option.Checked)
                    {
                        // Tag holds the enum value that ApplySkin set for this option.
                        return (AutomaticUpdateSetting)option.Tag;
                    }
                }
                // With no option checked, the stored setting is returned, so OK writes the
                // unchanged value back.
                return Model.AutomaticUpdateSetting;
            }
        }

        public override void ApplySkin(UXDialogData dialogData)
        {
            base.ApplySkin(dialogData);
            CultureInfo culture = new CultureInfo(ProductLocale);
            Text = DisplayName + " - " + UXResourceManager.GetString("Updater", culture);
            mOkButton.Text = UXResourceManager.GetString("OkButtonText", culture);
            mCancelButton.Text = UXResourceManager.GetString("CancelButtonText", culture);
            mOkButton.FlatStyle = mCancelButton.FlatStyle = BaseFlatStyle;
            // Clearing first keeps a second ApplySkin call from adding a duplicate set of options.
            mOptionsPanel.Controls.Clear();
            AutomaticUpdateSetting current = Model.AutomaticUpdateSetting;
            // Enum.GetValues returns the values in numeric order, so the options run from Disabled
            // down to AutoInstall. Each resource key follows the value's name, for example
            // AutomaticUpdateSettingAutoCheckOptionText.
            foreach (AutomaticUpdateSetting setting in Enum.GetValues(typeof(AutomaticUpdateSetting)))
            {
                mOptionsPanel.Controls.Add(new RadioButton
                {
                    Text = UXResourceManager.GetString("AutomaticUpdateSetting" + setting + "OptionText", culture),
                    Tag = setting,
                    Checked = setting == current,
                    AutoSize = true
                });
            }
        }
    }
}
