/*
 * Keeps a registry of Action objects keyed by the integer value of an enum member, and binds
 * WinForms tool strip items and buttons to them. While enabled, each Application.Idle pass raises
 * Update and then calls OnUpdate on every registered action, so UI state refreshes without
 * explicit calls. The configuration methods walk a ToolStripContainer into an ActionStripContainer
 * tree that names each action by its enum member name. They also rebuild strips from such a tree,
 * first detaching the old items from their actions. ActionControlList hooks Click on each item or
 * button added to an action and routes it to that action's OnExecute.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using System.Windows.Forms;

namespace GarraRa.UI.Actions
{
	#region class ActionManager
	public class ActionManager : MyDisposable, IEnumerable<Action>
	{
		bool m_enabled = false;
		/// <summary>
		/// Enum type whose members name the actions; its integer values are the dictionary keys,
		/// and its member names are what the saved configuration stores.
		/// </summary>
		Type m_enumTypeActionID;

		/// <summary>
		/// Incremented once per UpdateAll call, whether it comes from the idle handler or a direct
		/// call; read through UpdateCount.
		/// </summary>
		uint m_updateCount = 0;
		public event EventHandler Update; // can be used to update form (code fragments, subprops)		

		Dictionary<int, Action> m_items = new Dictionary<int, Action> ();

		/// <summary>
		/// Maps action IDs to a visibility flag; an action whose entry is false is hidden when
		/// added, while IDs with no entry or with true are left as they are.
		/// </summary>
		Dictionary<int, bool> m_actionFilter;
		/// <summary>
		/// The same delegate instance is kept so that unsubscribing from Application.Idle removes
		/// exactly the handler that was added.
		/// </summary>
		EventHandler m_applicationIdleHandler;

		public ActionManager(Type enumTypeActionID, Dictionary<int, bool> actionFilter)
		{
			m_enumTypeActionID = enumTypeActionID;
			// An enum type is required because GetAction converts enum values to int and the
			// configuration code uses Enum.GetName and Enum.Parse on this type.
			if (! enumTypeActionID.IsEnum)
			{
				throw new Exception("enumTypeActionID must be an enum type.");
			}

			m_applicationIdleHandler = new EventHandler (Application_Idle);
			// Subscribes to Application.Idle right away, so updates start with the first idle pass
			// after construction.
			Enabled = true;
			m_actionFilter = actionFilter != null ? actionFilter : new Dictionary<int, bool>();

		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or
		/// resetting unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Setting Enabled to false detaches from the static Application.Idle event, which
			// would otherwise keep calling UpdateAll on this manager.
			Enabled = false;
			m_items.Clear();
		}

		// Call all handlers of update event
		private void OnUpdate()
		{
			if (Update != null)
			{
				Update (this, EventArgs.Empty);
			}
		}

		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				// The guard keeps at most one subscription: assigning true twice would otherwise
				// add the handler twice and update twice per idle pass.
				if (m_enabled == value) return;
				
				m_enabled = value;

				if (m_enabled)
				{
					Application.Idle += m_applicationIdleHandler;
				}
				else
				{
					Application.Idle -= m_applicationIdleHandler;
				}
			}
		}

		void Application_Idle(Object sender, EventArgs e)
		{
			UpdateAll();
		}



		public Action Add(Action action)
		{
			// Dictionary.Add throws ArgumentException if an action with the same ActionID is
			// already registered.
			m_items.Add (action.ActionID, action);
			if (m_actionFilter.ContainsKey (action.ActionID)) 
			{
				if (m_actionFilter[action.ActionID] == false)
				{
					action.Visible = false;
				}
			}
			return action;
		}

		public void UpdateAll()
		{

			m_updateCount++;

			// Subscribers to Update run before the actions refresh themselves.
			OnUpdate();
			foreach (Action action in m_items.Values)
			{
				action.OnUpdate();
			}

		}
	
		public Action GetAction(Enum actionID)
		{
			Action action = null;
			// Convert.ToInt32 turns the enum member into its underlying value; an unregistered ID
			// leaves action null.
			m_items.TryGetValue (Convert.ToInt32 (actionID), out action);
			return action;
		}

		public string GetActionEnumName(int actionID)
		{
			// Returns null when the value is not a member of the action enum.
			return Enum.GetName (m_enumTypeActionID, actionID);
		}


		public Action GetByToolStripItem(ToolStripItem tsItem)
		{
			// Linear search over every action's Items, comparing by reference; returns null if no
			// action owns the item.
			foreach (Action action in m_items.Values)
			{
				foreach (object item in action.Items)
				{
					if (item == tsItem)
					{
						return action;
					}
				}
			}
			
			return null;
		}

		public T CreateToolStripItem<T>(Enum actionID) where T : ToolStripItem, new()
		{
			Action action = GetAction (actionID);

			if (action == null) return null;

			return action.AddNewItem<T> ();
		}

		public void RemoveToolStripItem (ToolStripItem item)
		{
			Action action = GetByToolStripItem (item);
			if (action != null) 
			{
				action.Items.Remove (item);
			}
		}

		public void RemoveToolStripItems (ToolStripItemCollection items)
		{
			// Drop-down children are detached first, depth first, so nested menu items are also
			// removed from their actions.
			foreach (ToolStripItem item in items)
			{
				if (item is ToolStripDropDownItem)
				{
					RemoveToolStripItems (((ToolStripDropDownItem) item).DropDownItems);
				}
				RemoveToolStripItem (item);
			}
		}



		#region Configuration
		public ActionStripContainer GetConfig(ToolStripContainer container)
		{
			var config = new ActionStripContainer ();
			GetConfig (container.TopToolStripPanel, config.Top);
			GetConfig (container.LeftToolStripPanel, config.Left);
			GetConfig (container.RightToolStripPanel, config.Right);
			GetConfig (container.BottomToolStripPanel, config.Bottom);

			return config;
		}

		/// <summary>
		/// Only ToolStrip controls are recorded; other controls on the panel are skipped.
		/// </summary>
		void GetConfig(ToolStripPanel panel, List<ActionStrip> actionStrips)
		{
			foreach (Control ctrl in panel.Controls)
			{
				if (ctrl is ToolStrip)
				{
					actionStrips.Add (GetConfig ((ToolStrip) ctrl));
				}
			}
		}

		public ActionStrip GetConfig(ToolStrip toolStrip)
		{
			var config = new ActionStrip ();
			
			config.Location = toolStrip.Location;
			
			// Finds the ActionStripType whose MyInfoAttribute value equals the strip's runtime
			// type; with no match StripType keeps its default, and with several matches the last
			// one wins.
			foreach (ActionStripType stripType in Enum.GetValues(typeof(ActionStripType)))
			{
				if ((Type) MyInfoAttribute.GetValue(stripType) == toolStrip.GetType())
				{
					config.StripType = stripType;
				}
			}

			GetConfig (toolStrip.Items, config.Children);

			return config;
		}

		void GetConfig(ToolStripItemCollection tsitems, List<ActionItem> list)
		{

			foreach (ToolStripItem tsitem in tsitems)
			{

				// Separators are saved without an action ID, while other items that no action owns
				// are not saved at all.
				if (tsitem is ToolStripSeparator)
				{
					var item = new ActionItem();
					item.ItemType = ActionItemType.Seperator;
					list.Add (item);
				}
				else
				{
					Action action = GetByToolStripItem (tsitem);
					if (action != null) 
					{
						var item = new ActionItem();
						
						item.ActionID = Enum.GetName (m_enumTypeActionID, action.ActionID);
						
						// DisplayStyle and ItemType are found the same way, by matching each enum
						// member's MyInfoAttribute value against the live item.
						foreach (ActionDisplayStyle displayStyle in Enum.GetValues(typeof(ActionDisplayStyle)))
						{
							if ((ToolStripItemDisplayStyle) MyInfoAttribute.GetValue(displayStyle) == tsitem.DisplayStyle)
							{
								item.DisplayStyle = displayStyle;
							}
						}
						
						foreach (ActionItemType itemType in Enum.GetValues(typeof(ActionItemType)))
						{
							if ((Type) MyInfoAttribute.GetValue(itemType) == tsitem.GetType())
							{
								item.ItemType = itemType;
							}
						}

						// Only drop-down items that actually have children recurse, so leaf
						// entries keep an empty Children list.
						if (tsitem is ToolStripDropDownItem && ((ToolStripDropDownItem) tsitem).DropDownItems.Count > 0) 
						{
							GetConfig (((ToolStripDropDownItem) tsitem).DropDownItems, item.Children);
						}

						list.Add (item);
		
					}
				}
			}
		}

		/// <summary>
		/// Sets the configuration for the specified tool strip container.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="config">The config.</param>
		public void RestoreToolStripContainer(ToolStripContainer container, ActionStripContainer config)
		{

			// Layout is suspended across all four panels so the container lays out once at the
			// end.
			container.SuspendLayout();

			RestoreToolStripPanel (container.TopToolStripPanel, config.Top);
			RestoreToolStripPanel (container.LeftToolStripPanel, config.Left);
			RestoreToolStripPanel (container.RightToolStripPanel, config.Right);
			RestoreToolStripPanel (container.BottomToolStripPanel, config.Bottom);

			container.ResumeLayout ();
		}

		void RestoreToolStripPanel(ToolStripPanel panel, List<ActionStrip> config)
		{
			panel.SuspendLayout ();
			// Controls are copied to an array before clearing, so the loop does not enumerate a
			// collection it changes, and each strip's items are detached from their actions before
			// the strip is disposed.
			var oldStrips = new Control[panel.Controls.Count];
			panel.Controls.CopyTo (oldStrips, 0);
			panel.Controls.Clear();
			foreach (var oldStrip in oldStrips)
			{
				if (oldStrip is ToolStrip)
					RemoveToolStripItems (((ToolStrip) oldStrip).Items);
				oldStrip.Dispose ();
			}
			
			foreach (var strip in config)
			{
				var type = (Type) MyInfoAttribute.GetValue(strip.StripType);

				// The strip type comes from the MyInfoAttribute value of the ActionStripType
				// member and needs a public parameterless constructor for
				// Activator.CreateInstance.
				var ts = (ToolStrip) Activator.CreateInstance(type);

				RestoreToolStrip (ts, strip);

				panel.Controls.Add(ts);
			}

			panel.ResumeLayout ();

		}


		public void RestoreToolStrip(ToolStrip toolStrip, ActionStrip config)
		{
			toolStrip.SuspendLayout ();
			toolStrip.Location = config.Location;
			FillToolStrip (toolStrip.Items, config.Children);

			toolStrip.ResumeLayout (true);
		}


		public void FillToolStrip(ToolStripItemCollection toolStripItems, List<ActionItem> items)
		{	
			// Existing items are detached from their actions before the collection is cleared, so
			// no action keeps an item that is no longer shown.
			RemoveToolStripItems (toolStripItems);
			toolStripItems.Clear ();
			foreach (var item in items)
			{
				var type = (Type) MyInfoAttribute.GetValue(item.ItemType);
				
				ToolStripItem tsItem = (ToolStripItem) Activator.CreateInstance(type);
				
				// Children are built recursively before the item itself is configured; a null
				// Children list is skipped.
				if (tsItem is ToolStripDropDownItem && item.Children != null) 
				{
					FillToolStrip (((ToolStripDropDownItem) tsItem).DropDownItems, item.Children);
				}
				
				tsItem.DisplayStyle = (ToolStripItemDisplayStyle) MyInfoAttribute.GetValue(item.DisplayStyle);
				
				Action action = null;
				if (!String.IsNullOrEmpty(item.ActionID))
				{
					try
					{
						// Enum.Parse throws for an unknown name and also accepts numeric strings
						// such as "99" that name no member, hence the IsDefined check; in either
						// case the item is still added, just not bound to an action.
						Enum actionID = (Enum) Enum.Parse (m_enumTypeActionID, item.ActionID);
						if (Enum.IsDefined (m_enumTypeActionID, actionID))
						{
							action = GetAction(actionID);
						}
					}
					catch (Exception)
					{
					}
					
					if (action != null) 
					{
						// Adding to Items goes through ActionControlList, which hooks Click and
						// lets the action update the new item.
						action.Items.Add (tsItem);
					}
				}

				toolStripItems.Add (tsItem);
			}
		}
		#endregion





		public uint UpdateCount 
		{
			get { return m_updateCount; }
		}


		#region IEnumerable member

		public IEnumerator<Action> GetEnumerator()
		{
			foreach (Action action in m_items.Values)
			{
				yield return action;
			}
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator ()
		{
			return this.GetEnumerator ();
		}

		#endregion

	}
	#endregion // class ActionManager

	#region ActionControlList
	/// <summary>
	/// Item list of one action that wires the Click of each added ToolStripItem or Button to the
	/// owning action and unwires it on removal; other component types are stored but get no Click
	/// handler.
	/// </summary>
	public class ActionControlList : EventList<IComponent>
	{
		Action m_owner;
		EventHandler m_clickHandler;

		internal ActionControlList(Action owner) 
		{
			m_owner = owner;
			m_clickHandler = new EventHandler (ControlClick);
		}

		protected override void OnChange (IComponent item, ListEventType eventType)
		{
			base.OnChange (item, eventType);

			switch (eventType)
			{


			case ListEventType.ItemAdded:
				if (item is ToolStripItem)
				{
					((ToolStripItem) item).Click += m_clickHandler;
				}
				else if (item is Button)
				{
					((Button) item).Click += m_clickHandler;
				}
				// UpdateControl runs for every added component, so the component reflects the
				// action's current state at once.
				m_owner.UpdateControl (item);
				break;
			case ListEventType.ItemRemoved:
				if (item is ToolStripItem)
				{
					((ToolStripItem) item).Click -= m_clickHandler;
				}
				else if (item is Button)
				{
					((Button) item).Click -= m_clickHandler;
				}
				break;
			}
		}

		private void ControlClick (object sender, EventArgs e)
		{
			if (m_owner != null) 
			{
				object tag = null;

				// Only Control senders supply a Tag; clicks from a ToolStripItem pass a null tag.
				if (sender is Control)
				{
					tag = ((Control) sender).Tag;
				}
				m_owner.OnExecute (sender, tag);
			}
		}

	}
	#endregion // class ActionControlList
}
