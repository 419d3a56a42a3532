/*
 * Builds plain-text reports of an ActionManager's actions and of the toolstrip menus in a
 * ToolStripContainer. DumpAll joins the action report and the menu tree with three blank lines
 * between them. The DumpMenu overloads walk downward from container to panels, toolstrips, items
 * and drop-down items, and each level adds one tab of indent. Every method builds its own
 * StringBuilder and shares no state, so any overload can be called alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace GarraRa.UI.Actions
{
	public class MenuDump
	{
		public static string DumpAll(ActionManager actions, ToolStripContainer toolstripContainer)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(DumpActions(actions));
			sb.AppendLine();
			sb.AppendLine();
			sb.AppendLine();

			sb.Append(DumpMenu(actions, toolstripContainer));
			return sb.ToString();
		}

		public static string DumpActions(ActionManager actions)
		{
			KeysConverter keysConverter = new KeysConverter();

			// The first action seen with a key owns it in shortcuts; later actions with the same
			// key go only to doubleShortcuts, so the sorted table lists only that first owner.
			Dictionary<Keys, Action> shortcuts = new Dictionary<Keys, Action>();
			List<Action> doubleShortcuts = new List<Action>();

			StringBuilder sb = new StringBuilder();

			foreach (Action action in actions)
			{
				sb.Append(actions.GetActionEnumName(action.ActionID));
				sb.Append(" | ");
				sb.Append(action.ShortText);
				sb.Append(" | ");
				sb.Append(action.LongText);
				sb.Append(" | ");
				sb.Append(action.ToolTipText);
				sb.Append(" | ");

				// Keys.None is skipped so that actions without a shortcut are never counted as
				// duplicates of each other.
				if(action.ShortcutKeys != Keys.None)
				{
					sb.Append(keysConverter.ConvertToInvariantString(action.ShortcutKeys));

					if(shortcuts.ContainsKey(action.ShortcutKeys))
					{
						doubleShortcuts.Add(action);
					}
					else
					{
						shortcuts.Add(action.ShortcutKeys, action);
					}
				}
				else
				{
					sb.Append("[no shortcut]");
				}

				sb.AppendLine();
			}

			sb.AppendLine();
			sb.AppendLine();



			// Keys sort by their numeric value, and modifiers are high bits, so Ctrl+A (0x20041)
			// sorts after plain F1 (0x70).
			Keys[] keys = new Keys[shortcuts.Count];
			shortcuts.Keys.CopyTo(keys, 0);
			Array.Sort(keys);

			foreach(Keys key in keys)
			{ 
				sb.Append(keysConverter.ConvertToInvariantString(key));
				sb.Append(" | ");
				sb.Append(actions.GetActionEnumName(shortcuts[key].ActionID));
				sb.AppendLine();
			}


			// The warning lists only the later duplicates, not the action that first claimed each
			// key.
			if(doubleShortcuts.Count > 0)
			{
				sb.AppendLine();
				sb.AppendLine();
				sb.AppendLine("######### WARNING: DOUBLE SHORTCUTS ###############");
				foreach (Action action in doubleShortcuts)
				{
					sb.Append(actions.GetActionEnumName(action.ActionID));
					sb.Append(" | ");
					sb.Append(keysConverter.ConvertToInvariantString(action.ShortcutKeys));
					sb.AppendLine();
				}
				sb.AppendLine("###################################################");
			}

			return sb.ToString();
		}


		public static string DumpMenu(ActionManager actions, ToolStripContainer toolstripContainer)
		{
			return DumpMenu(actions, toolstripContainer, 0);
		}

		/// <summary>
		/// Panels are always written in the order Top, Left, Right, Bottom, each with its
		/// toolstrips one tab deeper than its header.
		/// </summary>
		public static string DumpMenu(ActionManager actions, ToolStripContainer toolstripContainer, int indent)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append('\t', indent);		sb.AppendLine("TopToolStripPanel");
			sb.Append(DumpMenu(actions, toolstripContainer.TopToolStripPanel, indent + 1));
			sb.Append('\t', indent);		sb.AppendLine("LeftToolStripPanel");
			sb.Append(DumpMenu(actions, toolstripContainer.LeftToolStripPanel, indent + 1));
			sb.Append('\t', indent);		sb.AppendLine("RightToolStripPanel");
			sb.Append(DumpMenu(actions, toolstripContainer.RightToolStripPanel, indent + 1));
			sb.Append('\t', indent);		sb.AppendLine("BottomToolStripPanel");
			sb.Append(DumpMenu(actions, toolstripContainer.BottomToolStripPanel, indent + 1));

			return sb.ToString();
		}

		public static string DumpMenu(ActionManager actions, ToolStripPanel toolstripPanel, int indent)
		{
			StringBuilder sb = new StringBuilder();

			// Controls in the panel that are not ToolStrips are skipped.
			foreach (Control control in toolstripPanel.Controls)
			{
				ToolStrip toolstrip = control as ToolStrip;

				if (toolstrip != null)
				{
					sb.Append('\t', indent);
					sb.AppendLine("ToolStrip:" + toolstrip.Name);

					// The item dump already ends with a newline, so AppendLine leaves a blank line
					// after each toolstrip.
					sb.AppendLine(DumpMenu(actions, toolstrip, indent + 1));
				}
			}

			return sb.ToString();
		}

		public static string DumpMenu(ActionManager actions, ToolStrip toolstrip, int indent)
		{
			return DumpMenu(actions, toolstrip.Items, indent);
		}
		public static string DumpMenu(ActionManager actions, ToolStripItemCollection toolstripItems, int indent)
		{
			KeysConverter keysConverter = new KeysConverter();

			StringBuilder sb = new StringBuilder();

			foreach(ToolStripItem toolstripItem in toolstripItems)
			{
				sb.Append('\t', indent);

				// Separators print only "-", with no shortcut or action columns.
				if (toolstripItem is ToolStripSeparator)
				{
					sb.Append("-");
				}
				else
				{
					sb.Append(toolstripItem.Text);
					sb.Append(" | ");
					ToolStripMenuItem toolstripMenuItem = toolstripItem as ToolStripMenuItem;
					if (toolstripMenuItem != null && toolstripMenuItem.ShortcutKeys != Keys.None)
					{
						sb.Append(keysConverter.ConvertToInvariantString(toolstripMenuItem.ShortcutKeys));
					}
					else
					{
						sb.Append("[no shortcut]");
					}

					// With a null ActionManager the action column is left out, so only the text
					// and shortcut columns appear.
					if(actions != null)
					{
						sb.Append(" | ");

						Action action = actions.GetByToolStripItem(toolstripItem);
						if(action != null)
						{
							sb.Append(actions.GetActionEnumName(action.ActionID));
						}
						else
						{
							sb.Append("[no action]");
						}
					}
				}
				sb.AppendLine();

				// Children come right after their parent's line, one tab deeper, so the output is
				// a depth-first tree.
				ToolStripDropDownItem toolstripDropDown = toolstripItem as ToolStripDropDownItem;
				if(toolstripDropDown != null)
				{
					sb.Append(DumpMenu(actions, toolstripDropDown.DropDownItems, indent + 1));
				}
			}

			return sb.ToString();
		}
	}
}
