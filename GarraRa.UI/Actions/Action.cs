/*
 * An Action holds one command's display state: texts, image, shortcut, enabled, visible and
 * checked. It copies that state onto each tool strip item or button in its Items list. Most
 * property setters mark the state changed and refresh the registered controls at once. OnExecute
 * raises Execute with CurrentSource set to the caller, then calls OnUpdate, which raises Update so
 * handlers can adjust state before a final refresh. The clipboard subclasses override both methods
 * to find the focused control of the active form, decide whether copy or cut applies, and perform
 * it there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.UI.Controls;

namespace GarraRa.UI.Actions
{
	public class Action
	{
		/// <summary>
		/// The simplest overload uses the short text also as the long text and the tooltip, with no
		/// image, shortcut or handlers.
		/// </summary>
		public Action(Enum actionID, string shortText) : this(actionID, null, shortText, shortText, shortText, null, Keys.None, null, null) 
		{}

		public Action(Enum actionID, string shortText, ActionExecuteHandler executeHandler)
			: this(actionID, null, shortText, shortText, shortText, null, Keys.None, executeHandler, null)
		{}

		public Action(Enum actionID, string shortText, Image image, ActionExecuteHandler executeHandler)
			: this(actionID, null, shortText, shortText, shortText, image, Keys.None, executeHandler, null)
		{}
		
		public Action(Enum actionID, string shortText, Image image, Keys shortcutKeys, ActionExecuteHandler executeHandler)
			: this(actionID, null, shortText, shortText, shortText, image, shortcutKeys, executeHandler, null)
		{}
		
		public Action(Enum actionID, string shortText, string longText, string toolTipText, Image image, Keys shortcutKeys, ActionExecuteHandler executeHandler, ActionUpdateHandler updateHandler)
			: this(actionID, null, shortText, longText, toolTipText, image, shortcutKeys, executeHandler, updateHandler)
		{}
		
		/// <summary>
		/// The enum ID is stored as its integer value through Convert.ToInt32. Handlers are
		/// subscribed only when non-null, so an action built without them does nothing on Execute
		/// beyond refreshing its controls.
		/// </summary>
		public Action(Enum actionID, object tag, string shortText, string longText, string toolTipText, Image image, Keys shortcutKeys, ActionExecuteHandler executeHandler, ActionUpdateHandler updateHandler)
		{
			m_items = new ActionControlList(this);
			m_actionID = Convert.ToInt32(actionID);
			m_tag = tag;
			m_shortText = shortText;
			m_longText = longText;
			m_toolTipText = toolTipText;
			m_image = image;
			m_shortcutKeys = shortcutKeys;
			if (executeHandler != null)
				Execute+=executeHandler;
			if (updateHandler != null)
				Update+=updateHandler;
		}

		/// <summary>
		/// Menu items show LongText and the shortcut keys, while other tool strip items show
		/// ShortText. Checked reaches only menu items and ToolStripButton. A plain Button gets
		/// enabled, text, image and visibility but no tooltip. Any other object is ignored.
		/// </summary>
		public void UpdateControl(object control)
		{
			if (control is ToolStripItem)
			{
				ToolStripItem tsi = control as ToolStripItem;
				tsi.Enabled = this.Enabled;
				tsi.Image = this.Image;
				tsi.ToolTipText = this.ToolTipText;
				tsi.Visible = this.Visible;
				if (tsi is ToolStripMenuItem)
				{
					(tsi as ToolStripMenuItem).Checked = this.Checked;
					(control as ToolStripMenuItem).ShortcutKeys = this.ShortcutKeys;
					tsi.Text = this.LongText;
				}
				else
				{
					tsi.Text = this.ShortText;
					if (tsi is ToolStripButton)
					{
						(tsi as ToolStripButton).Checked = this.Checked;
					}
				}
			}
			else if (control is Button)
			{
				Button btn = control as Button;
				btn.Enabled = this.Enabled;
				btn.Text = this.ShortText;
				btn.Image = this.Image;
				btn.Visible = this.Visible;
			}
		}

		/// <summary>
		/// The flag is cleared before the loop, so repeated OnUpdate calls with no state change
		/// leave the controls untouched.
		/// </summary>
		private void UpdateIfChanged()
		{
			if (m_changed)
			{
				m_changed = false;
				foreach(object obj in m_items)
				{
					UpdateControl(obj);
				}
			}
		}

		#region Event Handlers
		
		/// <summary>
		/// CurrentSource is non-null only while the Execute handlers run. OnUpdate runs even when
		/// no handler is attached, so the controls still reflect whatever the execution changed.
		/// </summary>
		public virtual void OnExecute(object source, object data)
		{
			if (this.Execute != null)
			{
				m_currentSource = source;
				Execute(this, data);
				m_currentSource = null;
			}
			OnUpdate();
		}

		/// <summary>
		/// Update handlers may set properties here, and each setter refreshes the controls itself.
		/// The closing UpdateIfChanged then covers any change still flagged.
		/// </summary>
		public virtual void OnUpdate()
		{
			if (this.Update != null)
			{
				Update(this);
			}
			UpdateIfChanged();
		}
		#endregion

		#region Properties

		private bool  m_enabled = true;
		private string  m_shortText = string.Empty;
		private string  m_longText = string.Empty;
		private string  m_toolTipText = string.Empty;
		private bool  m_visible = true;
		private int  m_actionID = -1;
		/// <summary>
		/// Starts true, so the first update after construction pushes the full state to every
		/// registered control.
		/// </summary>
		private bool m_changed = true;
		public ActionControlList Items {get{return m_items;}}
		private ActionControlList m_items;
		
		private object m_tag = null;
		private System.Drawing.Image m_image = null;

		private bool m_checked = false;
		private Keys m_shortcutKeys = Keys.None;
		private object m_currentSource = null;

		public int ActionID {get{return m_actionID;} set{m_actionID = value;}}
		/// <summary>
		/// Enabled, Visible, Image and Checked raise a refresh only when the value differs. The
		/// text and shortcut setters refresh on every assignment, even of an equal value.
		/// </summary>
		public bool Enabled {get{return m_enabled;} set{if (value!=m_enabled){ m_enabled = value; m_changed = true; UpdateIfChanged();}}}
		public string ShortText {get{return m_shortText;} set{m_shortText = value;m_changed = true;UpdateIfChanged();}}
		public string LongText {get{return m_longText;} set{m_longText = value;m_changed = true;UpdateIfChanged();}}
		public string ToolTipText {get{return m_toolTipText;} set{m_toolTipText = value;m_changed = true;UpdateIfChanged();}}
		public bool Visible {get{return m_visible;} set{if (value!=m_visible){m_visible = value;m_changed = true;UpdateIfChanged();}}}

		public Keys ShortcutKeys {get{return m_shortcutKeys;} set{m_shortcutKeys = value;m_changed = true;UpdateIfChanged();}}
		public object Tag {get{return m_tag;} set{m_tag = value;}}

		public Image Image {get{return m_image;} set{if (m_image!=value){m_image = value;m_changed = true;UpdateIfChanged();}}}
		
		public bool Checked {get{return m_checked;} set{if (value != m_checked) {m_checked = value; m_changed = true; UpdateIfChanged();}}} 

		/// <summary>
		/// Lets Execute handlers see which source triggered them; it reads null outside an
		/// OnExecute call.
		/// </summary>
		public object CurrentSource {get{ return this.m_currentSource;}}
		#endregion
	
		#region Item Creation

		public ToolStripButton AddNewButton()
		{
			return AddNewItem<ToolStripButton>();
		}

		public ToolStripMenuItem AddNewMenuItem()
		{
			return AddNewItem<ToolStripMenuItem>();
		}

		/// <summary>
		/// The new item joins Items before its image is checked. Only buttons and drop-down buttons
		/// whose Image is non-null at that point switch to image-only display.
		/// </summary>
		public T AddNewItem<T>() where T : ToolStripItem, new()
		{
			T ret = new T();
			Items.Add(ret);
			if (ret is ToolStripButton || ret is ToolStripDropDownButton)
			{
				if (ret.Image != null)
					ret.DisplayStyle = ToolStripItemDisplayStyle.Image;
			}			
			return ret;
		}
		#endregion

		#region Public Events

		public event ActionExecuteHandler Execute;
		public event ActionUpdateHandler Update;

		#endregion
	}

	public abstract class ClipboardAction: Action
	{
		public ClipboardAction(Enum actionID, string shortText, string longText, string toolTipText, Image image, Keys shortcutKeys)
			: base(actionID, shortText, longText, toolTipText, image, shortcutKeys, null, null) 
		{}

		/// <summary>
		/// Descends from the active form through nested ContainerControl.ActiveControl links until
		/// it reaches a non-container or a container with no active child. For a form holding a
		/// user control that holds a focused TextBox, it returns the TextBox. It returns null when
		/// no form of the application is active.
		/// </summary>
		protected Control GetActiveControl()
		{
			Control ctrl = Form.ActiveForm;
			while((ctrl) is ContainerControl)
			{
				Control newCtrl = (ctrl as ContainerControl).ActiveControl;
				if (newCtrl == null)
					break;
				ctrl = newCtrl;
			}
			return ctrl;
		}
	}

	public class ClipboardCopyAction: ClipboardAction
	{
		public ClipboardCopyAction(Enum actionID, string shortText, string longText, string toolTipText, Image image, Keys shortcutKeys)
			: base(actionID, shortText, longText, toolTipText, image, shortcutKeys) 
		{}
		
		/// <summary>
		/// Enabled is recomputed on every update from the currently focused control. A TextBox
		/// qualifies with any selection, read-only included, since copying does not modify it. A
		/// ComboBox qualifies only in editable DropDown style with a selection. Otherwise an
		/// IClipboardSource must advertise Copy.
		/// </summary>
		public override void OnUpdate()
		{
			bool enabled = false;
			Control ctrl = GetActiveControl();
			if (ctrl != null && ctrl.Enabled)
			{
				if (ctrl is TextBox && (ctrl as TextBox).SelectionLength > 0)
					enabled = true;
				else if (ctrl is ComboBox && ((ctrl as ComboBox).DropDownStyle == ComboBoxStyle.DropDown) && (ctrl as ComboBox).SelectionLength > 0)
					enabled = true;
				else if (ctrl is IClipboardSource && ((ctrl as IClipboardSource).AvailableClipboardActions & ClipboardActions.Copy) != 0)
					enabled = true;
			}
			this.Enabled = enabled;
			base.OnUpdate ();
		}

		/// <summary>
		/// The same checks are repeated rather than trusting Enabled, because focus may have moved
		/// since the last update. The base call then raises any Execute handlers and refreshes
		/// state through OnUpdate.
		/// </summary>
		public override void OnExecute(object  source, object data)
		{
			Control ctrl = GetActiveControl();
			if (ctrl != null && ctrl.Enabled)
			{
				if (ctrl is TextBox && (ctrl as TextBox).SelectionLength > 0)
					(ctrl as TextBox).Copy();
				else if (ctrl is ComboBox && ((ctrl as ComboBox).DropDownStyle == ComboBoxStyle.DropDown) && (ctrl as ComboBox).SelectionLength > 0)
					Clipboard.SetText((ctrl as ComboBox).SelectedText);
				else if (ctrl is IClipboardSource && ((ctrl as IClipboardSource).AvailableClipboardActions & ClipboardActions.Copy) != 0)
					(ctrl as IClipboardSource).DoClipboardAction(ClipboardActions.Copy);
			}
			base.OnExecute (source, data);
		}
	}

	public class ClipboardCutAction: ClipboardAction
	{
		public ClipboardCutAction(Enum actionID, string shortText, string longText, string toolTipText, Image image, Keys shortcutKeys)
			: base(actionID, shortText, longText, toolTipText, image, shortcutKeys) 
		{}
		
		/// <summary>
		/// Same as copy, except that a TextBox must also be writable.
		/// </summary>
		public override void OnUpdate()
		{
			bool enabled = false;
			Control ctrl = GetActiveControl();
			if (ctrl != null && ctrl.Enabled)
			{
				if (ctrl is TextBox && (ctrl as TextBox).SelectionLength > 0 && !(ctrl as TextBox).ReadOnly)
					enabled = true;
				else if (ctrl is ComboBox && ((ctrl as ComboBox).DropDownStyle == ComboBoxStyle.DropDown) && (ctrl as ComboBox).SelectionLength > 0)
					enabled = true;
				else if (ctrl is IClipboardSource && ((ctrl as IClipboardSource).AvailableClipboardActions & ClipboardActions.Cut) != 0)
					enabled = true;
			}
			this.Enabled = enabled;
			base.OnUpdate ();
		}

		public override void OnExecute(object  source, object data)
		{
			Control ctrl = GetActiveControl();
			if (ctrl != null && ctrl.Enabled)
			{
				if (ctrl is TextBox && (ctrl as TextBox).SelectionLength > 0 && !(ctrl as TextBox).ReadOnly)
					(ctrl as TextBox).Cut();
				else if (ctrl is ComboBox && ((ctrl as ComboBox).DropDownStyle == ComboBoxStyle.DropDown) && (ctrl as ComboBox).SelectionLength > 0)
				{
					// A ComboBox cut is done by hand: the selected text goes to the clipboard,
					// then the selection is replaced with an empty string.
					Clipboard.SetText((ctrl as ComboBox).SelectedText);
					(ctrl as ComboBox).SelectedText = "";
				}
				else if (ctrl is IClipboardSource && ((ctrl as IClipboardSource).AvailableClipboardActions & ClipboardActions.Cut) != 0)
					(ctrl as IClipboardSource).DoClipboardAction(ClipboardActions.Cut);
			}
			base.OnExecute (source, data);
		}
	}

}
