/*
 * Shows a tree of IElement objects in a WinForms TreeView that paints every row itself, keeps its
 * own multi-selection, and follows changes to the elements while they are shown. Setting
 * DataSource walks the element tree through RegisterTree, which builds an ElementTreeNode per
 * element, records it in m_nodes and subscribes to the element's property and child-list events;
 * UnregisterTree undoes both. Those events are marshalled to the UI thread and add, remove or
 * retitle nodes, while a counted BeginUpdateEx/EndUpdateEx pair holds back painting during bulk
 * work. OnPaint draws rows from TopNode downward and stamps each visited node, so later
 * single-node invalidations can skip rows that were not on screen. Optional TreeViewColumns occupy
 * fixed-width cells at the right edge, and a press on a cell can be dragged across rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using GarraRa;
using GarraRa.Props;
using GarraRa.Sys;
using GarraRa.UI.Resources;

using Images = GarraRa.UI.Resources.SharedImages.Images;

namespace GarraRa.UI.Controls
{
	public class ElementTreeView : TreeView, IElementSelector, IMoveSelection
	{
		/// <summary>
		/// Maps each registered element to its node and doubles as the test for whether an element
		/// is shown; Dictionary.Add in RegisterTree throws if the same element is registered twice.
		/// </summary>
		private Dictionary<IElement, ElementTreeNode> m_nodes = new Dictionary<IElement, ElementTreeNode>();
		/// <summary>
		/// When non-empty, RegisterTree skips any element whose ElementTypeID is not listed,
		/// together with its whole subtree.
		/// </summary>
		private List<int> m_elementTypesFilter = new List<int>();

		/// <summary>
		/// The delegates are created once so the same instances can be unsubscribed later and
		/// passed to Invoke when an event arrives off the UI thread.
		/// </summary>
		private EventHandler m_propertyObjectChanged;
		private ItemEventHandler<IElement> m_propertyObjectListChanged;

		private IElement m_dataSource;
		/// <summary>
		/// Node built for the data source when ShowRoot is false; it is never inserted, and its
		/// children go straight into Nodes.
		/// </summary>
		private ElementTreeNode m_hiddenRoot;
		/// <summary>
		/// Nesting depth of BeginUpdateEx calls; painting is held back while it is above zero.
		/// </summary>
		private int m_updating;
		/// <summary>
		/// Set when a paint was skipped during an update, so EndUpdateEx repaints once at depth
		/// zero.
		/// </summary>
		private bool m_needRepaintAfterUpdate;
		private Timer m_endUpdateTimer;
		private bool m_showRoot;
		private bool m_dragAutoStart;

		/// <summary>
		/// Guards OnAfterSelect against reacting to selection changes made by this class itself.
		/// </summary>
		private bool m_updatingSelection;
		private bool m_multiSelect;
		/// <summary>
		/// Nodes whose SelectedState is Full, in the order they were added; the native SelectedNode
		/// is only the first of them.
		/// </summary>
		private List<ElementTreeNode> m_selectedElements = new List<ElementTreeNode>();
		/// <summary>
		/// Anchor for Shift range selection.
		/// </summary>
		private ElementTreeNode m_lastSelected;
		public event EventHandler SelectedElementsChanged;

		/// <summary>
		/// State of a left press that began on a column cell: the column, and the node last passed
		/// to its Clicked method.
		/// </summary>
		private TreeDragState m_dragState;
		private ElementTreeNode m_switchColumnsNode;
		private TreeViewColumn m_switchColumnsColumn;
		private EventList<TreeViewColumn> m_columns = new EventList<TreeViewColumn>();

		/// <summary>
		/// Incremented on every paint; nodes visited during the latest paint carry this value in
		/// m_visibleID.
		/// </summary>
		uint m_currentVisibleID = 1;
		/// <summary>
		/// Nodes queued by ResetUpdateTimer for a delayed repaint.
		/// </summary>
		List<ElementTreeNode> m_timerInvalidNodes = new List<ElementTreeNode>();

		int m_columnWidth = 18; // Width of TreeViewColumn in pixel
		/// <summary>
		/// Recomputed in ColumnsChange as (highest ColIndex + 1) * m_columnWidth, e.g. indexes 0
		/// and 2 give 3 * 18 = 54 pixels.
		/// </summary>
		int m_columnsWidth; // Needed Width for TreeViewColumns (grows with m_columns).

		#region Constructor/Dispose

		public ElementTreeView()
			: base()
		{
			m_propertyObjectChanged = new EventHandler(PropertyObjectChanged);
			m_propertyObjectListChanged = new ItemEventHandler<IElement>(PropertyObjectListChanged);

			LabelEdit = true;
			HideSelection = false;
			ImageList = FakeImageList.ImageList16;

			// Short delay that batches node repaints caused by property changes; UpdateTimerTick
			// disables it again after one tick.
			m_endUpdateTimer = new Timer();
			m_endUpdateTimer.Interval = 100;
			m_endUpdateTimer.Tick += UpdateTimerTick;

			// set example data source
			DataSource = new Element(-1);

			// custom draw
			ItemHeight = 20;
			// With OwnerDrawAll plus UserPaint the base control draws no rows; OnPaint and
			// OnMyDrawNode render every row.
			DrawMode = TreeViewDrawMode.OwnerDrawAll;
			
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			UpdateStyles();

			m_columns.Change += ColumnsChange;
		}

		protected override void Dispose(bool disposing)
		{
			// Clearing the data source first unsubscribes this control's handlers from every
			// registered element.
			DataSource = null;

			MyDisposable.Dispose(ref m_endUpdateTimer);

			base.Dispose(disposing);
		}

		#endregion Constructor/Dispose

		#region Update Calls

		protected override void WndProc(ref Message m)
		{
			// Prevent System.Windows.Forms.TreeView from drawing the lines
			if (m.Msg == 0x14)
			{
				// Clearing Msg turns the message into a no-op before it reaches the base handler.
				m.Msg = 0;
			}

			// Disable updating from System.Windows.Forms.Control
			if (m.Msg == 0xF)
			{
				// Paint requests during an update are dropped but remembered, so EndUpdateEx can
				// issue one Invalidate afterwards.
				if (m_updating > 0)
				{
					m.Msg = 0;
					m_needRepaintAfterUpdate = true;
				}
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Only the outermost call reaches the native BeginUpdate; nested calls just deepen the
		/// count. Each call must be matched by EndUpdateEx.
		/// </summary>
		public void BeginUpdateEx()
		{
			m_updating++;
			if (m_updating == 1)
			{
				BeginUpdate();
			}
		}

		/// <summary>
		/// Only the call that brings the count back to zero ends the native update and performs the
		/// deferred repaint.
		/// </summary>
		public void EndUpdateEx()
		{
			m_updating--;
			if (m_updating == 0)
			{
				EndUpdate();

				if (m_needRepaintAfterUpdate)
				{
					m_needRepaintAfterUpdate = false;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Starts the timer if idle; a running timer is not restarted, so a burst of calls is
		/// flushed about 100 ms after the first. A node is queued at most once, because m_valid is
		/// cleared when it is queued and set again on the tick.
		/// </summary>
		public void ResetUpdateTimer(ElementTreeNode invalidiateNode)
		{
			if (!m_endUpdateTimer.Enabled)
            {
				m_endUpdateTimer.Enabled = true;
			}

			if (invalidiateNode != null && invalidiateNode.m_valid)
			{
				invalidiateNode.m_valid = false;
				m_timerInvalidNodes.Add(invalidiateNode);
			}
		}

		/// <summary>
		/// Disables the timer so it fires once per burst, then repaints each queued node and
		/// empties the queue.
		/// </summary>
		void UpdateTimerTick(object sender, EventArgs e)
		{
			if (m_endUpdateTimer == null)
				return;

			if (!m_endUpdateTimer.Enabled)
				return;

			m_endUpdateTimer.Enabled = false;

			foreach (var invalidateNode in m_timerInvalidNodes)
			{
				invalidateNode.m_valid = true;
				Invalidate(invalidateNode);
			}
			m_timerInvalidNodes.Clear();
		}

		#endregion Update calls

		#region Selection

		public bool MultiSelect { get { return m_multiSelect; } set { m_multiSelect = value; } }

		void OnSelectedElementsChanged()
		{
			if (SelectedElementsChanged != null)
				SelectedElementsChanged(this, EventArgs.Empty);
		}

		#endregion Selection

		#region Columns

		public EventList<TreeViewColumn> Columns { get { return m_columns; } }

		/// <summary>
		/// With no columns maxColIndex stays -1 and the width becomes 0, which turns off column
		/// hit-testing and drawing. Indexes of 32 or more are rejected because OnMyDrawNode tracks
		/// used indexes in a 32-bit int mask.
		/// </summary>
		void ColumnsChange(object sender, ItemEventArgs<TreeViewColumn> e)
		{
			// move index to 'Right' (starting from 0 (most right))
			var maxColIndex = -1;
			foreach (var item in m_columns)
				maxColIndex = Math.Max(maxColIndex, item.ColIndex);

			if (maxColIndex >= 32)
				throw new Exception("ColIndex of TreeViewColumn must be inside the range of 0 to 31.");

			m_columnsWidth = (maxColIndex + 1) * m_columnWidth;

			Invalidate();
		}

		/// <summary>
		/// Selects every element node sharing a parent with the selected node, or with the first
		/// top-level node when nothing is selected; with MultiSelect off, SelectElements keeps only
		/// the first.
		/// </summary>
		public void SelectWholeLevel()
		{
			var node = this.SelectedNode;
			if (node == null && this.Nodes.Count > 0)
				node = this.Nodes[0];

			if (node != null)
			{
				var parent = node.Parent;
				TreeNodeCollection level;
				if (parent == null)
					level = this.Nodes;
				else
					level = parent.Nodes;

				var elements = new List<IElement>(level.Count);
				foreach (var n in level)
				{
					var e = n as ElementTreeNode;
					if (e != null)
						elements.Add(e.Element);
				}

				if (elements.Count > 0)
					SelectElements(elements);
			}
		}

		/// <summary>
		/// Repaints one node's full-width row. An ElementTreeNode is repainted only if the latest
		/// paint pass stamped it with the current visible ID; other nodes fall back to IsVisible.
		/// </summary>
		protected void Invalidate(System.Windows.Forms.TreeNode node)
		{
			var etn = node as ElementTreeNode;
			if ((etn != null && etn.m_visibleID == m_currentVisibleID) || etn == null && node.IsVisible)
			{
				var bounds = node.Bounds;
				bounds.X = 0;
				bounds.Width = this.Width;

				this.Invalidate(bounds);
			}
		}

		/// <summary>
		/// Iterates over a copy since the list is cleared afterwards; setting SelectedNode to null
		/// clears the native selection as well.
		/// </summary>
		void SelectedNodesClear()
		{
			foreach (var node in m_selectedElements.ToArray())
			{
				if (node.SelectedState == SelectedState.Full)
				{
					node.SelectedState = SelectedState.None;
					Invalidate(node);
				}
			}
			m_selectedElements.Clear();

			SelectedNode = null;
		}

		/// <summary>
		/// Adding an already selected node does nothing. The first node added becomes the native
		/// SelectedNode under the m_updatingSelection guard, so OnAfterSelect ignores that change;
		/// later nodes only need their row repainted.
		/// </summary>
		void SelectedNodeAdd(ElementTreeNode node)
		{
			if (node.SelectedState != SelectedState.Full)
			{
				node.SelectedState = SelectedState.Full;
				m_selectedElements.Add(node);
				if (m_selectedElements.Count == 1)
				{
					m_updatingSelection = true;
					SelectedNode = node;
					m_updatingSelection = false;
				}
				else
				{
					Invalidate(node);
				}
			}
		}

		/// <summary>
		/// For a node that is not selected this only clears the anchor if it pointed at that node.
		/// </summary>
		void SelectedNodeRemove(ElementTreeNode node)
		{
			if (node.SelectedState == SelectedState.Full)
			{
				node.SelectedState = SelectedState.None;
				m_selectedElements.Remove(node);
				Invalidate(node);
			}

			if (node == m_lastSelected)
				m_lastSelected = null;
		}

		/// <summary>
		/// Returns a new array, so later selection changes do not alter what the caller holds.
		/// </summary>
		public IEnumerable<IElement> GetSelectedElements()
		{
			var elements = new IElement[m_selectedElements.Count];
			for (int i = 0; i < m_selectedElements.Count; i++)
				elements[i] = m_selectedElements[i].Element;

			return elements;
		}
		
		/// <summary>
		/// Elements with no node are skipped. Without MultiSelect the loop stops after the first
		/// element even when it had no node. SelectedElementsChanged is not raised here.
		/// </summary>
		public void SelectElements(IEnumerable<IElement> elements)
		{
			BeginUpdateEx();
			SelectedNodesClear();

			ElementTreeNode node;
			foreach (var element in elements)
			{
				m_nodes.TryGetValue(element, out node);
				if (node != null)
					SelectedNodeAdd(node);

				if (!m_multiSelect)
					break;
			}
			EndUpdateEx();
		}

		#endregion

		#region MainCode

		/// <summary>
		/// RegisterTree reads this list live, so edits only affect elements registered afterwards.
		/// </summary>
		public List<int> ElementTypeFilter { get { return m_elementTypesFilter; } }

		/// <summary>
		/// Changing ShowRoot rebuilds the whole tree by going through null and reassigning the same
		/// source, since assigning the current source is ignored; the selection is lost.
		/// </summary>
		public bool ShowRoot { get { return m_showRoot; } set { if (value == m_showRoot) return; m_showRoot = value; var root = DataSource; DataSource = null; DataSource = root; } }

		public IElement DataSource
		{
			get { return m_dataSource; }
			set
			{
				if (m_dataSource == value)
					return;

				// The swap runs inside one update, and the finally block keeps the count balanced
				// if registration throws.
				BeginUpdateEx();
				try
				{
					SelectedNodesClear();

					// Unregister old Tree
					if (m_dataSource != null)
						UnregisterWholeTree();

					// Register new Tree
					m_dataSource = value;
					if (m_dataSource != null)
						RegisterTree(m_dataSource, 0, this.Nodes, !m_showRoot);
				}
				finally
				{
					EndUpdateEx();
				}
			}
		}

		/// <summary>
		/// Turns a user's native selection change into the custom selection. Ctrl toggles the
		/// clicked node; Shift adds every sibling between anchor and clicked node, e.g. anchor
		/// index 2 and click index 5 add 2 through 5 without clearing others; a plain click
		/// replaces the selection. An anchor under a different parent makes Shift add just the
		/// clicked node.
		/// </summary>
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);

			// Action Unknown marks programmatic changes, such as SelectedNodeAdd setting
			// SelectedNode, which m_selectedElements already reflects.
			if (!m_updatingSelection && e.Action != TreeViewAction.Unknown)
			{
				m_updatingSelection = true;
				var node = e.Node as ElementTreeNode;
				if (node != null)
				{
					var multiItemSelect = m_multiSelect && UserInput.KeyControlIsDown;
					var rangeItemsSelect = m_multiSelect && UserInput.KeyShiftIsDown && m_selectedElements.Count > 0;

					if (multiItemSelect)
					{
						if (node.SelectedState == SelectedState.Full)
							SelectedNodeRemove(node);
						else
							SelectedNodeAdd(node);
					}
					else if (rangeItemsSelect)
					{
						TreeNodeCollection level;
						if (node.Level == 0)
							level = this.Nodes;
						else
							level = node.Parent.Nodes;

						if (m_lastSelected != null && m_lastSelected.Parent == node.Parent)
						{
							var start = Math.Min(m_lastSelected.Index, node.Index);
							var end = Math.Max(m_lastSelected.Index, node.Index);
							for (int i = start; i <= end; i++)
							{
								var subNode = level[i] as ElementTreeNode;
								if (subNode != null)
									SelectedNodeAdd(subNode);
							}
						}
						else
							SelectedNodeAdd(node);
					}
					else
					{
						SelectedNodesClear();
						SelectedNodeAdd(node);
					}

					// The clicked node becomes the anchor even when a Ctrl toggle just removed it.
					m_lastSelected = node;
				}
				m_updatingSelection = false;

				OnSelectedElementsChanged();
			}
		}

		/// <summary>
		/// A left press on a column cell calls Clicked with no previous node and starts a
		/// SwitchColumns drag. A right press keeps the selection when a context menu is set and the
		/// node under the cursor is selected; otherwise it selects only that node, or nothing over
		/// empty space, and reports the change.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			var callSuper = true;
			if (e.Button == MouseButtons.Left)
			{
				m_switchColumnsNode = GetNodeAt(e.Location) as ElementTreeNode;
				if (m_switchColumnsNode != null)
				{
					m_switchColumnsColumn = GetColumn(m_switchColumnsNode, e.X);
					if (m_switchColumnsColumn != null)
					{
						if (m_switchColumnsColumn.Clicked(m_switchColumnsNode, null))
							Invalidate(m_switchColumnsNode);

						m_dragState = TreeDragState.SwitchColumns;
					}
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				// context menu
				var node = GetNodeAt(e.Location);
				var eTreeNode = node as ElementTreeNode;
				if (ContextMenuStrip != null &&
					eTreeNode != null && eTreeNode.SelectedState != SelectedState.None)
				{
					// If the element is already in the selection, don't call the base method to
					// prevent the selection of a single element.
					callSuper = false;
				}
				else
				{
					SelectedNodesClear();
					if (eTreeNode != null)
						SelectedNodeAdd(eTreeNode);
					OnSelectedElementsChanged();
				}
			}

			if (callSuper)
				base.OnMouseDown(e);
		}

		/// <summary>
		/// During a SwitchColumns drag, entering another node at the same column calls Clicked with
		/// the node it came from, so one press can apply a column action to a run of rows.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			switch (m_dragState)
			{
				case TreeDragState.SwitchColumns:
					var node = GetNodeAt(e.Location) as ElementTreeNode;
					if (node != null && node != m_switchColumnsNode)
					{
						var column = GetColumn(node, e.X);
						if (column != null && column == m_switchColumnsColumn)
						{
							if (column.Clicked(node, m_switchColumnsNode))
								Invalidate(node);
							m_switchColumnsNode = node;
						}
					}
					break;
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			m_dragState = TreeDragState.None;
			base.OnMouseUp(e);
		}

		public IElement GetElement(TreeNode node)
		{
			if (node is ElementTreeNode)
				return ((ElementTreeNode)node).Element;
			
			return null;
		}

		/// <summary>
		/// Returns null for elements not registered, including those excluded by ElementTypeFilter.
		/// </summary>
		public TreeNode GetTreeNode(IElement element)
		{
			if (m_nodes.ContainsKey(element))
				return m_nodes[element];

			return null;
		}

		/// <summary>
		/// xFromRight is the distance from the strip's left edge: with ClientSize.Width 300 and
		/// m_columnsWidth 54, x 290 gives 44, and 44 / 18 = 2, matching the cell OnMyDrawNode draws
		/// for ColIndex 2 at 246 + 36 = 282. The first column at that index whose Available accepts
		/// the node wins.
		/// </summary>
		public TreeViewColumn GetColumn(ElementTreeNode node, int x)
		{
			var xFromRight = x - ClientSize.Width + m_columnsWidth;
			if (xFromRight > 0)
			{
				var colID = xFromRight / m_columnWidth;

				foreach (var item in m_columns)
				{
					if (item.ColIndex == colID && item.Available(node))
						return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Builds the node for one element and, recursively, its children. When hideRoot is true
		/// the node is only kept as m_hiddenRoot and the children go into parentNodeList directly.
		/// </summary>
		void RegisterTree(IElement item, int insertAt, TreeNodeCollection parentNodeList, bool hideRoot)
		{
			if (m_elementTypesFilter.Count > 0 && !m_elementTypesFilter.Contains(item.Properties.ElementTypeID))
				return;

			BeginUpdateEx();

			item.Properties.ItemChanged += m_propertyObjectChanged;

			// Subscribing and reading Updating under the list's lock keeps them consistent; if the
			// list is mid-update, an extra update level is taken, to be released on the list's
			// EndUpdate event or in UnregisterTree.
			lock (item.Properties.Children.SyncRoot)
			{
				item.Properties.Children.Change += m_propertyObjectListChanged;
				if (item.Properties.Children.Updating)
					BeginUpdateEx();
			}

			var treeNode = new ElementTreeNode(item);
			// A thumbnail is registered with SharedImages under the key AddImage returns;
			// otherwise the element's image name, then its type's, then an empty key, which
			// OnMyDrawNode treats as no image.
			var cacheImage = item.Properties.Thumbnail;
			if (cacheImage == null)
			{
				var imageKey = item.Properties.ImageName;
				if (string.IsNullOrEmpty(imageKey))
					imageKey = item.Properties.ElementType.ImageName;
				treeNode.ImageKey = imageKey ?? "";
			}
			else
				treeNode.ImageKey = SharedImages.AddImage(cacheImage);
			treeNode.SelectedImageKey = treeNode.ImageKey;

			m_nodes.Add(item, treeNode);

			var childrenNodeList = parentNodeList;
			if (hideRoot)
			{
				m_hiddenRoot = treeNode;
			}
			else
			{
				// The text is set without the timer since the node is not yet in the tree.
				UpdateTreeNode(treeNode, false);
				parentNodeList.Insert(insertAt, treeNode);
				childrenNodeList = treeNode.Nodes;
			}

			// Children are inserted at consecutive positions 0, 1, 2 in enumeration order.
			int nextInsertAt = 0;
			foreach (var child in item.Properties.Children)
			{
				RegisterTree(child, nextInsertAt, childrenNodeList, false);
				nextInsertAt++;
			}
			EndUpdateEx();
		}

		/// <summary>
		/// Unregisters without removing nodes one by one, then clears the map and all nodes in one
		/// step.
		/// </summary>
		void UnregisterWholeTree()
		{
			if (m_dataSource != null)
			{
				BeginUpdateEx();
				UnregisterTree(m_dataSource, false);
				m_nodes.Clear();
				this.Nodes.Clear();
				m_dataSource = null;
				EndUpdateEx();
			}
		}

		/// <summary>
		/// Tears down a subtree children first: frees the image key, drops the node from the
		/// selection, unsubscribes its events and, when removeNode is true, removes the node and
		/// its map entry. Elements without a node, such as filtered ones, are skipped with their
		/// children.
		/// </summary>
		void UnregisterTree(IElement item, bool removeNode)
		{
			ElementTreeNode node = null;
			m_nodes.TryGetValue(item, out node);
			if (node != null)
			{
				BeginUpdateEx();

				SharedImages.RemoveImage(node.ImageKey);

				foreach (var element in item.Properties.Children)
				{
					UnregisterTree(element, removeNode);
				}

				SelectedNodeRemove(node);
				if (removeNode)
				{
					m_nodes.Remove(item);
					node.Remove();
				}

				lock (item.Properties.Children.SyncRoot)
				{
					item.Properties.Children.Change -= m_propertyObjectListChanged;
					if (item.Properties.Children.Updating)
						EndUpdateEx();
				}

				item.Properties.ItemChanged -= m_propertyObjectChanged;

				EndUpdateEx();
			}
		}

		/// <summary>
		/// With useUpdateTimer, a column-only change queues the node for the delayed repaint, while
		/// a text change passes null and assigns Text directly; without the timer a column-only
		/// change is repainted at once.
		/// </summary>
		void UpdateTreeNode(TreeNode treeNode, bool useUpdateTimer)
		{
			if (treeNode is ElementTreeNode)
			{
				var element = ((ElementTreeNode)treeNode).Element;
				var newText = element.Properties.Title;
				var textChanged = newText != treeNode.Text;
				var columnState = m_columnsWidth > 0;
				if (textChanged || columnState)
				{
					if (useUpdateTimer)
						ResetUpdateTimer(!textChanged && columnState != false ? treeNode as ElementTreeNode : null);
					else if (!textChanged)
					{
						// Invalidate the node to update the columns
						if (columnState)
							Invalidate(treeNode);
					}

					if (textChanged)
						treeNode.Text = newText;
				}
			}
		}

		/// <summary>
		/// Invoke re-enters this handler synchronously on the UI thread. The sender is an
		/// ElementInfo whose Owner is looked up in m_nodes.
		/// </summary>
		void PropertyObjectChanged(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(m_propertyObjectChanged, sender, e);
				return;
			}

			var info = (ElementInfo)sender;
			var element = info.Owner;

			if (m_nodes.ContainsKey(element))
			{
				var treeNode = m_nodes[element];
				UpdateTreeNode(treeNode, true);
			}
		}

		/// <summary>
		/// An added element is ignored if already shown or if its parent has no node; otherwise it
		/// is inserted at its own Index, under Nodes when the parent is the hidden root. EndUpdate
		/// lowers the count only while it is above zero.
		/// </summary>
		void PropertyObjectListChanged(object sender, ItemEventArgs<IElement> e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(m_propertyObjectListChanged, sender, e);
				return;
			}

			var list = (ElementList)sender;
			var parent = list.Owner;
			switch (e.EventType)
			{
				case ListEventType.ItemAdded:
					if (m_nodes.ContainsKey(e.Item))
						return;
					if (m_nodes.ContainsKey(parent))
					{
						var parentNode = m_nodes[parent];
						var targetNodeList = parentNode.Nodes;
						if (parentNode == m_hiddenRoot)
							targetNodeList = this.Nodes;
						RegisterTree(e.Item, e.Item.Properties.Index, targetNodeList, false);
					}
					break;

				case ListEventType.ItemRemoved:
					if (m_nodes.ContainsKey(e.Item))
						UnregisterTree(e.Item, true);
					break;

				case ListEventType.BeginUpdate:
					BeginUpdateEx();
					break;
				case ListEventType.EndUpdate:
					if (m_updating > 0)
						EndUpdateEx();
					break;
			}
		}

		/// <summary>
		/// Only nodes backed by an element with an editable title may enter edit mode.
		/// </summary>
		protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
		{
			var element = GetElement(e.Node);
			if (element == null || !element.Properties.TitleEditable)
				e.CancelEdit = true;

			base.OnBeforeLabelEdit(e);
		}

		/// <summary>
		/// The same check runs when the edit ends; a null Label means the text was left unchanged,
		/// so the title is not written.
		/// </summary>
		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			var element = GetElement(e.Node);
			if (element == null || !element.Properties.TitleEditable)
				e.CancelEdit = true;

			if (!e.CancelEdit)
			{
				if (e.Label != null)
					element.Properties.Title = e.Label;
			}

			base.OnAfterLabelEdit(e);
		}

		public void SetCheckedStates(bool value)
		{
			SetCheckedStates(Nodes, value);
		}

		/// <summary>
		/// Sets the checked state on the node and every descendant through the collection overload.
		/// </summary>
		public void SetCheckedStates(TreeNode node, bool value)
		{
			node.Checked = value;
			SetCheckedStates(node.Nodes, value);
		}

		void SetCheckedStates(TreeNodeCollection nodes, bool value)
		{
			foreach (TreeNode n in nodes)
				SetCheckedStates(n, value);
		}

		#endregion

		#region Drag and drop

		public bool DragAutoStart { get { return m_dragAutoStart; } set { m_dragAutoStart = value; } }

		/// <summary>
		/// Dragging a selected node drags the whole selection; dragging an unselected node drags
		/// just its element. Null entries and elements with AllowDrag false are dropped, and no
		/// drag starts if none remain.
		/// </summary>
		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);

			if (m_dragAutoStart)
			{
				IEnumerable<IElement> data;

				var node = (TreeNode)e.Item;
				var isSelected = node.IsSelected;
				if (node is ElementTreeNode)
					isSelected = ((ElementTreeNode)node).SelectedState == SelectedState.Full;
				if (!isSelected)
					data = new IElement[1] { GetElement(node) };
				else
					data = GetSelectedElements();

				var validData = new List<IElement>();
				foreach (var element in data)
				{
					if (element != null && element.Properties.AllowDrag)
						validData.Add(element);
				}

				if (validData.Count > 0)
					DoDragDrop(validData.ToArray(), DragDropEffects.All);
			}
		}

		#endregion

		#region Custom Draw

		enum TreeDragState
		{
			None,
			SwitchColumns,
		}

		/// <summary>
		/// Left empty because OnPaint fills the clip rectangle itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The ID is bumped even when the paint is skipped, so until the next full paint no
			// ElementTreeNode matches and single-node invalidations are ignored; the deferred
			// repaint from EndUpdateEx redraws everything.
			m_currentVisibleID++;

			var topNode = TopNode;

			if (m_updating > 0)
			{
				m_needRepaintAfterUpdate = true;
				return;
			}

			e.Graphics.FillRectangle(MAColorTable.WindowBrush, e.ClipRectangle);
			DrawNodes(topNode, e.Graphics, 0, e.ClipRectangle);
		}

		/// <summary>
		/// Walks every following visible node, each row ItemHeight pixels below the last. Rows
		/// outside the clip rectangle are still visited so they get the current visible ID, but are
		/// not painted.
		/// </summary>
		private int DrawNodes(TreeNode first, Graphics g, int top, Rectangle clipRectangle)
		{
			for (var actualNode = first; actualNode != null; actualNode = actualNode.NextVisibleNode)
			{
				var e = new DrawTreeNodeEventArgs(g, actualNode, new Rectangle(0, top, this.Width, this.ItemHeight), 0);

				var clipped = (top > clipRectangle.Bottom || e.Bounds.Bottom < clipRectangle.Top);
				OnMyDrawNode(e, clipped);

				top += this.ItemHeight;
			}
			return top;
		}

		/// <summary>
		/// Lays out the row left to right by advancing rect.X and shrinking rect.Width equally, so
		/// rect.Right stays at the column strip. With Indent 19, root lines and level 2: 42 indent,
		/// 17 expander, 1 without checkboxes, 18 icon put the text at x 78.
		/// </summary>
		private void OnMyDrawNode(DrawTreeNodeEventArgs e, bool clipped)
		{
			var str = e.Node.Text;
			var selected = e.Node.IsSelected;

			// prepare for draw
			var myNode = e.Node as ElementTreeNode;
			// Element nodes are stamped even when clipped, and their selection comes from
			// SelectedState rather than native IsSelected.
			if (myNode != null)
			{
				myNode.m_visibleID = m_currentVisibleID;
				selected = myNode.SelectedState == SelectedState.Full;
			}

			if (clipped)
				return;

			//draw background
			var backBrush = selected ? MAColorTable.TreeViewSelectedBackgroundBrush : MAColorTable.WindowBrush;
			e.Graphics.FillRectangle(backBrush, e.Bounds);

			var rect = e.Bounds;
			rect.Y += 2;
			rect.Height -= 5;
			rect.Width = this.ClientSize.Width - m_columnsWidth;

			int offset;

			#region Draw Node Plus/Minus Signs
			// Without root lines, top-level nodes get level -1 and so only a 2-pixel margin
			// instead of expander space.
			int level;
			if (ShowRootLines)
				level = e.Node.Level;
			else
				level = e.Node.Level - 1;
			if (ShowRootLines || level >= 0)
			{
				offset = 4 + (this.Indent * level);
				rect.X += offset;
				rect.Width -= offset;

				if (e.Node.Nodes.Count > 0)
				{
					Image exImage = null;
					if (e.Node.IsExpanded)
						exImage = SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_CONTROL_TREEMINUS);
					else
						exImage = SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_CONTROL_TREEPLUS);

					if (exImage != null)
						e.Graphics.DrawImage(exImage, rect.X, rect.Top);
				}

				offset = 17;
				rect.X += offset;
				rect.Width -= offset;
			}
			else
			{
				offset = 2;
				rect.X += offset;
				rect.Width -= offset;
			}
			#endregion

			#region Draw CheckBoxes
			if (this.CheckBoxes)
			{
				Image checkImage = null;
				if (e.Node.Checked)
					checkImage = SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_CONTROL_TREECHECKED);
				else
					checkImage = SharedImages.GetImage(ToolImageSize._16, Images.MAIMG_CONTROL_TREEUNCHECKED);

				if (checkImage != null)
					e.Graphics.DrawImage(checkImage, rect.X, rect.Top);

				offset = 17;
				rect.X += offset;
				rect.Width -= offset;
			}
			else
			{
				offset = 1;
				rect.X += offset;
				rect.Width -= offset;
			}
			#endregion

			#region Draw Image
			Image icon = null;
			if (!string.IsNullOrEmpty(e.Node.ImageKey))
				icon = SharedImages.GetImage(ToolImageSize._16, e.Node.ImageKey);

			if (icon == null)
			{
				var imageIndex = e.Node.ImageIndex;
				if (imageIndex >= 0 && ImageList != null)
					ImageList.Draw(e.Graphics, rect.X, rect.Top, imageIndex);
			}
			else
				e.Graphics.DrawImage(icon, rect.X, rect.Top);

			offset = 18;
			rect.X += offset;
			rect.Width -= offset;
			#endregion

			#region Draw Text
			// Text is skipped while the label is being edited and when no width is left.
			if (rect.Width > 0 && !e.Node.IsEditing)
			{
				TextRenderer.DrawText((IDeviceContext)e.Graphics, str, this.Font, rect, this.ForeColor, TextFormatFlags.VerticalCenter);
			}
			#endregion

			#region Draw DropState
			// Draws a 120-pixel insertion line at the row's top, or below it for an After drop,
			// shifted right by DropStateLevelDiff indent steps.
			if (myNode != null && myNode.DropState != TreeNodeDropZone.None)
			{
				var dropBounds = new Rectangle(rect.X, e.Bounds.Y, 120, 1);
				if ((myNode.DropState & TreeNodeDropZone.After) != 0)
					dropBounds.Y += rect.Height + 3;
				offset = myNode.DropStateLevelDiff * this.Indent;
				dropBounds.X += offset;

				if (dropBounds.Width > 0)
					e.Graphics.DrawRectangle(MAColorTable.ListControlDropBorderPen, dropBounds);
			}
			#endregion

			#region Draw TreeViewColumns (if available)
			if (m_columnsWidth > 0 && myNode != null)
			{
				// Bitmask of indexes already drawn in this row: the first column whose Draw
				// returns true claims the cell, and later columns sharing that index are not
				// drawn.
				int usedColumns = 0;
				foreach (var item in Columns)
				{
					var colBit = (1 << item.ColIndex);

					if ((usedColumns & colBit) == 0 && item.Draw(myNode, e.Graphics, new Rectangle(rect.Right + m_columnWidth * item.ColIndex, rect.Top, m_columnWidth, rect.Height)))
						usedColumns |= colBit;
				}
			}
			#endregion
		}

		/// <summary>
		/// Finds the selected nodes with the smallest and largest Bounds.Top; with one selected
		/// node both outputs are that node, with none both are null.
		/// </summary>
		void GetFirstAndLastSelectedNode(out ElementTreeNode firstNode, out ElementTreeNode lastNode)
		{
			firstNode = null;
			int top = int.MaxValue;
			lastNode = null;
			int bottom = int.MinValue;
			foreach (var node in m_selectedElements)
			{
				int nodeTop = node.Bounds.Top;
				if (nodeTop < top)
				{
					top = nodeTop;
					firstNode = node;
				}
				if (nodeTop > bottom)
				{
					bottom = nodeTop;
					lastNode = node;
				}
			}
		}

		#endregion

		#region IMoveSelection Members

		/// <summary>
		/// Previous is offered when a visible node exists above the topmost selected node, Next
		/// when one exists below the bottommost.
		/// </summary>
		public MoveActions AvailableMoveActions
		{
			get
			{
				ElementTreeNode firstNode, lastNode;
				GetFirstAndLastSelectedNode(out firstNode, out lastNode);

				MoveActions actions = MoveActions.None;
				if (firstNode != null && firstNode.PrevVisibleNode != null)
					actions = actions | MoveActions.Previous;
				if (lastNode != null && lastNode.NextVisibleNode != null)
					actions = actions | MoveActions.Next;

				return actions;
			}
		}

		/// <summary>
		/// Replaces the selection with the single visible node just above the topmost or below the
		/// bottommost selected node; returns false when there is none or it is not an element node.
		/// </summary>
		public bool DoMoveActions(MoveActions action)
		{
			ElementTreeNode firstNode, lastNode;
			GetFirstAndLastSelectedNode(out firstNode, out lastNode);

			ElementTreeNode node;
			switch (action)
			{
				case MoveActions.Previous:
					if (firstNode != null)
					{
						node = firstNode.PrevVisibleNode as ElementTreeNode;
						if (node != null)
						{
							SelectedNodesClear();
							SelectedNodeAdd(node);
							OnSelectedElementsChanged();
							return true;
						}
					}
					break;
				case MoveActions.Next:
					if (lastNode != null)
					{
						node = lastNode.NextVisibleNode as ElementTreeNode;
						if (node != null)
						{
							SelectedNodesClear();
							SelectedNodeAdd(node);
							OnSelectedElementsChanged();
							return true;
						}
					}
					break;
			}

			return false;
		}

		#endregion
	}
}
