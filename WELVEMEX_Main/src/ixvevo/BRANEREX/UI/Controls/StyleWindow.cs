/*
 * A borderless WPF window base: the constructor sets WindowStyle.None and applies transparency for
 * the chosen WindowType. OnApplyTemplate wires optional template parts to four shared routed
 * commands, title-bar dragging and edge sizing. A native hook rewrites WM_GETMINMAXINFO so a
 * maximized window fits its monitor's work area. The ShowDialog helpers disable the owner, and
 * OnClosed re-enables it. WindowType must be set before SourceInitialized, because transparency is
 * locked once the native window exists. The DPI values and the command objects are static and
 * shared by every window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;

using ixvevo.BRANEREX.UI.Business;

namespace ixvevo.BRANEREX.UI.Controls
{
    /// <summary>
    /// Borderless window with custom chrome, drag/size handling and modal helpers.
    /// </summary>
    public class StyleWindow : Window
    {
        #region Types

        /// <summary>
        /// DragSize adds each value to SC_SIZE to choose the edge or corner the system sizing drags
        /// from; for example, SouthEast gives 0xF000 + 8 = 0xF008.
        /// </summary>
        private enum SizeDirection : int
        {
            North = 3,
            South = 6,
            East = 2,
            West = 1,
            NorthEast = 5,
            NorthWest = 4,
            SouthEast = 8,
            SouthWest = 7
        }

        /// <summary>
        /// WindowTypeChanged sets AllowsTransparency to true for the first, second and fourth
        /// members and to false for the rest. OnClosed re-enables the owner for every type except
        /// Normal and NormalNonTransparent, so PaletteNonTransparent re-enables it too.
        /// </summary>
        public enum WindowTypes : int
        {
            Normal = 0,
            Modal = 1,
            ModalNonTransparent = 2,
            ModalWithStandardChrome = 3,
            NormalNonTransparent = 4,
            PaletteNonTransparent = 5
        }

        #endregion Types

        #region Constants

        /// <summary>
        /// OnApplyTemplate adds this to both Width and Height on every template application, so a
        /// Width of 300 becomes 320. An unset (NaN) Width stays NaN.
        /// </summary>
        private const double ControlTemplateOuterShadowSize = 20d;

        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_SYSCOMMAND = 0x0112;
        private const int WM_LBUTTONUP = 0x0202;
        private const int SC_SIZE = 0xF000;
        private const int GWL_STYLE = -16;
        private const int MONITOR_DEFAULTTONEAREST = 2;

        #endregion Constants

        #region Dependency properties and commands

        /// <summary>
        /// With no metadata given, DisableAnimation defaults to false and WindowType to Normal, the
        /// enum's zero value.
        /// </summary>
        public static readonly DependencyProperty DisableAnimationProperty;
        public static readonly DependencyProperty AllowDraggingProperty;
        public static readonly DependencyProperty WindowTypeProperty;
        public static readonly DependencyProperty DockedPaletteModeProperty;
        public static readonly DependencyProperty ToolbarContentProperty;

        /// <summary>
        /// These two UI commands are only assigned to the Dock and Undock template buttons here;
        /// this class registers no execute bindings for them.
        /// </summary>
        public static readonly RoutedUICommand UndockCommand;
        public static readonly RoutedUICommand DockCommand;

        /// <summary>
        /// The first instance's constructor creates these, and the static properties below expose
        /// them, so they are null until a StyleWindow is constructed.
        /// </summary>
        private static RoutedCommand _closeCommand;
        private static RoutedCommand _minimizeCommand;
        private static RoutedCommand _maximizeCommand;
        private static RoutedCommand _restoreCommand;

        #endregion Dependency properties and commands

        #region Properties

        public bool DisableAnimation
        {
            get { return (bool)GetValue(DisableAnimationProperty); }
            set { SetValue(DisableAnimationProperty, value); }
        }

        /// <summary>
        /// WindowInteropHelper returns IntPtr.Zero until the native window exists, so the handle is
        /// read again on each access until it is nonzero, then cached.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                if (_handle == IntPtr.Zero)
                {
                    _handle = new WindowInteropHelper(this).Handle;
                }
                return _handle;
            }
        }

        public WindowTypes WindowType
        {
            get { return (WindowTypes)GetValue(WindowTypeProperty); }
            set { SetValue(WindowTypeProperty, value); }
        }

        public bool AllowDragging
        {
            get { return (bool)GetValue(AllowDraggingProperty); }
            set { SetValue(AllowDraggingProperty, value); }
        }

        public bool DockedPaletteMode
        {
            get { return (bool)GetValue(DockedPaletteModeProperty); }
            set { SetValue(DockedPaletteModeProperty, value); }
        }

        public UIElement ToolbarContent
        {
            get { return (UIElement)GetValue(ToolbarContentProperty); }
            set { SetValue(ToolbarContentProperty, value); }
        }

        public static RoutedCommand CloseCommand
        {
            get { return _closeCommand; }
        }

        public static RoutedCommand MinimizeCommand
        {
            get { return _minimizeCommand; }
        }

        public static RoutedCommand MaximizeCommand
        {
            get { return _maximizeCommand; }
        }

        public static RoutedCommand RestoreCommand
        {
            get { return _restoreCommand; }
        }

        #endregion Properties

        #region Construction

        /// <summary>
        /// Runs once per process. FindResource needs Application.Current and a resource keyed by
        /// typeof(StyleWindow), and it throws when that key is missing.
        /// </summary>
        static StyleWindow()
        {
            DisableAnimationProperty = DependencyProperty.Register("DisableAnimation", typeof(bool), typeof(StyleWindow));
            AllowDraggingProperty = DependencyProperty.Register("AllowDragging", typeof(bool), typeof(StyleWindow), new PropertyMetadata(true));
            WindowTypeProperty = DependencyProperty.Register("WindowType", typeof(WindowTypes), typeof(StyleWindow), new PropertyMetadata(new PropertyChangedCallback(WindowTypeChanged)));
            DockedPaletteModeProperty = DependencyProperty.Register("DockedPaletteMode", typeof(bool), typeof(StyleWindow), new PropertyMetadata(false));
            ToolbarContentProperty = DependencyProperty.Register("ToolbarContent", typeof(UIElement), typeof(StyleWindow));

            UndockCommand = new RoutedUICommand("Undock", "Undock", typeof(StyleWindow));
            DockCommand = new RoutedUICommand("Dock", "Dock", typeof(StyleWindow));

            GetDpi();

            StyleProperty.OverrideMetadata(typeof(StyleWindow), new FrameworkPropertyMetadata(Application.Current.FindResource(typeof(StyleWindow))));
        }

        /// <summary>
        /// The four class bindings are registered only when _closeCommand is still null. A second
        /// window therefore adds no duplicate bindings, and all windows share one handler set.
        /// </summary>
        public StyleWindow()
        {
            // The command objects are created and their class bindings registered by the first
            // construction only; every window shares them.
            if (_closeCommand == null)
            {
                _closeCommand = new RoutedCommand("CloseCommand", typeof(StyleWindow));
                CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_closeCommand, OnCloseCommand));

                _minimizeCommand = new RoutedCommand("MinimizeCommand", typeof(StyleWindow));
                CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_minimizeCommand, OnMinimizeCommand));

                _maximizeCommand = new RoutedCommand("MaximizeCommand", typeof(StyleWindow));
                CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_maximizeCommand, OnMaximizeCommand));

                _restoreCommand = new RoutedCommand("RestoreCommand", typeof(StyleWindow));
                CommandManager.RegisterClassCommandBinding(typeof(StyleWindow), new CommandBinding(_restoreCommand, OnRestoreCommand));
            }

            WindowStyle = WindowStyle.None;
            // The property callback never fires for the default value Normal, so it is called
            // directly here to apply AllowsTransparency = true to a new window.
            WindowTypeChanged(this, new DependencyPropertyChangedEventArgs(WindowTypeProperty, null, WindowTypes.Normal));

            // These sizes are in device-independent units. WmGetMinMaxInfo scales them to pixels
            // for the minimum tracking size.
            MinHeight = 120d;
            MinWidth = 280d;

            SourceInitialized += StyleWindow_SourceInitialized;
        }

        #endregion Construction

        #region Window type

        /// <summary>
        /// Runs on every WindowType change. Once SourceInitialized has set the flag, the new value
        /// is still stored but transparency stays as it was, for example when ShowDialog is called
        /// again on a window already shown.
        /// </summary>
        private static void WindowTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            StyleWindow window = (StyleWindow)d;

            // transparency can only be changed before the native window exists
            if (window._isSourceWindowInitialized)
                return;

            switch ((WindowTypes)e.NewValue)
            {
                case WindowTypes.Normal:
                case WindowTypes.Modal:
                case WindowTypes.ModalWithStandardChrome:
                    window.AllowsTransparency = true;
                    return;
                case WindowTypes.ModalNonTransparent:
                case WindowTypes.NormalNonTransparent:
                case WindowTypes.PaletteNonTransparent:
                    window.AllowsTransparency = false;
                    return;
                default:
                    // Reached only for a cast value outside the enum, such as (WindowTypes)9.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion Window type

        #region Native window handling

        /// <summary>
        /// Adds the message hook, and for resizable non-transparent windows clears the native style
        /// word to 0. Setting the flag last locks later WindowType changes out of
        /// WindowTypeChanged.
        /// </summary>
        private void StyleWindow_SourceInitialized(object sender, EventArgs e)
        {
            HwndSource source = HwndSource.FromHwnd(Handle);
            if (source != null)
            {
                source.AddHook(WindowProc);
            }

            if (Extensions.IsIn(ResizeMode, new ResizeMode[] { ResizeMode.CanResize, ResizeMode.CanResizeWithGrip }))
            {
                if (Extensions.IsIn(WindowType, new WindowTypes[] { WindowTypes.NormalNonTransparent, WindowTypes.PaletteNonTransparent, WindowTypes.ModalNonTransparent }))
                {
                    User32.SetWindowLong(Handle, GWL_STYLE, 0);
                }
            }

            _isSourceWindowInitialized = true;
        }

        /// <summary>
        /// Only WM_GETMINMAXINFO is marked handled. Every other message returns zero with handled
        /// left false, so WPF processes it as usual.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                WmGetMinMaxInfo(hwnd, lParam);
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// A temporary WinForms form supplies a Graphics object from which the DPI is read, and
        /// both are disposed afterwards. The values stay fixed for the rest of the process.
        /// </summary>
        private static void GetDpi()
        {
            using (System.Windows.Forms.Form form = new System.Windows.Forms.Form())
            {
                using (System.Drawing.Graphics graphics = form.CreateGraphics())
                {
                    _dpiX = graphics.DpiX;
                    _dpiY = graphics.DpiY;
                }
            }
        }

        /// <summary>
        /// Reads the system's MINMAXINFO, adjusts it and writes it back in place. If no monitor is
        /// found, the structure is written back unchanged.
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            User32.MINMAXINFO minMaxInfo = (User32.MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(User32.MINMAXINFO));

            // keep a maximized window inside the work area of its monitor
            IntPtr monitor = User32.MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
            if (monitor != IntPtr.Zero)
            {
                User32.MONITORINFO monitorInfo = new User32.MONITORINFO();
                User32.GetMonitorInfo(monitor, monitorInfo);

                User32.RECT workArea = monitorInfo.rcWork;
                User32.RECT monitorArea = monitorInfo.rcMonitor;

                // The position is relative to the monitor's origin. On a 1920x1080 monitor with a
                // 40-pixel taskbar at the bottom, this gives position (0,0) and maximum size
                // 1920x1040; with the taskbar on the left, x becomes 40.
                minMaxInfo.ptMaxPosition.x = Math.Abs(workArea.Left - monitorArea.Left);
                minMaxInfo.ptMaxPosition.y = Math.Abs(workArea.Top - monitorArea.Top);
                minMaxInfo.ptMaxSize.x = Math.Abs(workArea.Right - workArea.Left);
                minMaxInfo.ptMaxSize.y = Math.Abs(workArea.Bottom - workArea.Top);
                // Converts from units of 96 DPI to pixels. At 120 DPI, 280 gives 350. The 0.1
                // keeps a result such as 349.9999 from truncating to 349, and Math.Max keeps the
                // larger of this value and the system's minimum.
                minMaxInfo.ptMinTrackSize.x = Math.Max((int)(MinWidth * _dpiX / 96d + 0.1), minMaxInfo.ptMinTrackSize.x);
                minMaxInfo.ptMinTrackSize.y = Math.Max((int)(MinHeight * _dpiY / 96d + 0.1), minMaxInfo.ptMinTrackSize.y);
            }

            Marshal.StructureToPtr(minMaxInfo, lParam, true);
        }

        #endregion Native window handling

        #region Template

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Every template part is optional. The "as" casts leave missing parts unwired instead
            // of throwing.
            Thumb titleBarThumb = Template.FindName("PART_TitleBarThumb", this) as Thumb;
            if (titleBarThumb != null)
            {
                titleBarThumb.DragDelta += StyleWindow_DragDelta;
                titleBarThumb.MouseDoubleClick += StyleWindow_MouseDoubleClick;
            }

            AddCommandToButton("PART_MinimizeButton", MinimizeCommand);
            AddCommandToButton("PART_MaximizeButton", MaximizeCommand);
            AddCommandToButton("PART_RestoreButton", RestoreCommand);
            AddCommandToButton("PART_CloseButton", CloseCommand);
            AddCommandToButton("PART_DockButton", DockCommand);
            AddCommandToButton("PART_UndockButton", UndockCommand);

            // Each sizing strip starts a system size drag in its own direction when pressed.
            AddMouseDownEventHandlerToUIElement("PART_SizeNorthLine", (sender, e) => DragSize(SizeDirection.North));
            AddMouseDownEventHandlerToUIElement("PART_SizeSouthLine", (sender, e) => DragSize(SizeDirection.South));
            AddMouseDownEventHandlerToUIElement("PART_SizeEastLine", (sender, e) => DragSize(SizeDirection.East));
            AddMouseDownEventHandlerToUIElement("PART_SizeWestLine", (sender, e) => DragSize(SizeDirection.West));
            AddMouseDownEventHandlerToUIElement("PART_SizeNorthEastLine", (sender, e) => DragSize(SizeDirection.NorthEast));
            AddMouseDownEventHandlerToUIElement("PART_SizeNorthWestLine", (sender, e) => DragSize(SizeDirection.NorthWest));
            AddMouseDownEventHandlerToUIElement("PART_SizeSouthEastLine", (sender, e) => DragSize(SizeDirection.SouthEast));
            AddMouseDownEventHandlerToUIElement("PART_SizeSouthWestLine", (sender, e) => DragSize(SizeDirection.SouthWest));

            // The template's outer shadow is added to the size each time the template is applied.
            Width += ControlTemplateOuterShadowSize;
            Height += ControlTemplateOuterShadowSize;

            // right-to-left cultures get the caption buttons mirrored
            string cultureName = CultureInfo.CurrentCulture.Name;
            // Only specific culture names match: "he-IL" and "ar-SA" do, but neutral "he" or
            // "fa-IR" do not. The template must then contain a StackPanel named ButtonContainer,
            // or the direct cast throws.
            if (cultureName.StartsWith("he-") || cultureName.StartsWith("ar-"))
            {
                StackPanel buttonContainer = (StackPanel)Template.FindName("ButtonContainer", this);
                buttonContainer.HorizontalAlignment = HorizontalAlignment.Left;

                // The children are copied first because the collection cannot change while it is
                // enumerated. Clearing detaches them so they can be re-added in reverse, for
                // example Minimize, Maximize, Close becoming Close, Maximize, Minimize.
                List<UIElement> buttons = new List<UIElement>();
                foreach (UIElement button in buttonContainer.Children)
                {
                    buttons.Add(button);
                }
                buttons.Reverse();

                buttonContainer.Children.Clear();
                foreach (UIElement button in buttons)
                {
                    buttonContainer.Children.Add(button);
                }
            }
        }

        private void AddMouseDownEventHandlerToUIElement(string uiElementName, MouseButtonEventHandler action)
        {
            UIElement element = Template.FindName(uiElementName, this) as UIElement;
            if (element != null)
            {
                // Uses AddHandler without handledEventsToo, so the action does not run if an inner
                // element has already marked MouseDown handled.
                element.AddHandler(UIElement.MouseDownEvent, action);
            }
        }

        private void AddCommandToButton(string buttonName, ICommand command)
        {
            AddCommandToButton(buttonName, command, null);
        }

        /// <summary>
        /// A null parameter leaves any CommandParameter set in the template untouched.
        /// </summary>
        private void AddCommandToButton(string buttonName, ICommand command, object parameter)
        {
            Button button = Template.FindName(buttonName, this) as Button;
            if (button != null)
            {
                button.Command = command;
                if (parameter != null)
                {
                    button.CommandParameter = parameter;
                }
            }
        }

        #endregion Template

        #region Dialogs

        /// <summary>
        /// Hides Window.ShowDialog rather than overriding it. A call through a Window-typed
        /// reference runs the base version, which neither sets WindowType nor disables the owner.
        /// Setting WindowType first lets the transparency change apply before the native window is
        /// created.
        /// </summary>
        public new bool? ShowDialog()
        {
            WindowType = WindowTypes.Modal;
            if (Owner != null)
            {
                Owner.IsEnabled = false;
            }
            return base.ShowDialog();
        }

        public bool? ShowDialogNonTransparent()
        {
            WindowType = WindowTypes.ModalNonTransparent;
            if (Owner != null)
            {
                Owner.IsEnabled = false;
            }
            return base.ShowDialog();
        }

        public bool? ShowDialogWithStandardChrome()
        {
            WindowType = WindowTypes.ModalWithStandardChrome;
            if (Owner != null)
            {
                Owner.IsEnabled = false;
            }
            return base.ShowDialog();
        }

        /// <summary>
        /// Pairs with the ShowDialog helpers, which disable the owner. Any owned window whose type
        /// is not a Normal type re-enables the owner when it closes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // modal windows re-enable their owner
            if (!Extensions.IsIn(WindowType, new WindowTypes[] { WindowTypes.Normal, WindowTypes.NormalNonTransparent }) && Owner != null)
            {
                Owner.IsEnabled = true;
            }
            base.OnClosed(e);
        }

        #endregion Dialogs

        #region Moving and sizing

        /// <summary>
        /// Acts only while the left button is held and the window is enabled and in the Normal
        /// state, so disabled owners and maximized windows do not resize. WM_SYSCOMMAND starts the
        /// system sizing, and WM_LBUTTONUP is sent to the window afterwards.
        /// </summary>
        private void DragSize(SizeDirection sizeDirection)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed && IsEnabled && WindowState == WindowState.Normal)
            {
                User32.SendMessage(Handle, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)sizeDirection), IntPtr.Zero);
                User32.SendMessage(Handle, WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Toggles only for resizable windows: Normal becomes Maximized, and any other state
        /// returns to Normal.
        /// </summary>
        private void StyleWindow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Extensions.IsIn(ResizeMode, new ResizeMode[] { ResizeMode.CanResize, ResizeMode.CanResizeWithGrip }))
            {
                if (WindowState == WindowState.Normal)
                {
                    WindowState = WindowState.Maximized;
                    return;
                }
                WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// The thumb reports movement in device-independent units, which match Left and Top
        /// directly. When AllowDragging is false, the window stays put.
        /// </summary>
        private void StyleWindow_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (AllowDragging)
            {
                Left += e.HorizontalChange;
                Top += e.VerticalChange;
            }
        }

        #endregion Moving and sizing

        #region Command handlers

        /// <summary>
        /// The handlers are static because they are class bindings. The sender is the window the
        /// command was routed to, and a Closing handler on that window can still cancel the Close.
        /// </summary>
        private static void OnCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            StyleWindow window = sender as StyleWindow;
            if (window != null)
            {
                window.Close();
            }
        }

        private static void OnMinimizeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            StyleWindow window = sender as StyleWindow;
            if (window != null)
            {
                window.WindowState = WindowState.Minimized;
            }
        }

        private static void OnMaximizeCommand(object sender, ExecutedRoutedEventArgs e)
        {
            StyleWindow window = sender as StyleWindow;
            if (window != null)
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        private static void OnRestoreCommand(object sender, ExecutedRoutedEventArgs e)
        {
            StyleWindow window = sender as StyleWindow;
            if (window != null)
            {
                window.WindowState = WindowState.Normal;
            }
        }

        #endregion Command handlers

        #region Data members

        /// <summary>
        /// Shared by every window and filled by the static constructor. They convert MinWidth and
        /// MinHeight to pixels.
        /// </summary>
        private static float _dpiX;
        private static float _dpiY;

        /// <summary>
        /// Zero until the Handle property first reads a created native window.
        /// </summary>
        private IntPtr _handle;
        /// <summary>
        /// Set at the end of StyleWindow_SourceInitialized; after that, WindowTypeChanged makes no
        /// changes.
        /// </summary>
        private bool _isSourceWindowInitialized;

        #endregion Data members
    }
}
