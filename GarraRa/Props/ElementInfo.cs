using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GarraRa.UI;

namespace GarraRa.Props
{
	public class ElementInfo : PropertyList, IEventItem, IUpdatable
	{
		public event EventHandler ItemChanged;

		private IElement m_parent;
		private int m_elementTypeID;

		/// <summary>
		/// Local titel of the element. If null then type specific title is selected.
		/// </summary>
		private string m_title;
		private bool m_titleEditable;

		private bool m_userCanDelete;
		private bool m_allowDrag;
		private int m_defaultAction = -1;
		private ElementList m_children;
		private int m_beginUpdateCalled;
		private Stack<bool> m_updateExistedOnly = new Stack<bool>();
		private bool m_itemChangedWhileUpdate;

		/// <summary>
		/// The thumbnail for special information.
		/// </summary>
		private Image m_thumbnail;
		private string m_imageName;

		private IChangeSupervisor m_changeSupervisor;
		private IChangeInfo m_changeInfo;
		private UserMessage m_message;

		/// <summary>
		/// Initializes a new instance of the ElementInfo class.
		/// </summary>
		public ElementInfo(IElement owner, int elementTypeID)
			: base(owner)
		{
			m_elementTypeID = elementTypeID;
			m_title = ElementType.GetElementType(elementTypeID).Name;
		}

		protected override void Dispose(bool disposing)
		{
			MyDisposable.Dispose(ref m_children);
			base.Dispose(disposing);
		}

		public void OnItemChanged()
		{
			if (m_beginUpdateCalled > 0) {
				m_itemChangedWhileUpdate = true;
			}
			else {
				var event_ = ItemChanged;
				if (event_ != null)
					event_(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Begins the update.
		/// </summary>
		public void BeginUpdate()
		{
			BeginUpdate(false);
		}

		/// <summary>
		/// Begins the update of the properties, that are currently not existing. Only
		/// call this, when the editing property grid node is visible!
		/// </summary>
		public void BeginUpdate(bool updateExistedOnly = false)
		{
			m_beginUpdateCalled++;

			m_updateExistedOnly.Push(updateExistedOnly);

			if (!updateExistedOnly) {
				Children.BeginUpdate();
			}
		}

		public void EndUpdate()
		{
			if (m_updateExistedOnly.Count > 0 && !m_updateExistedOnly.Pop()) {
				Children.EndUpdate();
			}

			m_beginUpdateCalled--;

			if (m_beginUpdateCalled < 0) {
				throw new Exception("EndUpdate() called more often than BeginUpdate().");
			}

			if ((m_beginUpdateCalled == 0) && m_itemChangedWhileUpdate) {
				m_itemChangedWhileUpdate = false;
				OnItemChanged();
			}
		}

		public new void ResetItems()
		{
			base.ResetItems();
		}

		public new void Add(PropertyItem item)
		{
			base.Add(item);
		}

		public new void Remove(Enum propertyType)
		{
			base.Remove(propertyType);
		}

		public new void Remove(int propertyType)
		{
			base.Remove(propertyType);
		}

		public new void Clear()
		{
			base.Clear();
		}

		public event ElementEventHandler ParentChanged;

		private void OnParentChanged()
		{
			var event_ = ParentChanged;
			var ea = new ElementEventArgs(m_owner);
			if (event_ != null)
				event_(this, ea);
		}

		public event CancelEventHandler BeforeUserRemove;

		private bool OnBeforeUserRemove()
		{
			if (BeforeUserRemove != null) {
				var args = new CancelEventArgs(false);
				BeforeUserRemove(m_owner, args);
				return !args.Cancel;
			}
			return true;
		}

		public event ElementMoveHandler BeforeUserMove;

		private bool OnBeforeUserMove(IElement newParent, int insertAt)
		{
			if (BeforeUserMove != null) {
				var args = new ElementMoveEventArgs(m_owner, newParent, insertAt);
				BeforeUserMove(m_owner, args);
				return !args.Cancel;
			}
			return true;
		}

		public event EventHandler UserMoved;

		private void OnUserMoved()
		{
			if (UserMoved != null) {
				UserMoved(m_owner, EventArgs.Empty);
			}
		}

		public IElement Owner
		{
			get { return m_owner; }
		}

		public IElement Parent
		{
			get { return m_parent; }
			set {
				if (value == m_parent) {
					return;
				}
				if (m_parent != null) {
					m_parent.Properties.Children.Remove(m_owner);
				}
				if (value != null) {
					value.Properties.Children.Add(m_owner);
				}
			}
		}

		internal IElement ParentInternal
		{
			get { return m_parent; }
			set {
				if (value == m_parent) {
					return;
				}
				m_parent = value;
				OnParentChanged();
			}
		}

		public IElement SearchPrevious()
		{
			IElement result = null;
			int ndx = Index;
			if ((ndx > 0) && (m_parent != null)) {
				result = m_parent.Properties.Children[ndx - 1];
				if (result != null) {
					while (result.Properties.Children.Count > 0) {
						result = result.Properties.Children[result.Properties.Children.Count - 1];
					}

					return result;
				}
			}
			return m_parent;
		}

		public IElement SearchNext()
		{
			if (m_children != null && m_children.Count > 0) {
				return m_children[0];
			}
			else {
				IElement element = m_owner;
				IElement parent;
				while (element != null) {
					parent = element.Properties.Parent;
					int ndx = element.Properties.Index;
					if ((ndx >= 0) && (parent != null) &&
						(parent.Properties.Children.Count > ndx + 1)) {
						return parent.Properties.Children[ndx + 1];
					}

					element = parent;
				}
			}
			return null;
		}

		public int ElementTypeID
		{
			get { return m_elementTypeID; }
		}

		public ElementType ElementType
		{
			get { return ElementType.GetElementType(m_elementTypeID); }
		}

		/// <summary>
		/// Gets / sets the change supervisor for this element info or null. This object
		/// supervises all changes of the element property values.
		/// </summary>
		public IChangeSupervisor ChangeSupervisor
		{
			get { return m_changeSupervisor; }
			set { m_changeSupervisor = value; }
		}

		/// <summary>
		/// Gets / sets the change info for this element info or null. It stores all required
		/// information for possible changes to the element.
		/// </summary>
		public IChangeInfo ChangeInfo
		{
			get { return m_changeInfo; }
			set { m_changeInfo = value; }
		}

		/// <summary>
		/// Gets / sets the local titel of the element. If null then type specific title is selected.
		/// </summary>
		/// <value>The local titel.</value>
		public string Title
		{
			get { return m_title ?? ElementType.Name; }
			set {
				m_title = value;
				OnItemChanged();
			}
		}

		/// <summary>
		/// Gest / sets a value indicating whether the title can be edited. False by default.
		/// </summary>
		/// <value><c>true</c> if [title editable]; otherwise, <c>false</c>.</value>
		public bool TitleEditable
		{
			get { return m_titleEditable; }
			set { m_titleEditable = value; }
		}

		/// <summary>
		/// Gets / sets a user message to be viewed inside the treeview. If null then no
		/// user message is shown.
		/// </summary>
		public UserMessage Message
		{
			get { return m_message; }
			set { m_message = value; }
		}

		/// <summary>
		/// Gets / sets flag for element removing. False by default.
		/// </summary>
		public bool UserCanDelete
		{
			get { return m_userCanDelete; }
			set { m_userCanDelete = value; }
		}

		/// <summary>
		/// Removes the element, when UserCanDelete are set.
		/// </summary>
		/// <returns>True when removing succeeded otherwise false (e.g. BeforeEditRemove event)</returns>
		public bool UserRemove()
		{
			if (!this.UserCanDelete) {
				return false;
			}
			if (Parent == null) {
				return true;
			}
			if (OnBeforeUserRemove()) {
				Parent = null;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets / sets a value indicating whether the element can be drag or not. False by default.
		/// </summary>
		public bool AllowDrag
		{
			get { return m_allowDrag; }
			set { m_allowDrag = value; }
		}

		public int DefaultAction
		{
			get { return m_defaultAction; }
			set { m_defaultAction = value; }
		}

		/// <summary>
		/// Gets / sets the thumbnail for the element.
		/// </summary>
		/// <value>The thumbnail.</value>
		public Image Thumbnail
		{
			get { return m_thumbnail; }
			set { m_thumbnail = value; }
		}

		/// <summary>
		/// Gets / sets the image name manually. Only used by custom elements.
		/// </summary>
		public string ImageName
		{
			get { return m_imageName; }
			set { m_imageName = value; }
		}

		public ElementList Children
		{
			get {
				if (m_children == null) {
					m_children = new ElementList(m_owner);
				}
				return m_children;
			}
		}

		public int Index
		{
			get {
				if (m_parent == null) {
					return 0;
				}
				return m_parent.Properties.Children.IndexOf(m_owner);
			}
		}

		public bool IsChildOf(IElement parent)
		{
			if (m_owner == null) {
				return false;
			}

			IElement node = m_owner;
			while (node != null) {
				node = node.Properties.Parent;
				if (node == parent) {
					return true;
				}
			}

			return false;
		}

		public bool UserMoveTo(IElement parent, int index)
		{
			if (!OnBeforeUserMove(parent, index)) {
				return false;
			}

			if (MoveTo(parent, index)) {
				OnUserMoved();
				return true;
			}
			return false;
		}

		public bool UserMoveTo(IElement target, ElementRelation targetRelation)
		{
			IElement parent;
			int index;
			ResolveElementRelation(target, targetRelation, out parent, out index);
			if (parent == null) {
				return false;
			}
			return UserMoveTo(parent, index);
		}

		public virtual bool MoveTo(IElement parent, int index)
		{
			if (parent == m_owner || parent.Properties.IsChildOf(m_owner)) {
				return false;
			}
			if (parent == m_parent) {
				int oldIndex = Index;
				if (oldIndex == index) {
					return false;
				}
				if (oldIndex < index) {
					index--;
				}
			}
			Parent = null;
			if (index > parent.Properties.Children.Count) {
				index = parent.Properties.Children.Count;
			}
			parent.Properties.Children.Insert(index, m_owner);
			return true;
		}

		public bool MoveTo(IElement target, ElementRelation targetRelation)
		{
			IElement parent;
			int index;
			ResolveElementRelation(target, targetRelation, out parent, out index);
			if (parent == null) {
				return false;
			}
			return MoveTo(parent, index);
		}

		public void ResolveElementRelation(IElement target, ElementRelation targetRelation,
			out IElement parent, out int index)
		{
			index = 0;

			switch (targetRelation) {
				case ElementRelation.Before:
					parent = target.Properties.Parent;
					if (parent == null) {
						return;
					}
					index = target.Properties.Index;
					break;

				case ElementRelation.After:
					parent = target.Properties.Parent;
					if (parent == null) {
						return;
					}
					index = target.Properties.Index + 1;
					break;

				case ElementRelation.Child:
					parent = target;
					index = 0;
					break;

				default:
					throw new Exception("Unkown targetRelation: " + targetRelation);
			}
		}
	}

	/// <summary>
	/// This class replaces the (EventList of IElement) by a special class ElementList.
	/// </summary>
	public class ElementList : EventList<IElement>, IDisposable
	{
		private EventHandler m_propertyItemChangedHandler;
		private IElement m_owner;

		public ElementList() : this(null)
		{
		}

		public ElementList(IElement owner)
		{
			m_owner = owner;
			m_propertyItemChangedHandler = new EventHandler(PropertyItemChanged);
		}

		public void Dispose()
		{
			foreach (IElement node in this) {
				if (node != null) {
					node.Dispose();
				}
			}
			this.Clear();
			GC.SuppressFinalize(this);
		}

		protected override void OnChange(IElement item, ListEventType eventType)
		{
			switch (eventType) {
				case ListEventType.ItemAdded:
					item.Properties.ItemChanged += m_propertyItemChangedHandler;
					if (m_owner != null) {
						item.Properties.ParentInternal = m_owner;
					}
					break;

				case ListEventType.ItemRemoved:
					item.Properties.ItemChanged -= m_propertyItemChangedHandler;
					if (m_owner != null) {
						item.Properties.ParentInternal = null;
					}
					break;
			}
			base.OnChange(item, eventType);
		}

		private void PropertyItemChanged(object sender, EventArgs e)
		{
			OnChange(((ElementInfo)sender).Owner, ListEventType.ItemChanged);
		}

		/// <summary>
		/// Gets the owner element for this list.
		/// </summary>
		public IElement Owner
		{
			get { return m_owner; }
		}

		/// <summary>
		/// Sorter the element insertet sorted and returns its index.
		/// </summary>
		public int InsertSorted(IElement element)
		{
			int index = 0;
			lock (this.SyncRoot) {
				foreach (IElement item in this) {
					if (element.CompareTo(item) < 0) {
						break;
					}
					index++;
				}
				InsertInternal(index, element);
			}
			OnChange(element, ListEventType.ItemAdded);
			return index;
		}
	}

	public class ElementEventArgs : EventArgs
	{
		IElement m_element;

		public ElementEventArgs(IElement element)
		{
			m_element = element;
		}

		public IElement Element
		{
			get { return m_element; }
		}
	}

	public class ElementMoveEventArgs : CancelEventArgs
	{
		IElement m_element;
		IElement m_newParent;
		int m_insertAt;

		public ElementMoveEventArgs(IElement element, IElement newParent, int insertAt)
			: base(false)
		{
			m_element = element;
			m_newParent = newParent;
			m_insertAt = insertAt;
		}

		public IElement NewParent
		{
			get { return m_newParent; }
		}

		public IElement Element
		{
			get { return m_element; }
		}

		public int InsertAt
		{
			get { return m_insertAt; }
		}
	}

	public class ElementType : IComparable<ElementType>
	{
		public const int ElementTypeUnkownID = -1;

		private static Dictionary<int, ElementType> s_items;

		int m_id;
		string m_name;
		string m_description;
		string m_imageName;

		static ElementType()
		{
			s_items = new Dictionary<int, ElementType>();
			AddElementType(new ElementType(ElementTypeUnkownID));
		}

		/// <summary>
		/// Adds a new elemenT type to a global list of element types.
		/// </summary>
		public static void AddElementType(ElementType item)
		{
			s_items.Add(item.Id, item);
		}

		public static ElementType GetElementType(int id)
		{
			return s_items[id];
		}

		public static ElementType[] GetElementTypes(IEnumerable<IElement> source)
		{
			Dictionary<int, int> dict = new Dictionary<int, int>();
			int key;
			foreach (IElement element in source) {
				if (element != null) {
					key = element.Properties.ElementTypeID;
					if (!dict.ContainsKey(key)) {
						dict.Add(key, key);
					}
				}
			}
			ElementType[] items = new ElementType[dict.Count];
			int i = 0;
			foreach (int key2 in dict.Keys) {
				items[i] = GetElementType(key2);
				i++;
			}

			Array.Sort(items);
			return items;
		}

		public ElementType(int id)
			: this(id, "Name_" + id, "Description_" + id, null)
		{
		}

		/// <summary>
		/// Creates a new element type.
		/// </summary>
		public ElementType(int id, string name, string description, string imageName)
		{
			m_id = id;
			m_name = name;
			m_description = description;
			m_imageName = imageName;
		}

		public int CompareTo(ElementType other)
		{
			if (other == null) {
				return -1;
			}
			return this.m_id.CompareTo(other.m_id);
		}

		public int Id
		{
			get { return m_id; }
		}

		public string Name
		{
			get { return m_name; }
		}

		public string Description
		{
			get { return m_description; }
		}

		public string ImageName
		{
			get { return m_imageName; }
		}
	}
}
