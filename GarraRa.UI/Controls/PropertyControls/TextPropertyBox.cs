/*
 * Edits a string-typed property through a text box bound to a DataSources collection. UpdateValue
 * copies the sources' value, writability and multi-value state into the text box.
 * TextBoxTextChanged goes the other way and writes typed text back to the sources. The m_updating
 * flag stops the first direction from triggering the second. A source change that arrives during a
 * batch update is deferred until EndUpdate.
 */
using System;
using System.Windows.Forms;
using GarraRa.Props;

namespace GarraRa.UI.Controls.PropertyControls {
  public class TextPropertyBox : PropertyItemControlBase {

    private MATextBox m_textBox;
    /// <summary>
    /// Set when a data source changed while Updating was true, so that EndUpdate refreshes once.
    /// </summary>
    private bool m_needUpdate;
    /// <summary>
    /// True while UpdateValue is assigning to the text box, so that TextChanged events raised by
    /// those assignments are not written back.
    /// </summary>
    private bool m_updating;

    public TextPropertyBox(PropertyType propertyType, int width, bool showLabel)
      : base(propertyType, width, showLabel) {
      m_textBox = new MATextBox();
      Height = m_textBox.Height + Padding.Vertical;
      m_textBox.Parent = ClientArea;
      m_textBox.Width = ClientArea.Width;
      m_textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      m_textBox.LostFocus += TextBoxLostFocus;
      m_textBox.TextChanged += TextBoxTextChanged;
    }

    protected override void Dispose(bool disposing) {
      MyDisposable.Dispose(ref m_textBox);
      base.Dispose(disposing);
    }

    protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType) {
      base.OnDataSourcesChanged(dataSource, eventType);
      // During a batch only a flag is set, so a burst of source changes costs a single refresh in
      // EndUpdate.
      if (Updating) {
        m_needUpdate = true;
      } else {
        UpdateValue();
      }
    }

    public override void EndUpdate() {
      base.EndUpdate();
      if (m_needUpdate) {
        m_needUpdate = false;
        UpdateValue();
      }
    }

    private void UpdateValue() {
      if (m_textBox != null) {
        m_updating = true;
        try {
          bool multiValues, enabled, readOnly;
          string text;
          // With no sources the box is disabled and emptied.
          if (DataSources.Count == 0) {
            multiValues = false;
            enabled = false;
            readOnly = false;
            text = "";
          } else {
            object value = DataSources.Value;
            // When the sources hold differing values, the first one is shown and the box is marked
            // as multi-valued.
            if (value == MultiValues.Value) {
              multiValues = true;
              value = DataSources.FirstValue;
            } else {
              multiValues = false;
            }
            if (value != null) {
              text = Convert.ToString(value);
            } else {
              text = "";
            }
            enabled = true;
            readOnly = !DataSources.CanWrite;
          }
          // Only the properties that differ are assigned, which leaves an unchanged Text
          // untouched.
          if (enabled != m_textBox.Enabled) {
            m_textBox.Enabled = enabled;
          }
          if (multiValues != m_textBox.MultiValues) {
            m_textBox.MultiValues = multiValues;
          }
          if (readOnly != m_textBox.ReadOnly) {
            m_textBox.ReadOnly = readOnly;
          }
          if (text != m_textBox.Text) {
            m_textBox.Text = text;
          }
        } finally {
          m_updating = false;
        }
      }
    }

    public override void ForceUpdate() {
      UpdateValue();
    }

    public override bool ForceSet() {
      // Passes null arguments to push the current text to the sources. Nothing is written if
      // UpdateValue is in progress.
      TextBoxTextChanged(null, null);
      return true;
    }

    public override void SilentUpdate() {
      // While the user is typing the box keeps its text; LostFocus triggers the refresh later.
      if (!m_textBox.Focused) {
        ForceUpdate();
      }
    }

    void TextBoxLostFocus(object sender, EventArgs e) {
      UpdateValue();
    }

    void TextBoxTextChanged(object sender, EventArgs e) {
      if (m_updating) {
        return;
      }
      
      // The text is converted to the property's value type before assignment; for the string
      // properties this factory accepts, that yields the text itself.
      object validated = Convert.ChangeType(m_textBox.Text, DataSources.PropertyType.ValueType);

      DataSources.Value = validated;
      // After a write all sources share the one value, so the multi-value mark is cleared.
      m_textBox.MultiValues = false;
    }
    
    public new class Factory : PropertyItemControlBase.PropertyItemFactory {

      public override bool CanHandle(PropertyType propertyType) {
        // Only properties whose value type is exactly string get this editor.
        return propertyType.ValueType == typeof(string);
      }

      public override PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel) {
        return new TextPropertyBox(propertyType, width, showLabel);
      }
    }
  }
}
