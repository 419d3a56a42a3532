/*
 * Shows one or more user messages in a modal dialog whose buttons are chosen for each call. Every
 * static Show overload ends up building a UserMessageBox, filling its message list and calling
 * ShowDialog with a ButtonType. That call sets the visible buttons, and with them the form's
 * accept and cancel buttons, before the dialog opens. When the form loads, its title and icon
 * follow the message type, but only if all messages share one type. Ctrl+C copies the messages,
 * and the optional bottom panel records whether the user wants to see the message again.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using GarraRa.UI.Resources;
using GarraRa.Drawing;
using GarraRa.UI.Controls;

namespace GarraRa.UI.Dialogs {

  public class UserMessageBox : System.Windows.Forms.Form {
    private System.ComponentModel.IContainer components;
    private GarraRa.UI.Controls.Buttons butButtons;
    private System.Windows.Forms.Panel panel1;
    private GarraRa.UI.Controls.UserMessages msgMessages;
    private System.Windows.Forms.Panel panDontShowAgain;
    private System.Windows.Forms.CheckBox cbxDontShowAgain;

    private bool m_askForShowAgain;

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.panel1 = new System.Windows.Forms.Panel();
      this.msgMessages = new GarraRa.UI.Controls.UserMessages();
      this.panDontShowAgain = new System.Windows.Forms.Panel();
      this.cbxDontShowAgain = new System.Windows.Forms.CheckBox();
      this.butButtons = new GarraRa.UI.Controls.Buttons();
      this.panel1.SuspendLayout();
      this.panDontShowAgain.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.Window;
      this.panel1.Controls.Add(this.msgMessages);
      this.panel1.Controls.Add(this.panDontShowAgain);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(642, 119);
      this.panel1.TabIndex = 1;
      // 
      // msgMessages
      // 
      this.msgMessages.AutoScroll = true;
      this.msgMessages.BackColor = System.Drawing.SystemColors.Window;
      this.msgMessages.Dock = System.Windows.Forms.DockStyle.Fill;
      this.msgMessages.Location = new System.Drawing.Point(0, 0);
      this.msgMessages.Name = "msgMessages";
      this.msgMessages.Padding = new System.Windows.Forms.Padding(0, 47, 0, 0);
      this.msgMessages.Size = new System.Drawing.Size(642, 95);
      this.msgMessages.TabIndex = 2;
      // 
      // panDontShowAgain
      // 
      this.panDontShowAgain.BackColor = System.Drawing.SystemColors.Control;
      this.panDontShowAgain.Controls.Add(this.cbxDontShowAgain);
      this.panDontShowAgain.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panDontShowAgain.Location = new System.Drawing.Point(0, 95);
      this.panDontShowAgain.Name = "panDontShowAgain";
      this.panDontShowAgain.Size = new System.Drawing.Size(642, 24);
      this.panDontShowAgain.TabIndex = 3;
      this.panDontShowAgain.Visible = false;
      // 
      // cbxDontShowAgain
      // 
      this.cbxDontShowAgain.AutoSize = true;
      this.cbxDontShowAgain.Location = new System.Drawing.Point(8, 4);
      this.cbxDontShowAgain.Name = "cbxDontShowAgain";
      this.cbxDontShowAgain.Size = new System.Drawing.Size(182, 17);
      this.cbxDontShowAgain.TabIndex = 0;
      this.cbxDontShowAgain.Text = "Do not show this message again.";
      this.cbxDontShowAgain.UseVisualStyleBackColor = true;
      // 
      // butButtons
      // 
      this.butButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.butButtons.Location = new System.Drawing.Point(0, 119);
      this.butButtons.Name = "butButtons";
      this.butButtons.Size = new System.Drawing.Size(642, 32);
      this.butButtons.TabIndex = 0;
      this.butButtons.VisibleButtons = GarraRa.UI.Controls.ButtonType.Ok;
      this.butButtons.ButtonClicked += new GarraRa.UI.Controls.ButtonClickedDelegate(this.butButtons_ButtonClicked);
      // 
      // UserMessageBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(642, 151);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.butButtons);
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "UserMessageBox";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Notice";
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UserMessageBox_KeyDown);
      this.panel1.ResumeLayout(false);
      this.panDontShowAgain.ResumeLayout(false);
      this.panDontShowAgain.PerformLayout();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (this.components != null)) {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Any exception that is not a UserMessageException is wrapped as a single Error message with
    /// its own text appended, so every exception reaches the dialog as a list of user messages with
    /// only an Ok button.
    /// </summary>
    public static DialogResult Show(IWin32Window owner, Exception ex) {
      UserMessageException umex = ex as UserMessageException;
      if (umex == null)
        umex = new UserMessageException(GarraRa.UI.MessageType.Error, "There occurred an unknown error: " + ex.Message, ex);
      return Show(owner, umex.UserMessages, ButtonType.Ok);
    }

    public static DialogResult Show(IWin32Window owner, GarraRa.UI.MessageType messageType, string text) {
      return Show(owner, messageType, text, ButtonType.Ok);
    }

    public static DialogResult Show(IWin32Window owner, GarraRa.UI.MessageType messageType, string text, ButtonType buttons) {
      return Show(owner, new UserMessage(messageType, text), buttons);
    }

    public static DialogResult Show(IWin32Window owner, UserMessage message, ButtonType buttons) {
      using (UserMessageBox umb = new UserMessageBox(message)) {
        return umb.ShowDialog(owner, buttons);
      }
    }

    public static DialogResult Show(IWin32Window owner, IEnumerable<UserMessage> messages, ButtonType buttons) {
      // The using block disposes the form once the modal call returns, so only the returned
      // DialogResult is available to the caller.
      using (UserMessageBox umb = new UserMessageBox()) {
        umb.BeginUpdate();
        foreach (UserMessage um in messages)
          umb.Messages.Add(um);
        umb.EndUpdate();
        return umb.ShowDialog(owner, buttons);
      }
    }

    public UserMessageBox() {
      InitializeComponent();

      // Colors are applied after InitializeComponent so that they reach the controls it has just
      // created.
      MAColorTable appliedColorTable = MAColorTable.GetInstance();
      appliedColorTable.ApplyColors(this);
    }

    public UserMessageBox(UserMessage message)
      : this() {
      this.Messages.Add(message);
    }

    public void BeginUpdate() {
      msgMessages.BeginUpdate();
    }

    public void EndUpdate() {
      msgMessages.EndUpdate();
    }

    public UserMessageList Messages {
      get {
        return msgMessages.Messages;
      }
    }

    public ButtonType VisibleButtons {
      get {
        return butButtons.VisibleButtons;
      }
      set {
        butButtons.VisibleButtons = value;
        // AcceptButton and CancelButton are read again from the buttons control on every change,
        // because the set of visible buttons decides which controls Enter and Escape should
        // trigger.
        this.AcceptButton = butButtons.AcceptButton;
        this.CancelButton = butButtons.CancelButton;
      }
    }

    /// <summary>
    /// The base ShowDialog(owner) alone keeps whatever buttons were last set, which is Ok as set in
    /// the designer.
    /// </summary>
    public DialogResult ShowDialog(IWin32Window owner, ButtonType buttons) {
      this.VisibleButtons = buttons;
      return base.ShowDialog(owner);
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);

      // Title and icon are decided on load, after the messages are in place. With no messages the
      // type stays Message. With mixed types, for example one Error and one Message, equalType
      // turns false and the designer title "Notice" stays, with no icon.
      bool equalType = true;
      GarraRa.UI.MessageType messageType = GarraRa.UI.MessageType.Message;
      if (Messages.Count >= 1)
        messageType = Messages[0].MessageType;
      if (Messages.Count > 1) {
        foreach (UserMessage message in Messages) {
          if (message.MessageType != messageType) {
            equalType = false;
            break;
          }
        }
      }

      if (equalType) {
        this.Text = MyDescriptionAttribute.GetName(messageType);
        Bitmap image = SharedImages.GetImage(ToolImageSize._16, messageType) as Bitmap;
        // The icon appears only when an image exists for the type and is a Bitmap; otherwise
        // ShowIcon stays false.
        if (image != null) {
          this.Icon = DrawingTools.ToIcon(image);
          this.ShowIcon = true;
        }
      }
    }

    private void UserMessageBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
      // KeyPreview lets the form see these keys before the focused child control does.
      if (e.Control && e.KeyCode == Keys.C) {
        msgMessages.CopyMessagesToClipboard();
        e.Handled = true;
      }
      // Return clicks the accept button, so the dialog closes with its result; with no accept
      // button shown, as for Yes/No, it does nothing.
      if (e.KeyCode == Keys.Return && this.AcceptButton != null)
        this.AcceptButton.PerformClick();
    }

    private void butButtons_ButtonClicked(object sender, ButtonType button) {
      // The clicked ButtonType's value is cast straight to DialogResult; setting it closes the
      // modal form with that result.
      this.DialogResult = (DialogResult)MyInfoAttribute.GetValue(button);
    }

    /// <summary>
    /// The panel is hidden in the designer, so the caller must set this before showing the dialog.
    /// </summary>
    public bool AskForShowAgain {
      get {
        return m_askForShowAgain;
      }
      set {
        m_askForShowAgain = value;
        panDontShowAgain.Visible = m_askForShowAgain;
      }
    }

    /// <summary>
    /// This is the inverse of the checkbox, so true means unchecked. It can only be read on an
    /// instance the caller shows and keeps, because the static Show methods dispose their form.
    /// </summary>
    public bool ShowThisMessageAgain {
      get {
        return !cbxDontShowAgain.Checked;
      }
      set {
        cbxDontShowAgain.Checked = !value;
      }
    }
  }

}
