// Stand-in for ComponentOne's C1.WPF tab and combo controls: plain WPF controls with the few
// members the program uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF")]

namespace C1.WPF
{
	public class C1TabControl : TabControl
	{
	}

	public enum C1TabItemShape
	{
		Rectangle,
		Rounded
	}

	/// <summary>
	/// A tab whose header shows a close button while CanUserClose is set.
	/// </summary>
	public class C1TabItem : TabItem
	{
		public static readonly DependencyProperty CanUserCloseProperty =
			DependencyProperty.Register("CanUserClose", typeof(bool), typeof(C1TabItem));

		public C1TabItem()
		{
			var title = new FrameworkElementFactory(typeof(TextBlock));
			title.SetBinding(TextBlock.TextProperty, new Binding());
			var close = new FrameworkElementFactory(typeof(Button));
			close.SetValue(ContentControl.ContentProperty, "x");
			close.SetValue(MarginProperty, new Thickness(6, 0, 0, 0));
			close.SetBinding(VisibilityProperty, new Binding("CanUserClose")
			{
				RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(C1TabItem), 1),
				Converter = new BooleanToVisibilityConverter()
			});
			close.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Close_Click));
			var header = new FrameworkElementFactory(typeof(StackPanel));
			header.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
			header.AppendChild(title);
			header.AppendChild(close);
			HeaderTemplate = new DataTemplate { VisualTree = header };
		}

		public bool CanUserClose
		{
			get { return (bool)GetValue(CanUserCloseProperty); }
			set { SetValue(CanUserCloseProperty, value); }
		}

		/// <summary>
		/// TabShape is only stored in this stub and does not change how the tab is drawn, unlike
		/// C1TabItem, which draws the chosen shape.
		/// </summary>
		public C1TabItemShape TabShape { get; set; }

		private static void Close_Click(object sender, RoutedEventArgs e)
		{
			DependencyObject node = (DependencyObject)sender;
			while (node != null && !(node is C1TabItem))
				node = VisualTreeHelper.GetParent(node);
			var owner = node == null ? null : ItemsControl.ItemsControlFromItemContainer(node);
			if (owner != null)
				owner.Items.Remove(node);
		}
	}

	public class C1ComboBox : ComboBox
	{
	}
}
