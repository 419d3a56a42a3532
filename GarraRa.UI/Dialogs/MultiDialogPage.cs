using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GarraRa.UI.Dialogs;

/// <summary>
/// Defines abstract page of a multipage dialog.
/// </summary>
public abstract class MultiDialogPage : IDisposable
{
    /// <summary>
    /// Gets a caption of the page that will be used in the left list panel.
    /// </summary>
    public string Title { get { return m_title; } }
    private string m_title;

    /// <summary>
    /// Gets an icon of the page that will be used in the left list panel.
    /// </summary>
    public Image Icon { get { return m_icon; } }
    private Image m_icon;

    /// <summary>
    /// Gets a collection of tool strip items related to the page.
    /// If the page is active those items will be added to the parent tool strip. 
    /// </summary>
    public ICollection<ToolStripItem> ToolStripItems { get { return m_toolStripItems; } }
    protected List<ToolStripItem> m_toolStripItems = new List<ToolStripItem>();

    /// <summary>
    /// Gets a value indicating whether page is already created or not.
    /// </summary>
    public bool PageCreated { get { return (m_page != null); } }

    /// <summary>
    /// Gets a control that represents content of the page.
    /// </summary>
    public Control Page { get { if (m_page == null) m_page = CreatePage(); return m_page; } }

    private Control m_page;

    /// <summary>
    /// Initializes a new instance of the <see cref="MultiDialogPage"/> class.
    /// </summary>
    /// <param name="title">Title</param>
    /// <param name="icon">Icon.</param>
    public MultiDialogPage(string title, Image icon)
    {
        m_title = title;
        m_icon = icon;
    }

    /// <summary>
    /// Creates a control that represents the content of the page.
    /// </summary>
    protected abstract Control CreatePage();

    /// <summary>
    /// Releases all resources used by the page.
    /// </summary>
    public void Dispose()
    {
        if (m_page != null)
        {
            m_page.Dispose();
            m_page = null;
        }
    }
}
