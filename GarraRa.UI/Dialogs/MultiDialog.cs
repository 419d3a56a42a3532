/*
 * Hosts a set of pages in one modal dialog: a tree on the left lists each page with its icon, and
 * the chosen page's control fills the right panel. Each tree node's Tag holds its page, so
 * choosing a node and calling ShowPage lead to the same swap. During that swap the title label and
 * the page's own toolstrip items are moved onto the right-hand strip. On OK, every created page
 * that implements IDialog must validate before the form may close. Once the close goes ahead,
 * those pages are told whether the dialog was accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarraRa.UI.Controls;

namespace GarraRa.UI.Dialogs
{
    public partial class MultiDialog : Form, IEnumerable<MultiDialogPage>
    {
        /// <summary>
        /// Pages in the order they were added. Validation, closing notifications and disposal all
        /// walk this list.
        /// </summary>
        List<MultiDialogPage> m_pages = new List<MultiDialogPage>();
        /// <summary>
        /// The page whose control is parented into panContent. It is null before the first ShowPage
        /// and after ShowPage(null).
        /// </summary>
        MultiDialogPage m_currentPage;
        /// <summary>
        /// Toolstrip items taken from the current page. They are kept so that exactly these, and
        /// not labTitle, are removed from toolStrip2 when another page is shown.
        /// </summary>
        List<ToolStripItem> m_toolStripItemList = new List<ToolStripItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiDialog"/> class.
        /// </summary>
        public MultiDialog()
        {
            InitializeComponent();

            // The designer shows only Cancel, so OK is added here. The accept and cancel buttons
            // are read after this so that Enter and Escape map to them.
            butButtons.VisibleButtons = ButtonType.OKCancel;
            AcceptButton = butButtons.AcceptButton;
            CancelButton = butButtons.CancelButton;
        }

        /// <summary>
        /// Handles the ButtonClicked event of the butButtons control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="button">The button.</param>
        void butButtons_ButtonClicked(object sender, ButtonType button)
        {
            ButtonClicked(button);
        }

        /// <summary>
        /// Called when [button clicked].
        /// </summary>
        /// <param name="button">The button.</param>
        public virtual void ButtonClicked(ButtonType button)
        {
            // Any button other than Ok counts as cancel. Setting DialogResult on a modal form
            // closes it, which runs OnClosing below.
            if (button == ButtonType.Ok)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Closing"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // ok stays false for every close other than an accepted one, including the window's
            // close box, so pages are told the dialog was not accepted.
            bool ok = false;

            if (DialogResult == DialogResult.OK)
            {
                UserMessageList messages = new UserMessageList();

                // A failed validation keeps the dialog open and returns before the closing
                // notifications. Pages are therefore notified only when the close really proceeds.
                if (!ValidiatePages(messages))
                {
                    UserMessageBox.Show(this, messages, ButtonType.Ok);
                    e.Cancel = true;
                    return;
                }

                ok = true;
            }

            // Let panels clean up after themselves
            foreach(MultiDialogPage page in m_pages)
            {
                // Pages whose PageCreated is false, or whose control does not implement IDialog,
                // get no notification.
                if (page.PageCreated && page.Page is IDialog)
                {
                    IDialog dialog = (IDialog)page.Page;

                    dialog.ClosingDialog(ok);
                }
            }
            base.OnClosing(e);
        }

        protected override void Dispose( bool disposing )
        {
            // Each page is disposed before the base form. Clearing the list means a second Dispose
            // call finds nothing left to dispose.
            foreach(MultiDialogPage page in m_pages)
            {
                page.Dispose();
            }
            m_pages.Clear();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Asks each created page implementing IDialog to validate, collecting its problems in
        /// messages. The &amp;= operator, unlike &amp;&amp;, keeps calling later pages after a
        /// failure, so messages gathers problems from every page. Returns true when no page fails,
        /// including when no page qualifies.
        /// </summary>
        public bool ValidiatePages(UserMessageList messages)
        {
            bool ok = true;
            foreach(MultiDialogPage page in m_pages)
            {
                if (page.PageCreated && page.Page is IDialog)
                {
                    IDialog dialog = (IDialog)page.Page;

                    ok &= dialog.Validiate(messages);
                }
            }

            return ok;
        }

        /// <summary>
        /// Adds the page.
        /// </summary>
        /// <param name="page">The page.</param>
        public void AddPage(MultiDialogPage page)
        {
            m_pages.Add(page);

            var treeNode = new TreeNode();

            treeNode.Text = page.Title;

            // Each icon is appended to the tree's image list and the node takes the new last
            // index. For example, with two images already present the node gets index 2. A null
            // icon gives -1, and the same image added twice gets two entries.
            var image = page.Icon;
            if (image != null)
            {
                trvPages.ImageList.Images.Add(image);
                treeNode.ImageIndex = trvPages.ImageList.Images.Count - 1;
            }
            else
            {
                treeNode.ImageIndex = -1;
            }

            // The selected index is the same as the normal one, so a node's icon does not change
            // when it is selected.
            treeNode.SelectedImageIndex = treeNode.ImageIndex;

            // The Tag links the node back to its page; trvPages_AfterSelect and ShowPage both read
            // it.
            treeNode.Tag = page;

            trvPages.Nodes.Add(treeNode);
        }

        /// <summary>
        /// Gets all pages.
        /// </summary>
        /// <returns></returns>
        public MultiDialogPage[] GetPages()
        {
            return m_pages.ToArray();
        }

        /// <summary>
        /// Gets the current page.
        /// </summary>
        /// <value>The current page.</value>
        public MultiDialogPage CurrentPage
        {
            get { return m_currentPage; }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Shown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The first page is shown only if none has been chosen yet, so a page passed to
            // ShowPage before the dialog appears is kept.
            if(m_currentPage == null && m_pages.Count > 0)
            {
                ShowPage(m_pages[0]);
            }
        }

        /// <summary>
        /// Shows the page.
        /// </summary>
        /// <param name="page">The page.</param>
        public void ShowPage(MultiDialogPage page)
        {
            // This early return also ends re-entry: selecting the tree node further down raises
            // AfterSelect, which calls ShowPage again with the page that is already current.
            if (page == m_currentPage)
            {
                return;
            }

            // Layout stays suspended for the whole swap; the finally block resumes it even if a
            // step throws.
            panContent.SuspendLayout();

            // Unparent old page
            if (m_currentPage != null)
            {
                Control oldPage = m_currentPage.Page;

                if(oldPage != null)
                {
                    // The old control is only unparented, not disposed, so it stays with its page
                    // and can be shown again.
                    oldPage.Parent = null;
                }

                m_currentPage = null;
                labTitle.Image = null;
                labTitle.Text = "";

                foreach (ToolStripItem toolStripItem in m_toolStripItemList)
                {
                    toolStrip2.Items.Remove(toolStripItem);
                }
                m_toolStripItemList.Clear();
            }

            // The current page is set before the tree selection is changed, so the AfterSelect
            // re-entry above finds it already current.
            m_currentPage = page;

            try
            {
            // Create new page if we havent
            if (m_currentPage != null)
            {
                Control newPage = m_currentPage.Page;

                // OnPageChange runs before the new control is docked and parented, so an override
                // sees the control still detached.
                OnPageChange(m_currentPage, newPage);

                if (newPage != null)
                {
                    newPage.Dock = DockStyle.Fill;
                    newPage.Parent = panContent;
                }

                labTitle.Image = m_currentPage.Icon;
                labTitle.Text = m_currentPage.Title;

                // When the change came from the tree, the selected node already tags this page and
                // the search is skipped. Otherwise the first top-level node tagged with the page
                // becomes selected.
                TreeNode selNode = trvPages.SelectedNode;
                MultiDialogPage current = selNode == null ? null : (MultiDialogPage)selNode.Tag;

                // Update tree
                if (current != page)
                {
                    // Select correct page
                    foreach(TreeNode node in trvPages.Nodes)
                    {
                        if (node.Tag == page)
                        {
                            trvPages.SelectedNode = node;

                            break;
                        }
                    }
                }

                if (m_currentPage.ToolStripItems != null)
                {
                    m_toolStripItemList.AddRange(m_currentPage.ToolStripItems);

                    // Two cursors each cover the whole list. left walks backwards adding Right
                    // items, and right walks forwards adding Left items. Trace for [A Left, B
                    // Right, C Right]: the first pass adds C then A, the second adds B, and the
                    // third adds nothing. Right items thus go in reversed (C, B) and left items in
                    // list order.
                    int left=m_toolStripItemList.Count-1, right=0;

                    while (left >= 0)
                    {
                        if (m_toolStripItemList[left].Alignment == ToolStripItemAlignment.Right)
                        {
                            toolStrip2.Items.Add(m_toolStripItemList[left]);
                        }
                        if (m_toolStripItemList[right].Alignment == ToolStripItemAlignment.Left)
                        {
                            toolStrip2.Items.Add(m_toolStripItemList[right]);
                        }

                        left--;
                        right++;
                    }
                }
            }
            }
            finally
            {
                panContent.ResumeLayout();
            }
        }

        /// <summary>
        /// Gets or sets the navigation title.
        /// </summary>
        /// <value>The navigation title.</value>
        public string NavigationTitle
        {
            // The text above the page tree; the designer sets it to "Category".
            get { return toolStripLabel1.Text; }
            set { toolStripLabel1.Text = value; }
        }

        /// <summary>
        /// Called when [page change].
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="page">The page.</param>
        protected virtual void OnPageChange(MultiDialogPage container, Control page)
        {
            
        }

        /// <summary>
        /// Handles the AfterSelect event of the trvPages control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
        void trvPages_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode selNode = trvPages.SelectedNode;
            MultiDialogPage page = selNode == null ? null : (MultiDialogPage)selNode.Tag;

            // Nodes without a page, or an empty selection, leave the current page as it is.
            if (page != null)
            {
                ShowPage(page);
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<MultiDialogPage> GetEnumerator()
        {
            // Enumerates the live list, so adding a page during enumeration invalidates the
            // enumerator.
            return m_pages.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
