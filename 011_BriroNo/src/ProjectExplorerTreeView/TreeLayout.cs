/*
 * Holds a tree view's selected item id and the expanded node ids; callers fill the exposed list,
 * and IsNodeExpanded searches it linearly.
 */
using System.Collections.Generic;

namespace BriroNo.ProjectExplorerTreeView
{
    public class TreeLayout
    {
        private readonly List<string> _expandedNodeIds = new List<string>();

        public string SelectedItemId { get; set; }

        public List<string> ExpandedNodeIds => _expandedNodeIds;

        public bool IsNodeExpanded(string nodeId)
        {
            return _expandedNodeIds.Contains(nodeId);
        }
    }
}
