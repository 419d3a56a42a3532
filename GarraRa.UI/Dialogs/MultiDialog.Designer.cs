using System.Windows.Forms;

namespace GarraRa.UI.Dialogs
{
    partial class MultiDialog
    {
        private System.ComponentModel.IContainer components;
        private GarraRa.UI.Controls.Buttons butButtons;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private GarraRa.UI.Controls.ElementTreeView trvPages;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripLabel labTitle;
        private System.Windows.Forms.ImageList imlPages;
        private System.Windows.Forms.Panel panContent;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.trvPages = new GarraRa.UI.Controls.ElementTreeView();
            this.imlPages = new System.Windows.Forms.ImageList(this.components);
            this.panContent = new System.Windows.Forms.Panel();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.labTitle = new System.Windows.Forms.ToolStripLabel();
            this.butButtons = new GarraRa.UI.Controls.Buttons();
            System.Windows.Forms.ToolStrip toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            toolStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.AllowMerge = false;
            toolStrip1.CanOverflow = false;
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1});
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Padding = new System.Windows.Forms.Padding(4, 0, 1, 0);
            toolStrip1.Size = new System.Drawing.Size(194, 25);
            toolStrip1.TabIndex = 1;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(52, 22);
            this.toolStripLabel1.Text = "Category";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.trvPages);
            this.splitContainer1.Panel1.Controls.Add(toolStrip1);
            this.splitContainer1.Panel2.Controls.Add(this.panContent);
            this.splitContainer1.Panel2.Controls.Add(this.toolStrip2);
            this.splitContainer1.Size = new System.Drawing.Size(813, 433);
            this.splitContainer1.SplitterDistance = 194;
            this.splitContainer1.TabIndex = 0;
            // 
            // trvPages
            // 
            this.trvPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trvPages.DragAutoStart = false;
            this.trvPages.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.trvPages.FullRowSelect = true;
            this.trvPages.HideSelection = false;
            this.trvPages.ImageIndex = 0;
            this.trvPages.ImageList = this.imlPages;
            this.trvPages.ItemHeight = 20;
            this.trvPages.LabelEdit = true;
            this.trvPages.Location = new System.Drawing.Point(0, 25);
            this.trvPages.MultiSelect = false;
            this.trvPages.Name = "trvPages";
            this.trvPages.SelectedImageIndex = 0;
            this.trvPages.ShowRoot = false;
            this.trvPages.ShowRootLines = false;
            this.trvPages.Size = new System.Drawing.Size(194, 408);
            this.trvPages.TabIndex = 0;
            this.trvPages.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trvPages_AfterSelect);
            // 
            // imlPages
            // 
            this.imlPages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imlPages.ImageSize = new System.Drawing.Size(16, 16);
            this.imlPages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panContent
            // 
            this.panContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panContent.Location = new System.Drawing.Point(0, 25);
            this.panContent.Name = "panContent";
            this.panContent.Padding = new System.Windows.Forms.Padding(0, 4, 4, 4);
            this.panContent.Size = new System.Drawing.Size(615, 408);
            this.panContent.TabIndex = 1;
            // 
            // toolStrip2
            // 
            this.toolStrip2.AllowMerge = false;
            this.toolStrip2.CanOverflow = false;
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.labTitle});
            this.toolStrip2.Location = new System.Drawing.Point(0, 0);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Padding = new System.Windows.Forms.Padding(4, 0, 1, 0);
            this.toolStrip2.Size = new System.Drawing.Size(615, 25);
            this.toolStrip2.TabIndex = 0;
            // 
            // labTitle
            // 
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(11, 22);
            this.labTitle.Text = "-";
            // 
            // butButtons
            // 
            this.butButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.butButtons.Location = new System.Drawing.Point(0, 433);
            this.butButtons.Name = "butButtons";
            this.butButtons.Size = new System.Drawing.Size(813, 35);
            this.butButtons.TabIndex = 1;
            this.butButtons.VisibleButtons = GarraRa.UI.Controls.ButtonType.Cancel;
            this.butButtons.ButtonClicked += new GarraRa.UI.Controls.ButtonClickedDelegate(this.butButtons_ButtonClicked);
            // 
            // MultiDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(813, 468);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.butButtons);
            this.Name = "MultiDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "MultiDialog";
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
