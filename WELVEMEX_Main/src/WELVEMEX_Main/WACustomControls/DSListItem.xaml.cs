/*
 * A WPF row control shows one wireless adapter, and rows can nest under a parent row. The
 * constructor reads the adapter's type, position, status and description status to fill in the
 * name, icon, status label and description text. It then asks the logic layer which power action
 * is ready and shows or hides the action link to match. The Children collection is watched: added
 * rows move into ChildrenStack, are marked as children and take the parent's action-column
 * setting, while the parent re-runs its status logic and recolours itself and its children.
 * Clicking the link turns the adapter on or off through the logic layer and greys the link until
 * UpdateDeviceAction runs again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WELVEMEX_LogicLayer;
using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace WELVEMEX_Main.WACustomControls
{
    /// <summary>
    /// Interaction logic for DSListItem.xaml
    /// </summary>
    public partial class DSListItem : UserControl
    {
        // Private attributes
        private ObservableCollection<DSListItem> children_ = new ObservableCollection<DSListItem>();
        /// <summary>
        /// A parent row sets this to true when it takes the row as a child. A row marked this way
        /// throws if a child is added to it, which limits nesting to one level.
        /// </summary>
        private bool isChild_ = false;
        private IAdapter adapter_;
        private LogicLayer logic_;
        /// <summary>
        /// Holds the value last given to ShowActionColumn. The setter also applies the value to the
        /// column width and to every child.
        /// </summary>
        private bool showActionColumn_ = true;

        /// <summary>
        /// The collection handler is attached before anything is added. InitializeComponent must
        /// run before InitializeMembers, because that method writes to named XAML elements.
        /// UpdateDeviceAction runs last, once adapter_ and logic_ are set.
        /// </summary>
        public DSListItem(LogicLayer logic, bool showIndependentControls, IAdapter adapter)
        {
            logic_ = logic;
            adapter_ = adapter;
            children_.CollectionChanged += new NotifyCollectionChangedEventHandler(this.Children_CollectionChanged);
            this.InitializeComponent();
            InitializeMembers(showIndependentControls);
            UpdateDeviceAction();
        }

        /// <summary>
        /// showIndependentControls is read only to choose between the two texts for the Off
        /// description.
        /// </summary>
        private void InitializeMembers(bool showIndependentControls)
        {
            // Create proper bitmap
            string deviceIcon = "";
            // An adapter type not listed here leaves the name unset and the icon path empty.
            switch (this.adapter_.GetAdapterType())
            {
                case AdapterType.Combo:
                    deviceIcon = @"/WELVEMEX_Main;component/WACustomControls/Icons/Combo.png";
                    DeviceName = Properties.Resources.MAIN_WIN_COMBO_ADAPTER;
                    break;
                case AdapterType.BlueTooth:
                    deviceIcon = @"/WELVEMEX_Main;component/WACustomControls/Icons/Bluetooth.png";
                    DeviceName = Properties.Resources.MAIN_WIN_BLUETOOTH_ADAPTER;
                    break;
                case AdapterType.WLAN:
                    deviceIcon = @"/WELVEMEX_Main;component/WACustomControls/Icons/WirelessLan.png";
                    DeviceName = Properties.Resources.MAIN_WIN_WLAN_ADAPTER;
                    break;
                case AdapterType.WWAN:
                    deviceIcon = @"/WELVEMEX_Main;component/WACustomControls/Icons/WirelessWan.png";
                    DeviceName = Properties.Resources.MAIN_WIN_WWAN_ADAPTER;
                    break;
                case AdapterType.GPS:
                    deviceIcon = @"/WELVEMEX_Main;component/WACustomControls/Icons/GPS.png";
                    DeviceName = Properties.Resources.MAIN_WIN_GPS_ADAPTER;
                    break;
            }

            // A position above 1 adds a number to the name, so a WLAN adapter at position 2 reads
            // as the WLAN name followed by " #2". Positions 0 and 1 keep the plain name.
            if (this.adapter_.GetPosition() > 1)
            {
                this.DeviceName = DeviceName + " #" + this.adapter_.GetPosition();
            }
           

            this.DeviceIcon = new BitmapImage(new Uri(deviceIcon, UriKind.RelativeOrAbsolute));

            // This goes through the DeviceStatus setter, which also sets the label and IsEnabled.
            // Children is still empty here, so the setter takes its no-children branches.
            this.DeviceStatus = this.adapter_.GetStatus();
            
            // Initialize device manager hyperlink
            this.DeviceManagerContainer.Visibility = System.Windows.Visibility.Collapsed;
            // The link text is set even though the container starts collapsed. Clicking the link
            // opens devmgmt.msc through Hyperlink_Click.
            this.DeviceManagerLink.Inlines.Add(new Run(Properties.Resources.DEVICE_MANAGER));

            // Get line 3 of the UI
            switch (this.adapter_.GetStatusForDescription())
            {
                case PAProgramAccess.RadioStatus.On:
                    this.DeviceDescription = Properties.Resources.OLD_ReasonNone;
                    break;
                case PAProgramAccess.RadioStatus.Off:
                    // A comboed adapter gets the child wording of the Off reason instead of the
                    // standalone one.
                    if (this.adapter_.IsComboed())
                    {
                        this.DeviceDescription = showIndependentControls ? Properties.Resources.OLD_ReasonTurnOffChild : Properties.Resources.OLD_ReasonTurnOffChild2;
                    }
                    else
                    {
                        this.DeviceDescription = showIndependentControls ? Properties.Resources.OLD_ReasonTurnOff : Properties.Resources.OLD_ReasonTurnOff2;
                    }
                    break;
                case PAProgramAccess.RadioStatus.DisabledF10:
                    this.DeviceDescription = Properties.Resources.OLD_ReasonSetup;
                    break;
                case PAProgramAccess.RadioStatus.DisabledHardwareButton:
                    this.DeviceDescription = Properties.Resources.OLD_ReasonButton;
                    break;
                case PAProgramAccess.RadioStatus.DisabledLanWlanSwitching:
                    this.DeviceDescription = Properties.Resources.OLD_ReasonLanWlanSwitching;
                    break;
                case PAProgramAccess.RadioStatus.DisabledNoSIM:
                    this.DeviceDescription = Properties.Resources.OLD_ReasonNoSIM;
                    break;
                case PAProgramAccess.RadioStatus.DisabledDeviceManager:
                    this.DeviceDescription = Properties.Resources.OLD_ReasonDevMgr;
                    break;
                case PAProgramAccess.RadioStatus.DisabledMobilityCenter:
                    this.DeviceDescription = Properties.Resources.OLD_ReasonMobCtr;
                    break;
            }
        }

        // Public methods
        public object DeviceName
        {
            // Typed as object because it passes straight through to the label's Content.
            get { return DeviceNameLbl.Content; }
            set { this.DeviceNameLbl.Content = value; }
        }

        public bool ShowActionColumn
        {
            get { return showActionColumn_; }
            set
            {
                // Show/hide coulmn
                this.columnAction_.Width = value ? GridLength.Auto : new GridLength(0);                
                showActionColumn_ = value;
                // Set children
                foreach (DSListItem child in Children)
                {
                    // Each child also recomputes its own action link through its own setter.
                    child.ShowActionColumn = value;
                }
                // Update Action link status
                this.UpdateDeviceAction();
            }
        }

        public bool IsChild
        {
            get { return isChild_; }
            set
            {
                isChild_ = value;
                if (value)
                {
                    // Child rows get a wider icon column (64 against 36), which indents them under
                    // the parent.
                    this.columnIcon_.Width = new GridLength(64);
                }
                else
                {
                    this.columnIcon_.Width = new GridLength(36);
                }
            }
        }

        public string DeviceDescription
        {
            get { return DeviceDescriptionTxt.Text; }
            set { this.DeviceDescriptionTxt.Text = value; }
        }

        public PAProgramAccess.RadioStatus DeviceStatus
        {
            // The status is kept in the label's Tag, which the setter writes last. The getter
            // therefore returns the enum value, not the label text.
            get { return (PAProgramAccess.RadioStatus)this.DeviceStatusLbl.Tag; }
            set
            {
                // The value chosen here decides both the label text and whether the whole row is
                // enabled.
                switch (value)
                {
                    case PAProgramAccess.RadioStatus.On:
                    case PAProgramAccess.RadioStatus.DisabledMobilityCenter:
                    case PAProgramAccess.RadioStatus.DisabledDeviceManager:
                        // A parent row in these states shows "on" and stays enabled only while at
                        // least one child is On or Off.
                        if (Children.Count > 0)
                        {
                            DeviceStatusLbl.Content = Properties.Resources.MAIN_WIN_ON;
                            // The row starts disabled, and any one child that is On or Off enables
                            // it. For example, children in DisabledF10 and Off leave it enabled,
                            // while two children in DisabledNoSIM leave it disabled. The label
                            // reads "on" even when the parent itself is DisabledDeviceManager.
                            this.IsEnabled = false;
                            foreach (DSListItem child in children_)
                            {
                                switch (child.DeviceStatus)
                                {
                                    case PAProgramAccess.RadioStatus.On:
                                    case PAProgramAccess.RadioStatus.Off:
                                        this.IsEnabled = true;
                                        // This break only leaves the inner switch, so the loop
                                        // still goes through every child.
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // Without children, only On counts as enabled; DisabledMobilityCenter and DisabledDeviceManager show
                            // as disabled but the row stays enabled.
                            if (value == PAProgramAccess.RadioStatus.On)
                            {
                                DeviceStatusLbl.Content = Properties.Resources.DSLIST_ENABLED;
                            }
                            else
                            {
                                DeviceStatusLbl.Content = Properties.Resources.DSLIST_DISABLED;
                            }
                            this.IsEnabled = true;
                        }
                        break;
                    case PAProgramAccess.RadioStatus.Off:
                        DeviceStatusLbl.Content = Properties.Resources.MAIN_WIN_OFF;
                        // An Off parent follows the same rule: enabled only if some child is On or
                        // Off, and always enabled when it has none.
                        this.IsEnabled = false;
                        if (Children.Count > 0)
                        {
                            foreach (DSListItem child in children_)
                            {
                                switch (child.DeviceStatus)
                                {
                                    case PAProgramAccess.RadioStatus.On:
                                    case PAProgramAccess.RadioStatus.Off:
                                        this.IsEnabled = true;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            this.IsEnabled = true;
                        }
                        break;
                    // These hardware and setup reasons disable the row whatever its children are.
                    case PAProgramAccess.RadioStatus.DisabledF10:
                    case PAProgramAccess.RadioStatus.DisabledHardwareButton:
                    case PAProgramAccess.RadioStatus.DisabledLanWlanSwitching:
                    case PAProgramAccess.RadioStatus.DisabledNoSIM:
                        DeviceStatusLbl.Content = Properties.Resources.DSLIST_DISABLED;
                        this.IsEnabled = false;
                        break;
                    // An unrecognised status writes "???" into the action link and disables the
                    // row.
                    default:
                        this.ActionLink.Inlines.Clear();
                        this.ActionLink.Inlines.Add(new Run("???"));
                        this.IsEnabled = false;
                        break;
                }
                // The Tag is written after the branches above, and parents read their children's
                // status back from it.
                DeviceStatusLbl.Tag = value;
            }
        }

        public ImageSource DeviceIcon
        {
            get { return this.DeviceImg.Source; }
            set { this.DeviceImg.Source = value; }
        }

        public ObservableCollection<DSListItem> Children
        {
            get { return children_; }
        }

        // Private helper methods
        private void HideActionLink()
        {
            // Only the label is hidden; the link keeps its old text.
            this.ActionLink.IsEnabled = false;
            this.DeviceActionLbl.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// ClearValue removes the grey foreground that ActionLink_Click set, so the label's normal
        /// colour returns.
        /// </summary>
        private void ShowActionLink(string text)
        {
            this.ActionLink.Inlines.Clear();
            this.ActionLink.Inlines.Add(text);
            this.ActionLink.IsEnabled = true;
            this.DeviceActionLbl.IsEnabled = true;
            this.DeviceActionLbl.ClearValue(TextBlock.ForegroundProperty);
            this.DeviceActionLbl.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// These are the same four reasons the DeviceStatus setter treats as hard-disabled. Here
        /// they are read from GetStatusForDescription, not from GetStatus.
        /// </summary>
        private bool IsStatusForDescriptionDisabled()
        {
            PAProgramAccess.RadioStatus status = adapter_.GetStatusForDescription();
            return (status == PAProgramAccess.RadioStatus.DisabledF10) ||
                    (status == PAProgramAccess.RadioStatus.DisabledHardwareButton) ||
                    (status == PAProgramAccess.RadioStatus.DisabledLanWlanSwitching) ||
                    (status == PAProgramAccess.RadioStatus.DisabledNoSIM);
        }

        /// <summary>
        /// Turning on is checked first, so if both actions are Ready the link offers to turn on.
        /// Call this again after a power change, because that is what re-enables a link the click
        /// greyed out.
        /// </summary>
        public void UpdateDeviceAction()
        {
           if (IsStatusForDescriptionDisabled())
            {
                HideActionLink();
            }
            else
            {
                ActionAvailabilityReasonType reason;
                if (ActionAvailabilityType.Ready == this.logic_.GetActionAvailability(ActionType.TurnAdapterOn, this.adapter_, out reason))
                {
                    ShowActionLink(Properties.Resources.DSLIST_TURN_ON);
                }
                else if (ActionAvailabilityType.Ready == this.logic_.GetActionAvailability(ActionType.TurnAdapterOff, this.adapter_, out reason))
                {
                    ShowActionLink(Properties.Resources.DSLIST_TURN_OFF);
                }
                else
                {
                    HideActionLink();
                }
            }
        }

        // Event handlers
        private void ActionLink_KeyUp(object sender, KeyEventArgs e)
        {            
            // Space and Enter trigger the same click as the mouse does. Focus then moves to the
            // previous element, since the click disables the label.
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                (sender as Hyperlink).DoClick();
                (sender as Hyperlink).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }

        private void ActionLink_Click(object sender, RoutedEventArgs e)
        {
            // The direction comes from the adapter's current power state, not from the text the
            // link shows.
            if (adapter_.IsPowered())
            {
                logic_.TurnOffAdapter(adapter_);
            }
            else
            {
                logic_.TurnOnAdapter(adapter_);
            }

            // The label stays grey and disabled until ShowActionLink runs again through
            // UpdateDeviceAction.
            DeviceActionLbl.IsEnabled = false;
            DeviceActionLbl.Foreground = Brushes.Gray;
           
           
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("devmgmt.msc");
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Assigning the status to itself re-runs the setter, so the parent's label and enabled
            // state reflect the changed set of children.
            DeviceStatus = DeviceStatus;
            if (isChild_ && e.Action == NotifyCollectionChangedAction.Add)
            {
                throw new Exception("You cannot add child items that are already children");
            }
            // Only Add and Remove are mirrored into ChildrenStack.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (DSListItem child in e.NewItems)
                {
                    ChildrenStack.Children.Add(child);
                    child.IsChild = true;
                    // A new child takes the parent's current action-column setting, and that
                    // setter also refreshes the child's action link.
                    child.ShowActionColumn = ShowActionColumn;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (DSListItem child in e.OldItems)
                {
                    ChildrenStack.Children.Remove(child);
                }
            }

            // A row with children gets a dark grey background (137) and white text. A row without
            // children goes back to light grey (227) and black text.
            if (Children.Count > 0)
            {
                this.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(137, 137, 137));
                DeviceStatusLbl.Foreground = Brushes.White;
                DeviceDescriptionTxt.Foreground = Brushes.White;
                DeviceNameLbl.Foreground = Brushes.White;
            }
            else
            {
                this.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(227, 227, 227));
                DeviceStatusLbl.Foreground = Brushes.Black;
                DeviceDescriptionTxt.Foreground = Brushes.Black;
                DeviceNameLbl.Foreground = Brushes.Black;
            }

            // Children alternate by index: 0 and 2 are white, 1 and 3 are light grey. All rows are
            // recoloured after every change, so removing a child re-stripes the ones after it.
            int ctr = 0;
            foreach (DSListItem child in children_)
            {
                if (ctr % 2 == 0)
                {
                    child.Background = Brushes.White;
                }
                else
                {
                    child.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(227, 227, 227));
                }
                ctr++;
            }
        }
    }
}
