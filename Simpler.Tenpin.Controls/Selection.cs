using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Simpler.Tenpin.Controls
{
	/// <summary>
	/// An item that can be picked in a MultiComboBox.
	/// </summary>
	public interface ISelectableItem
	{
		int Id { get; set; }
		string Title { get; set; }
		bool IsChecked { get; set; }
	}

	/// <summary>
	/// A drop-down of check boxes, one for each of Choices (ISelectableItem). SelectedIds sets the
	/// ids that start picked; SelectedItems holds the ids picked now, and PropertyChanged
	/// ("SelectedItems") is raised whenever they change.
	/// </summary>
	public class MultiComboBox : ComboBox, INotifyPropertyChanged
	{
		public static readonly DependencyProperty ChoicesProperty = DependencyProperty.Register(
			"Choices", typeof(IEnumerable), typeof(MultiComboBox), new PropertyMetadata((d, e) => ((MultiComboBox)d).Rebuild()));

		public static readonly DependencyProperty SelectedIdsProperty = DependencyProperty.Register(
			"SelectedIds", typeof(IEnumerable<int>), typeof(MultiComboBox), new PropertyMetadata((d, e) => ((MultiComboBox)d).Rebuild()));

		public event PropertyChangedEventHandler PropertyChanged;

		public MultiComboBox()
		{
			SelectedItems = new List<int>();
			IsEditable = true;
			IsReadOnly = true;
		}

		public IEnumerable Choices
		{
			get { return (IEnumerable)GetValue(ChoicesProperty); }
			set { SetValue(ChoicesProperty, value); }
		}

		public IEnumerable<int> SelectedIds
		{
			get { return (IEnumerable<int>)GetValue(SelectedIdsProperty); }
			set { SetValue(SelectedIdsProperty, value); }
		}

		public List<int> SelectedItems { get; private set; }

		private void Rebuild()
		{
			Items.Clear();
			SelectedItems = (SelectedIds ?? Enumerable.Empty<int>()).ToList();
			foreach (ISelectableItem choice in (Choices ?? new object[0]).OfType<ISelectableItem>())
			{
				var box = new CheckBox { Content = choice.Title, Tag = choice.Id, IsChecked = SelectedItems.Contains(choice.Id) };
				box.Checked += Box_Changed;
				box.Unchecked += Box_Changed;
				Items.Add(box);
			}
			ShowPicked();
		}

		/// <summary>
		/// Picking happens in the check boxes, so a selected row is let go at once.
		/// </summary>
		protected override void OnSelectionChanged(SelectionChangedEventArgs e)
		{
			base.OnSelectionChanged(e);
			if (SelectedIndex >= 0)
				SelectedIndex = -1;
			ShowPicked();
		}

		private void Box_Changed(object sender, RoutedEventArgs e)
		{
			SelectedItems = Items.OfType<CheckBox>().Where(x => x.IsChecked == true).Select(x => (int)x.Tag).ToList();
			ShowPicked();
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs("SelectedItems"));
		}

		private void ShowPicked()
		{
			Text = string.Join(", ", Items.OfType<CheckBox>().Where(x => x.IsChecked == true).Select(x => x.Content));
		}
	}

	/// <summary>
	/// Copies an object so that the copy can be edited without touching the original: a new
	/// instance with every public read/write property copied, and list properties copied into new
	/// lists (into the copy's own list where its constructor made one).
	/// </summary>
	public static class Cloner<T> where T : new()
	{
		public static T Clone(T source)
		{
			var copy = new T();
			foreach (var property in typeof(T).GetProperties().Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0))
			{
				object value = property.GetValue(source, null);
				var list = value as IList;
				if (list == null)
				{
					property.SetValue(copy, value, null);
					continue;
				}
				var target = property.GetValue(copy, null) as IList;
				if (target == null)
				{
					target = (IList)Activator.CreateInstance(value.GetType());
					property.SetValue(copy, target, null);
				}
				target.Clear();
				foreach (object item in list)
					target.Add(item);
			}
			return copy;
		}
	}
}
