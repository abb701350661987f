using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using HardwareAccess;
using SyreZa;
using ixvevo.BRANEREX.UI.Controls;

using WELVEMEX_LogicLayer;

namespace WELVEMEX_Main
{
    /// <summary>
    /// MainWindow class responsible for the maind GUI of the IXVEVO Wireless Assistant.
    /// </summary>
    public partial class MainWindow : StyleWindow
    {
        #region Identifiers

        public const int PropertiesHelpId = 15;

        #endregion

        #region Construction

        public MainWindow()
        {
            InitializeComponent();

            //override closing message
            this.Closing += new System.ComponentModel.CancelEventHandler(MainWindow_Closing);
            this.Closed += new System.EventHandler(MainWindow_Closed);
            AddF1Handler();

            //create watchdog timeout for heartbeat
            _watchdogTimer = new System.Windows.Forms.Timer();
            // A WinForms timer ticks on the UI thread, so the handler can read IsVisible directly.
            // It starts at construction, before Initialize, and keeps running while the window is
            // hidden.
            _watchdogTimer.Interval = 15 * 1000; // call watchdog timeout every 15 seconds
            _watchdogTimer.Tick += OnWatchdogTimeout;
            _watchdogTimer.Start();
        }

        public void Initialize(LogicLayer logic, WAPreferences preferences)
        {
            try
            {
                _assembly = Assembly.GetExecutingAssembly();

                //icon image
                _imageStream = _assembly.GetManifestResourceStream("WELVEMEX_Main.Images.Icons.WA_tray_32_on.ico");

                this.Icon = BitmapFrame.Create(_imageStream);
            }
            catch (Exception)
            {
                // The original exception is discarded, so the caller sees only this message and
                // never the underlying resource failure.
                throw new Exception("Error accessing assembly resources.");
            }

            logic_ = logic;
            logic_.ActionsAvailabilityChanged += new WELVEMEX_LogicLayer.LogicLayer.ActionsAvailabilityChangedEvent(LogicLayer_ActionsAvailabilityChanged);
            logic_.CriticalHardwareError += new WELVEMEX_LogicLayer.LogicLayer.CriticalHardwareErrorEvent(LogicLayer_CriticalHardwareError);

            //notify the "Turn All On/Off" buttons come ActionsAvailabilityChanged, it's the best 
            //spot to deal with "disabling" loosing focus on keyboard
            logic_.AdaptersChanged += delegate()
            {
                // Moving focus to the properties button keeps keyboard focus from being left on a
                // Turn All button that gets disabled.
                propertiesBtn.Focus();
            };

            preferences_ = preferences;

            systray_ = new Systray(this, logic_, preferences_);
            toasterPopup_ = new ToasterPopup(logic_,preferences_);

            listDeviceStatus_.Initialize( logic_, preferences_ );

            initialized_ = true;
        }

        #endregion Construction

        #region Methods

        public void ShowImpl(bool hidden)
        {
            // Without Initialize, logic_ and the systray do not exist. The window is shown first
            // so the error box has a visible parent, and then the application shuts down.
            if (!initialized_)
            {
                this.Show();
                Logger.WriteError("MainWindow.ShowImpl; not initialized, closing application...");
                MessageBox.Show(WELVEMEX_Main.Properties.Resources.ERROR_UPDATE_DATA_FAILURE, WELVEMEX_Main.Properties.Resources.APP_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand);
                Application.Current.Shutdown();
                return;
            }
            if (hidden)
                this.MinimizeAndHide();
            else
                this.Show();
        }

        private void MinimizeAndHide()
        {
            Hide();
            // Set after hiding so that the next show does not animate. ShowAsDialog sets it back
            // to false when it brings the window out of the tray.
            DisableAnimation = true;

        }

        #endregion Methods

        #region Logic events handling

        private void LogicLayer_ActionsAvailabilityChanged()
        {
            ActionAvailabilityReasonType reason;

            // Each Turn All button is driven separately by its own availability. NotAvailable
            // hides the button but leaves IsEnabled unchanged, and a value outside these three
            // leaves the button as it was.
            switch (logic_.GetActionAvailability(ActionType.TurnAllAdaptersOn, null, out reason))
            {
                case ActionAvailabilityType.Ready:
                    turnAllOnBtn.IsEnabled = true;
                    turnAllOnBtn.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionAvailabilityType.NotReady:
                    turnAllOnBtn.IsEnabled = false;
                    turnAllOnBtn.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionAvailabilityType.NotAvailable:
                    turnAllOnBtn.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }

            switch (logic_.GetActionAvailability(ActionType.TurnAllAdaptersOff, null, out reason))
            {
                case ActionAvailabilityType.Ready:
                    turnAllOffBtn.IsEnabled = true;
                    turnAllOffBtn.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionAvailabilityType.NotReady:
                    turnAllOffBtn.IsEnabled = false;
                    turnAllOffBtn.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ActionAvailabilityType.NotAvailable:
                    turnAllOffBtn.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        private void LogicLayer_CriticalHardwareError()
        {
            Logger.WriteError("MainWindow.LogicLayer_CriticalHardwareError; a critical error occured, the application will now close...");

            // inform user and shut down the application
            MessageBox.Show(WELVEMEX_Main.Properties.Resources.ERROR_UPDATE_DATA_FAILURE, WELVEMEX_Main.Properties.Resources.APP_TITLE, MessageBoxButton.OK, MessageBoxImage.Hand);
            // Close would be cancelled by MainWindow_Closing and only hide the window, so the
            // application is shut down instead.
            Application.Current.Shutdown();
        }

        #endregion Logic events handling

        #region Handling GUI events

        /// <summary>
        /// Handles the click of the Properties button
        /// </summary>
        private void propertiesBtn_Click(object sender, RoutedEventArgs e)
        {
            // The Owner is also what StyleWindow.ShowDialog disables while the dialog is open and
            // re-enables on close.
            PreferencesDialog propertiesDlg = new PreferencesDialog(logic_, preferences_) { Owner = this };		// set owner so focus will return correctly            
            propertiesDlg.ShowDialog();
        }

        /// <summary>
        /// Handles the click of the Exit button
        /// </summary>
        private void closeBtn_Click(object sender, RoutedEventArgs e)
        {
            this.MinimizeAndHide();
        }

        private void turnAllOnBtn_Click(object sender, RoutedEventArgs e)
        {
            logic_.TurnOnAllAdapters();
        }

        private void turnAllOffBtn_Click(object sender, RoutedEventArgs e)
        {
            logic_.TurnOffAllAdapters();
        }

        public static void ShowHelp(int? helpPage)
        {
            try
            {
                help_.Show(helpPage);
            }
            catch (Help.Exception ex)
            {
                System.Windows.MessageBox.Show(WELVEMEX_Main.Properties.Resources.ERROR_HELP_FAILED + "'" + ex.Message + "'", WELVEMEX_Main.Properties.Resources.APP_TITLE, MessageBoxButton.OK);
            }

        }
        private void helpBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowHelp(null);
        }

        #endregion Handling GUI events

        #region Window interaction

        private void AddF1Handler()
        {
            // force F1 to show help routing always use latest version for the top window
            CommandManager.RegisterClassCommandBinding(typeof(System.Windows.Window), new CommandBinding(ApplicationCommands.Help,
                (x, y) => { ShowHelp(null); }));

            // from dialog box ue specific help topic
            CommandManager.RegisterClassCommandBinding(typeof(PreferencesDialog), new CommandBinding(ApplicationCommands.Help,
                (x, y) => { ShowHelp(PropertiesHelpId); }));
        }

        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // if closing by X on window chrome hide window and cancel close
            e.Cancel = true;
            this.MinimizeAndHide();
        }

        private void MainWindow_Closed(object sender, System.EventArgs e)
        {
            // remove icon on exit
            if (systray_ != null) systray_.Visible = false;
        }

        public void ShowAsDialog()
        {
            this.WindowState = System.Windows.WindowState.Normal;

            // in case we are being shown for the first time NOT as the Start up window
            this.Activate();
            this.Focus();

            // if in tray move out and activate
            if (!this.IsVisible)
            {
                this.Show();
                this.Activate();
                this.DisableAnimation = false;
            }

        }
        #endregion Window interaction

        private void OnWatchdogTimeout(object sender, EventArgs e)
        {
            // Any exception from the hardware layer is swallowed, so a failed heartbeat never
            // stops the timer or the application.
            try
            {
                //send heartbeat update if this window's visible
                if (this.IsVisible)
                {
                    // The heartbeat is sent only while the window is visible, so a window hidden
                    // to the tray never signals the hardware layer.
                    Hardware.Instance().ApplicationIsVisible();
                }
            }
            catch (Exception)
            {
            }
        }

        #region Data members

        /// <summary>
        /// Static, so every window and the F1 bindings share one help instance.
        /// </summary>
        public static Help help_ = new Help(WELVEMEX_Main.Properties.Resources.HELP_FILENAME);

        private Assembly _assembly;
        private Stream _imageStream;
        private Systray systray_;
        private ToasterPopup toasterPopup_;

        private WAPreferences preferences_;
        private LogicLayer logic_;
        private bool initialized_;

        private System.Windows.Forms.Timer _watchdogTimer;

        #endregion Data members
    }
}
