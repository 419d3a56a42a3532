/*
 * Serializable data shapes for saved tool strip layouts: ActionStripContainer holds the strips for
 * each side of a container, and ActionItem records one entry with its action's enum member name,
 * item type, display style and nested children.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace GarraRa.UI.Actions
{

	[Serializable]
	[XmlRoot(Namespace="http://schemas.stagedesk.example/UI/Actions/1.0")]
	public class ActionStripContainer
	{
		public List<ActionStrip> Top = new List<ActionStrip>();
		public List<ActionStrip> Left = new List<ActionStrip>();
		public List<ActionStrip> Right = new List<ActionStrip>();
		public List<ActionStrip> Bottom = new List<ActionStrip>();
	}


	[Serializable]
	public class ActionItem
	{
		public string ActionID = String.Empty;		
		public ActionItemType ItemType;		
		public ActionDisplayStyle DisplayStyle;
		
		[XmlArray]
		public List<ActionItem> Children = new List<ActionItem>();
		
		
		public ActionItem() 
		{ 
		}
		
		public ActionItem(string actionID, ActionItemType itemType, ActionDisplayStyle displayStyle)
		{
			this.ActionID = actionID;
			this.ItemType = itemType;
			this.DisplayStyle = displayStyle;
		}
		
		
		/// <summary>
		/// Stores the enum member name, the same form ActionManager writes with Enum.GetName and
		/// reads back with Enum.Parse.
		/// </summary>
		public ActionItem(Enum actionID, ActionItemType itemType, ActionDisplayStyle displayStyle)
			: this(actionID.ToString (), itemType, displayStyle)
		{ 
		}
	}
}
