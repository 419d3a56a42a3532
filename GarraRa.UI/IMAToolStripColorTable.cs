/*
 * Declares a contract of 56 read-write Color properties, one per named element and state, that an
 * implementing colour table must expose; it defines no behaviour or default values.
 */
namespace GarraRa.UI
{
  using System.Drawing;

  /// <summary>
  /// Provides an interface to implement the Colours for the MAToolStripColourTable.
  /// </summary>
  public interface IMAToolStripColorTable
  {
    /// <summary>
    /// Every member is a System.Drawing.Color with both a getter and a setter, so an implementation
    /// must accept assignment as well as reads.
    /// </summary>
    Color ButtonCheckedGradientBegin { get; set; }
    Color ButtonCheckedGradientEnd { get; set; }
    Color ButtonCheckedGradientMiddle { get; set; }
    Color ButtonCheckedHighlight { get; set; }
    Color ButtonCheckedHighlightBorder { get; set; }
    Color ButtonPressedBorder { get; set; }
    Color ButtonPressedGradientBegin { get; set; }
    Color ButtonPressedGradientEnd { get; set; }
    Color ButtonPressedGradientMiddle { get; set; }
    Color ButtonPressedHighlight { get; set; }
    Color ButtonPressedHighlightBorder { get; set; }
    Color ButtonSelectedBorder { get; set; }
    Color ButtonSelectedGradientBegin { get; set; }
    Color ButtonSelectedGradientEnd { get; set; }
    Color ButtonSelectedGradientMiddle { get; set; }
    Color ButtonSelectedHighlight { get; set; }
    Color ButtonSelectedHighlightBorder { get; set; }
    /// <summary>
    /// The three Check colours are single values, one each for the plain, pressed and selected
    /// states.
    /// </summary>
    Color CheckBackground { get; set; }
    Color CheckPressedBackground { get; set; }
    Color CheckSelectedBackground { get; set; }
    /// <summary>
    /// Grip colours, like the Separator ones further down, are a Dark and Light pair rather than a
    /// Begin/End set.
    /// </summary>
    Color GripDark { get; set; }
    Color GripLight { get; set; }
    /// <summary>
    /// Image margin colours come in two triples, plain and Revealed, each with Begin, Middle and
    /// End.
    /// </summary>
    Color ImageMarginGradientBegin { get; set; }
    Color ImageMarginGradientEnd { get; set; }
    Color ImageMarginGradientMiddle { get; set; }
    Color ImageMarginRevealedGradientBegin { get; set; }
    Color ImageMarginRevealedGradientEnd { get; set; }
    Color ImageMarginRevealedGradientMiddle { get; set; }
    /// <summary>
    /// Menu members mix single colours with a Pressed triple and a Selected pair that has no
    /// Middle.
    /// </summary>
    Color MenuBorder { get; set; }
    Color MenuItemBorder { get; set; }
    Color MenuItemPressedGradientBegin { get; set; }
    Color MenuItemPressedGradientEnd { get; set; }
    Color MenuItemPressedGradientMiddle { get; set; }
    Color MenuItemSelected { get; set; }
    Color MenuItemSelectedGradientBegin { get; set; }
    Color MenuItemSelectedGradientEnd { get; set; }
    Color MenuStripGradientBegin { get; set; }
    Color MenuStripGradientEnd { get; set; }
    Color OverflowButtonGradientBegin { get; set; }
    Color OverflowButtonGradientEnd { get; set; }
    Color OverflowButtonGradientMiddle { get; set; }
    Color RaftingContainerGradientBegin { get; set; }
    Color RaftingContainerGradientEnd { get; set; }
    Color SeparatorDark { get; set; }
    Color SeparatorLight { get; set; }
    Color StatusStripGradientBegin { get; set; }
    Color StatusStripGradientEnd { get; set; }
    /// <summary>
    /// ToolStripBorder and ToolStripDropDownBackground are single colours, while the remaining
    /// ToolStrip members are Begin/End sets.
    /// </summary>
    Color ToolStripBorder { get; set; }
    Color ToolStripContentPanelGradientBegin { get; set; }
    Color ToolStripContentPanelGradientEnd { get; set; }
    Color ToolStripDropDownBackground { get; set; }
    Color ToolStripGradientBegin { get; set; }
    Color ToolStripGradientEnd { get; set; }
    Color ToolStripGradientMiddle { get; set; }
    Color ToolStripPanelGradientBegin { get; set; }
    Color ToolStripPanelGradientEnd { get; set; }
  }
}
