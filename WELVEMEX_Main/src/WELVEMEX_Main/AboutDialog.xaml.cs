using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Reflection;


namespace WELVEMEX_Main
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : ixvevo.BRANEREX.UI.Controls.StyleWindow
    {
        public AboutDialog()
        {
            InitializeComponent();
            versionLabel.Content = string.Format( Properties.Resources.ABOUT_DLG_VERSION, Assembly.GetExecutingAssembly().GetName().Version.ToString() );

            // Set the windows min width and height based on the content of the window
            mainStackPanel.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
            // The padding of 50 and 100 leaves room for the window chrome around the measured
            // content. Because the content is measured with unbounded space, the result is its
            // natural size.
            MinWidth = mainStackPanel.DesiredSize.Width + 50;
            MinHeight = mainStackPanel.DesiredSize.Height + 100;

            // Setting MaxWidth and MaxHeight will keep the window from resizing
            MaxWidth = MinWidth;
            MaxHeight = MinHeight;
            okButton.Focus();
        }

        public static void Show(Window owner)
        {
            AboutDialog d = new AboutDialog();
            d.Owner = owner;

            d.ShowDialog();
        }
    }
}
