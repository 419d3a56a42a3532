/*
 * Edits Vector3, Quaternion and PanTiltRotation properties through one multi-field numeric
 * up-down: three fields for Vector3 and for quaternions, which are shown as Euler angles, and two
 * for pan/tilt. UpdateValue reads every data source, shows the first one's components in UI units,
 * and marks each field whose component differs between sources. Editing a field writes only that
 * component into each source, so the other components keep their per-source values. For
 * quaternions, m_baseRotations keeps the Euler angles each source was last shown or set with.
 * Edits start from those angles when present. Refresh deferral, focus handling and m_updating
 * follow the same pattern as the other property editors.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using GarraRa.Props;
using GarraRa.Media;

namespace GarraRa.UI.Controls.PropertyControls
{
	public class VectorPropertyBox : PropertyItemControlBase
	{
		MANumericUpDown m_numericUpDown;

		bool m_updating; // to prevent infinite recursion
		bool m_needUpdate;

		/// <summary>
		/// Filled by UpdateValue for quaternion properties and updated by each edit, so a second
		/// edit starts from the angles the first one set; cleared at every refresh.
		/// </summary>
		Dictionary<PropertyItem, Vector3> m_baseRotations = new Dictionary<PropertyItem, Vector3>();

		public VectorPropertyBox(PropertyType propertyType, int width, bool showLabel) : base (propertyType, width, showLabel)
		{
			m_numericUpDown = new MANumericUpDown();

			// Check for special quaternion
			if (propertyType.ValueType == typeof(Quaternion))
			{
				m_numericUpDown.DimensionsCount = 3;
			}

			// Check for special vector case
			if (propertyType.ValueType == typeof(Vector3))
			{
				m_numericUpDown.DimensionsCount = 3;
			}

			// Check for pan/tilt
			if (propertyType.ValueType == typeof(PanTiltRotation))
			{
				m_numericUpDown.DimensionsCount = 2;
			}

			// Should be enough, isn't it?
			m_numericUpDown.Minimum = -999999;
			// A fixed wide range, which UpdateValue sets again whenever there are data sources.
			m_numericUpDown.Maximum = 999999;
			m_numericUpDown.DecimalPlaces = propertyType.DecimalPlaces;
			// Replaced by PropertyType.DefaultStep on the first refresh that has data sources.
			m_numericUpDown.Increment = 0.1m;

			// Sized before being parented; OnSizeChanged keeps it filling ClientArea afterwards.
			AlignControls();

			m_numericUpDown.Parent = ClientArea;
			m_numericUpDown.ValueChanged += new IndexedEventHandler(UpDownValueChanged);
			m_numericUpDown.LostFocus += new EventHandler(UpDownLostFocus);
		}

		protected override void Dispose(bool disposing)
		{
			MyDisposable.Dispose (ref m_numericUpDown);
			base.Dispose (disposing);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			AlignControls();
		}

		void AlignControls()
		{
						// The base constructor sets Size, which runs OnSizeChanged and this method
						// before the up-down has been created.
						if (m_numericUpDown == null)
						{
							return;
						}

			// Bounds, with respect to margins		

			Rectangle innerBounds = ClientArea.ClientRectangle;

			// Manually position controls

			m_numericUpDown.SetBounds (0, 0, innerBounds.Width, innerBounds.Height);
		}


		protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
		{
			base.OnDataSourcesChanged (dataSource, eventType);

			if (Updating)
			{
				m_needUpdate = true;
			}
			else
			{
				UpdateValue();
			}

		}

		public override void EndUpdate()
		{
			base.EndUpdate ();

			if (m_needUpdate)
			{
				m_needUpdate = false;
				UpdateValue();
			}
		}

		void UpdateValue()
		{
			if (m_numericUpDown == null)
			{
				return;
			}

			UnitManager mgr = UnitManager.GlobalManager;
			UnitClass unitClass = PropertyType.UnitClass;

	
				m_updating = true;

				try
				{
					// Cleared first so that angles of sources no longer present are dropped.
					m_baseRotations.Clear();

					// enable only if property visible an item selected..	
					if (DataSources.Count == 0)
					{
						// show invalid property					
						m_numericUpDown.ReadOnly = true;
						m_numericUpDown.Enabled = false;
						m_numericUpDown.Minimum = 0;
						m_numericUpDown.Maximum = 0;
						m_numericUpDown.Value = 0;
					}
					else
					{
						m_numericUpDown.Minimum = -999999;
						m_numericUpDown.Maximum = 999999;
						// The first source's value, shown in every field.
						IHasFloats value = null; // sample value
	
						int dims = m_numericUpDown.DimensionsCount;
	
						bool[] multiValue = new bool[dims];
	
						// Multi-value check loop
						int i = 0;
						foreach (var item in DataSources)
						{
							IHasFloats item2;

							// Check for extra-special quaternion case
							if (PropertyType.ValueType == typeof(Quaternion))
							{
								// Quaternions are compared and shown as Euler angles, which are
								// cached per source.
								Quaternion q = (Quaternion) item.Value;
								Vector3 euler = q.ToEulerAngle();

								m_baseRotations.Add(item, euler);

								item2 = euler;
							}
							else
							{
								item2 = (IHasFloats) item.Value;
							}
	
							if (i == 0)
							{
								value = item2;
							}
							else
							{
								// Each component is compared with the first source's; for example,
								// X of 1.0 against 1.5 marks field 0 as mixed, while equal Y and Z
								// stay single.
								for (int dim = 0; dim < dims; dim++)
								{
									multiValue [dim] |= System.Math.Abs(value.GetFloat(dim) - item2.GetFloat(dim)) > float.Epsilon;
								}
							}
	
							i++;
						}
	
						bool ro = ! DataSources.CanWrite;
						{
							// Single-Value
							{
	
								for (int dim = 0; dim < dims; dim++)
								{
									float v = value.GetFloat(dim);
									// Infinite or NaN components are shown as 0.
									if (float.IsInfinity (v) || float.IsNaN (v))
									{
										v = 0;
									}
	
									v = mgr.ToUiUnit(unitClass, v);
									// Mixed fields still show the first source's component.
									m_numericUpDown.SetValue(dim, (decimal) v);
									m_numericUpDown.SetMultiValues (dim, multiValue[dim]);
								}
	
								m_numericUpDown.Enabled = true;
								m_numericUpDown.ReadOnly = ro;
								m_numericUpDown.Increment = (decimal) PropertyType.DefaultStep;
							}
						}
					}
				}
				finally
				{
					m_updating = false;
				}
			}

		public override void ForceUpdate()
		{
			UpdateValue ();
		}

		public override bool ForceSet()
		{
			// Update property from currently focused value
			int index = m_numericUpDown.SubFocusIndex;
			// Only a valid field index is written; true is returned either way.
			if (index >= 0 && index < m_numericUpDown.DimensionsCount)
			{
				IndexedEventArgs e = new IndexedEventArgs (index);
				UpDownValueChanged (null, e);
			}

			return true;

		}
		
		public override void SilentUpdate()
		{
			if (! m_numericUpDown.ContainsFocus)
			{
				ForceUpdate(); 
			}

		}

		void UpDownValueChanged(object sender, IndexedEventArgs e)
		{
			if (m_updating)
			{
				return; // ignore
			}

			int index = e.Index;
			// Reads only the edited field and converts it to the stored unit.
			float value =  (float) (decimal) m_numericUpDown.GetValue(index);
			value = UnitManager.GlobalManager.FromUiUnit(this.PropertyType.UnitClass, value);

			// If BeforeSetValue returns CancelChange.Value, nothing is written, though the field's
			// mixed flag is still cleared below.
			object changeInfo = DataSources.BeforeSetValue (null);

			if (changeInfo != CancelChange.Value)
			{
				Vector3 euler;
			
			foreach (PropertyItem item in DataSources)
			{
				// Check for extra-special quaternion case
				if (PropertyType.ValueType == typeof(Quaternion))
				{
					// Uses the cached angles when present, otherwise derives them from the stored
					// quaternion.
					if (! m_baseRotations.TryGetValue(item, out euler))
					{
						Quaternion q = (Quaternion) item.Value;
		
						euler = q.ToEulerAngle();
					}

					// Modify euler angles
					euler[index] = value;
			
					m_baseRotations[item] = euler;

					// Convert euler angles to quaternion
					item.Value = Quaternion.FromEulerAngle(euler.X, euler.Y, euler.Z);
				}
				else
				{

					// Sets only the edited component, then assigns the value back through
					// item.Value.
					IHasFloats val = (IHasFloats) item.Value;
					val.SetFloat (index, value);
					item.Value = val;
				}

			}}

			// After an edit that component no longer differs between sources, so its mixed flag is
			// cleared.
			m_numericUpDown.SetMultiValues (index, false);
		}

		void UpDownLostFocus(object sender, EventArgs e)
		{
			// create update-> update
			UpdateValue();

		}

		/// <summary>
		/// Reports which field has focus, or -1 when the up-down is null.
		/// </summary>
		public override int SubFocusIndex
		{
			get
			{
				if (m_numericUpDown == null) return -1;
				return m_numericUpDown.SubFocusIndex;
			}
			set 
			{
				if (m_numericUpDown == null) return;
				m_numericUpDown.SubFocusIndex = value;
			}
		}

		new public class Factory : PropertyItemFactory
		{
			public override bool CanHandle(PropertyType propertyType)
			{
				Type t = propertyType.ValueType;
				// Exactly the three value types for which the constructor sets a DimensionsCount.
				return t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(PanTiltRotation);
			}


			public override PropertyItemControlBase
			CreateControl(PropertyType propertyType, int width, bool showLabel)
			{
				return new VectorPropertyBox(propertyType, width, showLabel);
			}
		}

	}
}
