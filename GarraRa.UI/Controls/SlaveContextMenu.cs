/*
 * Context menu whose SalveMenuItem entries are each tied to an Action and to a set of element type
 * indices. When the menu opens, it takes the selected types from its SelectedElements and passes
 * that bit mask to UpdateMenuItems. Each item then decides whether it is visible, separators are
 * shown only where a visible item follows them, and opening is cancelled when nothing is visible.
 * Clicking an item runs its Action's OnExecute with the item's Tag as data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using GarraRa.UI.Actions;
using Action = GarraRa.UI.Actions.Action;

namespace GarraRa.UI.Controls {
	/// <summary> A <see cref="ContextMenuStrip" /> that has commands for specific <see cref="SelectedElements" />. </summary>
	public class SlaveContextMenu : ContextMenuStrip {
		SelectedElements m_selectedElements;

		/// <summary> Occurs before the menu items are updated. </summary>
		public event EventHandler BeforeUpdateMenuItems;

		/// <summary> Creates a new <see cref="SlaveContextMenu" /> without selected elements. </summary>
		public SlaveContextMenu() : this(null) { }

		/// <summary> Creates a new <see cref="SlaveContextMenu" /> for the given selected elements. </summary>
		public SlaveContextMenu(SelectedElements selectedElements) {
			m_selectedElements = selectedElements;
		}

		/// <summary> Releases all resources used by this <see cref="SlaveContextMenu" />. </summary>
		/// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			m_selectedElements = null;
			base.Dispose(disposing);
		}

		void OnBeforeUpdateMenuItems() {
			if(BeforeUpdateMenuItems != null) { BeforeUpdateMenuItems(this, EventArgs.Empty); }
		}

		/// <summary> Updates all the <see cref="ToolStrip.Items" /> in this menu strip. </summary>
		/// <param name="currentVisibleMask">A <see cref="BitArray" /> marking the types which are currently selected.</param>
		/// <returns>A boolean representing whether any item is currently visible.</returns>
		public bool UpdateMenuItems(BitArray currentVisibleMask) {
			// BeforeUpdateMenuItems fires first, so handlers can adjust items or their Actions
			// before visibility is worked out.
			OnBeforeUpdateMenuItems();
			bool anyVisible = false;
			ToolStripSeparator lastSeparator = null;
			bool anyVisibleTotal = false;

			foreach(ToolStripItem ti in Items) {
				SalveMenuItem tti = ti as SalveMenuItem;
				if(tti != null) { tti.UpdateMenuItem(currentVisibleMask); }

				ToolStripSeparator ts = ti as ToolStripSeparator;
				if(ts != null) {
					lastSeparator = ts;
					// Each separator starts hidden and is shown only once a later item in its
					// group is available, and then it is dropped from pending so it is shown once.
					// Example: for A visible, Sep1, B hidden, Sep2, C visible, Sep1 stays hidden
					// and Sep2 is shown.
					lastSeparator.Visible = false;
					anyVisible = false;
				} else {
					// Available is read instead of Visible because Visible on a ToolStripItem also
					// depends on the menu itself being shown, and the menu is not yet shown during
					// Opening.
					anyVisible |= ti.Available;
					
					if(anyVisible && lastSeparator != null) {
						lastSeparator.Visible = true;
						lastSeparator = null;
					}
				}

				anyVisibleTotal |= anyVisible;
			}

			return anyVisibleTotal;
		}

		/// <summary> Raises the <see cref="ContextMenuStrip.Opening" /> event. </summary>
		/// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
		protected override void OnOpening(CancelEventArgs e) {
			e.Cancel = false;
			// Without SelectedElements the menu always opens and its items are left untouched.
			// With them, opening is cancelled when no item is available.
			if(m_selectedElements != null) { e.Cancel = !UpdateMenuItems(m_selectedElements.SelectedTypes); }
			base.OnOpening(e);
		}
	}

	/// <summary> A <see cref="ToolStripMenuItem" /> that automatically executes and updates an <see cref="Action" />. </summary>
	public class SalveMenuItem : ToolStripMenuItem {
		Action m_master;
		int[] m_visibleMask;

		/// <summary> Creates a new <see cref="SalveMenuItem" />. </summary>
		/// <param name="master">The <see cref="Action" /> which should be attached to this menu item.</param>
		/// <param name="visibleMask">The types for which this menu item is visible.</param>
		public SalveMenuItem(Action master, params int[] visibleMask) {
			m_master = master;
			// An empty or missing mask leaves m_visibleMask null, which UpdateMenuItem treats as
			// visible for every type.
			if(visibleMask != null && visibleMask.Length > 0) { m_visibleMask = visibleMask; }
		}

		/// <summary> Gets the master <see cref="Action" />. </summary>
		public Action Master {
			get { return m_master; }
		}

		/// <summary> Updates the menus's properties. </summary>
		public void UpdateMenuItem(BitArray currentVisibleMask) {
			// The item is shown only if its Action is enabled and visible and, when a mask is set,
			// at least one listed index is set in the current mask; indices past the mask's length
			// count as unset. Example: a mask of {2, 5} against a 4-bit array with bit 2 set shows
			// the item.
			bool visible = m_master.Enabled && m_master.Visible;
			if(visible) {
				if(m_visibleMask != null) {
					visible = false;
					for(int i = 0, count = m_visibleMask.Length; i < count; ++i) {
						int vis = m_visibleMask[i];
						if(vis < currentVisibleMask.Count && currentVisibleMask[vis]) {
							visible = true;
							break;
						}
					}
				}
				
				if(visible) {
					// The Action refreshes the item's appearance only when the item will be shown.
					m_master.UpdateControl(this);
				}
			}

			Visible = visible;
		}

		/// <summary> Executes the attached <see cref="Action" />. </summary>
		/// <param name="e">A <see cref="EventArgs" /> that contains the event data.</param>
		protected override void OnClick(EventArgs e) {
			base.OnClick(e);
			// Tag is passed on as the action's data, so each menu item can carry its own argument.
			m_master.OnExecute(this, Tag);
		}
	}
}
