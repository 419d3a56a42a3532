using System;
using System.Collections.Generic;
using System.Drawing;

namespace GarraRa.UI.Actions
{
	/// <summary> The saved layout of one menu or tool strip: its place, its kind and its items. </summary>
	[Serializable]
	public class ActionStrip
	{
		public Point Location;
		public ActionStripType StripType;
		public List<ActionItem> Children = new List<ActionItem>();
	}
}
