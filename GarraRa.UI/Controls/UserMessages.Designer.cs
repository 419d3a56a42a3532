using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.Media;
using GarraRa.UI.Resources;

namespace GarraRa.UI.Controls
{
    partial class UserMessages
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>

        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmsMain = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsMain.SuspendLayout();
            this.SuspendLayout();
            //
            //cmsMain
            //
            this.cmsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{this.copyToolStripMenuItem});
            this.cmsMain.Name = "cmsMain";
            this.cmsMain.Size = new System.Drawing.Size(111, 26);
            //
            //copyToolStripMenuItem
            //
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(110, 22);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            //
            //UserMessages
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ContextMenuStrip = this.cmsMain;
            this.Name = "UserMessages";
            this.Size = new System.Drawing.Size(523, 113);
            this.cmsMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private UserMessageList m_messages = new UserMessageList();
        private List<Label> m_lables = new List<Label>();
        private bool m_centerVertical = true;
        private int m_updating;
        private ContextMenuStrip cmsMain;
        private ToolStripMenuItem copyToolStripMenuItem;


        #endregion
    }
}
