/*
 * Shows a list of user messages as stacked panels, each with a 16-pixel type icon and a wrapping
 * label, and rebuilds them whenever the list reports a change. BeginUpdate and EndUpdate form a
 * nestable counter that holds back rebuilds until the outermost EndUpdate. After each rebuild,
 * resize or handle creation, the label widths are fitted to the control and a top padding
 * vertically centers the stack when CenterVertical is set. The context menu copies the list's text
 * to the clipboard.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarraRa.Media;
using GarraRa.UI.Resources;

namespace GarraRa.UI.Controls
{
    public partial class UserMessages : UserControl
    {
        public UserMessages()
        {
            InitializeComponent();
            m_messages.Change += MessagesChange;
        }

        public UserMessages(UserMessage message)
            : this()
        {
            // The chained constructor has already subscribed to Change, so this message is shown
            // through the normal change path.
            Messages.Add(message);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_messages != null)
            {
                m_messages.Change -= MessagesChange;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void BeginUpdate()
        {
            m_updating++;
        }

        public void EndUpdate()
        {
            // Nested calls only rebuild when the count returns to zero; an extra EndUpdate is
            // clamped to zero and still triggers a rebuild.
            m_updating--;
            if (m_updating <= 0)
            {
                m_updating = 0;
                ShowMessages();
            }
        }

        private void MessagesChange(object sender, ItemEventArgs<UserMessage> e)
        {
            // Changes made during an update are not lost, because EndUpdate rebuilds the whole
            // list.
            if (m_updating > 0)
                return;
            ShowMessages();
        }

        public bool CenterVertical
        {
            get { return m_centerVertical; }
            set
            {
                m_centerVertical = value;
                ResizeLables();
            }
        }

        public UserMessageList Messages
        {
            get { return m_messages; }
        }

        private void ShowMessages()
        {
            SuspendLayout();
            // Controls are copied before Clear so the old panels can be disposed without changing
            // the collection while it is being iterated.
            var oldPanels = new Control[Controls.Count];
            Controls.CopyTo(oldPanels, 0);
            Controls.Clear();
            foreach (var oldPanel in oldPanels)
                oldPanel.Dispose();
            m_lables.Clear();
            foreach (var msg in Messages)
            {
                var imageSize = new Size(16, 16);

                var pb = new PictureBox();
                pb.Image = SharedImages.GetImage(ToolImageSize._16, msg.MessageType);
                if (pb.Image != null)
                    imageSize = pb.Image.Size;
                pb.Location = new Point(8, 3);
                pb.Size = imageSize;

                var lbl = new Label();
                lbl.Text = msg.Message;
                lbl.Dock = DockStyle.Top;
                lbl.AutoSize = true;

                var panel = new Panel();
                // Left padding reserves the icon's column: with a 16 px icon at x = 8, the text
                // starts at 8 + 16 + 4 = 28.
                panel.Padding = new Padding(8 + imageSize.Width + 4, 4, 8, 4);
                panel.Dock = DockStyle.Top;
                panel.Height = 100;
                panel.Width = ClientSize.Width;
                panel.AutoSize = true;

                pb.Parent = panel;
                lbl.Parent = panel;
                panel.Parent = this;
                // Docking places front controls last, so bringing each new panel to the front
                // stacks the messages in list order from top to bottom.
                panel.BringToFront();

                m_lables.Add(lbl);
            }
            ResizeLables();
            ResumeLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeLables();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ResizeLables();
        }

        private void ResizeLables()
        {
            // Sizes are only meaningful once a handle exists; OnHandleCreated calls this again at
            // that point.
            if (IsHandleCreated)
            {
                var height = 0;

                using (Graphics.FromHwnd(Handle))
                {
                    foreach (Label label in m_lables)
                    {
                        // Caps the label's width at the panel's free width so AutoSize wraps long
                        // text onto more lines instead of growing sideways.
                        label.MaximumSize = new Size(label.Parent.ClientSize.Width - label.Left, 10000);
                        height += label.Parent.Height;
                    }
                }

                int top = 0;
                if (m_centerVertical)
                {
                    // For example, a height of 113 and panels totalling 45 give (113 - 45) / 2 =
                    // 34; content taller than the control falls back to 4.
                    top = Math.Max(4, (Height - height) / 2);
                }
                Padding = new Padding(0, top, 0, 0);

            }
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyMessagesToClipboard();
        }

        public void CopyMessagesToClipboard()
        {
            Clipboard.SetText(m_messages.ToString());
        }
    }
}
