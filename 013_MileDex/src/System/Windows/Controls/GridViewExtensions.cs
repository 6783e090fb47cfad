/*
 * Extension methods for a WPF ListView whose View is a GridView. They save and restore column
 * order, widths, sort and scroll offsets in an XmlDocument, and sort the list by a column key
 * while drawing a sort adorner on that column's header. A column is identified by the Tag of its
 * GridViewColumnHeader, read through GetColumnKey, so every column handled here needs such a
 * header with a non-empty Tag. A sort requested before the ListView has loaded is parked in a
 * static dictionary keyed by the ListView and applied by a Loaded handler; until then GetSortKey
 * and GetSortDirection read from that dictionary. The current adorner is kept in ListView.Tag, so
 * ClearSort can remove it before Sort adds a new one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using MileDex.WPF;
using Logger = System.Diagnostics.Logger;

namespace System.Windows.Controls
{
    public static class GridViewColumnExtensions
    {
        /// <summary>
        /// Returns the header's Tag as text. A null column gives an empty string. A column whose
        /// Header is not a GridViewColumnHeader, or whose Tag is null or empty, throws
        /// InvalidOperationException, so a header given as plain text cannot serve as a key.
        /// </summary>
        public static string GetColumnKey(this GridViewColumn gridViewColumn)
        {
            if (gridViewColumn == null)
            {
                return string.Empty;
            }

            var viewColumnHeader = gridViewColumn.Header as GridViewColumnHeader;
            if (viewColumnHeader == null)
            {
                throw new InvalidOperationException("For this call the GridView's column header needs to be set");
            }

            var key = viewColumnHeader.Tag?.ToString();
            if (string.IsNullOrEmpty(key))
            {
                throw new InvalidOperationException("For this call the GridView's column Header needs a valid Tag as (sort) identification");
            }
            return key;
        }
    }

    /// <summary>
    /// Supports XML serialization and deserialization of a ListView's column (width) and sort layout
    /// </summary>
    public static class ListViewExtensions
    {
        /// <summary>
        /// Pending sorts for ListViews that are not loaded yet. DeserializeFromXmlNode sets an
        /// entry, and OnListViewLoaded removes it once the sort succeeds. Until then the entry
        /// keeps a reference to the ListView.
        /// </summary>
        static readonly Dictionary<ListView, SortDescription> DictSortDescriptions = new Dictionary<ListView, SortDescription>();

        /// <summary>
        /// Appends ItemCount, SortKey, SortDirection, HorizontalScroll, VerticalScroll and a
        /// Columns list to the document's existing root element and returns that root. The document
        /// must already have a root. Columns are written in their current GridView order, and
        /// DeserializeFromXmlNode re-adds them in that same order, so no index is stored.
        /// </summary>
        public static XmlNode SerializeIntoXmlNode(this ListView listView, XmlDocument xmlDocument)
        {
            var gridView = listView.View as GridView;
            if (gridView == null)
            {
                throw new InvalidOperationException("For this call the ListView requires a GridView as View");
            }

            XmlElement owner = xmlDocument.DocumentElement;
            if (owner == null)
            {
                throw new InvalidOperationException("Invalid XML document element (null)");
            }

            // Item count is a simple control to check if the scroll offset restoring makes sense
            owner.AddChildElement("ItemCount", listView.Items.Count);

            // Sort description
            SortDescription sortDescription = listView.Items.SortDescriptions.FirstOrDefault();
            // With no sort, FirstOrDefault yields a default SortDescription whose PropertyName is
            // null and whose Direction is Ascending, and those values are written.
            var sortKey = sortDescription.PropertyName;
            var sortDirection = sortDescription.Direction;
            owner.AddChildElement("SortKey", sortKey);
            owner.AddChildElement("SortDirection", sortDirection);

            // Scroll offsets
            double verticalScroll = 0d;
            double horizontalScroll = 0d;
            // The ScrollViewer is searched in the ListView's visual tree. When none is found, both
            // offsets stay 0.
            var scrollViewer = listView.GetDescendantByType<ScrollViewer>();
            if (scrollViewer != null)
            {
                horizontalScroll = scrollViewer.HorizontalOffset;
                verticalScroll = scrollViewer.VerticalOffset;
            }
            owner.AddChildElement("HorizontalScroll", horizontalScroll);
            owner.AddChildElement("VerticalScroll", verticalScroll);

            // Columns to serialize
            var columns = xmlDocument.CreateElement("Columns");
            owner.AppendChild(columns);
            foreach (var column in gridView.Columns)
            {
                // An auto-sized GridViewColumn has Width NaN. It is written as "NaN", which
                // double.Parse reads back as NaN, so the column stays auto-sized after restore.
                var width = column.Width;
                var xmlColumn = columns.AddChildElement("Column");
                if (xmlColumn.Attributes != null)
                {
                    // GetColumnKey throws for a column without a tagged header. That aborts the
                    // whole serialization, because this method has no catch.
                    var key = column.GetColumnKey();
                    xmlColumn.Attributes.Append(xmlDocument.CreateAttribute("Name")).InnerText = key;
                    xmlColumn.Attributes.Append(xmlDocument.CreateAttribute("Width")).InnerText =
                        width.ToString(CultureInfo.InvariantCulture);
                }
            }

            return owner;
        }

        /// <summary>
        /// Rebuilds the GridView's column collection from the stored Column elements. The existing
        /// columns are indexed by key and the collection is emptied. Each stored column found by
        /// key is then re-added with its stored width, so the stored order becomes the display
        /// order. Grid columns absent from the XML are not re-added, and stored keys with no
        /// matching column are logged and skipped. All values are read from the owning document's
        /// root element, not from xmlNode itself.
        /// </summary>
        public static void DeserializeFromXmlNode(this ListView listView, XmlNode xmlNode)
        {
            var gridView = listView.View as GridView;
            if (gridView == null)
            {
                throw new InvalidOperationException("For this call the ListView requires a GridView as View");
            }

            // Initialize column lookup dictionary and clear the to be populated columns
            var colHeaderLookup = new Dictionary<string, GridViewColumn>();
            foreach (var column in gridView.Columns)
            {
                var key = column.GetColumnKey();
                // Dictionary.Add throws when two columns share a key. This happens before the try
                // and before Clear, so the exception reaches the caller with the columns
                // untouched.
                colHeaderLookup.Add(key, column);
            }

            // The columns are cleared outside the try, so a failure while reading leaves the grid
            // with only the columns re-added up to that point.
            gridView.Columns.Clear();

            try
            {
                var xmlDocument = xmlNode.OwnerDocument;
                if (xmlDocument == null)
                {
                    throw new InvalidOperationException("invalid XmlDocument");
                }
                if (xmlDocument.DocumentElement != null)
                {
                    var itemCount = xmlDocument.DocumentElement.DeserializeChildText("ItemCount", 0);
                    var horizontalScroll = xmlDocument.DocumentElement.DeserializeChildText("HorizontalScroll", 0d);
                    var verticalScroll = xmlDocument.DocumentElement.DeserializeChildText("VerticalScroll", 0d);
                    var sortKey = xmlDocument.DocumentElement.DeserializeChildText<string>("SortKey", null);
                    var sortDirection = xmlDocument.DocumentElement.DeserializeChildText("SortDirection", ListSortDirection.Ascending);

                    // GetElementsByTagName searches all descendants of the root, so Column
                    // elements from elsewhere in the same document are picked up as well.
                    var columns = xmlDocument.DocumentElement.GetElementsByTagName("Column");
                    foreach (XmlElement xmlColumn in columns)
                    {
                        var key = xmlColumn.Attributes["Name"].InnerText;
                        if (!colHeaderLookup.ContainsKey(key))
                        {
                            Logger.WriteWarning("Column key " + key + " not found, GridView column layout changed");
                            continue;
                        }
                        var column = colHeaderLookup[key];

                        var width = double.Parse(xmlColumn.Attributes["Width"].InnerText, CultureInfo.InvariantCulture);
                        column.Width = width;

                        gridView.Columns.Add(column);
                    }

                    if (!string.IsNullOrEmpty(sortKey))
                    {
                        // Sort returns false when the header has no AdornerLayer yet, which can be
                        // the case before the ListView is loaded, so the sort is parked here
                        // instead.
                        if (!listView.IsLoaded)
                        {
                            // Postpone sort since items are just loaded; deserialized twice before
                            // loading, the ListView keeps one handler and the latest sort.
                            listView.Loaded -= OnListViewLoaded;
                            listView.Loaded += OnListViewLoaded;
                            DictSortDescriptions[listView] = new SortDescription(sortKey, sortDirection);
                        }
                        else
                        {
                            // Perform sort immediately
                            var result = listView.Sort(sortKey, sortDirection);
                            if (!result)
                            {
                                Logger.WriteWarning($"Deserialization sort failed ({sortKey}, {sortDirection})");
                            }
                        }
                    }

                    // Compare item count, just a control. If the users maximized the form in the meantime then the offsets makes no sense.
                    if (itemCount == listView.Items.Count)
                    {
                        // Offsets are restored only when the item count matches the saved one. For
                        // example, with 120 items saved and 118 now, the scroll position is left
                        // where it is.
                        var scrollViewer = listView.GetDescendantByType<ScrollViewer>();
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToHorizontalOffset(horizontalScroll);
                            scrollViewer.ScrollToVerticalOffset(verticalScroll);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("GridView deserialization failed\n{0}", ex.Message);
            }
        }

        /// <summary>
        /// Applies the parked sort once the ListView is loaded. When Sort returns false, the
        /// handler and the dictionary entry both stay, so the next Loaded event tries again. On
        /// success both are removed.
        /// </summary>
        static void OnListViewLoaded(object sender, RoutedEventArgs e)
        {
            var listView = sender as ListView;
            if (listView == null)
            {
                return;
            }

            var sortDescription = DictSortDescriptions[listView];

            var result = listView.Sort(sortDescription.PropertyName, sortDescription.Direction);
            if (result)
            {
                listView.Loaded -= OnListViewLoaded;
                DictSortDescriptions.Remove(listView);
            }
        }

        /// <summary>
        /// Removes the adorner recorded in ListView.Tag and then clears every SortDescription. The
        /// adorner is looked for only when the first description has a property name and Tag holds
        /// a ListHeaderSortAdorner on a GridViewColumnHeader. Tag itself is not reset here, and
        /// Sort overwrites it.
        /// </summary>
        public static void ClearSort(this ListView listView)
        {
            var sortDescription = listView.Items.SortDescriptions.FirstOrDefault();
            if (!string.IsNullOrEmpty(sortDescription.PropertyName))
            {
                // Remove sort adorner (indicator)
                var adorner = listView.Tag as ListHeaderSortAdorner;
                var adornedColumn = adorner?.AdornedElement as GridViewColumnHeader;
                if (adornedColumn != null)
	        	{
	                var layer = AdornerLayer.GetAdornerLayer(adornedColumn);
	                layer.Remove(adorner);
	        	}
	        }

	        // Clear actual sorting
	        listView.Items.SortDescriptions.Clear();
	    }

	    /// <summary>
	    /// Compares each column's key in order and returns the first matching header as a
	    /// GridViewColumnHeader. When no column matches, it logs a warning and returns null. A
	    /// column without a tagged header that comes before the match makes GetColumnKey throw.
	    /// </summary>
	    public static GridViewColumnHeader GetColumnHeader(this ListView listView, string key)
	    {
	        var gridView = listView.View as GridView;
	        if (gridView == null)
	        {
	            throw new InvalidOperationException("For this call the ListView requires a GridView as View");
	        }

	        foreach (var column in gridView.Columns)
	        {
	            if (key == column.GetColumnKey())
	            {
	                return column.Header as GridViewColumnHeader;
	            }
	        }

	        Logger.WriteWarning("GridViewColumnHeader with Tag '{0}' could not be found - returning null.", key);
	        return null;
	    }

	    /// <summary>
	    /// Gets the sort property name key (ListViewItem property name). Can be null or empty if no sort is applied. Do not double check your assumption by listView.Items.SortDescriptions because they are empty if the control is not yet loaded. 
	    /// </summary>
	    public static string GetSortKey(this ListView listView)
	    {
	        var sortDescription = listView.Items.SortDescriptions.FirstOrDefault();
	        var sortKey = sortDescription.PropertyName;
            // Once loaded, only the live description counts, which gives null when the list is
            // unsorted.
            if (!listView.IsLoaded && DictSortDescriptions.ContainsKey(listView))
            {
                sortKey = DictSortDescriptions[listView].PropertyName;
            }
            return sortKey;
	    }

	    /// <summary>
	    /// Gets the sort direction
	    /// </summary>
	    public static ListSortDirection GetSortDirection(this ListView listView)
	    {
	        var sortDescription = listView.Items.SortDescriptions.FirstOrDefault();
	        var sortDirection = sortDescription.Direction;
            // Same precedence as GetSortKey. With no sort at all, the default SortDescription
            // gives Ascending.
            if (!listView.IsLoaded && DictSortDescriptions.ContainsKey(listView))
            {
                sortDirection = DictSortDescriptions[listView].Direction;
            }

	        return sortDirection;
	    }

	    /// <summary>
	    /// Replaces any current sort with a single SortDescription on key and puts a
	    /// ListHeaderSortAdorner on that column's header; a null direction means Ascending. It
	    /// returns false when no column has the key or the header has no adorner layer. By then
	    /// ClearSort has already run, so the list is left unsorted. Throws for an empty key or a
	    /// view that is not a GridView.
	    /// </summary>
	    public static bool Sort(this ListView listView, string key, ListSortDirection? sortDirection)
		{
			if (string.IsNullOrEmpty(key))
			{
				throw new ArgumentNullException("key", "A non-empty sort key is required");
			}

			if (!(listView.View is GridView))
			{
				throw new InvalidOperationException("For this call the ListView requires a GridView as View");
			}

			listView.ClearSort();

			var gridViewColumnHeader = listView.GetColumnHeader(key);
			if (gridViewColumnHeader == null)
			{
				Logger.WriteWarning("Sort column with key '{0}' could not be found", key);
				return false;
			}

	        sortDirection = sortDirection ?? ListSortDirection.Ascending;
	        var newAdorner = new ListHeaderSortAdorner(gridViewColumnHeader, sortDirection.Value);
	        AdornerLayer layer = AdornerLayer.GetAdornerLayer(gridViewColumnHeader);
	        if (layer == null)
	        {
                return false;
	        }

	        layer.Add(newAdorner);
            // Tag remembers the adorner for ClearSort, which overwrites anything else stored in
            // ListView.Tag.
            listView.Tag = newAdorner;
	        listView.Items.SortDescriptions.Add(new SortDescription(key, sortDirection.Value));
            return true;
		}
	}
}
