/*
 * Base of every property editor, of both generations: a name label beside a client area that
 * holds the editing controls, bound through DataSources to the properties of one property type of
 * one or more elements. CreateControl builds the editor for a property type: among the nested
 * Factory classes of this assembly, the one that can handle the type with the highest Priority.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarraRa.Media;
using GarraRa.Props;

namespace GarraRa.UI.Controls.PropertyControls
{
	public abstract class PropertyItemControlBase : Control
	{
		/// <summary> Creates the editor for the property types it can handle. </summary>
		public abstract class PropertyItemFactory
		{
			public abstract bool CanHandle(PropertyType propertyType);

			public abstract PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel);

			/// <summary> Among the factories that can handle a type, the highest priority wins. </summary>
			public virtual int Priority
			{
				get { return 0; }
			}
		}

		private static PropertyItemFactory[] s_factories;

		private static PropertyItemFactory[] Factories
		{
			get
			{
				if (s_factories == null)
				{
					s_factories = typeof(PropertyItemFactory).Assembly.GetTypes()
						.Where(t => typeof(PropertyItemFactory).IsAssignableFrom(t) && !t.IsAbstract)
						.Select(t => (PropertyItemFactory)Activator.CreateInstance(t))
						.ToArray();
				}
				return s_factories;
			}
		}

		public static PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel)
		{
			PropertyItemFactory best = null;
			foreach (PropertyItemFactory factory in Factories)
			{
				if (factory.CanHandle(propertyType) && (best == null || factory.Priority > best.Priority))
					best = factory;
			}
			return best.CreateControl(propertyType, width, showLabel);
		}

		private PropertyType m_propertyType;
		private PropertyMerger m_dataSources;
		private Label m_label;
		private Panel m_clientArea;
		private int m_updateCount;

		protected PropertyItemControlBase(PropertyType propertyType, int width, bool showLabel)
		{
			m_propertyType = propertyType;
			m_dataSources = new PropertyMerger(propertyType);
			m_dataSources.Change += DataSourcesChange;

			BackColor = MAColorTable.BackgroundColor;
			ForeColor = MAColorTable.ForeColor;
			Padding = new Padding(2);
			Size = new Size(width, 22 + Padding.Vertical);

			m_clientArea = new Panel();
			m_clientArea.Dock = DockStyle.Fill;
			m_clientArea.Parent = this;
			if (showLabel)
			{
				m_label = new Label();
				m_label.AutoSize = false;
				m_label.TextAlign = ContentAlignment.MiddleLeft;
				m_label.Width = width / 3;
				m_label.Dock = DockStyle.Left;
				m_label.Parent = this;
				UpdateLabelText();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (m_dataSources != null)
			{
				m_dataSources.Change -= DataSourcesChange;
				m_dataSources.Clear();
			}
			base.Dispose(disposing);
		}

		/// <summary> Gets the area beside the label that holds the editing controls. </summary>
		public Control ClientArea
		{
			get { return m_clientArea; }
		}

		/// <summary> Gets the edited properties, one per element, merged into one value. </summary>
		public PropertyMerger DataSources
		{
			get { return m_dataSources; }
		}

		public PropertyType PropertyType
		{
			get { return m_propertyType; }
		}

		void DataSourcesChange(object sender, ItemEventArgs<PropertyItem> e)
		{
			OnDataSourcesChanged(e.Item, e.EventType);
		}

		protected virtual void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
		{
		}

		public bool Updating
		{
			get { return m_updateCount > 0; }
		}

		public virtual void BeginUpdate()
		{
			m_updateCount++;
		}

		public virtual void EndUpdate()
		{
			if (m_updateCount > 0)
				m_updateCount--;
		}

		/// <summary> Shows the values of the data sources. </summary>
		public abstract void ForceUpdate();

		/// <summary> Shows the values of the data sources unless the user is editing them. </summary>
		public abstract void SilentUpdate();

		/// <summary> Writes the shown value to the data sources; false when this editor writes nothing. </summary>
		public virtual bool ForceSet()
		{
			return false;
		}

		/// <summary> Opens the editor's own dialog or drop-down, where it has one. </summary>
		public virtual void ShowDialog()
		{
		}

		/// <summary> Gets or sets the focused field of an editor with several fields. </summary>
		public virtual int SubFocusIndex
		{
			get { return 0; }
			set { }
		}

		/// <summary> Shows the property's name and the current unit of its unit class in the label. </summary>
		public void UpdateLabelText()
		{
			if (m_label == null)
				return;
			string text = m_propertyType.Name;
			if (m_propertyType.UnitClass != UnitClass.None)
				text += " [" + UnitManager.GlobalManager.GetCurrentUnit(m_propertyType.UnitClass).UnitSign + "]";
			m_label.Text = text;
		}
	}
}
