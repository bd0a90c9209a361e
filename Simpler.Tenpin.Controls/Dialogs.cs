using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Simpler.Tenpin.Controls
{
	/// <summary>
	/// A panel shown over a screen by a DialogPresenter. CompleteDialog ends it.
	/// </summary>
	public class PresentableDialog : UserControl
	{
		public event EventHandler DialogCompleted;

		public void CompleteDialog()
		{
			if (DialogCompleted != null)
				DialogCompleted(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Holds a dialog at the given size and raises PresenterCompleted when the dialog completes.
	/// </summary>
	public class DialogPresenter : ContentControl
	{
		public delegate void DialogCompletedEventHandler(object sender, EventArgs e);

		public event DialogCompletedEventHandler PresenterCompleted;

		public DialogPresenter(PresentableDialog dialog, double height, double width)
		{
			Height = height;
			Width = width;
			Content = dialog;
			dialog.DialogCompleted += (s, e) =>
			{
				if (PresenterCompleted != null)
					PresenterCompleted(this, e);
			};
		}

		/// <summary>
		/// Fades the presenter into view.
		/// </summary>
		public void Show()
		{
			BeginAnimation(OpacityProperty, new DoubleAnimation(1, TimeSpan.FromMilliseconds(250)));
		}
	}
}
