/*
 * Saves and restores a form's window state and normal bounds. GetConfig records RestoreBounds when
 * the form is minimized or maximized, so Restore can apply those bounds in the Normal state first
 * and only then reapply the saved state.
 */
using System;
using System.Xml.Serialization;

using System.Drawing;
using System.Windows.Forms;

namespace GarraRa.UI.Config
{
	[Serializable]
	[XmlRoot(Namespace="http://schemas.stagedesk.example/UI/FormSettings/1.0")]
	public class FormSettings
	{
		public Rectangle Bounds = new Rectangle(20,20,960,640);
		public FormWindowState WindowState = FormWindowState.Normal;
	}

	public static class FormSettingsLoader 
	{
		public static void Restore(Form form, FormSettings config) 
		{
			form.SuspendLayout();

			form.WindowState = FormWindowState.Normal;

			form.Bounds = config.Bounds;
	
			// check if location is valid for all screens
			Screen srn = Screen.FromPoint (form.Location);
			// Screen.FromPoint returns the nearest screen even for a point off every display, so
			// the Contains test is what detects a lost location; the form then moves to the
			// primary screen's corner.
			if (srn == null || ! srn.Bounds.Contains (form.Location))
			{
				// keep it simple for now:
				srn = Screen.PrimaryScreen;
				form.Location = srn.Bounds.Location;
			}

			form.WindowState = config.WindowState;

			form.ResumeLayout (true);

		}

		public static FormSettings GetConfig(Form form) 
		{
			FormSettings config = new FormSettings () ;

			config.WindowState = form.WindowState;

			if (form.WindowState == FormWindowState.Normal)
			{
				config.Bounds = form.Bounds;
			}
			else
			{
				config.Bounds = form.RestoreBounds;
			}

			return config;
		}
	}
}
