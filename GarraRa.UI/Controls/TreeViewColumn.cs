/*
 * Defines the node type for an element tree and the columns drawn beside each node.
 * ElementTreeNode wraps an element together with selection and drop state that are set by hit
 * testing. TreeViewColumn is the base for a column: it holds its index and raises ItemChanged when
 * that index is set, and subclasses decide for each node whether they apply, how to draw and how
 * to react to a click. BooleanTreeViewColumn reads one boolean property by id, draws a true or
 * false image for it, and on a click either toggles the node's value or copies a master node's
 * value.
 */
using System;
using System.Drawing;
using GarraRa.Props;
using System.Windows.Forms;

namespace GarraRa.UI.Controls {
	/// <summary> An element stored in <see cref="ElementTreeView.Nodes" />. </summary>
	public class ElementTreeNode : TreeNode {
		internal uint m_visibleID;
		internal bool m_valid = true;
		GarraRa.Props.IElement m_element;
		SelectedState m_selectedState;
		TreeNodeDropZone m_dropState;
		int m_dropStateLevelDiff;
		
		/// <summary> Creates the element node. Do not use for TreeView_BeforeLabelEdit. </summary>
		public ElementTreeNode(GarraRa.Props.IElement element) {
			m_element = element;
		}

		/// <summary> Gets the element wrapped by this node. </summary>
		public GarraRa.Props.IElement Element {
			get { return m_element; }
		}

		/// <summary> Gets or sets the node's select state. Has no visual effect, but instead used in the hit test. </summary>
		public SelectedState SelectedState {
			get { return m_selectedState; }
			set { m_selectedState = value; }
		}

		/// <summary> Gets or sets the drop state in which the mouse cursor is seen from this node. Set by the hit test. </summary>
		internal TreeNodeDropZone DropState {
			get { return m_dropState; }
			set { m_dropState = value; }
		}

		/// <summary> Gets or sets the diffence between source level and target level when dropping. The source is determined either during <see cref="Control.DragEnter" /> event, or through <see cref="Control.MouseDown" />. </summary>
		internal int DropStateLevelDiff {
			get { return m_dropStateLevelDiff; }
			set { m_dropStateLevelDiff = value; }
		}
	}

	/// <summary> Represents a column's part of a <see cref="ElementTreeView" />. </summary>
	public abstract class TreeViewColumn : IEventItem {
		/// <summary> Creates a new <see cref="TreeViewColumn" /> at the given column index. </summary>
		public TreeViewColumn(int colIndex) {
			m_colIndex = colIndex;
		}

		int m_colIndex;

		/// <summary>
		/// Raised only by the ColIndex setter, and on every assignment, even when the value is
		/// unchanged.
		/// </summary>
		void OnItemChanged() {
			if(ItemChanged != null) { ItemChanged(this, EventArgs.Empty); }
		}

		/// <summary> Raises the <see cref="IEventItem.ItemChanged" /> event. </summary>
		public event EventHandler ItemChanged;

		/// <summary> Gets or sets the index of the column this <see cref="TreeViewColumn" /> is represented at. </summary>
		public int ColIndex {
			get { return m_colIndex; }
			set {
				m_colIndex = value;
				OnItemChanged();
			}
		}

		/// <summary> Returns <see langword="true" /> if this column is available for the type of element given. </summary>
		public abstract bool Available(ElementTreeNode node);

		/// <summary> Draws this <see cref="TreeViewColumn" />. </summary>
		/// <param name="node">The element the <see cref="TreeViewColumn" /> should draw the properties for.</param>
		/// <param name="g">The <see cref="Graphics" /> to draw on.</param>
		/// <param name="rect">The <see cref="Rectangle" /> to draw on.</param>
		public abstract bool Draw(ElementTreeNode node, Graphics g, Rectangle rect);

		/// <summary> Occurs when the this column has been clicked. </summary>
		/// <param name="node">This node.</param>
		/// <param name="master">The node that's currently in focus.</param>
		public virtual bool Clicked(ElementTreeNode node, ElementTreeNode master) { return false; }
	}

	/// <summary> A generic <see cref="TreeViewColumn" /> used to show a yes/no-image. </summary>
	public class BooleanTreeViewColumn : TreeViewColumn {
		/// <summary>
		/// Only the property type's Id is kept; each element is looked up with GetProperty by this
		/// id, so the column works for any element that has the property.
		/// </summary>
		int m_propertyType;
		Image m_trueImage, m_falseImage;

		/// <summary> Creates a new <see cref="BooleanTreeViewColumn" />. </summary>
		public BooleanTreeViewColumn(int colIndex, PropertyType propertyType)
			: base(colIndex) {
			m_propertyType = propertyType.Id;
			BooleanPropertyType bpt = propertyType as BooleanPropertyType;
			// Images are loaded only for a BooleanPropertyType. For any other type both stay null,
			// and Draw shows nothing until TrueImage or FalseImage is set.
			if(bpt != null) {
				m_trueImage = Resources.SharedImages.GetImage(Resources.ToolImageSize._16, bpt.ImageTrue);
				m_falseImage = Resources.SharedImages.GetImage(Resources.ToolImageSize._16, bpt.ImageFalse);
			}
		}

		/// <summary> The boolean <see cref="PropertyType" /> represented in this column. </summary>
		public int PropertyType {
			get { return m_propertyType; }
			set { m_propertyType = value; }
		}

		/// <summary> The image shown when the value is <see langword="true" />. </summary>
		public Image TrueImage {
			get { return m_trueImage; }
			set { m_trueImage = value; }
		}

		/// <summary> The image shown when the value is <see langword="false" />. </summary>
		public Image FalseImage {
			get { return m_falseImage; }
			set { m_falseImage = value; }
		}

		/// <summary> Returns <see langword="true" /> if this column is available for the type of element given. </summary>
		public override bool Available(ElementTreeNode node) {
			// The column applies to a node only when the node's element has the property.
			return node.Element.Properties.GetProperty(m_propertyType) != null;
		}

		/// <summary> Draws this <see cref="TreeViewColumn" />. </summary>
		public override bool Draw(ElementTreeNode node, Graphics g, Rectangle rect) {
			PropertyItem prop = node.Element.Properties.GetProperty(m_propertyType);
			if(prop == null) { return false; }

			// Draw returns true even when the image for the value is null, and returns false only
			// when the element lacks the property.
			bool val = Convert.ToBoolean(prop.Value);
			Image im;
			if(val) { im = m_trueImage; } else { im = m_falseImage; }
			if(im != null) {
				// The image is drawn at its own size at the top-left corner of the cell and is not
				// scaled to rect.
				g.DrawImage(im, rect.Left, rect.Top);
			}

			return true;
		}

		/// <summary> Toggles the value, or copies the master's value, when this column is clicked. </summary>
		/// <param name="node">The <see cref="ElementTreeNode" /> drawn in this column.</param>
		/// <param name="master">The master <see cref="ElementTreeNode" />.</param>
		public override bool Clicked(ElementTreeNode node, ElementTreeNode master) {
			PropertyItem prop = node.Element.Properties.GetProperty(m_propertyType);
			PropertyItem target = prop;
			bool setTo = true;
			// With a master node, the master's value is copied instead of toggled: a master of
			// true and a node of false sets the node to true. Without a master, the node's own
			// value is read and inverted.
			if(master != null) { target = master.Element.Properties.GetProperty(m_propertyType); setTo = false; }

			// Nothing changes when either property is missing or this node's property cannot be
			// written. The master's property is only read, so it need not be writable.
			if(target == null || prop == null || !prop.CanWrite) { return false; }
			
			bool val = Convert.ToBoolean(target.Value);
			if(setTo) { val = !val; }
			// The result is written as a boolean value, and returning true reports that the value
			// was set.
			prop.Value = val;
			return true;
		}
	}
}
