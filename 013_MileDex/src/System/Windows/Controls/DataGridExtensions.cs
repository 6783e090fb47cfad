/*
 * Extension methods for a WPF DataGrid and its rows: they save and restore a grid's layout as XML
 * text, sort by a column's SortMemberPath, and select and focus rows or cells by index.
 * SerializeLayout writes the sort key, direction, frozen column count and one Column element per
 * column that has a sort path. DeserializeLayout reads the same element names back, reapplies
 * width, display index and visibility position by position, and then calls Sort with toggling off.
 * The layout and sort code finds columns by SortMemberPath, so a column without one is neither
 * stored nor sortable. The selection methods share GetCell, which brings row and cell containers
 * into view when they have not been generated, and FocusCell, which focuses a cell and then calls
 * the grid's non-public cell-input selection handler by reflection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;
using Logger = System.Diagnostics.Logger;

namespace System.Windows.Controls
{
	/// <summary>
	/// Helpers that work from a DataGridRow container back to its owning DataGrid and to the data
	/// item it shows.
	/// </summary>
	public static class DataGridRowExtensions
	{
		/// <summary>
		/// Finds the DataGrid that generated this row container and asks that grid's generator for
		/// the row's item index. Returns -1 when the row is not an item container of a DataGrid.
		/// </summary>
		public static int FindRowIndex(this DataGridRow row)
		{
			var dataGrid = ItemsControl.ItemsControlFromItemContainer(row) as DataGrid;
			return dataGrid == null ? -1 : dataGrid.ItemContainerGenerator.IndexFromContainer(row);
		}

		/// <summary>
		/// Reads the cell's value from the row's data item rather than from the visual cell. The
		/// column's Binding.Path gives a property name, which is looked up through TypeDescriptor
		/// on row.Item. A column that is not bound, such as a template column, gives null. A bound
		/// column whose Binding is not a plain Binding throws. A path naming no property of the
		/// item gives null, and so does a dotted path such as "Rate.Code", because it is looked up
		/// as a single name.
		/// </summary>
		public static object ExtractBoundValue(this DataGridRow row, DataGridCell cell)
		{
			var dataGridBoundColumn = cell.Column as DataGridBoundColumn;
			if (dataGridBoundColumn == null)
			{
				return null;
			}

			var binding = dataGridBoundColumn.Binding as Data.Binding;
			if (binding == null)
			{
				throw new InvalidOperationException();
			}

			var propertyName = binding.Path.Path; // Bound property with e.g. Binding="{Binding RateCode}"
			var item = row.Item;
			// TypeDescriptor also sees properties that an item exposes through a custom type
			// descriptor, for example the columns of a DataRowView.
			var propertyDescriptors = ComponentModel.TypeDescriptor.GetProperties(item);
			return propertyDescriptors[propertyName]?.GetValue(item);
		}
	}

	/// <summary>
	/// Supports XML serialization and deserialization of a DataGrid's column (width) and sort layout
	/// </summary>
	public static class DataGridExtensions
	{
		/// <summary>
		/// Builds an XML document with a DataGrid root holding SortKey, SortDirection,
		/// FrozenColumnCount and a Columns list, and returns it as text. DeserializeLayout looks
		/// these names up, so the two methods must stay in step. The key comes from the first
		/// SortDescription. The direction comes from the first column that carries a SortDirection,
		/// with Ascending when no column does. With no sort, the null from GetSortPropertyName is
		/// what gets passed as the SortKey value.
		/// </summary>
		public static string SerializeLayout(this DataGrid dataGrid)
		{
			var sortKey = dataGrid.GetSortPropertyName();
			var sortDirection = dataGrid.GetSortDirection() ?? ListSortDirection.Ascending;
			var xmlDocument = new XmlDocument();
			var owner = xmlDocument.AddChildElement("DataGrid");
			owner.AddChildElement("SortKey", sortKey);
			owner.AddChildElement("SortDirection", sortDirection);
			owner.AddChildElement("FrozenColumnCount", dataGrid.FrozenColumnCount);

			var columns = xmlDocument.CreateElement("Columns");
			owner.AppendChild(columns);
			foreach (var column in dataGrid.Columns)
			{
				// Only columns with a SortMemberPath are written, because that path is the name
				// used to find the column again on restore. DisplayIndex still counts every
				// column, so the stored indexes can have gaps. With three columns where the middle
				// one has no path, the stored indexes are 0 and 2.
				if (!string.IsNullOrEmpty(column.SortMemberPath))
				{
					var name = column.SortMemberPath;
					var index = column.DisplayIndex;
					// ActualWidth is the rendered width. Star or auto widths are therefore stored
					// as numbers and come back as fixed pixel widths.
					var width = column.ActualWidth;
					var isVisible = column.Visibility == Visibility.Visible;
					var xmlColumn = columns.AddChildElement("Column");
					if (xmlColumn.Attributes != null)
					{
						xmlColumn.Attributes.Append(xmlDocument.CreateAttribute("Name")).InnerText = name;
						// The invariant culture keeps the text culture-neutral. A layout saved
						// under a culture with a decimal comma still parses in DeserializeLayout,
						// which reads with the same culture.
						xmlColumn.Attributes.Append(xmlDocument.CreateAttribute("Index")).InnerText = index.ToString(CultureInfo.InvariantCulture);
						xmlColumn.Attributes.Append(xmlDocument.CreateAttribute("Width")).InnerText = width.ToString(CultureInfo.InvariantCulture);
						xmlColumn.Attributes.Append(xmlDocument.CreateAttribute("IsVisible")).InnerText = isVisible.ToString(CultureInfo.InvariantCulture);
					}
				}
			}

			return xmlDocument.AsString();
		}

		/// <summary>
		/// Restores the column layout, frozen column count and sort of a DataGrid from its serialized XML
		/// </summary>
		public static void DeserializeLayout(this DataGrid dataGrid, string xmlText)
		{
			// Any failure from here on lands in the catch and is only logged. Examples are
			// malformed XML, a missing element (the XmlNodeList indexer gives null there, so
			// .InnerText throws) and an unknown enum name. Column changes already applied before
			// the failure stay in place.
			var xmlDocument = new XmlDocument();
			try
			{
				xmlDocument.LoadXml(xmlText);
				var docElement = xmlDocument.DocumentElement;
				if (docElement != null)
				{
					var sortKey = docElement.GetElementsByTagName("SortKey")[0].InnerText;
					var sortDirectionText = docElement.GetElementsByTagName("SortDirection")[0].InnerText;
					// This Enum.Parse overload is case-sensitive and expects the member name, such
					// as Descending, as written by SerializeLayout.
					var sortDirection = (ListSortDirection) Enum.Parse(typeof (ListSortDirection), sortDirectionText);
					var frozenColumnCount = int.Parse(docElement.GetElementsByTagName("FrozenColumnCount")[0].InnerText);
					var columns = docElement.GetElementsByTagName("Column");
					// Stored display indexes count the grid's columns without a sort path too, so
					// they run up to the grid's column count.
					var totalColumnCount = dataGrid.Columns.Count;
					// Walks display positions 0 to Columns.Count-1. For each position it scans the
					// stored columns for the one saved there, so DisplayIndex values are assigned
					// from left to right. Setting one column's DisplayIndex shifts the others. The
					// work is positions times stored columns.
					for (int i = 0; i < totalColumnCount; i++)
					{
						foreach (XmlElement xmlColumn in columns)
						{
							var index = int.Parse(xmlColumn.Attributes["Index"].InnerText, CultureInfo.InvariantCulture);
							if (index != i)
							{
								continue; // search for winner
							}
							var name = xmlColumn.Attributes["Name"].InnerText;
							var width = double.Parse(xmlColumn.Attributes["Width"].InnerText, CultureInfo.InvariantCulture);
							var isVisible = bool.Parse(xmlColumn.Attributes["IsVisible"].InnerText);

							// The stored Name is the SortMemberPath, and the first grid column
							// with that path receives the stored settings.
							var column = dataGrid.Columns.FirstOrDefault(c => c.SortMemberPath == name);
							if (column == null)
							{
								break; // Column layout might have changed, just ignore this stored column (skip rest of the loop)
							}

							// A DataGridLength built from a plain double is a fixed pixel width.
							column.Width = new DataGridLength(width);
							
							// Column index or frozen column count might have changed, then displayIndex may fail - catch errors like "collection changed during enumeration"
							column.DisplayIndex = index;

							// Set visibility at the end because the DataGridHeadersPresenter might have reset the DisplayIndex while the column was collapsed
							column.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;

							// Cosmetic overchecking: if a column is zero width, it should be collapsed
							if (width.IsZero())
							{
								column.Visibility = Visibility.Collapsed;
							}
							break; // search next column
						}
					}
					// The stored direction is applied as it is, also to a column already sorted.
					if (!string.IsNullOrEmpty(sortKey))
					{
						// Sort throws when no column has this SortMemberPath any more. That
						// exception goes to the catch, so FrozenColumnCount is then not restored.
						dataGrid.Sort(sortKey, sortDirection, togglePreviousSort: false);
					}

					dataGrid.FrozenColumnCount = frozenColumnCount;
				}
			}
			catch (Exception ex)
			{
				Logger.WriteError("DataGrid deserialization failed\n" + ex.Message);
			}
		}

		/// <summary>
		/// Sorts the items by one property path and shows the direction only on the matching
		/// column. With togglePreviousSort true and that column already sorted, the requested
		/// direction is ignored and the current one is flipped, Ascending to Descending and back. A
		/// warning is logged when the request equaled the current direction. With toggling off, or
		/// with the column unsorted, the requested direction is used and null means Ascending.
		/// Throws for a null path or when no column has that SortMemberPath.
		/// </summary>
		public static void Sort(this DataGrid dataGrid, string sortPath, ListSortDirection? sortDirection = null, bool togglePreviousSort = true)
		{
			if (sortPath == null)
			{
				throw new ArgumentNullException("sortPath");
			}

			var column = dataGrid.Columns.FirstOrDefault(c => c.SortMemberPath == sortPath);
			if (column == null)
			{
				throw new InvalidOperationException("DataGrid column with SortMemberPath='" + sortPath + "' was not found.");
			}

			if (togglePreviousSort)
			{
				if (column.SortDirection != null)
				{
					if (column.SortDirection == sortDirection)
					{
						Logger.WriteWarning("Sort toggling overrules the specified sortDirection");
					}
					sortDirection = column.SortDirection.Value == ListSortDirection.Ascending
						? ListSortDirection.Descending
						: ListSortDirection.Ascending;
				}
			}

			// If no sortDirection at all: set to Ascending
			sortDirection = sortDirection ?? ListSortDirection.Ascending;

			// Earlier descriptions are cleared first, so the grid is sorted by exactly one key.
			// GetSortPropertyName reads that key back from index 0.
			dataGrid.Items.SortDescriptions.Clear();
			dataGrid.Items.SortDescriptions.Add(new SortDescription(sortPath, sortDirection.Value));

			// Clear sort direction for other columns
			foreach (var col in dataGrid.Columns.Where(col => col.SortMemberPath != sortPath))
			{
				// Clearing the other columns keeps GetSortDirection, which takes the first column
				// with a direction, in step with the sort actually applied.
				col.SortDirection = null;
			}
			column.SortDirection = sortDirection; // indicates sort order
			// Refresh makes the items view re-apply its sort descriptions to the items.
			dataGrid.Items.Refresh();
		}

		/// <summary>
		/// Gets the property name of the SortDescription of the (sorted) DataGrid or <c>null</c> if nothing is sorted
		/// </summary>
		public static string GetSortPropertyName(this DataGrid dataGrid)
		{
			var sortDescriptions = dataGrid.Items.SortDescriptions;
			if (sortDescriptions.Count == 0)
			{
				return null;
			}
			// Only the first description is read, and Sort always leaves exactly one.
			return sortDescriptions[0].PropertyName;
		}

		/// <summary>
		/// Reads the direction from the columns' SortDirection, not from Items.SortDescriptions,
		/// taking the first column where it is set. Null means no column shows a sort.
		/// </summary>
		public static ListSortDirection? GetSortDirection(this DataGrid dataGrid)
		{
			var column = dataGrid.Columns.FirstOrDefault(c => c.SortDirection != null);
			if (column == null)
			{
				// no sort, use default order
				return null;
			}

			return column.SortDirection.Value;
		}


		/// <summary>
		/// Selects one row by its index in Items and focuses the row's first cell. It needs FullRow
		/// selection and an index from 0 to Items.Count-1, otherwise it throws ArgumentException.
		/// It does not scroll to the row, so when the row container has not been generated the item
		/// is selected but no cell gets focus.
		/// </summary>
		public static void SelectRow(this DataGrid dataGrid, int rowIndex)
		{
			if (!dataGrid.SelectionUnit.Equals(DataGridSelectionUnit.FullRow))
			{
				throw new ArgumentException("The SelectionUnit of the DataGrid must be set to FullRow.");
			}

			if (rowIndex < 0 || rowIndex > dataGrid.Items.Count - 1)
			{
				throw new ArgumentException(string.Format("{0} is an invalid row index.", rowIndex));
			}

			// Clearing and then setting SelectedItem leaves exactly this one item selected.
			dataGrid.SelectedItems.Clear();
			object item = dataGrid.Items[rowIndex];
			dataGrid.SelectedItem = item;
			var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
			if (row != null)
			{
				var cell = dataGrid.GetCell(row, 0);
				dataGrid.FocusCell(cell);
			}
		}

		/// <summary>
		/// Selects several rows by index and needs the FullRow unit and Extended mode. The length
		/// check only limits how many indexes are passed, from 1 to Items.Count, and does not
		/// reject duplicates. Each index is range-checked inside the loop, so an invalid one throws
		/// after earlier rows were already added. Every listed row gets its first cell focused in
		/// turn, so focus ends on the last listed row.
		/// </summary>
		public static void SelectRows(this DataGrid dataGrid, params int[] rowIndexes)
		{
			if (!dataGrid.SelectionUnit.Equals(DataGridSelectionUnit.FullRow))
			{
				throw new ArgumentException("The SelectionUnit of the DataGrid must be set to FullRow.");
			}

			if (!dataGrid.SelectionMode.Equals(DataGridSelectionMode.Extended))
			{
				throw new ArgumentException("The SelectionMode of the DataGrid must be set to Extended.");
			}

			if (rowIndexes.Length.Equals(0) || rowIndexes.Length > dataGrid.Items.Count)
			{
				throw new ArgumentException("Invalid number of indexes.");
			}

			dataGrid.SelectedItems.Clear();
			foreach (var rowIndex in rowIndexes)
			{
				if (rowIndex < 0 || rowIndex > dataGrid.Items.Count - 1)
				{
					throw new ArgumentException(string.Format("{0} is an invalid row index.", rowIndex));
				}

				object item = dataGrid.Items[rowIndex];
				dataGrid.SelectedItems.Add(item);
				var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
				if (row == null)
				{
					// Scrolling the item into view makes the grid generate its row container, so
					// the second lookup can find it. The null check below covers a row that is
					// still not generated.
					dataGrid.ScrollIntoView(item);
					row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
				}
				if (row != null)
				{
					var cell = dataGrid.GetCell(row, 0);
					dataGrid.FocusCell(cell);
				}
			}
		}


		/// <summary>
		/// Returns the cell container at a column position within a row container. It returns null
		/// when the row is null or no DataGridCellsPresenter is found in the row's visual tree.
		/// ApplyTemplate builds the row's template if it has not been built yet, and then the
		/// search is repeated. When the cell has not been generated, the grid scrolls to that row
		/// and column and asks again. The column argument also indexes dataGrid.Columns, so it must
		/// be a valid column index or that indexer throws.
		/// </summary>
		public static DataGridCell GetCell(this DataGrid dataGrid, DataGridRow rowContainer, int column)
		{
			if (rowContainer != null)
			{
				var presenter = MileDex.WPF.WpfUtils.FindVisualChild<DataGridCellsPresenter>(rowContainer);
				if (presenter == null)
				{
					rowContainer.ApplyTemplate();
					presenter = MileDex.WPF.WpfUtils.FindVisualChild<DataGridCellsPresenter>(rowContainer);
				}
				if (presenter != null)
				{
					var cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
					if (cell == null)
					{
						dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
						cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
					}
					return cell;
				}
			}
			return null;
		}

		/// <summary>
		/// Adds one cell, given by item index and column index, to the selection of a grid in Cell
		/// selection unit. Both indexes are range-checked. With clearPreviousSelection false the
		/// earlier selected cells stay, which SelectCells relies on. If the row or cell still
		/// cannot be generated after scrolling, nothing is selected and no error is raised.
		/// </summary>
		public static void SelectCell(this DataGrid dataGrid, int rowIndex, int columnIndex, bool clearPreviousSelection = true)
		{
			if (!dataGrid.SelectionUnit.Equals(DataGridSelectionUnit.Cell))
			{
				throw new ArgumentException("The SelectionUnit of the DataGrid must be set to Cell.");
			}
			if (rowIndex < 0 || rowIndex > dataGrid.Items.Count - 1)
			{
				throw new ArgumentException(string.Format("{0} is an invalid row index.", rowIndex));
			}

			if (columnIndex < 0 || columnIndex > dataGrid.Columns.Count - 1)
			{
				throw new ArgumentException(string.Format("{0} is an invalid column index.", columnIndex));
			}

			if (clearPreviousSelection)
			{
				dataGrid.SelectedCells.Clear();
			}

			object item = dataGrid.Items[rowIndex];
			var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
			if (row == null)
			{
				dataGrid.ScrollIntoView(item);
				row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
			}
			if (row != null)
			{
				var cell = dataGrid.GetCell(row, columnIndex);
				if (cell != null)
				{
					// A DataGridCellInfo built from the generated cell identifies the item and
					// column that the cell shows.
					var cellInfo = new DataGridCellInfo(cell);
					dataGrid.SelectedCells.Add(cellInfo);
					dataGrid.FocusCell(cell);
				}
			}
		}

		/// <summary>
		/// Each pair is (row index, column index). The selection is cleared once, then each cell is
		/// added through SelectCell without clearing, so all listed cells end up selected and focus
		/// ends on the last one. Only Extended mode is checked here. The Cell unit and the index
		/// ranges are checked per cell by SelectCell, so a bad pair throws after earlier cells were
		/// already selected.
		/// </summary>
		public static void SelectCells(this DataGrid dataGrid, IList<KeyValuePair<int, int>> cellIndexes)
		{
			if (!dataGrid.SelectionMode.Equals(DataGridSelectionMode.Extended))
			{
				throw new ArgumentException("The SelectionMode of the DataGrid must be set to Extended.");
			}
			dataGrid.SelectedCells.Clear();

			foreach (var cellIndex in cellIndexes)
			{
				dataGrid.SelectCell(cellIndex.Key, cellIndex.Value, false);
			}
		}

		/// <summary>
		/// Does nothing for a null cell, which is what GetCell returns when no cell could be
		/// generated. Otherwise it focuses the cell and then calls the grid's non-public instance
		/// method HandleSelectionForCellInput through reflection, passing the cell followed by
		/// three false arguments.
		/// </summary>
		static void FocusCell(this DataGrid dataGrid, DataGridCell cell)
		{
			if (cell != null)
			{
				cell.Focus();
				// mad skills: I created a hackish method to set the focus (is activated when user pushes TAB).
				// Performance tuning: do not use 'dataGrid.GetType()'
				typeof (DataGrid)
					.GetMethod("HandleSelectionForCellInput", Reflection.BindingFlags.Instance | Reflection.BindingFlags.NonPublic)
					.Invoke(dataGrid, new object[] {cell, false, false, false});
			}
		}

	}
}
