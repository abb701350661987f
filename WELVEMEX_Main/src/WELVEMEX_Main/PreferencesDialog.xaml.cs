using System;
using System.Windows;
using System.Windows.Controls;

using ixvevo.BRANEREX.UI.Controls;
using SyreZa;

using HardwareAccess;
using WELVEMEX_LogicLayer;

namespace WELVEMEX_Main
{
    /// <summary>
    /// Interaction logic for PreferencesDialog.xaml
    /// </summary>
    public partial class PreferencesDialog : StyleWindow
    {
        public PreferencesDialog(LogicLayer logic, WAPreferences preferences)
        {
            InitializeComponent();

            logic_ = logic;
            preferences_ = preferences;

            // Keeps the dialog in step if the preferences change elsewhere while it is open.
            preferences_.Changed += new WAPreferences.PreferencesChangedEvent(Preferences_Changed);
            Closed += (sender, e) => preferences_.Changed -= Preferences_Changed;

            Preferences_Changed();

            // size the dialog to fit its content plus some spacing
            PreferencesDialogGrid.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            this.MinWidth = PreferencesDialogGrid.DesiredSize.Width + 50;
            this.MinHeight = PreferencesDialogGrid.DesiredSize.Height + 80;

            this.Width = this.MinWidth;
            this.Height = this.MinHeight;
        }

        /// <summary>
        /// Copies the stored preferences into the check boxes, both on open and whenever
        /// preferences_ raises Changed. It does nothing during a save.
        /// </summary>
        private void Preferences_Changed()
        {
            if (!_currentlySaving)
            {
                checkBoxShowWELVEMEX_Icon.IsChecked = preferences_.ShowSystrayIcon;
                checkBoxStatusChangeMessages.IsChecked = preferences_.ShowStatusChangeMessages;
                checkInitialStatusMessages.IsChecked = preferences_.ShowInitialStatusMessages;
                checkBoxShowIndependentControls.IsChecked = preferences_.ShowIndependentControls;
            }
        }

        private void applyButton_Click(object sender, RoutedEventArgs e)
        {
            // This starts as Ready so that saving without changing independent controls never
            // needs the logic layer's approval.
            ActionAvailabilityType actionAvailabilityType = ActionAvailabilityType.Ready;
            ActionAvailabilityReasonType actionAvailabilityReason = ActionAvailabilityReasonType.Unspecified;

            // An indeterminate (null) box skips the availability check. Convert.ToBoolean then
            // stores it as false.
            if (null != checkBoxShowIndependentControls.IsChecked)
            {
                if (checkBoxShowIndependentControls.IsChecked.Value != preferences_.ShowIndependentControls)
                {
                    // we're making a change of some sort -> let's get availability of said change
                    actionAvailabilityType = logic_.GetActionAvailability(
                        ActionType.ToggleIndependentControl, null, out actionAvailabilityReason);
                }
            }

            if (ActionAvailabilityType.Ready == actionAvailabilityType)
            {
                // While this flag is set, Preferences_Changed leaves the check boxes alone, so a
                // Changed event raised mid-save cannot overwrite choices not yet copied into
                // preferences_.
                _currentlySaving = true;

                preferences_.ShowSystrayIcon = System.Convert.ToBoolean(checkBoxShowWELVEMEX_Icon.IsChecked);
                preferences_.ShowStatusChangeMessages = System.Convert.ToBoolean(checkBoxStatusChangeMessages.IsChecked);
                preferences_.ShowInitialStatusMessages = System.Convert.ToBoolean(checkInitialStatusMessages.IsChecked);
                preferences_.ShowIndependentControls = System.Convert.ToBoolean(checkBoxShowIndependentControls.IsChecked);

                // make sure to write the registry before calling Preferences_Changed(), because Preferences_Changed()
                // will check this boolean to decide whether or not to update the UI... successfully forcing the user
                // to cancel all of his changes if made in this dialog!
                preferences_.WritePreferencesToRegistry();

                _currentlySaving = false;

                // Refreshes once after the flag is cleared, so the boxes match what was actually
                // stored.
                Preferences_Changed();

                DialogResult = true;

                Close();
            }
            else
            {
                // then notify the user that they can't toggle (and revert the check value)
                String notificationMessage = "";
                switch (actionAvailabilityReason)
                {
                    case ActionAvailabilityReasonType.NotAllAdaptersOn:
                        notificationMessage = WELVEMEX_Main.Properties.Resources.OLD_IndyChangeErrorInfo;
                        break;

                    default:
                        notificationMessage = WELVEMEX_Main.Properties.Resources.OLD_IndyChangeErrorInfo;
                        break;
                }

                System.Windows.MessageBox.Show(this, notificationMessage, WELVEMEX_Main.Properties.Resources.APP_TITLE,
                    MessageBoxButton.OK, MessageBoxImage.Hand);

                // This branch is reached only when the box was non-null and differed from the
                // stored value, so flipping it restores the stored setting. The true fallback
                // never applies here.
                checkBoxShowIndependentControls.IsChecked = checkBoxShowIndependentControls.IsChecked.HasValue ? !checkBoxShowIndependentControls.IsChecked.Value : true;
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;

            Close();
        }

        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.ShowHelp(MainWindow.PropertiesHelpId);
        }

        private void aboutButton_Click(object sender, RoutedEventArgs e)
        {
            AboutDialog.Show(this);
        }

        private LogicLayer logic_;
        private WAPreferences preferences_;

        private bool _currentlySaving;
    }
}
