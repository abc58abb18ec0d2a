#pragma warning disable 1591

namespace CompiledAvaloniaXaml {
    public partial class XamlStyleBuilders {
        
        /// <summary>
        /// Appends the cashier styles in a fixed order to the collection passed in, after whatever
        /// it already holds. Each call creates new Style instances, so calling it twice on one
        /// collection adds a second set of ten.
        /// </summary>
        public static void PopulateCashierStyle(global::System.IServiceProvider c, global::Avalonia.Styling.Styles e) {
            // Only the two FontFamily setters below use this URI, as the base against which their
            // font source is resolved.
            global::System.Uri baseUri = new global::System.Uri("avares://POS/Styles/CashierStyle.axaml");
            
            global::Avalonia.Styling.Style viewboxStyle = new global::Avalonia.Styling.Style();
            // OfType matches controls whose style key is exactly Viewbox, not subclasses.
            // Stretch.Uniform scales the child to fit while keeping its aspect ratio.
            viewboxStyle.Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Viewbox));
            viewboxStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Viewbox.StretchProperty,
                Value = global::Avalonia.Media.Stretch.Uniform});
            e.Add(viewboxStyle);
            
            global::Avalonia.Styling.Style borderStyle = new global::Avalonia.Styling.Style();
            // Gives every Border matched by exact type a one-unit edge on all four sides. A Border
            // that sets BorderBrush or BorderThickness locally keeps its own value, because local
            // values outrank style setters.
            borderStyle.Selector = global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Border));
            borderStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Border.BorderBrushProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FF666666", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            borderStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Border.BorderThicknessProperty,
                Value = new global::Avalonia.Thickness(1.0, 1.0, 1.0, 1.0)});
            e.Add(borderStyle);
            
            global::Avalonia.Styling.Style downPanelStyle = new global::Avalonia.Styling.Style();
            // Matches a control whose exact type is Panel and that carries the pnl_down_style
            // class. Derived panels such as Grid or StackPanel with the same class are not matched
            // by OfType.
            downPanelStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_down_style");
            downPanelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Panel.BackgroundProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FFD4D0C8", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            downPanelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.MarginProperty,
                Value = new global::Avalonia.Thickness(3.0, 3.0, 3.0, 3.0)});
            e.Add(downPanelStyle);
            
            global::Avalonia.Styling.Style downPanelLabelStyle = new global::Avalonia.Styling.Style();
            // Read inside out: a Panel with class pnl_down_style, then a Label at any depth below
            // it. The content alignment setters center the label's content inside the label, not
            // the label inside its parent.
            downPanelLabelStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_down_style")), typeof(global::Avalonia.Controls.Label));
            downPanelLabelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Center});
            downPanelLabelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Center});
            downPanelLabelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.FontFamilyProperty,
                Value = new global::Avalonia.Media.FontFamily(baseUri, "avares://FrontLightning.Common/Assets/Fonts/arial-fonts#Arial, Liberation Sans")});
            e.Add(downPanelLabelStyle);
            
            global::Avalonia.Styling.Style downPanelTextStyle = new global::Avalonia.Styling.Style();
            // TextBlock is not a ContentControl, so this style centers the TextBlock itself and
            // adds 3 units of padding above and below instead of setting content alignment.
            downPanelTextStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_down_style")), typeof(global::Avalonia.Controls.TextBlock));
            downPanelTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Center});
            downPanelTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Center});
            // Left and right padding stay at zero. Only the vertical spacing grows, by 3 above and
            // 3 below the text.
            downPanelTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.TextBlock.PaddingProperty,
                Value = new global::Avalonia.Thickness(0.0, 3.0, 0.0, 3.0)});
            downPanelTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.TextBlock.FontFamilyProperty,
                Value = new global::Avalonia.Media.FontFamily(baseUri, "avares://FrontLightning.Common/Assets/Fonts/arial-fonts#Arial, Liberation Sans")});
            e.Add(downPanelTextStyle);
            
            global::Avalonia.Styling.Style countLabelStyle = new global::Avalonia.Styling.Style();
            // Adds the lb_count class on top of the descendant-label selector above. Because this
            // style comes later, it overrides only the vertical content alignment. For example, a
            // Label with class lb_count inside the down panel ends with vertical Top and
            // horizontal Center, and it still gets the font family from the earlier style.
            countLabelStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_down_style")), typeof(global::Avalonia.Controls.Label)), "lb_count");
            countLabelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Top});
            e.Add(countLabelStyle);
            
            global::Avalonia.Styling.Style countTextStyle = new global::Avalonia.Styling.Style();
            // The same override for TextBlocks. A TextBlock with lb_count inside the down panel
            // gets vertical Top from here, while its horizontal Center, its padding and its font
            // family still come from the earlier descendant-TextBlock style.
            countTextStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_down_style")), typeof(global::Avalonia.Controls.TextBlock)), "lb_count");
            countTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Top});
            e.Add(countTextStyle);
            
            global::Avalonia.Styling.Style buttonImageStyle = new global::Avalonia.Styling.Style();
            // Or combines two selectors so that one style applies to either exact type. Buttons
            // and Images then fill the space their parent gives them in both directions.
            buttonImageStyle.Selector = global::Avalonia.Styling.Selectors.Or(new global::System.Collections.Generic.List<global::Avalonia.Styling.Selector>() {global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Button)), global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Image))});
            buttonImageStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Stretch});
            buttonImageStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Stretch});
            e.Add(buttonImageStyle);
            
            global::Avalonia.Styling.Style redLabelStyle = new global::Avalonia.Styling.Style();
            // Labels with the red class take their foreground from this brush. The next style
            // repeats the same brush for TextBlocks, since the Label selector does not reach
            // TextBlocks.
            redLabelStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Label)), "red");
            redLabelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.ForegroundProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FFFF0000", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            e.Add(redLabelStyle);
            
            global::Avalonia.Styling.Style redTextStyle = new global::Avalonia.Styling.Style();
            redTextStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.TextBlock)), "red");
            redTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.TextBlock.ForegroundProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FFFF0000", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            e.Add(redTextStyle);
        }
        
        /// <summary>
        /// Returns a new collection that holds only the cashier styles, in the order
        /// PopulateCashierStyle adds them.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildCashierStyle(global::System.IServiceProvider c) {
            global::Avalonia.Styling.Styles e = new global::Avalonia.Styling.Styles();
            PopulateCashierStyle(c, e);
            return e;
        }
        
        
        /// <summary>
        /// Appends the check styles in a fixed order to the collection passed in. Like the cashier
        /// version, repeated calls on one collection add duplicate sets.
        /// </summary>
        public static void PopulateCheckStyle(global::System.IServiceProvider c, global::Avalonia.Styling.Styles e) {
            global::Avalonia.Styling.Style infoLabelStyle = new global::Avalonia.Styling.Style();
            // Centers the content of any Label nested at any depth under a Panel that has the
            // pnl_info class.
            infoLabelStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_info")), typeof(global::Avalonia.Controls.Label));
            infoLabelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.ContentControl.HorizontalContentAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Center});
            infoLabelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.ContentControl.VerticalContentAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Center});
            e.Add(infoLabelStyle);
            
            global::Avalonia.Styling.Style infoButtonStyle = new global::Avalonia.Styling.Style();
            // Buttons nested under a pnl_info panel stretch to fill their slot in both directions.
            infoButtonStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_info")), typeof(global::Avalonia.Controls.Button));
            infoButtonStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.HorizontalAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Stretch});
            infoButtonStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.VerticalAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Stretch});
            e.Add(infoButtonStyle);
            
            global::Avalonia.Styling.Style infoPanelStyle = new global::Avalonia.Styling.Style();
            // Sets the background of the pnl_info panel itself. Its hex value matches the
            // down-panel background in the cashier styles.
            infoPanelStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_info");
            infoPanelStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Panel.BackgroundProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FFD4D0C8", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            e.Add(infoPanelStyle);
            
            global::Avalonia.Styling.Style controlBorderStyle = new global::Avalonia.Styling.Style();
            // Unlike the cashier Border style, this one only reaches Borders that carry the
            // br_cntrl class. It sets the same brush and thickness values.
            controlBorderStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Border)), "br_cntrl");
            controlBorderStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Border.BorderBrushProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FF666666", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            controlBorderStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Border.BorderThicknessProperty,
                Value = new global::Avalonia.Thickness(1.0, 1.0, 1.0, 1.0)});
            e.Add(controlBorderStyle);
            
            global::Avalonia.Styling.Style checkTextStyle = new global::Avalonia.Styling.Style();
            // TextBlocks at any depth under a pnl_check panel are drawn bold, and their font size
            // comes from the binding set up next.
            checkTextStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Panel)), "pnl_check")), typeof(global::Avalonia.Controls.TextBlock));
            checkTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.TextBlock.FontWeightProperty,
                Value = global::Avalonia.Media.FontWeight.Bold});
            global::Avalonia.Styling.Setter fontSizeSetter = new global::Avalonia.Styling.Setter();
            fontSizeSetter.Property = global::Avalonia.Controls.TextBlock.FontSizeProperty;
            // The font size is a binding rather than a fixed number. Each matched TextBlock gets
            // its own binding that looks up its ancestor chain for the nearest element of the
            // IStylesWindow type and reads its ScaleMaxCheck property, so the text size follows
            // that value.
            fontSizeSetter.Value = new global::Avalonia.Data.Binding("ScaleMaxCheck") {
                RelativeSource = new global::Avalonia.Data.RelativeSource(global::Avalonia.Data.RelativeSourceMode.FindAncestor) {
                    AncestorType = typeof(global::POS.Views.Interfaces.IStylesWindow)}};
            checkTextStyle.Add(fontSizeSetter);
            e.Add(checkTextStyle);
            
            global::Avalonia.Styling.Style infosTextStyle = new global::Avalonia.Styling.Style();
            // Name matches the element's Name, here a StackPanel named rptInfos. Its descendant
            // TextBlocks lose any margin and get 5 units of left padding only.
            infosTextStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.StackPanel)), "rptInfos")), typeof(global::Avalonia.Controls.TextBlock));
            infosTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.MarginProperty,
                Value = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)});
            infosTextStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.TextBlock.PaddingProperty,
                Value = new global::Avalonia.Thickness(5.0, 0.0, 0.0, 0.0)});
            e.Add(infosTextStyle);
            
            global::Avalonia.Styling.Style buttonPresenterStyle = new global::Avalonia.Styling.Style();
            // Template moves the match into the Button's control template. The selector therefore
            // targets the ContentPresenter named PART_ContentPresenter inside each Button's
            // template, rather than any presenter in the logical tree.
            buttonPresenterStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Template(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Button))), typeof(global::Avalonia.Controls.Presenters.ContentPresenter)), "PART_ContentPresenter");
            buttonPresenterStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Layout.Layoutable.MarginProperty,
                Value = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)});
            buttonPresenterStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.PaddingProperty,
                Value = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)});
            // Zeroing margin, padding and border thickness together removes all inset around the
            // button content. The two alignment setters that follow then center the content within
            // the presenter.
            buttonPresenterStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.BorderThicknessProperty,
                Value = new global::Avalonia.Thickness(0.0, 0.0, 0.0, 0.0)});
            buttonPresenterStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.VerticalContentAlignmentProperty,
                Value = global::Avalonia.Layout.VerticalAlignment.Center});
            buttonPresenterStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Presenters.ContentPresenter.HorizontalContentAlignmentProperty,
                Value = global::Avalonia.Layout.HorizontalAlignment.Center});
            e.Add(buttonPresenterStyle);
            
            global::Avalonia.Styling.Style strikethroughBorderStyle = new global::Avalonia.Styling.Style();
            // Read inside out: a StackPanel named lsbCheck, then any StackPanel below it, then a
            // Panel with the pnl_strikethrough class below that, then any Border inside. Only the
            // brush is set here, so the border thickness must come from elsewhere for a line to
            // show.
            strikethroughBorderStyle.Selector = global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.OfType(global::Avalonia.Styling.Selectors.Descendant(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.StackPanel)), "lsbCheck")), typeof(global::Avalonia.Controls.StackPanel))), typeof(global::Avalonia.Controls.Panel)), "pnl_strikethrough")), typeof(global::Avalonia.Controls.Border));
            strikethroughBorderStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Border.BorderBrushProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FF666666", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            e.Add(strikethroughBorderStyle);
            
            global::Avalonia.Styling.Style containerHoverStyle = new global::Avalonia.Styling.Style();
            // A class name that starts with a colon is a pseudo-class. This background applies
            // only while the pointer is over the Border named brConteiner and drops away when the
            // pointer leaves.
            containerHoverStyle.Selector = global::Avalonia.Styling.Selectors.Class(global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.Border)), "brConteiner"), ":pointerover");
            containerHoverStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Border.BackgroundProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FFBFBCB4", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            e.Add(containerHoverStyle);
            
            global::Avalonia.Styling.Style checkScrollStyle = new global::Avalonia.Styling.Style();
            // Sets the background of the ScrollViewer named svCheck, using the same hex value as
            // the pnl_info background.
            checkScrollStyle.Selector = global::Avalonia.Styling.Selectors.Name(global::Avalonia.Styling.Selectors.OfType(null, typeof(global::Avalonia.Controls.ScrollViewer)), "svCheck");
            checkScrollStyle.Add(new global::Avalonia.Styling.Setter {
                Property = global::Avalonia.Controls.Primitives.TemplatedControl.BackgroundProperty,
                Value = new global::Avalonia.Media.Immutable.ImmutableSolidColorBrush(uint.Parse("FFD4D0C8", global::System.Globalization.NumberStyles.AllowHexSpecifier))});
            e.Add(checkScrollStyle);
        }
        
        /// <summary>
        /// Returns a new collection that holds only the check styles, in the order
        /// PopulateCheckStyle adds them.
        /// </summary>
        public static global::Avalonia.Styling.Styles BuildCheckStyle(global::System.IServiceProvider c) {
            global::Avalonia.Styling.Styles e = new global::Avalonia.Styling.Styles();
            PopulateCheckStyle(c, e);
            return e;
        }
    }
}
#pragma warning restore 1591
