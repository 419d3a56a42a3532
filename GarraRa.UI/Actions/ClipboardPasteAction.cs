/*
 * Enables and performs pasting of clipboard text into the control that GetActiveControl returns.
 * OnUpdate and OnExecute test the same three kinds of target in the same order: a text box, an
 * editable combo box, then any control that offers IClipboardSource with the Paste flag. OnUpdate
 * only sets Enabled, and the paste itself happens in OnExecute, which checks that the clipboard
 * holds text before it touches the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.UI.Controls;

namespace GarraRa.UI.Actions {
	/// <summary> A <see cref="ClipboardAction" /> which pastes the clipboard's text into the active control. </summary>
	public class ClipboardPasteAction : ClipboardAction {

		/// <summary> Creates a new <see cref="ClipboardPasteAction" />. </summary>
		public ClipboardPasteAction(Enum actionID, string shortText, string longText, string toolTipText, Image image, Keys shortcutKeys)
			: base(actionID, shortText, longText, toolTipText, image, shortcutKeys) {
		}

		/// <summary> Enables the action when the active control accepts pasting. </summary>
		public override void OnUpdate() {
			Control control = GetActiveControl();
			// Enabled is recomputed on each update, so it turns false as soon as the active
			// control becomes one that cannot take text.
			Enabled = control != null && control.Enabled && CanPasteInto(control);
			base.OnUpdate();
		}

		/// <summary> Pastes the clipboard's text into the active control. </summary>
		/// <param name="source">The source of the execution.</param>
		/// <param name="data">Additional data.</param>
		public override void OnExecute(object source, object data) {
			Control control = GetActiveControl();
			// The clipboard text test sits here and not in OnUpdate, so the action can be enabled
			// while the clipboard holds no text; executing then pastes nothing but still reaches
			// the base call.
			if(control != null && control.Enabled && Clipboard.ContainsText()) {
				TextBox textBox = control as TextBox;
				ComboBox comboBox = control as ComboBox;
				IClipboardSource clipboardSource = control as IClipboardSource;

				if(textBox != null) {
					textBox.Paste();
				} else if(comboBox != null && comboBox.DropDownStyle == ComboBoxStyle.DropDown) {
					// Assigning SelectedText replaces the current selection, or inserts at the
					// caret when nothing is selected. Only the DropDown style has editable text;
					// DropDownList combo boxes are passed over.
					comboBox.SelectedText = Clipboard.GetText();
				} else if(clipboardSource != null && (clipboardSource.AvailableClipboardActions & ClipboardActions.Paste) != 0) {
					clipboardSource.DoClipboardAction(ClipboardActions.Paste);
				}
			}
			// The base call runs whether or not anything was pasted.
			base.OnExecute(source, data);
		}

		/// <summary> Returns <see langword="true" /> if text may be pasted into the given control. </summary>
		static bool CanPasteInto(Control control) {
			TextBox textBox = control as TextBox;
			if(textBox != null && !textBox.ReadOnly) { return true; }

			ComboBox comboBox = control as ComboBox;
			if(comboBox != null && comboBox.DropDownStyle == ComboBoxStyle.DropDown) { return true; }

			IClipboardSource clipboardSource = control as IClipboardSource;
			// The control qualifies only when the Paste bit is set in its available actions flags.
			return clipboardSource != null && (clipboardSource.AvailableClipboardActions & ClipboardActions.Paste) != 0;
		}
	}
}
