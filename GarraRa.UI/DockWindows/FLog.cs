/*
 * A dock window that hosts one MALogControl filling its client area. Its Log property passes
 * straight through to that control.
 */
namespace GarraRa.UI.DockWindows
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using GarraRa.UI.Docking;
	using GarraRa.UI.Controls;
	using GarraRa.IO;
    using GarraRa.UI.Dialogs;

    public class FLog : DockContentBase
	{
		private System.ComponentModel.IContainer components;
		private GarraRa.UI.Controls.MALogControl logLog;

		private void InitializeComponent()
		{
			this.logLog = new GarraRa.UI.Controls.MALogControl();
			this.SuspendLayout();
			// 
			// logLog
			// 
			this.logLog.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logLog.ErrorsCount = 0;
			this.logLog.Location = new System.Drawing.Point(0, 0);
			this.logLog.Log = null;
			this.logLog.Name = "logLog";
			this.logLog.Size = new System.Drawing.Size(931, 420);
			this.logLog.TabIndex = 0;
			this.logLog.WarningsCount = 0;
			// 
			// FLog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(931, 420);
			this.Controls.Add(this.logLog);
			this.Name = "FLog";
			this.TabText = "Log";
			this.Text = "Log";
			this.ResumeLayout(false);

		}

        public FLog()
            : this(null)
        {
        }

        /// <summary>
        /// The buffer is assigned only after InitializeComponent has created logLog, which the Log
        /// setter uses. A null buffer leaves the control empty.
        /// </summary>
        public FLog(ILogBuffer log)
            : base(GarraRa.UI.Resources.SharedImages.Images.MAIMG_ELEMENT_FILE)
        {
            InitializeComponent();
            if (log != null)
            {
                Log = log;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            FreeAll();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void FreeAll()
        {
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }
        #region Properties

        /// <summary>
        /// The window keeps no copy of the buffer; reading returns whatever the inner control
        /// holds.
        /// </summary>
        public ILogBuffer Log
        {
            get { return this.logLog.Log;}
            set { this.logLog.Log = value;}
        }

        #endregion
    }
}
