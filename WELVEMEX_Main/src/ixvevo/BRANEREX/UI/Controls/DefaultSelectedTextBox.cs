using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace ixvevo.BRANEREX.UI.Controls
{
	public class DefaultSelectedTextBox : TextBox
	{
		static DefaultSelectedTextBox()
		{
			// Uses the plain TextBox style, so this control needs no theme entry of its own.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(DefaultSelectedTextBox), new FrameworkPropertyMetadata(typeof(TextBox)));
		}

		private bool _firstFocus;

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			this.SelectAll();
			// Only focus given by a mouse click is followed by the mouse-up that undoes the selection.
			_firstFocus = Mouse.LeftButton == MouseButtonState.Pressed;
			base.OnGotFocus(e);
		}

		/// <summary>
		/// A mouse click that gives focus would otherwise place the caret on mouse-up and undo the
		/// selection made in OnGotFocus, so select again once.
		/// </summary>
		protected override void OnMouseUp(MouseButtonEventArgs e)
		{
			if (_firstFocus)
			{
				this.SelectAll();
				_firstFocus = false;
			}
			base.OnMouseUp(e);
		}
	}
}
