/*
 * Shows a property's current value as read-only label text inside the property editor. Data-source
 * change notifications refresh the text right away, or set a pending flag while an update batch is
 * open. EndUpdate then performs that pending refresh. When the sources hold differing values, the
 * first one is shown with " [...]" appended. The nested factory offers this control for property
 * types whose UI hint is Label.
 */
using System;
using System.Windows.Forms;

using GarraRa;
using GarraRa.UI.Properties;

using GarraRa.Props;

namespace GarraRa.UI.Controls.PropertyControls
{
    public class LabelPropertyBox : PropertyItemControlBase
    {
        private Label m_label = null;

        private bool m_needUpdate;

        /// <summary>
        /// The box height is the label's 20 pixels plus the vertical padding. Anchoring on all four
        /// sides keeps the label filling the client area when that area resizes.
        /// </summary>
        public LabelPropertyBox(PropertyType propertyType, int width, bool showLabel)
            : base(propertyType, width, showLabel)
        {
            m_label = new Label();

            m_label.AutoSize = false;
            m_label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_label.Height = 20;
            this.Height = m_label.Height + Padding.Vertical;

            m_label.Parent = ClientArea;

            m_label.Width = ClientArea.Width;
            m_label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        protected override void Dispose(bool disposing)
        {
            MyDisposable.Dispose(ref m_label);

            base.Dispose(disposing);
        }

        /// <summary>
        /// While Updating is true, only a flag is set, so a batch of changes causes a single
        /// refresh in EndUpdate.
        /// </summary>
        protected override void OnDataSourcesChanged(PropertyItem dataSource, ListEventType eventType)
        {
            base.OnDataSourcesChanged(dataSource, eventType);

            if (this.Updating)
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

        /// <summary>
        /// Reads the combined value of the data sources. When that is the MultiValues marker, the
        /// first source's value is used instead. For example, sources holding 3 and 5 show "3
        /// [...]", and a null value shows as empty text. The label is assigned only when the text
        /// actually differs.
        /// </summary>
        private void UpdateValue()
        {
            if (m_label == null)
            {
                return;
            }

            string txt;

            if (this.DataSources.Count == 0)
            {
                txt = "";
            }
            else
            {
                object val = DataSources.Value;
                bool multi;

                if (val == MultiValues.Value)
                {
                    multi = true;
                    val = DataSources.FirstValue;
                }
                else
                {
                    multi = false;
                }

                if (val != null)
                {
                    txt = Convert.ToString(val);
                }
                else
                {
                    txt = "";
                }

                if (multi)
                {
                    txt += " [...]";
                }
            }

            if (txt != m_label.Text)
            {
                m_label.Text = txt;
            }
        }

        public override void ForceUpdate()
        {
            UpdateValue();
        }

        /// <summary>
        /// Writes nothing and returns false, since the label has no editable value.
        /// </summary>
        public override bool ForceSet()
        {
            return false;
        }

        public override void SilentUpdate()
        {
            ForceUpdate();
        }

        public class Factory : PropertyItemFactory
        {
            public override bool CanHandle(PropertyType propertyType)
            {
                return propertyType.UiHint == PropertyTypeUIHint.Label;
            }

            public override PropertyItemControlBase CreateControl(PropertyType propertyType, int width, bool showLabel)
            {
                return new LabelPropertyBox(propertyType, width, showLabel);
            }

            public override int Priority
            {
                get
                {
                    return 100000;
                }
            }
        }
    }

}
