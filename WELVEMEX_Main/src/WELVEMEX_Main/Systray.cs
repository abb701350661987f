/*
 * Keeps a Windows Forms tray icon, its tooltip and its context menu in step with the adapter list
 * and action availability reported by the logic layer, and with the tray-visibility preference.
 * The constructor subscribes to the change events, builds the three fixed menu items and loads the
 * initial icon. Each adapter or availability event rebuilds the whole menu and tooltip through
 * LogicLayer_AdaptersChanged and swaps the icon. Menu clicks and double-clicks call back into the
 * logic layer or open the owner window, which must be a MainWindow.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace WELVEMEX_Main
{
    class Systray
    {
        /// <summary>
        /// Hold the assembly and the resource stream of the most recent icon load; both are
        /// reassigned on every refresh.
        /// </summary>
        Assembly _assembly;
        System.IO.Stream _imageStream;

        /// <summary>
        /// Tooltip lines are only appended while the total stays below this value, so the accepted
        /// text is at most 63 characters; e.g. 40 characters plus a 23-character line gives 63 and
        /// is appended, while a 24-character line gives 64 and triggers the "more" marker instead.
        /// </summary>
        private static int toolTipMaxLength = 64;
        /// <summary>
        /// The icon starts hidden, since NotifyIcon defaults to not visible; it appears only once
        /// Visible is set or the preference handler runs.
        /// </summary>
        private NotifyIcon trayIcon = new NotifyIcon();
        private ContextMenu trayContextMenu = new ContextMenu();
        private Window owner_;
        private WELVEMEX_LogicLayer.WAPreferences preferences_;
        /// <summary>
        /// These three items are kept for the object's lifetime and are added back into the menu
        /// after each rebuild clears it.
        /// </summary>
        private MenuItem miOpenWA;
        private MenuItem miAllOn;
        private MenuItem miAllOff;
        private WELVEMEX_LogicLayer.LogicLayer logic_;

        public Systray( Window owner, WELVEMEX_LogicLayer.LogicLayer logic, WELVEMEX_LogicLayer.WAPreferences preferences )
        {
            owner_ = owner;
            preferences_ = preferences;
            logic_ = logic;

            // The handlers run on whatever thread raises these events and touch Windows Forms
            // objects directly.
            preferences_.Changed += this.Preferences_Changed;
            logic_.AdaptersChanged += LogicLayer_AdaptersChanged;
            logic_.ActionsAvailabilityChanged += LogicLayer_ActionsAvailabilityChanged;

            miOpenWA = new MenuItem( Properties.Resources.SYSTRAY_OPEN_HP_WIRELESS_ASSISTANT
                                           , new EventHandler( (x, y) =>
                                                {
                                                    ShowDialog();
                                                } )
                                       );

            miAllOn = new MenuItem( Properties.Resources.SYSTRAY_TURN_ON_ALL_DEVICES
                                           , new EventHandler( (x, y) =>
                                                {
                                                    logic_.TurnOnAllAdapters();
                                                } )
                                       );

            miAllOff = new MenuItem( Properties.Resources.SYSTRAY_TURN_ALL_DEVICES_OFF
                                           , new EventHandler( (x, y) =>
                                                {
                                                    logic_.TurnOffAllAdapters();
                                                } )
                                       );
            // Any failure here, including a missing resource that leaves the stream null, is
            // replaced by a generic exception, so the original cause is lost.
            try
            {
                _assembly = Assembly.GetExecutingAssembly();
                _imageStream = _assembly.GetManifestResourceStream( "WELVEMEX_Main.Images.Icons.WA_tray_32_on.ico" );
                trayIcon.Icon = new System.Drawing.Icon( _imageStream, System.Windows.Forms.SystemInformation.SmallIconSize.Width, System.Windows.Forms.SystemInformation.SmallIconSize.Height );
            }
            catch
            {
                throw new System.Exception( "Error accessing assembly resources." );
            }
            trayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler( trayIcon_MouseDoubleClick );
            // The menu stays empty until the first adapter or availability event triggers a
            // rebuild.
            trayIcon.ContextMenu = trayContextMenu;
        }

        /// <summary>
        /// Handles availability changes by showing or enabling the two bulk items, then rebuilds
        /// the per-adapter part of the menu, because per-adapter availability may have changed too.
        /// </summary>
        private void LogicLayer_ActionsAvailabilityChanged()
        {
            WELVEMEX_LogicLayer.ActionAvailabilityReasonType pReason;
            WELVEMEX_LogicLayer.ActionAvailabilityType enableAllDevicesActionAvailable = logic_.GetActionAvailability( WELVEMEX_LogicLayer.ActionType.TurnAllAdaptersOn, null, out pReason );
            switch( enableAllDevicesActionAvailable )
            {
                case WELVEMEX_LogicLayer.ActionAvailabilityType.Ready:
                    this.miAllOn.Enabled = true;
                    this.miAllOn.Visible = true;
                    break;
                case WELVEMEX_LogicLayer.ActionAvailabilityType.NotReady:
                    this.miAllOn.Enabled = false;
                    this.miAllOn.Visible = true;
                    break;
                // NotAvailable only hides the item and leaves Enabled as it was, so a later Ready
                // or NotReady sets both properties again.
                case WELVEMEX_LogicLayer.ActionAvailabilityType.NotAvailable:
                    this.miAllOn.Visible = false;
                    break;
            }
            WELVEMEX_LogicLayer.ActionAvailabilityType disableAllDevicesActionAvailable = logic_.GetActionAvailability( WELVEMEX_LogicLayer.ActionType.TurnAllAdaptersOff, null, out pReason );
            switch( disableAllDevicesActionAvailable )
            {
                case WELVEMEX_LogicLayer.ActionAvailabilityType.Ready:
                    this.miAllOff.Enabled = true;
                    this.miAllOff.Visible = true;
                    break;
                case WELVEMEX_LogicLayer.ActionAvailabilityType.NotReady:
                    this.miAllOff.Enabled = false;
                    this.miAllOff.Visible = true;
                    break;
                case WELVEMEX_LogicLayer.ActionAvailabilityType.NotAvailable:
                    this.miAllOff.Visible = false;
                    break;
            }
            // This rebuild also clears and re-adds miAllOn and miAllOff, keeping the visibility
            // and enabled state just set on those objects.
            LogicLayer_AdaptersChanged();
        }

        public bool Visible
        {
            get
            {
                return trayIcon.Visible;
            }
            set
            {
                trayIcon.Visible = value;
            }
        }

        /// <summary>
        /// Rebuilds the menu as: open item, separator, one item per switchable adapter, separator,
        /// turn-all-on, turn-all-off; the two separators are dropped or kept together as
        /// insertSeparator decides. The tooltip is rebuilt in the same pass, one line per adapter
        /// until the length cap is reached.
        /// </summary>
        private void LogicLayer_AdaptersChanged()
        {
            var adapters = logic_.Adapters;

            string toolTipText = "";
            string previousToolTipText = "";
            bool moreAdaptersAddedThanWeHaveSpaceFor = false;
            bool insertSeparator = false;
            // Clearing first keeps items for removed adapters from staying in the menu.
            trayContextMenu.MenuItems.Clear();
            trayContextMenu.MenuItems.Add( miOpenWA );
            // This top separator is added up front and removed after the loop if no adapter
            // offered any action.
            var separator = new MenuItem( "-" );
            trayContextMenu.MenuItems.Add( separator );
            // The tooltip starts empty, so no adapter line of the previous list is left in it.
            trayIcon.Text = toolTipText;
            foreach( var adapter in adapters )
            {
                System.Windows.Forms.MenuItem menuItem = null;
                string theTitle = null;
                string theAppendix = "";
                string actionInformation = "";
                WELVEMEX_LogicLayer.ActionAvailabilityReasonType pReason;
                var enableActionAvailability = logic_.GetActionAvailability( WELVEMEX_LogicLayer.ActionType.TurnAdapterOn, adapter, out pReason );
                var disableActionAvailability = logic_.GetActionAvailability( WELVEMEX_LogicLayer.ActionType.TurnAdapterOff, adapter, out pReason );

                // An adapter with position 2 gets the suffix " # 2" in its tooltip line and menu
                // title, while position 1 or below gets none.
                if( adapter.GetPosition() > 1 )
                {
                    theAppendix = " # " + adapter.GetPosition();
                }

                // The line break is part of actionInformation, so it counts towards the length
                // check below; the first line added has none.
                if( toolTipText.Length > 0 )
                {
                    actionInformation += "\r\n";
                }

                // The separator is kept if at least one adapter allows a turn-on or turn-off
                // action in any form, including NotReady. This holds even when that
                // adapter gets no menu item.
                if( !insertSeparator )
                {
                    if( enableActionAvailability != WELVEMEX_LogicLayer.ActionAvailabilityType.NotAvailable || disableActionAvailability != WELVEMEX_LogicLayer.ActionAvailabilityType.NotAvailable )
                        insertSeparator = true;
                }

                // Each case formats one tooltip line and picks a menu title, preferring turn-on
                // when both actions are Ready; an adapter of another type adds no tooltip line and
                // leaves theTitle null.
                switch( adapter.GetAdapterType() )
                {
                    case WELVEMEX_LogicLayer.AdapterType.Combo:
                        actionInformation += string.Format( Properties.Resources.SYSTRAY_COMBO, theAppendix, getStatusString( adapter.GetStatus() ) );
                        if( enableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_COMBO_DEVICEID_ON, theAppendix );
                        }
                        else if( disableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_COMBO_DEVICEID_OFF, theAppendix );
                        }

                        break;
                    case WELVEMEX_LogicLayer.AdapterType.BlueTooth:
                        actionInformation += string.Format( Properties.Resources.SYSTRAY_BLUETOOTH, theAppendix, getStatusString( adapter.GetStatus() ) );
                        if( enableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_BLUETOOTH_DEVICEID_ON, theAppendix );
                        }
                        else if( disableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_BLUETOOTH_DEVICEID_OFF, theAppendix );
                        }

                        break;
                    case WELVEMEX_LogicLayer.AdapterType.GPS:
                        actionInformation += string.Format( Properties.Resources.SYSTRAY_GPS, theAppendix, getStatusString( adapter.GetStatus() ) );
                        if( enableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_GPS_DEVICEID_ON, theAppendix );
                        }
                        else if( disableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_GPS_DEVICEID_OFF, theAppendix );
                        }

                        break;
                    case WELVEMEX_LogicLayer.AdapterType.WLAN:
                        actionInformation += string.Format( Properties.Resources.SYSTRAY_WLAN, theAppendix, getStatusString( adapter.GetStatus() ) );
                        if( enableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_WLAN_DEVICEID_ON, theAppendix );
                        }
                        else if( disableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_WLAN_DEVICEID_OFF, theAppendix );
                        }

                        break;
                    case WELVEMEX_LogicLayer.AdapterType.WWAN:
                        actionInformation += string.Format( Properties.Resources.SYSTRAY_WWAN, theAppendix, getStatusString( adapter.GetStatus() ) );
                        if( enableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_WWAN_DEVICEID_ON, theAppendix );
                        }
                        else if( disableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                        {
                            theTitle = string.Format( Properties.Resources.MAIN_WIN_TURN_WWAN_DEVICEID_OFF, theAppendix );
                        }

                        break;
                    default:
                        break;
                }
                // If tooltip becomes too long systray throws an exception. Avoiding it by capping its length
                try
                {
                    // Once the "more" marker is shown, later adapters add nothing to the tooltip
                    // but still get their menu items below.
                    if( !moreAdaptersAddedThanWeHaveSpaceFor )
                    {
                        if( toolTipText.Length + actionInformation.Length >= toolTipMaxLength )
                        {
                            // The appended "more" marker can push the text past the cap. If the
                            // setter then throws, the catch block rebuilds the text from
                            // previousToolTipText.
                            toolTipText += "\r\n" + Properties.Resources.SYSTRAY_TOOLTIP_MORE;
                            trayIcon.Text = toolTipText;
                            moreAdaptersAddedThanWeHaveSpaceFor = true;
                        }
                        else
                        {
                            // previousToolTipText is the text as it stood before the line last
                            // appended, so the catch block can drop that line to make room for the
                            // marker.
                            previousToolTipText = toolTipText;
                            toolTipText += actionInformation;
                            trayIcon.Text = toolTipText;
                        }
                    }
                }
                catch( System.ArgumentException )
                {
                    // Rebuilding from previousToolTipText removes the last adapter line; if even
                    // that is rejected, the tooltip keeps whatever text it last accepted.
                    try
                    {
                        toolTipText = previousToolTipText;
                        toolTipText += "\r\n" + Properties.Resources.SYSTRAY_TOOLTIP_MORE;
                        trayIcon.Text = toolTipText;
                        moreAdaptersAddedThanWeHaveSpaceFor = true;
                    }
                    catch( System.ArgumentException )
                    {
                        // just eat it, there's nothing we can do anyway...
                    }
                }

                // An adapter gets a menu item only when its status allows switching and one action
                // is Ready. Turn-on is preferred when both are, which matches how
                // theTitle was chosen above.
                if( IsDeviceEnabled( adapter ) )
                {
                    if( enableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                    {
                        // powerSourceId is a fresh variable for each iteration, so every menu
                        // item's handler switches its own adapter, not the last one in the loop.
                        string powerSourceId = adapter.GetEnableDisableId();
                        menuItem = new MenuItem( theTitle
                                                , new EventHandler( (x, y) =>
                                                     {
                                                         logic_.TurnOnAdapter( powerSourceId );
                                                     } )
                                               );
                        trayContextMenu.MenuItems.Add( menuItem );
                    }
                    else if( disableActionAvailability == WELVEMEX_LogicLayer.ActionAvailabilityType.Ready )
                    {
                        string powerSourceId = adapter.GetEnableDisableId();
                        menuItem = new MenuItem( theTitle
                                                , new EventHandler( (x, y) =>
                                                        {
                                                            logic_.TurnOffAdapter( powerSourceId );
                                                        } )
                                               );
                        trayContextMenu.MenuItems.Add( menuItem );
                    }
                }
            }
            // With no adapter offering any action, the menu becomes the open item directly
            // followed by the two bulk items, with no separators.
            if( insertSeparator )
            {
                trayContextMenu.MenuItems.Add( new MenuItem( "-" ) );
            }
            else
            {
                trayContextMenu.MenuItems.Remove( separator );
            }
            trayContextMenu.MenuItems.Add( miAllOn );
            trayContextMenu.MenuItems.Add( miAllOff );
            try
            {
                // The icon shows the "on" image when any adapter asks to avoid the crossed-out
                // look, and the "off" image otherwise, which includes an empty adapter list.
                _assembly = Assembly.GetExecutingAssembly();
                System.Drawing.Icon replacedIcon = trayIcon.Icon;
                if( adapters.Any( a => a.PreventXInTheSystrayIcon() ) )
                {
                    _imageStream = _assembly.GetManifestResourceStream( "WELVEMEX_Main.Images.Icons.WA_tray_32_on.ico" );
                    trayIcon.Icon = new System.Drawing.Icon( _imageStream, System.Windows.Forms.SystemInformation.SmallIconSize.Width, System.Windows.Forms.SystemInformation.SmallIconSize.Height );
                }
                else
                {
                    _imageStream = _assembly.GetManifestResourceStream( "WELVEMEX_Main.Images.Icons.WA_tray_32_off.ico" );
                    trayIcon.Icon = new System.Drawing.Icon( _imageStream, System.Windows.Forms.SystemInformation.SmallIconSize.Width, System.Windows.Forms.SystemInformation.SmallIconSize.Height );
                }
                // The icon keeps its own copy of the image, so the stream and the replaced icon
                // are released.
                _imageStream.Dispose();
                // The old icon is released only after the new one is assigned, so the tray never
                // refers to a disposed icon.
                if( replacedIcon != null )
                {
                    replacedIcon.Dispose();
                }
            }
            catch
            {
                // As in the constructor, the original exception is replaced by a generic one.
                throw new System.Exception( "Error accessing assembly resources." );
            }
        }
        /// <summary>
        /// Decides whether an adapter's status lets it appear as a menu item at all; the tooltip
        /// line and separator are decided separately.
        /// </summary>
        private static bool IsDeviceEnabled( WELVEMEX_LogicLayer.IAdapter adapter )
        {
            PAProgramAccess.RadioStatus adapterStatus = adapter.GetStatus();
            // DisabledF10, DisabledHardwareButton, DisabledLanWlanSwitching and DisabledNoSIM all count as not switchable.
            // Every other status gets a menu item if an action is executable.
            return ( adapterStatus != PAProgramAccess.RadioStatus.DisabledF10 ) && ( adapterStatus != PAProgramAccess.RadioStatus.DisabledHardwareButton ) && ( adapterStatus != PAProgramAccess.RadioStatus.DisabledLanWlanSwitching ) && ( adapterStatus != PAProgramAccess.RadioStatus.DisabledNoSIM );
        }
        /// <summary>
        /// Only the icon's visibility follows the preferences; the menu and tooltip are untouched.
        /// </summary>
        protected void Preferences_Changed()
        {
            trayIcon.Visible = preferences_.ShowSystrayIcon;
        }
        void trayIcon_MouseDoubleClick( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            ShowDialog();
        }

        /// <summary>
        /// Both the open menu item and a double-click end here; the cast throws
        /// InvalidCastException if the owner passed to the constructor is not a MainWindow.
        /// </summary>
        private void ShowDialog()
        {
            ((MainWindow)owner_).ShowAsDialog();
        }

        /// <summary>
        /// Any status other than On or Off is shown as the disabled text, including DisabledNoSIM and
        /// DisabledF10.
        /// </summary>
        private string getStatusString( PAProgramAccess.RadioStatus ds )
        {
            // The result is a localized resource string used as the status argument in each
            // adapter's tooltip line.
            string localizedStringValue = "";
            if( ds == PAProgramAccess.RadioStatus.On )
            {
                localizedStringValue = Properties.Resources.SYSTRAY_ON;
            }
            else if( ds == PAProgramAccess.RadioStatus.Off )
            {
                localizedStringValue = Properties.Resources.SYSTRAY_OFF;
            }
            else
            {
                localizedStringValue = Properties.Resources.SYSTRAY_DISABLED;
            }

            return localizedStringValue;
        }

        delegate void VoidDelegate();
    }
}
