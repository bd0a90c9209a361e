/*
 * Each of the four plain button classes sets a fixed size, margin and padding in its constructor,
 * so a screen picks a button look by choosing the type. DataPanelButtons places two MediumButtons,
 * Save then Cancel, in a horizontal row on the right. It turns each button's Click into its own
 * bubbling routed event, raised from the panel itself, which parents handle through the CLR events
 * or AddHandler.
 */
using System.Windows;
using System.Windows.Controls;

namespace Simpler.Tenpin.Controls
{
	public class SmallButton : Button
	{
		public SmallButton()
		{
			// These are local values, so they win over any Style setter for the same properties;
			// only values set on the element itself replace them.
			MinWidth = 50;
			Margin = new Thickness(2);
		}
	}

	public class MediumButton : Button
	{
		public MediumButton()
		{
			MinWidth = 80;
			Margin = new Thickness(4);
			Padding = new Thickness(6, 2, 6, 2);
		}
	}

	public class BigButton : Button
	{
		public BigButton()
		{
			MinWidth = 120;
			MinHeight = 32;
			Margin = new Thickness(4);
			FontSize = 14;
		}
	}

	public class CommandButton : Button
	{
		public CommandButton()
		{
			MinWidth = 90;
			Margin = new Thickness(2);
			Padding = new Thickness(8, 4, 8, 4);
		}
	}

	/// <summary>
	/// The Save and Cancel buttons at the foot of a data panel. Each raises its own routed event.
	/// </summary>
	public class DataPanelButtons : StackPanel
	{
		public static readonly RoutedEvent SaveButtonClickEvent = EventManager.RegisterRoutedEvent(
			"SaveButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataPanelButtons));

		public static readonly RoutedEvent CancelButtonClickEvent = EventManager.RegisterRoutedEvent(
			"CancelButtonClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DataPanelButtons));

		public DataPanelButtons()
		{
			Orientation = Orientation.Horizontal;
			HorizontalAlignment = HorizontalAlignment.Right;
			var save = new MediumButton { Content = "Save" };
			// The panel is passed as the source, so handlers see DataPanelButtons rather than the
			// inner button as e.Source.
			save.Click += (s, e) => RaiseEvent(new RoutedEventArgs(SaveButtonClickEvent, this));
			var cancel = new MediumButton { Content = "Cancel" };
			cancel.Click += (s, e) => RaiseEvent(new RoutedEventArgs(CancelButtonClickEvent, this));
			// Adding order sets the left-to-right order, so Save sits left of Cancel.
			Children.Add(save);
			Children.Add(cancel);
		}

		public event RoutedEventHandler SaveButtonClick
		{
			add { AddHandler(SaveButtonClickEvent, value); }
			remove { RemoveHandler(SaveButtonClickEvent, value); }
		}

		public event RoutedEventHandler CancelButtonClick
		{
			add { AddHandler(CancelButtonClickEvent, value); }
			remove { RemoveHandler(CancelButtonClickEvent, value); }
		}
	}
}
