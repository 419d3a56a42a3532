/*
 * Shows a boolean property of one or more elements as a check box and writes changes back. The
 * nested Factory accepts property types whose value type is bool and builds the control.
 * UpdateValue copies the data sources' value into the check box, showing the indeterminate state
 * when the sources disagree and disabling the box when nothing can be written. The m_updating flag
 * stops those programmatic changes from being written back by CheckStateChanged, and data source
 * changes made while Updating is true are deferred with m_needUpdate until EndUpdate.
 */
using System;
using GarraRa.Props;
using System.Windows.Forms;

namespace GarraRa.UI.Controls.PropertyControls {
	/// <summary> A <see cref="PropertyItemControlBase" /> which shows a <see cref="CheckBox" />. </summary>
	public class CheckBoxPropertyBox : PropertyItemControlBase {
		/// <summary> Represents a factory to create <see cref="CheckBoxPropertyBox" />, because it is created dynamically. </summary>
		public new class Factory : PropertyItemControlBase.PropertyItemFactory {
			/// <summary> Returns <see langword="true" /> if the this factory can handle a type of property. </summary>
			/// <param name="propertyType">The <see cref="PropertyType" /> to test.</param>
			public override bool CanHandle(PropertyType propertyType) {
				return propertyType.ValueType == typeof(bool);
			}

			/// <summary> <see cref="M:GarraRa.UI.Controls.PropertyControls.PropertyItemControlBase.PropertyItemFactory.CreateControl" /> implementation. </summary>
			public override PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel) {
				return new CheckBoxPropertyBox(propertyType, width, showLabel);
			}
		}

		CheckBox m_checkBox;
		/// <summary>
		/// True only while UpdateValue is changing the check box, so CheckStateChanged ignores the
		/// events that causes.
		/// </summary>
		bool m_updating;
		/// <summary>
		/// Records that a data source change arrived while Updating was true, so that EndUpdate
		/// runs one deferred UpdateValue for all of them.
		/// </summary>
		bool m_needUpdate;

		/// <summary> Creates a new <see cref="CheckBoxPropertyBox" />. </summary>
		/// <param name="propertyType"><see cref="PropertyItemControlBase.PropertyItemControlBase(PropertyType, int, bool)" /></param>
		/// <param name="width"><see cref="PropertyItemControlBase.PropertyItemControlBase(PropertyType, int, bool)" /></param>
		/// <param name="showLabel"><see cref="PropertyItemControlBase.PropertyItemControlBase(PropertyType, int, bool)" /></param>
		public CheckBoxPropertyBox(PropertyType propertyType, int width, bool showLabel)
			: base(propertyType, width, showLabel) {
			//Sub controls
			m_checkBox = new CheckBox();
			m_checkBox.Parent = ClientArea;
			m_checkBox.CheckStateChanged += CheckStateChanged;
			m_checkBox.LostFocus += SubControlLostFocus;
			//Keep the auto-sized width with auto size turned off
			m_checkBox.AutoSize = true;
			int w = m_checkBox.Width;
			m_checkBox.AutoSize = false;
			m_checkBox.Width = w;
		}

		/// <summary> Releases all resources used by this <see cref="CheckBoxPropertyBox" />. </summary>
		/// <param name="disposing"><see langword="true" /> to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			MyDisposable.Dispose(ref m_checkBox);
			base.Dispose(disposing);
		}

		/// <summary> Raises the <see cref="PropertyItemControlBase.DataSourcesChanged" /> event. </summary>
		/// <param name="dataSource">The effected <see cref="T:PropertyItem" />.</param>
		/// <param name="eventType">What type of item event occurred.</param>
		protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType) {
			base.OnDataSourcesChanged(dataSource, eventType);
			if(Updating) { m_needUpdate = true; return; }
			UpdateValue();
		}

		/// <summary> Ends the update. </summary>
		public override void EndUpdate() {
			base.EndUpdate();
			if(m_needUpdate) { m_needUpdate = false; UpdateValue(); }
		}

		/// <summary> Updates <see cref="CheckBox" />. </summary>
		void UpdateValue() {
			if(m_checkBox == null) { return; }
			m_updating = true;
			try {
				// With no data sources the box is unchecked and disabled; that Checked change is
				// ignored by CheckStateChanged because m_updating is set.
				if(DataSources.Count == 0) {
					if(m_checkBox.Enabled) { m_checkBox.Enabled = false; }
					if(m_checkBox.Checked) { m_checkBox.Checked = false; }
				} else {
					object value = DataSources.Value;

					// The shared MultiValues.Value marker, compared by reference, means the
					// sources hold differing values, which is shown as Indeterminate. Otherwise
					// the first value is converted with Convert.ToBoolean.
					if(value == MultiValues.Value) {
						//Multi-value
						if(m_checkBox.CheckState != CheckState.Indeterminate) {
							m_checkBox.CheckState = CheckState.Indeterminate;
						}
					} else {
						//Single-value
						bool val = Convert.ToBoolean(DataSources.FirstValue);
						if(val != m_checkBox.Checked || m_checkBox.CheckState == CheckState.Indeterminate) { m_checkBox.CheckState = val ? CheckState.Checked : CheckState.Unchecked;	}
					}

					//Check may write
					bool canWrite = DataSources.CanWrite;
					// Each check box property is written only when it differs, which avoids
					// raising change events that would do nothing.
					if(m_checkBox.Enabled != canWrite) {
						m_checkBox.Enabled = canWrite;
					}
				}
			} finally {
				// Resetting in finally keeps an exception thrown during conversion from leaving
				// the handler ignoring every later user click.
				m_updating = false;
			}
		}

		/// <summary> Forces this control to update the data sources. </summary>
		public override void ForceUpdate() {
			UpdateValue();
		}

		/// <summary> Forces this control to update the data sources. </summary>
		/// <returns>Whether the value was set to the data sources, or atleast should have been.</returns>
		public override bool ForceSet() {
			// Reuses the change handler to push the current Checked value to the data sources and
			// returns true in every case.
			CheckStateChanged(null, null);
			return true;
		}

		/// <summary> Used for updating, silently! But also safe, because it can be decided to not update. </summary>
		public override void SilentUpdate() {
			// Skips the refresh while the check box has focus, so the value the user is changing
			// is not overwritten; SubControlLostFocus catches up afterwards.
			if(!m_checkBox.Focused) { ForceUpdate(); }
		}

		/// <summary> Gets the <see cref="CheckBox" /> created. Having <see cref="AnchorStyles.Left" />. </summary>
		public CheckBox CheckBox {
			get { return m_checkBox; }
		}

		/// <summary> Handles the <see cref="CheckBox.CheckStateChanged" /> event. </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		void CheckStateChanged(object sender, EventArgs e) {
			if(m_updating) { return; }
			//The value is bool, because this property is dynamically filled by the factory
			object value = Convert.ChangeType(m_checkBox.Checked, DataSources.PropertyType.ValueType);
			DataSources.Value = value;
		}

		/// <summary> Handles the <see cref="Control.LostFocus" /> event. </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		void SubControlLostFocus(object sender, EventArgs e) {
			// Re-reads the data sources when focus leaves, catching up on refreshes that
			// SilentUpdate skipped.
			UpdateValue();
		}
	}
}
