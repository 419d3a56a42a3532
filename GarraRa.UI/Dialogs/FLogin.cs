/*
 * Collects a username and password in a modal dialog to change the current user. The username
 * comes from a free text box, or from a combo box in the same place once AvailableUsernames is set
 * to a non-null array. Username reads and writes whichever of the two is active. Closing with OK
 * is refused while the username is empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using GarraRa.UI.Resources;

namespace GarraRa.UI.Dialogs {
	public class FLogin : System.Windows.Forms.Form {
    /// <summary>
    /// Null means free text entry; any non-null array, even an empty one, switches to the combo
    /// box.
    /// </summary>
    private string[] m_availableUsernames = null;

		private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox pbxUser;
    private GarraRa.UI.Controls.Buttons buttons1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private GarraRa.UI.Controls.MATextBox txtUserName;
    private GarraRa.UI.Controls.MATextBox txtPassword;
    private System.Windows.Forms.Label label3;
    private GarraRa.UI.Controls.MAComboBox cbxUserName;


    public FLogin() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      cbxUserName.Visible = false;
      txtPassword.TextBox.UseSystemPasswordChar = true;

      pbxUser.Image = SharedImages.GetImage(ToolImageSize._32, SharedImages.Images.MAIMG_ELEMENT_USER);
      // Giving the accept button DialogResult OK makes it close the form with OK, which OnClosing
      // then checks.
      this.AcceptButton = buttons1.AcceptButton;
      this.AcceptButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.CancelButton = buttons1.CancelButton;
    }

    protected override void OnClosing(CancelEventArgs e) {
      // Only an OK close is checked; Cancel or closing the window passes without a username.
      if (DialogResult == System.Windows.Forms.DialogResult.OK) {
        string userName = Username;
        if (string.IsNullOrEmpty(userName)) {
          UserMessageBox.Show(this, new UserMessage(GarraRa.UI.MessageType.Message, "Please enter or select a username."), GarraRa.UI.Controls.ButtonType.Ok);
          // Cancelling the close keeps the dialog open for correction, and base OnClosing is
          // skipped in that case.
          e.Cancel = true;
          return;
        }
      }
      base.OnClosing(e);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.pbxUser = new System.Windows.Forms.PictureBox();
      this.buttons1 = new GarraRa.UI.Controls.Buttons();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.txtUserName = new GarraRa.UI.Controls.MATextBox();
      this.txtPassword = new GarraRa.UI.Controls.MATextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.cbxUserName = new GarraRa.UI.Controls.MAComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.pbxUser)).BeginInit();
      this.SuspendLayout();
      // 
      // pbxUser
      // 
      this.pbxUser.Location = new System.Drawing.Point(12, 12);
      this.pbxUser.Name = "pbxUser";
      this.pbxUser.Size = new System.Drawing.Size(32, 32);
      this.pbxUser.TabIndex = 0;
      this.pbxUser.TabStop = false;
      // 
      // buttons1
      // 
      this.buttons1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.buttons1.Location = new System.Drawing.Point(0, 171);
      this.buttons1.Name = "buttons1";
      this.buttons1.Size = new System.Drawing.Size(338, 32);
      this.buttons1.TabIndex = 3;
      this.buttons1.VisibleButtons = GarraRa.UI.Controls.ButtonType.OKCancel;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 83);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(58, 13);
      this.label1.TabIndex = 2;
      this.label1.Text = "Username:";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(14, 111);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(56, 13);
      this.label2.TabIndex = 3;
      this.label2.Text = "Password:";
      // 
      // txtUserName
      // 
      this.txtUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtUserName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
      this.txtUserName.Location = new System.Drawing.Point(89, 78);
      this.txtUserName.MultiValues = false;
      this.txtUserName.Name = "txtUserName";
      this.txtUserName.ReadOnly = false;
      this.txtUserName.RoundedCorners = GarraRa.UI.Corner.All;
      this.txtUserName.Size = new System.Drawing.Size(237, 22);
      this.txtUserName.TabIndex = 1;
      // 
      // txtPassword
      // 
      this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txtPassword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
      this.txtPassword.Location = new System.Drawing.Point(89, 106);
      this.txtPassword.MultiValues = false;
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.ReadOnly = false;
      this.txtPassword.RoundedCorners = GarraRa.UI.Corner.All;
      this.txtPassword.Size = new System.Drawing.Size(237, 22);
      this.txtPassword.TabIndex = 2;
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(50, 12);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(276, 32);
      this.label3.TabIndex = 4;
      this.label3.Text = "Change current user...";
      // 
      // cbxUserName
      // 
      this.cbxUserName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(26)))), ((int)(((byte)(26)))));
      this.cbxUserName.EnumEnumerable = null;
      this.cbxUserName.Location = new System.Drawing.Point(89, 78);
      this.cbxUserName.MultiValues = false;
      this.cbxUserName.Name = "cbxUserName";
      this.cbxUserName.SelectedEnum = null;
      this.cbxUserName.SelectedIndex = -1;
      this.cbxUserName.SelectedItem = null;
      this.cbxUserName.Size = new System.Drawing.Size(237, 22);
      this.cbxUserName.TabIndex = 0;
      // 
      // FLogin
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(338, 203);
      this.Controls.Add(this.cbxUserName);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.txtPassword);
      this.Controls.Add(this.txtUserName);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.buttons1);
      this.Controls.Add(this.pbxUser);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FLogin";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Login";
      ((System.ComponentModel.ISupportInitialize)(this.pbxUser)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    public string[] AvailableUsernames {
      get { return m_availableUsernames; }
      set {
        // The current name is read in the old mode and written back in the new one. For example,
        // with "alice" typed and the list {"bob","alice"}, index 0 first selects "bob", then the
        // combo box is asked to select "alice".
        string oldUserName = this.Username;
        m_availableUsernames = value;
        bool enableComboBox = m_availableUsernames != null;
        cbxUserName.Visible = enableComboBox;
        txtUserName.Visible = !enableComboBox;
        cbxUserName.Items.Clear();
        // An empty array leaves the combo box visible with no items and nothing selected.
        if (m_availableUsernames != null && m_availableUsernames.Length > 0) {
          cbxUserName.Items.AddRange(m_availableUsernames);
          cbxUserName.SelectedIndex = 0;
        }
        this.Username = oldUserName;
      }
    }

    public string Username {
      get {
        // In combo mode the result is the selected item, which is null when nothing is selected.
        // In text mode the text is trimmed, so spaces alone count as empty in OnClosing.
        if (m_availableUsernames != null)
          return (string)cbxUserName.SelectedItem;
        else
          return txtUserName.Text.Trim();
      }
      set {
        if (m_availableUsernames != null) {
          cbxUserName.SelectedItem = value;
        } else {
          txtUserName.Text = value;
        }
      }
    }

    public string Password {
      // The password is returned untrimmed, unlike the typed username.
      get { return txtPassword.Text; }
      set { txtPassword.Text = value; }
    }

  }
}
