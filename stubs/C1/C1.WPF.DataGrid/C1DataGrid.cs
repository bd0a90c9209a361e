// Stand-in for ComponentOne's C1.WPF.DataGrid: WPF's DataGrid and columns with the few members the
// program uses (columns found by Name, a Tag per column, selection as ranges of rows).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.DataGrid")]

namespace C1.WPF.DataGrid
{
	/// <summary>
	/// What the program reads from a column of any kind.
	/// </summary>
	public interface IDataGridColumn
	{
		string Name { get; set; }
		object Tag { get; set; }
		Visibility Visibility { get; set; }
	}

	public class DataGridTextColumn : System.Windows.Controls.DataGridTextColumn, IDataGridColumn
	{
		public string Name { get; set; } = string.Empty;
		public object Tag { get; set; }
	}

	public class DataGridCheckBoxColumn : System.Windows.Controls.DataGridCheckBoxColumn, IDataGridColumn
	{
		public string Name { get; set; } = string.Empty;
		public object Tag { get; set; }
	}

	public class DataGridTemplateColumn : System.Windows.Controls.DataGridTemplateColumn, IDataGridColumn
	{
		public string Name { get; set; } = string.Empty;
		public object Tag { get; set; }
	}

	public class DataGridColumnCollection : ObservableCollection<IDataGridColumn>
	{
		public IDataGridColumn this[string name]
		{
			get { return this.FirstOrDefault(x => x.Name == name); }
		}
	}

	public class DataGridRow
	{
		public object DataItem { get; set; }
	}

	public class DataGridCellsRange
	{
		public List<DataGridRow> Rows { get; set; }
	}

	public class DataGridSelectionChangedEventArgs : EventArgs
	{
		public List<DataGridCellsRange> AddedRanges { get; set; }
	}

	public class C1DataGrid : System.Windows.Controls.DataGrid
	{
		private readonly DataGridColumnCollection columns = new DataGridColumnCollection();

		public C1DataGrid()
		{
			CanUserAddRows = false;
			columns.CollectionChanged += Columns_CollectionChanged;
			base.SelectionChanged += Grid_SelectionChanged;
		}

		public new DataGridColumnCollection Columns
		{
			get { return columns; }
		}

		public new event EventHandler<DataGridSelectionChangedEventArgs> SelectionChanged;

		private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
				foreach (DataGridColumn column in e.OldItems)
					base.Columns.Remove(column);
			if (e.NewItems != null)
				foreach (DataGridColumn column in e.NewItems)
					base.Columns.Add(column);
		}

		/// <summary>
		/// Each added item becomes a range of one row.
		/// </summary>
		private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only added rows are passed on; this stub's arguments carry no removed ranges, unlike
			// C1DataGrid's, which also report RemovedRanges.
			if (e.OriginalSource != this || SelectionChanged == null)
				return;
			SelectionChanged(this, new DataGridSelectionChangedEventArgs
			{
				AddedRanges = e.AddedItems.Cast<object>().Select(x => new DataGridCellsRange { Rows = new List<DataGridRow> { new DataGridRow { DataItem = x } } }).ToList()
			});
		}
	}
}
