using System;
using System.Windows.Forms;
using GarraRa.Props;

namespace GarraRa.UI.Controls
{
    /// <summary>
    /// An property box that contains a image selector.
    /// </summary>
    public class TexturePropertyBox : PropertyItemControlBase
    {
        #region Constructors
        /// <summary>
        /// Constructs a new instance of the <see cref="TexturePropertyBox"/> class.
        /// </summary>
        /// <param name="propertyType">The property type for the property box.</param>
        /// <param name="width">The width of the property item.</param>
        /// <param name="showLabel">A value indicating whether the name label is shown within the property item.</param>
        public TexturePropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_textureBox = new MATextureBox();

            // Set the height of the control to the height of the texture box + the control padding.
            Height = m_textureBox.Height + Padding.Vertical;

            m_textureBox.Parent = ClientArea;
            m_textureBox.Width = ClientArea.Width;
            m_textureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            m_textureBox.TextureChanged += TextureChanged;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the resources used by the control.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_textureBox);
            base.Dispose(disposing);
        }
        #endregion

        #region Overloaded Methods
        /// <summary>
        /// <para>
        /// Called when the sources of the control change. Notifies the control to update its data and view.
        /// </para>
        /// </summary>
        /// <param name="dataSource">The source of the call.</param>
        /// <param name="eventType">The event type.</param>
        protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
        {
            base.OnDataSourcesChanged(dataSource, eventType);

            if (Updating == true)
            {
                m_needUpdate = true;
                return;
            }

            UpdateValue();
        }

        /// <summary>
        /// Raises the <see cref="PropertyItemControlBase.EndUpdate()"/> event.
        /// </summary>
        public override void EndUpdate()
        {
            base.EndUpdate();

            if (m_needUpdate == true)
            {
                m_needUpdate = false;

                UpdateValue();
            }
        }
        #endregion

        #region UpdateValue
        /// <summary>
        /// <para>
        /// Updates the control with the changed source value.
        /// </para>
        /// </summary>
        private void UpdateValue()
        {
            if (m_textureBox == null)
                return;

            m_updating = true;

            try
            {
                bool multiValues;
                bool enabled;
                bool readOnly;
                TextureInfo value;

                if (DataSources.Count == 0)
                {
                    multiValues = false;
                    enabled = false;
                    readOnly = false;
                    value = null;
                }
                else
                {
                    object boxedValue = DataSources.Value;

                    if (boxedValue == MultiValues.Value)
                    {
                        multiValues = true;

                        boxedValue = DataSources.FirstValue;
                    }
                    else
                    {
                        multiValues = false;
                    }

                    {
                        if (boxedValue != null)
                            value = (TextureInfo)boxedValue;
                        else
                            value = null;
                    }

                    enabled = true;
                    readOnly = !DataSources.CanWrite;
                }

                if (enabled != m_textureBox.Enabled)
                    m_textureBox.Enabled = enabled;

                if (multiValues != m_textureBox.MultiValues)
                    m_textureBox.MultiValues = multiValues;

                if (readOnly != m_textureBox.ReadOnly)
                    m_textureBox.ReadOnly = readOnly;

                if (value != m_textureBox.Texture)
                    m_textureBox.Texture = value;
            }
            finally
            {
                m_updating = false;
            }
        }
        #endregion

        #region Update Methods
        /// <summary>
        /// Forces the control to refresh its value from its source. This occurs regardless of the input focus.
        /// </summary>
        public override void ForceUpdate()
        {
            UpdateValue();
        }

        /// <summary>
        /// Refreshes the value of the control from its source as long as the child control does not(or any child control) have the current input focus. 
        /// </summary>
        public override void SilentUpdate()
        {
            ForceUpdate();
        }
        #endregion

        #region Event Handler
        private void TextureChanged(object sender, EventArgs e)
        {
            if (m_updating == true)
                return;

            DataSources.Value = m_textureBox.Texture;

            m_textureBox.MultiValues = false;
        }
        #endregion

        #region Fields
        private MATextureBox m_textureBox;

        private bool m_needUpdate;

        private bool m_updating;
        #endregion
    }
}
