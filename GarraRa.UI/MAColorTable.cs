/*
 * Holds the application's dark theme as one colour table that Windows Forms tool strips read
 * through ProfessionalColorTable and that docking panels read through IDockColors. The base
 * colours are static, so every instance shares them and the latest constructor call or style load
 * decides their values. A style load builds an instance from embedded JSON, then rebuilds the GDI+
 * pens and brushes from the loaded colours. Painting code reads the static pens and brushes or
 * asks the helper methods for a state-dependent brush. ApplyColors walks a control tree and swaps
 * default system colours for theme colours.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GarraRa.UI.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using WeifenLuo.WinFormsUI.Docking;

#endregion

namespace GarraRa.UI
{
    /// <summary>
    /// Mixes static colours with instance colours: the static ones are shared by all instances,
    /// while the menu, tool strip, grip and dock values live on each instance and are reached
    /// through GetInstance.
    /// </summary>
    [Serializable]
    public class MAColorTable : ProfessionalColorTable, IDockColors
    {
        #region Static Members
        /// <summary>
        /// The current shared table, replaced whenever SetStyle loads a new style; code that kept
        /// an earlier instance still sees that instance's own colours.
        /// </summary>
        private static MAColorTable m_maColorTable = null;
        /// <summary>
        /// Starts at BlackOrange, which matters for the static constructor: its
        /// SetStyle(BlackOrange) call then returns at once without reading JSON.
        /// </summary>
        private static UIStyle m_currentStyle = UIStyle.BlackOrange;
        #endregion Static Members

        #region Static methods

        static MAColorTable()
        {
            // Because the current style already equals BlackOrange, this returns early and loads
            // nothing, so GetInstance below builds the first table from the constructor defaults.
            SetStyle(UIStyle.BlackOrange);
            GetInstance();
        }

        #region To call from your code

        /// <summary>
        /// Creates the table lazily on first call and returns the same object until SetStyle
        /// replaces it.
        /// </summary>
        public static MAColorTable GetInstance()
        {
            if (m_maColorTable == null)
            {
                m_maColorTable = new MAColorTable();
            }
            return m_maColorTable;
        }

        /// <summary>
        /// Switches to a named style by deserializing its embedded JSON into a new table, or
        /// rebuilds the defaults if that fails.
        /// </summary>
        public static void SetStyle(UIStyle style)
        {
            // Asking for the style already active is a no-op, so the JSON is never reloaded for
            // the same style; after a failed load the style reads BlackOrange, so a second
            // BlackOrange request also does nothing.
            if (m_currentStyle == style)
            {
                return;
            }
            // The style is recorded before loading so the early-return check above sees it even if
            // the load later falls back.
            m_currentStyle = style;
            String json = String.Empty;
            switch (m_currentStyle)
            {
                case UIStyle.BlackOrange:
                    json = Properties.Resources.BlackOrangeStyle;
                    break;

                case UIStyle.Gray:
                    json = Properties.Resources.GrayStyle;
                    break;

                // Any enum value other than the two known styles is treated as BlackOrange.
                default:
                    m_currentStyle = UIStyle.BlackOrange;
                    json = Properties.Resources.BlackOrangeStyle;
                    break;
            }

            try
            {
                var settings = new JsonSerializerSettings();
                // Which members are read from the JSON is decided by PropertiesFilterResolver
                // rather than the default contract resolver.
                settings.ContractResolver = new PropertiesFilterResolver();
                // Json.NET creates the object through the public constructor first, so every
                // colour starts at its default and only the values found in the JSON replace them.
                m_maColorTable = (MAColorTable)JsonConvert.DeserializeObject(json, typeof(MAColorTable), settings); 
                // Needed because the constructor already built pens and brushes from the default
                // colours before the JSON values were applied; without this call drawing would
                // keep using the old colours.
                m_maColorTable.GeneratePensAndBrushes();
            }
            catch (Exception)
            {
                // On any deserialization or brush-building error, a new default table resets the
                // shared static colours and brushes to the BlackOrange defaults.
                m_currentStyle = UIStyle.BlackOrange;
                m_maColorTable = new MAColorTable();
            }          
        }

        #endregion

        #endregion Static Methods

        #region Constructor

        /// <summary>
        /// Sets every colour to the built-in defaults, including the shared static ones, so
        /// creating any instance resets the theme for the whole application. It ends by building
        /// the pens and brushes.
        /// </summary>
        public MAColorTable()
        {
            WindowColor = Color.FromArgb(-11053225);
            WindowTextColor = Color.FromArgb(-1);
            BorderColor = Color.FromArgb(-18176);
            BackgroundColor = Color.FromArgb(-15066598);
            BorderColorDisabled = Color.FromArgb(-2130724608);
            BackgroundHighlightColor = Color.FromArgb(-12045312);
            ButtonBackgroundColor = Color.FromArgb(-16777216);
            ButtonPressedBackgroundColor = Color.Black;
            ButtonSelectedBackgroundColor = Color.Black;
            ButtonSelectedHighlightBorderColor = Color.Black;
            ForeColor = Color.White;
            ForeColorDisabled = Color.FromArgb(-8355712);
            EditControlBackgroundColor = Color.FromArgb(-15771136);
            EditControlBackgroundFocusedColor = Color.FromArgb(-15104512);
            EditControlBackgroundColorDisabled = Color.FromArgb(-15387377);
            EditControlBorderColor = Color.FromArgb(-13959424);
            EditControlTextColor = Color.FromArgb(-1);
            EditControlMultiValuesBackgroundColorForeground = Color.FromArgb(-14910455);

            // An empty array means no selected-border pens are created; GeneratePensAndBrushes
            // then yields a zero-length pen array.
            ListControlSelectedBorderColors = new Color[0];
            ListControlSelectedBackgroundColor = Color.FromArgb(-8491454);
            ListControlSelectedLightBackgroundTopColor = Color.FromArgb(-12370384);
            ListControlSelectedLightBackgroundBottomColor = Color.FromArgb(-10594493);
            ListControlCellTopColor = Color.FromArgb(-12434621);
            ListControlCellBottomColor = Color.FromArgb(-10461088);
            ListControlCellBorderColor = Color.FromArgb(-16514044);
            ListControlHeaderCellBorderColor = Color.FromArgb(-3620482);
            ListControlHeaderCellBackgroundColor = Color.Transparent;
            // Two entries here give two focused-border pens, in the same order as these colours.
            ListControlFocusedBorderColors = new Color[] { Color.FromArgb(-1), Color.FromArgb(0x50FFFFFF) };
            ListControlDropBorderColor = Color.FromArgb(-2130724608);


            // Color is a struct, so these copy the current value; a later change to
            // ListControlSelectedBackgroundColor or BackgroundColor does not flow into the copies.
            TreeViewSelectedBackgroundColor = ListControlSelectedBackgroundColor;
            ListViewSelectedBackgroundColor = ListControlSelectedBackgroundColor;
            SplitterBackgroundColor = BackgroundColor;

            ToolStripTextColor = Color.White;
            ToolStripDropDownArrowColor = Color.White;

            DockAutoHideStripBackgroundColor = Color.Black;
            // The dock colours here take their values from base colours set above, so these
            // assignments must stay after those.
            DockContentBackgroundColor = BackgroundColor;
            DragOutline = BorderColor;
            DragOutlineForeColor = Color.Black;
            DockDocumentTabActiveTextColor = BorderColor;
            DockDocumentTabBackgroundColor = Color.Black;
            DockDocumentTabInactiveTextColor = Color.White;
            DockSplitterBackgroundColor = SplitterBackgroundColor;
            DockToolWindowCaptionActiveBackgroundBeginColor = Color.FromArgb(-16776968);
            DockToolWindowCaptionActiveBackgroundEndColor = Color.FromArgb(-16119222);
            DockToolWindowCaptionActiveCaptionTextColor = Color.White;
            DockToolWindowCaptionInactiveBackgroundColor = Color.Black;
            DockToolWindowCaptionInactiveCaptionTextColor = Color.White;
            DockToolWindowTabActiveTextColor = BorderColor;
            DockToolWindowTabInactiveTextColor = Color.White;
            DockToolWindowTabsBackgroundColor = Color.Black;
            DockAutoHideTabBackgroundColor = Color.Black;
            DockAutoHideTabTextColor = Color.White;
            DockDockPanelBackgroundColor = Color.Black;
            DockDocumentTabActiveBackgroundColor = Color.Black;
            DockDocumentTabInactiveBackgroundColor = Color.Black;
            DockDocumentWindowBorderColor = Color.Black;

            GripDarkColor = Color.Black;
            GripLightColor = Color.FromArgb(-12632257);

            MenuStripBackground = Color.Black;
            MenuItemBorderColor = Color.Black;
            ToolStripBorderColor = Color.Black;

            ToolStripDropDownBackgroundColor = Color.FromArgb(-13421773);
            ToolStripBackground = Color.FromArgb(-15724528);

            ToolStripContentPanelBackground = Color.Black;
            ToolStripPanelBackground = Color.Black;

            ImageMarginBackground = Color.Black;
            ImageMarginRevealedBackground = Color.Black;

            MenuItemSelectedBackground = Color.Black;
            MenuItemPressedBackground = Color.Black;

            RaftingContainerBackground = Color.Black;

            SeparatorDarkColor = Color.Black;
            SeparatorLightColor = Color.Black;

            StatusStripColor = Color.Black;

            OverflowButtonColor = Color.Black;
            // Rounded corners can only be turned on here, because the property's setter is
            // private.
            AllowRoundedCorners = true;
            // Has to run last, after every colour it reads has been assigned.
            GeneratePensAndBrushes();
        }
        #endregion

        #region Static Properties

        /// <summary>
        /// Shared across all instances; the latest constructor call or successful JSON load sets
        /// these.
        /// </summary>
        public static Color BackgroundColor { get; set; }
        public static Color BorderColor { get; set; }
        public static Color EditControlBackgroundColor { get; set; }
        public static Color EditControlBackgroundColorDisabled { get; set; }
        public static Color EditControlBackgroundFocusedColor { get; set; }
        public static Color EditControlBorderColor { get; set; }
        public static Color EditControlTextColor { get; set; }
        public static Color ForeColor { get; set; }
        public static Color ForeColorDisabled { get; set; }
        public static Color ListControlCellBorderColor { get; set; }
        public static Color ListControlCellBottomColor { get; set; }
        public static Color ListControlCellTopColor { get; set; }
        public static Color ListControlHeaderCellBorderColor { get; set; }
        public static Color ListControlHeaderCellBackgroundColor { get; set; }
        public static Color ListControlSelectedLightBackgroundBottomColor { get; set; }
        public static Color ListControlSelectedLightBackgroundTopColor { get; set; }
        public static Color WindowColor { get; set; }
        public static Color WindowTextColor { get; set; }
        public static Color BorderColorDisabled { get; set; }
        public static Color BackgroundHighlightColor { get; set; }
        public static Color ButtonBackgroundColor { get; set; }
        public static Color ButtonSelectedBackgroundColor { get; set; }
        public static Color ButtonPressedBackgroundColor { get; set; }
        public static Color ButtonSelectedHighlightBorderColor { get; set; }
        public static Color EditControlMultiValuesBackgroundColorForeground { get; set; }
        public static Color[] ListControlSelectedBorderColors { get; set; }
        public static Color ListControlSelectedBackgroundColor { get; set; }
        public static Color[] ListControlFocusedBorderColors { get; set; }
        public static Color ListControlDropBorderColor { get; set; }
        public static Color TreeViewSelectedBackgroundColor { get; set; }
        public static Color ListViewSelectedBackgroundColor { get; set; }
        public static Color SplitterBackgroundColor { get; set; }
        public static Color ToolStripTextColor { get; set; }
        public static Color ToolStripDropDownArrowColor { get; set; }
        /// <summary>
        /// Set to true by the constructor; nothing outside the class can change it.
        /// </summary>
        public static bool AllowRoundedCorners { get; private set; }

        /// <summary>
        /// The drawing objects below are excluded from JSON and are always derived from the colours
        /// by GeneratePensAndBrushes.
        /// </summary>
        [JsonIgnore]
        public static Brush BackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush BackgroundHighlightBrush { get; set; }
        [JsonIgnore]
        public static Pen BackgroundPen { get; set; }
        [JsonIgnore]
        public static Pen BorderPen { get; set; }
        [JsonIgnore]
        public static Pen BorderPenDisabled { get; set; }
        [JsonIgnore]
        public static Pen BorderPenHightlight { get; set; }
        [JsonIgnore]
        public static Brush ButtonBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush ButtonPressedBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush ButtonSelectedBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush EditControlBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush EditControlBackgroundBrushDisabled { get; set; }
        [JsonIgnore]
        public static Brush EditControlBackgroundFocusedBrush { get; set; }
        [JsonIgnore]
        public static Pen EditControlBorderPen { get; set; }
        [JsonIgnore]
        public static Brush EditControlMultiValuesBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush EditControlTextBrush { get; set; }
        [JsonIgnore]
        public static Pen ListControlCellBorderPen { get; set; }
        [JsonIgnore]
        public static Pen ListControlDropBorderPen { get; set; }
        [JsonIgnore]
        public static Pen[] ListControlFocusedBorderPens { get; set; }
        [JsonIgnore]
        public static Pen ListControlHeaderCellBorderPen { get; set; }
        [JsonIgnore]
        public static Brush ListControlHeaderCellBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush ListControlSelectedBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Pen[] ListControlSelectedBorderPens { get; set; }
        [JsonIgnore]
        public static Brush WindowBrush { get; set; }
        [JsonIgnore]
        public static Brush TreeViewSelectedBackgroundBrush { get; set; }
        [JsonIgnore]
        public static Brush ListViewSelectedBackgroundBrush { get; set; }

        /// <summary>
        /// Returns a new vertical gradient brush sized to the given rectangle on every call, so the
        /// caller owns it. GDI+ rejects a rectangle with zero width or height and the constructor
        /// throws.
        /// </summary>
        public static Brush GetListControlSelectedLightBackgroundBrush(Rectangle rect)
        {
            LinearGradientBrush brush = new LinearGradientBrush(rect,
                ListControlSelectedLightBackgroundTopColor, ListControlSelectedLightBackgroundBottomColor, LinearGradientMode.Vertical);
            return brush;
        }

        /// <summary>
        /// Like the selected-background helper, it builds a fresh brush per call that fades from
        /// the cell top colour to the cell bottom colour across the rectangle's height.
        /// </summary>
        public static Brush GetListControlCellBackgroundBrush(Rectangle rect)
        {
            LinearGradientBrush brush = new LinearGradientBrush(rect, ListControlCellTopColor, ListControlCellBottomColor, LinearGradientMode.Vertical);
            return brush;
        }

        /// <summary>
        /// Always returns the one shared border pen; none of the state flags change the result.
        /// </summary>
        public static Pen GetEditControlBorderPen(bool isEnabled, bool isReadonly, bool hasMultiValues, bool isFocused, bool isHovered)
        {
            return EditControlBorderPen;
        }

        /// <summary>
        /// Picks a shared brush by control state, with disabled taking priority: disabled gives the
        /// disabled brush whatever the other flags are. isReadonly and isHovered never affect the
        /// choice.
        /// </summary>
        public static Brush GetEditControlBackgroundBrush(bool isEnabled, bool isReadonly, bool hasMultiValues, bool isFocused, bool isHovered)
        {
            Brush brush;
            if (isEnabled)
            {
                // Example: enabled, multi-valued and not focused gives the slashed brush; enabled,
                // multi-valued and focused gives the focused brush, so focus hides the slashed
                // pattern.
                if (hasMultiValues && !isFocused)
                {
                    brush = EditControlMultiValuesBackgroundBrush;
                }
                else if (isFocused)
                {
                    brush = EditControlBackgroundFocusedBrush;
                }
                else
                {
                    brush = EditControlBackgroundBrush;
                }
            }
            else
            {
                brush = EditControlBackgroundBrushDisabled;
            }
            return brush;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds every static and instance pen and brush from the current colour values. It runs
        /// at the end of the constructor and again after a JSON load. Several objects depend on
        /// ones built earlier in this method.
        /// </summary>
        private void GeneratePensAndBrushes()
        {
            WindowBrush = new SolidBrush(WindowColor);

            BorderPen = new Pen(BorderColor);
            BorderPenHightlight = new Pen(BorderColor, 2.0f);
            BorderPenDisabled = new Pen(BorderColorDisabled);

            BackgroundBrush = new SolidBrush(BackgroundColor);
            BackgroundPen = new Pen(BackgroundColor);
            BackgroundHighlightBrush = new SolidBrush(BackgroundHighlightColor);

            ButtonBackgroundBrush = new SolidBrush(ButtonBackgroundColor);
            ButtonPressedBackgroundBrush = new SolidBrush(ButtonPressedBackgroundColor);
            ButtonSelectedBackgroundBrush = new SolidBrush(ButtonSelectedBackgroundColor);

            EditControlBackgroundBrush = new SolidBrush(EditControlBackgroundColor);
            EditControlBackgroundFocusedBrush = new SolidBrush(EditControlBackgroundFocusedColor);
            EditControlBackgroundBrushDisabled = new SolidBrush(EditControlBackgroundColorDisabled);

            EditControlBorderPen = new Pen(EditControlBorderColor);
            EditControlTextBrush = new SolidBrush(EditControlTextColor);
            // Depends on EditControlBackgroundBrush being created just above, since
            // GraphicTools.CreateSlashedBrush is given it together with the step of 5 and a pen in
            // the multi-values colour.
            EditControlMultiValuesBackgroundBrush = GraphicTools.CreateSlashedBrush(5, new Pen(EditControlMultiValuesBackgroundColorForeground), EditControlBackgroundBrush);

            // The pen array is sized from the colour array, so its length always matches; an empty
            // colour array gives an empty pen array.
            ListControlSelectedBorderPens = new Pen[ListControlSelectedBorderColors.Length];
            for (int i = 0; i < ListControlSelectedBorderColors.Length; i++)
            {
                ListControlSelectedBorderPens[i] = new Pen(ListControlSelectedBorderColors[i]);
            }

            ListControlSelectedBackgroundBrush = new SolidBrush(ListControlSelectedBackgroundColor);
            ListControlCellBorderPen = new Pen(ListControlCellBorderColor);
            ListControlHeaderCellBorderPen = new Pen(ListControlHeaderCellBorderColor);
            ListControlHeaderCellBackgroundBrush = new SolidBrush(ListControlHeaderCellBackgroundColor);

            // Same one-pen-per-colour mapping as the selected-border pens above.
            ListControlFocusedBorderPens = new Pen[ListControlFocusedBorderColors.Length];
            for (int i = 0; i < ListControlFocusedBorderColors.Length; i++)
            {
                ListControlFocusedBorderPens[i] = new Pen(ListControlFocusedBorderColors[i]);
            }

            ListControlDropBorderPen = new Pen(ListControlDropBorderColor);

            TreeViewSelectedBackgroundBrush = new SolidBrush(TreeViewSelectedBackgroundColor);
            ListViewSelectedBackgroundBrush = new SolidBrush(ListViewSelectedBackgroundColor);


            //DockPanel Colors
            DockAutoHideTabBackgroundBrush = new SolidBrush(DockAutoHideTabBackgroundColor);
            // Several dock pens reuse the same BorderPen object instead of copies, so BorderPen
            // must already exist, and changing or disposing it affects every dock border that
            // shares it.
            DockAutoHideTabBorderPen = BorderPen;
            DockAutoHideTabTextBrush = new SolidBrush(DockAutoHideTabTextColor);
            DockAutoHideWindowBorderDarkPen = BorderPen;
            DockAutoHideWindowBorderLightPen = BorderPen;
            DockAutoHideWindowBorderPen = BorderPen;
            DockDockPanelBackgroundBrush = new SolidBrush(DockDockPanelBackgroundColor);
            DockDocumentTabActiveBackgroundBrush = new SolidBrush(DockDocumentTabActiveBackgroundColor);
            DockDocumentTabActiveBorderPen = BorderPen;
            DockDocumentTabInactiveBackgroundBrush = new SolidBrush(DockDocumentTabInactiveBackgroundColor);
            DockDocumentTabInactiveBorderPen = BorderPen;
            DockDocumentWindowBorderPen = new Pen(DockDocumentWindowBorderColor);
            // The splitter pens and the active tool-window tab brush share the background pen and
            // brush built earlier in this method.
            DockSplitterBorderDarkPen = BackgroundPen;
            DockSplitterBorderPen = BackgroundPen;
            DockToolWindowTabActiveBackgroundBrush = BackgroundBrush;
            DockToolWindowTabBorderPen = BorderPen;
            
        }
      

        /// <summary>
        /// Replaces only colours still at their Windows Forms defaults, so controls given explicit
        /// colours keep them. It then recurses into every child control. Lists and tree views lose
        /// their border, and link labels show all link states in the fore colour.
        /// </summary>
        public void ApplyColors(Control control)
        {
            // Apply basic colors
            if (control.BackColor == Control.DefaultBackColor)
            {
                // The parent changes before its children are visited, so a child that inherits its
                // parent's back colour already reports the new value and is skipped.
                control.BackColor = BackgroundColor;
            }
            else if (control.BackColor == SystemColors.Window)
            {
                // Controls using the system window colour, such as edit fields, get the theme's
                // window colour instead of the general background.
                control.BackColor = WindowColor;
            }
            if (control.ForeColor == Control.DefaultForeColor)
            {
                control.ForeColor = ForeColor;
            }
            else if (control.ForeColor == SystemColors.WindowText)
            {
                control.ForeColor = WindowTextColor;
            }

            // Apply lists' border
            if (control is ListView)
            {
                (control as ListView).BorderStyle = BorderStyle.None;
            }
            else if (control is TreeView)
            {
                (control as TreeView).BorderStyle = BorderStyle.None;
            }

            // Apply link colors
            if (control is LinkLabel)
            {
                (control as LinkLabel).LinkColor = ForeColor;
                (control as LinkLabel).VisitedLinkColor = ForeColor;
                (control as LinkLabel).ActiveLinkColor = ForeColor;
            }

            // Apply other controls recursivly
            foreach (Control c in control.Controls)
            {
                // Recursion covers the whole subtree, so calling this once on a form themes every
                // nested control.
                ApplyColors(c);
            }
        }

        #endregion

        #region Override Methods

        // Buttons, Top Toolbar ICONS
        [JsonIgnore]
        public override Color ButtonSelectedHighlight
        {
            // Button highlights all map to the shared BackgroundHighlightColor, so changing that
            // one value restyles selected, pressed and checked buttons together.
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonSelectedHighlightBorder
        {
            get { return ButtonSelectedHighlightBorderColor; }
        }

        [JsonIgnore]
        public override Color ButtonPressedHighlight
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonPressedHighlightBorder
        {
            get { return BorderColor; }
        }

        [JsonIgnore]
        public override Color ButtonCheckedHighlight
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonCheckedHighlightBorder
        {
            get { return BorderColor; }
        }

        [JsonIgnore]
        public override Color ButtonPressedBorder
        {
            get { return BorderColor; }
        }

        [JsonIgnore]
        public override Color ButtonSelectedBorder
        {
            get { return BorderColor; }
        }

        /// <summary>
        /// Begin, middle and end return the same colour, so the professional renderer's gradients
        /// draw as flat fills; the same pattern repeats for the other gradient overrides below.
        /// </summary>
        [JsonIgnore]
        public override Color ButtonCheckedGradientBegin
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonCheckedGradientMiddle
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonCheckedGradientEnd
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonSelectedGradientBegin
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonSelectedGradientMiddle
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonSelectedGradientEnd
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonPressedGradientBegin
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonPressedGradientMiddle
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color ButtonPressedGradientEnd
        {
            get { return BackgroundHighlightColor; }
        }

        /// <summary>
        /// Check-mark backgrounds use the plain background colour in every state.
        /// </summary>
        [JsonIgnore]
        public override Color CheckBackground
        {
            get { return BackgroundColor; }
        }

        [JsonIgnore]
        public override Color CheckSelectedBackground
        {
            get { return BackgroundColor; }
        }

        [JsonIgnore]
        public override Color CheckPressedBackground
        {
            get { return BackgroundColor; }
        }

        //Panel Splitters
        public Color GripDarkColor { get; set; }

        /// <summary>
        /// Grip colours are instance properties, so each table built by SetStyle carries its own;
        /// the overrides below only forward them.
        /// </summary>
        public Color GripLightColor { get; set; }

        [JsonIgnore]
        public override Color GripDark
        {
            get { return GripDarkColor; }
        }

        [JsonIgnore]
        public override Color GripLight
        {
            get { return GripLightColor; }
        }

        //Tabspage dropdownbutton
        public Color ImageMarginBackground { get; set; }

        public Color ImageMarginRevealedBackground { get; set; }

        /// <summary>
        /// The image margin uses one flat colour, and the revealed state has a separate one.
        /// </summary>
        [JsonIgnore]
        public override Color ImageMarginGradientBegin
        {
            get { return ImageMarginBackground; }
        }

        [JsonIgnore]
        public override Color ImageMarginGradientMiddle
        {
            get { return ImageMarginBackground; }
        }

        [JsonIgnore]
        public override Color ImageMarginGradientEnd
        {
            get { return ImageMarginBackground; }
        }

        [JsonIgnore]
        public override Color ImageMarginRevealedGradientBegin
        {
            get { return ImageMarginRevealedBackground; }
        }

        [JsonIgnore]
        public override Color ImageMarginRevealedGradientMiddle
        {
            get { return ImageMarginRevealedBackground; }
        }

        [JsonIgnore]
        public override Color ImageMarginRevealedGradientEnd
        {
            get { return ImageMarginRevealedBackground; }
        }

        //Menu
        public Color MenuStripBackground { get; set; }

        public Color MenuItemBorderColor { get; set; }

        public Color MenuItemSelectedBackground { get; set; }

        public Color MenuItemPressedBackground { get; set; }

        /// <summary>
        /// The menu strip gradient is flat MenuStripBackground, but MenuItemSelected itself comes
        /// from the static BackgroundHighlightColor rather than MenuItemSelectedBackground.
        /// </summary>
        [JsonIgnore]
        public override Color MenuStripGradientBegin
        {
            get { return MenuStripBackground; }
        }

        [JsonIgnore]
        public override Color MenuStripGradientEnd
        {
            get { return MenuStripBackground; }
        }

        [JsonIgnore]
        public override Color MenuItemSelected
        {
            get { return BackgroundHighlightColor; }
        }

        [JsonIgnore]
        public override Color MenuItemBorder
        {
            get { return MenuItemBorderColor; }
        }

        [JsonIgnore]
        public override Color MenuBorder
        {
            get { return BorderColor; }
        }

        [JsonIgnore]
        public override Color MenuItemSelectedGradientBegin
        {
            get { return MenuItemSelectedBackground; }
        }

        [JsonIgnore]
        public override Color MenuItemSelectedGradientEnd
        {
            get { return MenuItemSelectedBackground; }
        }

        [JsonIgnore]
        public override Color MenuItemPressedGradientBegin
        {
            get { return MenuItemPressedBackground; }
        }

        [JsonIgnore]
        public override Color MenuItemPressedGradientMiddle
        {
            get { return MenuItemPressedBackground; }
        }

        [JsonIgnore]
        public override Color MenuItemPressedGradientEnd
        {
            get { return MenuItemPressedBackground; }
        }

        /// <summary>
        /// Rafting containers use a single flat colour for both gradient ends.
        /// </summary>
        public Color RaftingContainerBackground { get; set; }

        [JsonIgnore]
        public override Color RaftingContainerGradientBegin
        {
            get { return RaftingContainerBackground; }
        }

        [JsonIgnore]
        public override Color RaftingContainerGradientEnd
        {
            get { return RaftingContainerBackground; }
        }

        //Menu Separator
        public Color SeparatorDarkColor { get; set; }

        /// <summary>
        /// The separator lines forward these two instance colours unchanged.
        /// </summary>
        public Color SeparatorLightColor { get; set; }

        [JsonIgnore]
        public override Color SeparatorDark
        {
            get { return SeparatorDarkColor; }
        }

        [JsonIgnore]
        public override Color SeparatorLight
        {
            get { return SeparatorLightColor; }
        }

        //Status Bar
        public Color StatusStripColor { get; set; }

        /// <summary>
        /// The status strip gradient is flat, using StatusStripColor at both ends.
        /// </summary>
        [JsonIgnore]
        public override Color StatusStripGradientBegin
        {
            get { return StatusStripColor; }
        }

        [JsonIgnore]
        public override Color StatusStripGradientEnd
        {
            get { return StatusStripColor; }
        }

        //Tool Strip
        public Color ToolStripBorderColor { get; set; }

        public Color ToolStripDropDownBackgroundColor { get; set; }

        public Color ToolStripBackground { get; set; }

        public Color ToolStripContentPanelBackground { get; set; }

        public Color ToolStripPanelBackground { get; set; }

        /// <summary>
        /// Tool strip members forward instance colours; note that ToolStripTextColor and
        /// ToolStripDropDownArrowColor are static colours, not these.
        /// </summary>
        [JsonIgnore]
        public override Color ToolStripBorder
        {
            get { return ToolStripBorderColor; }
        }

        [JsonIgnore]
        public override Color ToolStripDropDownBackground
        {
            get { return ToolStripDropDownBackgroundColor; }
        }

        [JsonIgnore]
        public override Color ToolStripGradientBegin
        {
            get { return ToolStripBackground; }
        }

        [JsonIgnore]
        public override Color ToolStripGradientMiddle
        {
            get { return ToolStripBackground; }
        }

        [JsonIgnore]
        public override Color ToolStripGradientEnd
        {
            get { return ToolStripBackground; }
        }

        [JsonIgnore]
        public override Color ToolStripContentPanelGradientBegin
        {
            get { return ToolStripContentPanelBackground; }
        }

        [JsonIgnore]
        public override Color ToolStripContentPanelGradientEnd
        {
            get { return ToolStripContentPanelBackground; }
        }

        [JsonIgnore]
        public override Color ToolStripPanelGradientBegin
        {
            get { return ToolStripPanelBackground; }
        }

        [JsonIgnore]
        public override Color ToolStripPanelGradientEnd
        {
            get { return ToolStripPanelBackground; }
        }

        //Overflow Button in Tool Strip
        public Color OverflowButtonColor { get; set; }

        /// <summary>
        /// The overflow button gradient is flat in all three positions.
        /// </summary>
        [JsonIgnore]
        public override Color OverflowButtonGradientBegin
        {
            get { return OverflowButtonColor; }
        }

        [JsonIgnore]
        public override Color OverflowButtonGradientMiddle
        {
            get { return OverflowButtonColor; }
        }

        [JsonIgnore]
        public override Color OverflowButtonGradientEnd
        {
            get { return OverflowButtonColor; }
        }   

        //DockPanel
        public Color DockAutoHideStripBackgroundColor { get; set; }

        /// <summary>
        /// Dock colours are per-instance values that GeneratePensAndBrushes turns into the dock
        /// pens and brushes; those exist only for the table they were built on.
        /// </summary>
        public Color DockAutoHideTabBackgroundColor { get; set; }

        public Color DockAutoHideTabTextColor { get; set; }

        public Color DockContentBackgroundColor { get; set; }

        public Color DockDockPanelBackgroundColor { get; set; }

        public Color DockDocumentTabActiveBackgroundColor { get; set; }

        public Color DockDocumentTabInactiveBackgroundColor { get; set; }

        public Color DockDocumentWindowBorderColor { get; set; }

        public Color DragOutline { get; set; }

        public Color DragOutlineForeColor { get; set; }
        
        public Color DockDocumentTabActiveTextColor { get; set; }

        public Color DockDocumentTabBackgroundColor { get; set; }

        public Color DockDocumentTabInactiveTextColor { get; set; }

        /// <summary>
        /// Excluded from JSON, so a loaded style keeps the value the constructor copied from
        /// SplitterBackgroundColor at creation time.
        /// </summary>
        [JsonIgnore]
        public Color DockSplitterBackgroundColor { get; set; }

        public Color DockToolWindowCaptionActiveBackgroundBeginColor { get; set; }

        public Color DockToolWindowCaptionActiveBackgroundEndColor { get; set; }

        public Color DockToolWindowCaptionActiveCaptionTextColor { get; set; }

        public Color DockToolWindowCaptionInactiveBackgroundColor { get; set; }

        public Color DockToolWindowCaptionInactiveCaptionTextColor { get; set; }

        public Color DockToolWindowTabActiveTextColor { get; set; }

        public Color DockToolWindowTabInactiveTextColor { get; set; }

        public Color DockToolWindowTabsBackgroundColor { get; set; }

        [JsonIgnore]
        public Brush DockAutoHideTabBackgroundBrush { get; set; }
        /// <summary>
        /// Like the other dock border pens, this refers to the shared BorderPen rather than owning
        /// a pen of its own.
        /// </summary>
        [JsonIgnore]
        public Pen DockAutoHideTabBorderPen { get; set; }
        [JsonIgnore]
        public Brush DockAutoHideTabTextBrush { get; set; }
        [JsonIgnore]
        public Pen DockAutoHideWindowBorderDarkPen { get; set; }
        [JsonIgnore]
        public Pen DockAutoHideWindowBorderLightPen { get; set; }
        [JsonIgnore]
        public Pen DockAutoHideWindowBorderPen { get; set; }
        [JsonIgnore]
        public Brush DockDockPanelBackgroundBrush { get; set; }
        [JsonIgnore]
        public Brush DockDocumentTabActiveBackgroundBrush { get; set; }
        [JsonIgnore]
        public Pen DockDocumentTabActiveBorderPen { get; set; }
        [JsonIgnore]
        public Brush DockDocumentTabInactiveBackgroundBrush { get; set; }
        [JsonIgnore]
        public Pen DockDocumentTabInactiveBorderPen { get; set; }
        [JsonIgnore]
        public Pen DockDocumentWindowBorderPen { get; set; }
        [JsonIgnore]
        public Pen DockSplitterBorderDarkPen { get; set; }
        [JsonIgnore]
        public Pen DockSplitterBorderPen { get; set; }
        [JsonIgnore]
        public Brush DockToolWindowTabActiveBackgroundBrush { get; set; }
        [JsonIgnore]
        public Pen DockToolWindowTabBorderPen { get; set; }

        #endregion
    }
}
