namespace GarraRa.UI.Controls
{
    partial class Buttons
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.panButtons = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.maButton2 = new MAButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.maButton1 = new MAButton();
            this.panButHelp = new System.Windows.Forms.Panel();
            this.butHelp = new MAButton();
            this.panButPrevious = new System.Windows.Forms.Panel();
            this.button5 = new MAButton();
            this.panButNext = new System.Windows.Forms.Panel();
            this.button4 = new MAButton();
            this.panButFinish = new System.Windows.Forms.Panel();
            this.button6 = new MAButton();
            this.panButOk = new System.Windows.Forms.Panel();
            this.button1 = new MAButton();
            this.panButCancel = new System.Windows.Forms.Panel();
            this.button2 = new MAButton();
            this.panButApply = new System.Windows.Forms.Panel();
            this.button3 = new MAButton();
            this.panButClose = new System.Windows.Forms.Panel();
            this.button7 = new MAButton();
            this.panButtons.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panButHelp.SuspendLayout();
            this.panButPrevious.SuspendLayout();
            this.panButNext.SuspendLayout();
            this.panButFinish.SuspendLayout();
            this.panButOk.SuspendLayout();
            this.panButCancel.SuspendLayout();
            this.panButApply.SuspendLayout();
            this.panButClose.SuspendLayout();
            this.SuspendLayout();
            // 
            // panButtons
            // 
            this.panButtons.Controls.Add(this.panel2);
            this.panButtons.Controls.Add(this.panel1);
            this.panButtons.Controls.Add(this.panButHelp);
            this.panButtons.Controls.Add(this.panButPrevious);
            this.panButtons.Controls.Add(this.panButNext);
            this.panButtons.Controls.Add(this.panButFinish);
            this.panButtons.Controls.Add(this.panButOk);
            this.panButtons.Controls.Add(this.panButCancel);
            this.panButtons.Controls.Add(this.panButApply);
            this.panButtons.Controls.Add(this.panButClose);
            this.panButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panButtons.Location = new System.Drawing.Point(0, 0);
            this.panButtons.Name = "panButtons";
            this.panButtons.Padding = new System.Windows.Forms.Padding(1, 4, 1, 0);
            this.panButtons.Size = new System.Drawing.Size(939, 32);
            this.panButtons.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.maButton2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(176, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(86, 28);
            this.panel2.TabIndex = 9;
            // 
            // maButton2
            // 
            this.maButton2.Location = new System.Drawing.Point(3, 0);
            this.maButton2.Name = "maButton2";
            this.maButton2.Size = new System.Drawing.Size(75, 23);
            this.maButton2.TabIndex = 0;
            this.maButton2.Tag = "Yes";
            this.maButton2.Text = "&Yes";
            this.maButton2.UseVisualStyleBackColor = true;
            this.maButton2.Click += new System.EventHandler(this.button_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.maButton1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(262, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(86, 28);
            this.panel1.TabIndex = 8;
            // 
            // maButton1
            // 
            this.maButton1.Location = new System.Drawing.Point(3, 0);
            this.maButton1.Name = "maButton1";
            this.maButton1.Size = new System.Drawing.Size(75, 23);
            this.maButton1.TabIndex = 0;
            this.maButton1.Tag = "No";
            this.maButton1.Text = "&No";
            this.maButton1.UseVisualStyleBackColor = true;
            this.maButton1.Click += new System.EventHandler(this.button_Click);
            // 
            // panButHelp
            // 
            this.panButHelp.Controls.Add(this.butHelp);
            this.panButHelp.Dock = System.Windows.Forms.DockStyle.Left;
            this.panButHelp.Location = new System.Drawing.Point(1, 4);
            this.panButHelp.Name = "panButHelp";
            this.panButHelp.Size = new System.Drawing.Size(81, 28);
            this.panButHelp.TabIndex = 7;
            // 
            // butHelp
            // 
            this.butHelp.Location = new System.Drawing.Point(3, 0);
            this.butHelp.Name = "butHelp";
            this.butHelp.Size = new System.Drawing.Size(75, 23);
            this.butHelp.TabIndex = 0;
            this.butHelp.Tag = "Help";
            this.butHelp.Text = "&Help";
            this.butHelp.UseVisualStyleBackColor = true;
            this.butHelp.Click += new System.EventHandler(this.button_Click);
            // 
            // panButPrevious
            // 
            this.panButPrevious.Controls.Add(this.button5);
            this.panButPrevious.Dock = System.Windows.Forms.DockStyle.Right;
            this.panButPrevious.Location = new System.Drawing.Point(348, 4);
            this.panButPrevious.Name = "panButPrevious";
            this.panButPrevious.Size = new System.Drawing.Size(81, 28);
            this.panButPrevious.TabIndex = 5;
            // 
            // button5
            // 
            this.button5.Location = new System.Drawing.Point(3, 0);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(75, 23);
            this.button5.TabIndex = 0;
            this.button5.Tag = "Previous";
            this.button5.Text = "< &Previous";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button_Click);
            // 
            // panButNext
            // 
            this.panButNext.Controls.Add(this.button4);
            this.panButNext.Dock = System.Windows.Forms.DockStyle.Right;
            this.panButNext.Location = new System.Drawing.Point(429, 4);
            this.panButNext.Name = "panButNext";
            this.panButNext.Size = new System.Drawing.Size(86, 28);
            this.panButNext.TabIndex = 1;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(3, 0);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 0;
            this.button4.Tag = "Next";
            this.button4.Text = "&Next >";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button_Click);
            // 
            // panButFinish
            // 
            this.panButFinish.Controls.Add(this.button6);
            this.panButFinish.Dock = System.Windows.Forms.DockStyle.Right;
            this.panButFinish.Location = new System.Drawing.Point(515, 4);
            this.panButFinish.Name = "panButFinish";
            this.panButFinish.Size = new System.Drawing.Size(86, 28);
            this.panButFinish.TabIndex = 2;
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(3, 0);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(75, 23);
            this.button6.TabIndex = 0;
            this.button6.Tag = "Finish";
            this.button6.Text = "&Finish";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button_Click);
            // 
            // panButOk
            // 
            this.panButOk.Controls.Add(this.button1);
            this.panButOk.Dock = System.Windows.Forms.DockStyle.Right;
            this.panButOk.Location = new System.Drawing.Point(601, 4);
            this.panButOk.Name = "panButOk";
            this.panButOk.Size = new System.Drawing.Size(81, 28);
            this.panButOk.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Cursor = System.Windows.Forms.Cursors.Default;
            this.button1.Location = new System.Drawing.Point(3, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Tag = "Ok";
            this.button1.Text = "&OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button_Click);
            // 
            // panButCancel
            // 
            this.panButCancel.Controls.Add(this.button2);
            this.panButCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.panButCancel.Location = new System.Drawing.Point(682, 4);
            this.panButCancel.Name = "panButCancel";
            this.panButCancel.Size = new System.Drawing.Size(81, 28);
            this.panButCancel.TabIndex = 6;
            // 
            // button2
            // 
            this.button2.Cursor = System.Windows.Forms.Cursors.Default;
            this.button2.Location = new System.Drawing.Point(3, 0);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 0;
            this.button2.Tag = "Cancel";
            this.button2.Text = "&Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button_Click);
            // 
            // panButApply
            // 
            this.panButApply.Controls.Add(this.button3);
            this.panButApply.Dock = System.Windows.Forms.DockStyle.Right;
            this.panButApply.Location = new System.Drawing.Point(763, 4);
            this.panButApply.Name = "panButApply";
            this.panButApply.Size = new System.Drawing.Size(94, 28);
            this.panButApply.TabIndex = 4;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(3, 0);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(88, 23);
            this.button3.TabIndex = 0;
            this.button3.Tag = "Apply";
            this.button3.Text = "&Apply";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button_Click);
            // 
            // panButClose
            // 
            this.panButClose.Controls.Add(this.button7);
            this.panButClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.panButClose.Location = new System.Drawing.Point(857, 4);
            this.panButClose.Name = "panButClose";
            this.panButClose.Size = new System.Drawing.Size(81, 28);
            this.panButClose.TabIndex = 3;
            // 
            // button7
            // 
            this.button7.Cursor = System.Windows.Forms.Cursors.Default;
            this.button7.Location = new System.Drawing.Point(3, 0);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(75, 23);
            this.button7.TabIndex = 0;
            this.button7.Tag = "Close";
            this.button7.Text = "C&lose";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.button_Click);
            // 
            // Buttons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panButtons);
            this.Name = "Buttons";
            this.Size = new System.Drawing.Size(939, 32);
            this.panButtons.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panButHelp.ResumeLayout(false);
            this.panButPrevious.ResumeLayout(false);
            this.panButNext.ResumeLayout(false);
            this.panButFinish.ResumeLayout(false);
            this.panButOk.ResumeLayout(false);
            this.panButCancel.ResumeLayout(false);
            this.panButApply.ResumeLayout(false);
            this.panButClose.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panButtons;
        private System.Windows.Forms.Panel panButHelp;
        private MAButton butHelp;
        private System.Windows.Forms.Panel panButPrevious;
        private MAButton button5;
        private System.Windows.Forms.Panel panButNext;
        private MAButton button4;
        private System.Windows.Forms.Panel panButFinish;
        private MAButton button6;
        private System.Windows.Forms.Panel panButOk;
        private MAButton button1;
        private System.Windows.Forms.Panel panButCancel;
        private MAButton button2;
        private System.Windows.Forms.Panel panButApply;
        private MAButton button3;
        private System.Windows.Forms.Panel panButClose;
        private MAButton button7;
        private System.Windows.Forms.Panel panel2;
        private MAButton maButton2;
        private System.Windows.Forms.Panel panel1;
        private MAButton maButton1;
    }
}
