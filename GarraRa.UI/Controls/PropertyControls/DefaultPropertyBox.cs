/*
 * Shows any property as a read-only text box holding the first data source's value, converted to a
 * string. Its factory accepts every property type and reports a priority of -1000000. Changes to
 * the data sources refresh the text at once, or, during an update batch, once when EndUpdate runs.
 * The box is disabled when there are no data sources, and it is flagged when the sources hold
 * differing values.
 */
using GarraRa.Props;
using System;
using System.Windows.Forms;

namespace GarraRa.UI.Controls.PropertyControls;
public class DefaultPropertyBox : PropertyItemControlBase
{
    public class Factory : PropertyItemControlBase.PropertyItemFactory
    {
        public override bool CanHandle(PropertyType propertyType)
        {
            return true;
        }

        public override PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel)
        {
            return new DefaultPropertyBox(propertyType, width, showLabel);
        }

        public override int Priority
        {
            get
            {
                // A large negative value, so this factory ranks below any factory with a higher
                // priority.
                return -1000000;
            }
        }
    }


    private MATextBox m_textBox;
    /// <summary>
    /// Records that data sources changed during an update batch, so EndUpdate refreshes only once.
    /// </summary>
    private bool m_needUpdate;

    public DefaultPropertyBox(PropertyType propertyType, int width, bool showLabel) :
        base(propertyType, width, showLabel)
    {
        m_textBox = new MATextBox();
        m_textBox.ReadOnly = true;
        m_textBox.Parent = ClientArea;
        m_textBox.Width = ClientArea.Width;
        m_textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        m_textBox.LostFocus += new EventHandler(TextBoxLostFocus);

    }

    protected override void Dispose(bool disposing)
    {
        MyDisposable.Dispose(ref m_textBox);
        base.Dispose(disposing);
    }

    protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
    {
        base.OnDataSourcesChanged(dataSource, eventType);

        if (Updating)
        {
            m_needUpdate = true;
            return;
        }

        UpdateValue();
    }

    public override void EndUpdate()
    {
        base.EndUpdate();
        if (m_needUpdate)
        {
            m_needUpdate = false;
            UpdateValue();
        }
    }

    private void UpdateValue()
    {
        if (m_textBox == null) return;

        // Determine the enabled state and the value

        bool enabled;
        bool multiValues;
        string text;

        // With no data sources, the box is disabled and empty.
        if (DataSources.Count == 0)
        {
            enabled = false;
            multiValues = false;
            text = "";
        }
        else
        {
            object value = DataSources.Value;
            // When the sources disagree, the box shows the first value and sets its multi-value
            // flag.
            if (value == MultiValues.Value)
            {
                // Multiple values

                multiValues = true;
                value = DataSources.FirstValue;
            }
            else
            {
                multiValues = false;
            }

            value = DataSources.FirstValue;
            if (value != null)
                text = Convert.ToString(value);
            else
                text = "";

            enabled = true;
        }

        // Each property is assigned only when it differs, so a refresh with unchanged data leaves
        // the text box alone.
        if (m_textBox.Enabled != enabled)
            m_textBox.Enabled = enabled;

        if (m_textBox.MultiValues != multiValues)
            m_textBox.MultiValues = multiValues;

        if (m_textBox.Text != text)
            m_textBox.Text = text;
    }

    public override void ForceUpdate()
    {
        UpdateValue();
    }

    public override bool ForceSet()
    {
        // Returns false because the box is read-only and never writes a value back.
        return false;
    }

    public override void SilentUpdate()
    {
        // Background refreshes are skipped while the box has focus, and TextBoxLostFocus refreshes
        // it when focus leaves.
        if (!m_textBox.Focused)
            ForceUpdate();
    }

    private void TextBoxLostFocus(object sender, EventArgs e)
    {
        UpdateValue();
    }

}
