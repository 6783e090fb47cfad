using System;
using System.Windows;

namespace MileDex.WPF
{
	/// <summary>
	/// Same as Window but tracks IsClosed instead of IsVisible and hides InTaskbar to prevent errors or unexpected states
	/// </summary>
	public abstract class DialogWindow : Window
	{
		public bool IsClosed { get; private set; }

		protected override void OnClosed(EventArgs e)
		{
			// Handlers of the Closed event, raised in base.OnClosed, still see IsClosed as false.
			base.OnClosed(e);
			IsClosed = true;
		}

		protected DialogWindow()
		{
			ShowInTaskbar = false;
		}
	}
}
