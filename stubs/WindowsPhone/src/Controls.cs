// Stand-in for the Windows Phone runtime, not the real thing: the controls the code and its XAML use.
// Plain: children, content, items, text, selection, clicks; no control templates, layout or drawing
// (an item container shows its data through the ItemTemplate when code looks into it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }
    public enum SelectionMode { Single, Multiple, Extended }
    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }
    public enum ClickMode { Release, Press, Hover }
    public enum CharacterCasing { Normal, Lower, Upper }

    /// <summary>Children of a panel; adding makes the panel their parent.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;
        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            if (item == null) throw new ArgumentNullException("item");
            base.InsertItem(index, item);
            FrameworkElement.Adopt(owner, item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            FrameworkElement.Orphan(owner, this[index]);
            base.SetItem(index, item);
            FrameworkElement.Adopt(owner, item);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            FrameworkElement.Orphan(owner, item);
        }

        protected override void ClearItems()
        {
            UIElement[] items = this.ToArray();
            base.ClearItems();
            foreach (UIElement item in items) FrameworkElement.Orphan(owner, item);
        }
    }

    [System.Windows.Markup.ContentProperty("Children")]
    public abstract class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel), null);
        private readonly UIElementCollection children;

        protected Panel() { children = new UIElementCollection(this); }

        public UIElementCollection Children { get { return children; } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }

        internal override IEnumerable<UIElement> LogicalChildren { get { return children.ToArray(); } }
    }

    public class StackPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(StackPanel), new PropertyMetadata(Orientation.Vertical));
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
    }

    public class VirtualizingStackPanel : StackPanel
    {
        public static readonly DependencyProperty VirtualizationModeProperty = DependencyProperty.RegisterAttached("VirtualizationMode", typeof(VirtualizationMode), typeof(VirtualizingStackPanel), null);
        public static VirtualizationMode GetVirtualizationMode(DependencyObject element) { return (VirtualizationMode)element.GetValue(VirtualizationModeProperty); }
        public static void SetVirtualizationMode(DependencyObject element, VirtualizationMode value) { element.SetValue(VirtualizationModeProperty, value); }
    }

    public enum VirtualizationMode { Standard, Recycling }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), null);
        public static double GetLeft(UIElement element) { return (double)element.GetValue(LeftProperty); }
        public static void SetLeft(UIElement element, double length) { element.SetValue(LeftProperty, length); }
        public static double GetTop(UIElement element) { return (double)element.GetValue(TopProperty); }
        public static void SetTop(UIElement element, double length) { element.SetValue(TopProperty, length); }
        public static int GetZIndex(UIElement element) { return (int)element.GetValue(ZIndexProperty); }
        public static void SetZIndex(UIElement element, int value) { element.SetValue(ZIndexProperty, value); }
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));
        public static readonly DependencyProperty ColumnSpanProperty = DependencyProperty.RegisterAttached("ColumnSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public Grid()
        {
            RowDefinitions = new List<RowDefinition>();
            ColumnDefinitions = new List<ColumnDefinition>();
        }

        public List<RowDefinition> RowDefinitions { get; private set; }
        public List<ColumnDefinition> ColumnDefinitions { get; private set; }

        public static int GetRow(FrameworkElement element) { return (int)element.GetValue(RowProperty); }
        public static void SetRow(FrameworkElement element, int value) { element.SetValue(RowProperty, value); }
        public static int GetColumn(FrameworkElement element) { return (int)element.GetValue(ColumnProperty); }
        public static void SetColumn(FrameworkElement element, int value) { element.SetValue(ColumnProperty, value); }
        public static int GetRowSpan(FrameworkElement element) { return (int)element.GetValue(RowSpanProperty); }
        public static void SetRowSpan(FrameworkElement element, int value) { element.SetValue(RowSpanProperty, value); }
        public static int GetColumnSpan(FrameworkElement element) { return (int)element.GetValue(ColumnSpanProperty); }
        public static void SetColumnSpan(FrameworkElement element, int value) { element.SetValue(ColumnSpanProperty, value); }
    }

    public sealed class RowDefinition : DependencyObject
    {
        public RowDefinition() { Height = new GridLength(1, GridUnitType.Star); }
        public GridLength Height { get; set; }
        public double MinHeight { get; set; }
        public double MaxHeight { get; set; }
    }

    public sealed class ColumnDefinition : DependencyObject
    {
        public ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star); }
        public GridLength Width { get; set; }
        public double MinWidth { get; set; }
        public double MaxWidth { get; set; }
    }

    [System.Windows.Markup.ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Border), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Border), null);
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Border), null);
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(Border), null);
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(Border), null);
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), new PropertyMetadata(OnChildChanged));

        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
        public CornerRadius CornerRadius { get { return (CornerRadius)GetValue(CornerRadiusProperty); } set { SetValue(CornerRadiusProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public UIElement Child { get { return (UIElement)GetValue(ChildProperty); } set { SetValue(ChildProperty, value); } }

        internal override IEnumerable<UIElement> LogicalChildren { get { if (Child != null) yield return Child; } }

        private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement.Orphan(d, e.OldValue);
            FrameworkElement.Adopt(d, e.NewValue);
        }
    }

    [System.Windows.Markup.ContentProperty("Inlines")]
    public sealed class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata("", OnTextChanged));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextBlock), new PropertyMetadata(20.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TextBlock), null);
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextBlock), null);
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(TextBlock), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextBlock), null);
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBlock), new PropertyMetadata(TextWrapping.NoWrap));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TextBlock), new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty TextTrimmingProperty = DependencyProperty.Register("TextTrimming", typeof(TextTrimming), typeof(TextBlock), null);
        public static readonly DependencyProperty TextDecorationsProperty = DependencyProperty.Register("TextDecorations", typeof(TextDecorationCollection), typeof(TextBlock), null);
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(TextBlock), null);
        public static readonly DependencyProperty LineHeightProperty = DependencyProperty.Register("LineHeight", typeof(double), typeof(TextBlock), null);
        private readonly Documents.InlineCollection inlines;
        private bool syncing;

        public TextBlock() { inlines = new Documents.InlineCollection(this); }

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public FontStyle FontStyle { get { return (FontStyle)GetValue(FontStyleProperty); } set { SetValue(FontStyleProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public TextTrimming TextTrimming { get { return (TextTrimming)GetValue(TextTrimmingProperty); } set { SetValue(TextTrimmingProperty, value); } }
        public TextDecorationCollection TextDecorations { get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); } set { SetValue(TextDecorationsProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public double LineHeight { get { return (double)GetValue(LineHeightProperty); } set { SetValue(LineHeightProperty, value); } }
        public Documents.InlineCollection Inlines { get { return inlines; } }

        internal override IEnumerable<DependencyObject> InheritanceChildren { get { return base.InheritanceChildren.Concat(inlines.Cast<DependencyObject>()).ToArray(); } }

        /// <summary>Text is the runs' text joined, when the block has runs.</summary>
        internal void SyncFromInlines()
        {
            if (syncing) return;
            syncing = true;
            try { Text = string.Concat(inlines.Select(i => i.TextCore)); }
            finally { syncing = false; }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = (TextBlock)d;
            if (tb.syncing) return;
            tb.syncing = true;
            // Setting Text leaves Inlines empty in this stub, whereas in Silverlight the new text
            // shows up in Inlines as a single Run.
            try { tb.inlines.Clear(); }
            finally { tb.syncing = false; }
        }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public class Control : FrameworkElement
    {
        /// <summary>
        /// IsEnabled is a plain per-control value here: disabling a panel or parent control leaves
        /// the controls inside it enabled, whereas in Silverlight a disabled parent makes its
        /// descendant controls report IsEnabled false too.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true, OnIsEnabledChanged));
        public static readonly DependencyProperty IsTabStopProperty = DependencyProperty.Register("IsTabStop", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Control), null);
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(Control), new PropertyMetadata(20.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(Control), null);
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(Control), null);
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(Control), null);
        public static readonly DependencyProperty PaddingProperty = DependencyProperty.Register("Padding", typeof(Thickness), typeof(Control), null);
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(Control), null);
        public static readonly DependencyProperty VerticalContentAlignmentProperty = DependencyProperty.Register("VerticalContentAlignment", typeof(VerticalAlignment), typeof(Control), null);
        public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), null);

        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        public bool IsTabStop { get { return (bool)GetValue(IsTabStopProperty); } set { SetValue(IsTabStopProperty, value); } }
        public Brush Background { get { return (Brush)GetValue(BackgroundProperty); } set { SetValue(BackgroundProperty, value); } }
        public Brush Foreground { get { return (Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public Brush BorderBrush { get { return (Brush)GetValue(BorderBrushProperty); } set { SetValue(BorderBrushProperty, value); } }
        public Thickness BorderThickness { get { return (Thickness)GetValue(BorderThicknessProperty); } set { SetValue(BorderThicknessProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontFamily FontFamily { get { return (FontFamily)GetValue(FontFamilyProperty); } set { SetValue(FontFamilyProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public FontStyle FontStyle { get { return (FontStyle)GetValue(FontStyleProperty); } set { SetValue(FontStyleProperty, value); } }
        public Thickness Padding { get { return (Thickness)GetValue(PaddingProperty); } set { SetValue(PaddingProperty, value); } }
        public HorizontalAlignment HorizontalContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); } set { SetValue(HorizontalContentAlignmentProperty, value); } }
        public VerticalAlignment VerticalContentAlignment { get { return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty); } set { SetValue(VerticalContentAlignmentProperty, value); } }
        public ControlTemplate Template { get { return (ControlTemplate)GetValue(TemplateProperty); } set { SetValue(TemplateProperty, value); } }

        protected object DefaultStyleKey { get; set; }

        public event DependencyPropertyChangedEventHandler IsEnabledChanged;

        private Dictionary<string, DependencyObject> templateParts;

        /// <summary>
        /// No control templates here: a control whose class declares [TemplatePart]s gets, once, each
        /// part as a plain element of its type (a list's ScrollViewer holds an ItemsPresenter), then
        /// OnApplyTemplate. Other controls apply nothing.
        /// </summary>
        public bool ApplyTemplate()
        {
            if (templateParts != null) return false;
            var declared = GetType().GetCustomAttributes(typeof(TemplatePartAttribute), true).Cast<TemplatePartAttribute>().ToList();
            if (declared.Count == 0) return false;
            templateParts = new Dictionary<string, DependencyObject>();
            foreach (TemplatePartAttribute part in declared.Where(p => !templateParts.ContainsKey(p.Name)))
            {
                var made = (DependencyObject)Activator.CreateInstance(part.Type);
                var viewer = made as ScrollViewer;
                if (viewer != null && this is ItemsControl) viewer.PresentItems((ItemsControl)this);
                templateParts[part.Name] = made;
            }
            OnApplyTemplate();
            return true;
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            DependencyObject part;
            return templateParts != null && templateParts.TryGetValue(childName, out part) ? part : null;
        }

        /// <summary>The ScrollViewer part of the applied template, or null.</summary>
        internal ScrollViewer TemplateScrollViewer { get { return templateParts == null ? null : templateParts.Values.OfType<ScrollViewer>().FirstOrDefault(); } }

        /// <summary>Gives the control the focus (the previously focused control loses it).</summary>
        public bool Focus()
        {
            // Only IsEnabled and Visibility are checked; Silverlight also refuses focus to a
            // control whose IsTabStop is false or that is not in the live visual tree.
            if (!IsEnabled || Visibility != Visibility.Visible) return false;
            FocusManager.SetFocus(this);
            return true;
        }

        protected virtual void OnGotFocus(RoutedEventArgs e) { }
        protected virtual void OnLostFocus(RoutedEventArgs e) { }
        protected virtual void OnKeyDown(KeyEventArgs e) { }
        protected virtual void OnKeyUp(KeyEventArgs e) { }
        protected virtual void OnMouseEnter(MouseEventArgs e) { }
        protected virtual void OnMouseLeave(MouseEventArgs e) { }
        protected virtual void OnMouseMove(MouseEventArgs e) { }
        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
        protected virtual void OnManipulationStarted(ManipulationStartedEventArgs e) { }
        protected virtual void OnManipulationDelta(ManipulationDeltaEventArgs e) { }
        protected virtual void OnManipulationCompleted(ManipulationCompletedEventArgs e) { }
        protected virtual void OnTap(GestureEventArgs e) { }

        internal override void RaiseGotFocus(RoutedEventArgs e) { OnGotFocus(e); base.RaiseGotFocus(e); }
        internal override void RaiseLostFocus(RoutedEventArgs e) { OnLostFocus(e); base.RaiseLostFocus(e); }
        internal override void RaiseKeyDown(KeyEventArgs e) { OnKeyDown(e); base.RaiseKeyDown(e); }
        internal override void RaiseKeyUp(KeyEventArgs e) { OnKeyUp(e); base.RaiseKeyUp(e); }
        internal override void RaiseMouseEnter(MouseEventArgs e) { OnMouseEnter(e); base.RaiseMouseEnter(e); }
        internal override void RaiseMouseLeave(MouseEventArgs e) { OnMouseLeave(e); base.RaiseMouseLeave(e); }
        internal override void RaiseMouseMove(MouseEventArgs e) { OnMouseMove(e); base.RaiseMouseMove(e); }
        internal override void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { OnMouseLeftButtonDown(e); base.RaiseMouseLeftButtonDown(e); }
        internal override void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { OnMouseLeftButtonUp(e); base.RaiseMouseLeftButtonUp(e); }
        internal override void RaiseManipulationStarted(ManipulationStartedEventArgs e) { OnManipulationStarted(e); base.RaiseManipulationStarted(e); }
        internal override void RaiseManipulationDelta(ManipulationDeltaEventArgs e) { OnManipulationDelta(e); base.RaiseManipulationDelta(e); }
        internal override void RaiseManipulationCompleted(ManipulationCompletedEventArgs e) { OnManipulationCompleted(e); base.RaiseManipulationCompleted(e); }
        internal override void RaiseTap(GestureEventArgs e) { OnTap(e); base.RaiseTap(e); }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var h = ((Control)d).IsEnabledChanged;
            if (h != null) h(d, e);
        }
    }

    public sealed class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    public sealed class ItemsPanelTemplate : FrameworkTemplate
    {
    }

    /// <summary>Where a list's template shows its items: a container for each (made as it is shown).</summary>
    public sealed class ItemsPresenter : FrameworkElement
    {
        private readonly ItemsControl owner;

        internal ItemsPresenter(ItemsControl owner) { this.owner = owner; }

        internal override IEnumerable<UIElement> LogicalChildren
        {
            get { return Enumerable.Range(0, owner.Items.Count).Select(i => owner.ItemContainerGenerator.ContainerFromIndex(i)).OfType<UIElement>().ToArray(); }
        }
    }

    /// <summary>Which control has the focus (one at a time).</summary>
    public static class FocusManager
    {
        private static Control focused;

        public static object GetFocusedElement() { return focused; }

        internal static void SetFocus(Control c)
        {
            if (ReferenceEquals(focused, c)) return;
            Control old = focused;
            focused = c;
            if (old != null) old.RaiseLostFocus(new RoutedEventArgs { OriginalSource = old });
            if (c != null) c.RaiseGotFocus(new RoutedEventArgs { OriginalSource = c });
        }

        internal static void ClearFocus() { SetFocus(null); }
    }

    [System.Windows.Markup.ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(OnContentChanged));
        /// <summary>
        /// ContentTemplate has no change callback, so a template set after the root was made is
        /// used only once Content changes and the old root is dropped; in Silverlight a new
        /// ContentTemplate is applied to the current content at once.
        /// </summary>
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), null);

        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        public DataTemplate ContentTemplate { get { return (DataTemplate)GetValue(ContentTemplateProperty); } set { SetValue(ContentTemplateProperty, value); } }

        private FrameworkElement templateRoot;

        internal override IEnumerable<UIElement> LogicalChildren { get { var u = Shown(this, Content, ContentTemplate, ref templateRoot); if (u != null) yield return u; } }

        /// <summary>
        /// What shows the content: the content itself when it is an element, else the root of the
        /// template, made on the first look with the content as DataContext.
        /// </summary>
        internal static UIElement Shown(FrameworkElement owner, object content, DataTemplate template, ref FrameworkElement templateRoot)
        {
            if (content is UIElement) return (UIElement)content;
            if (templateRoot == null && content != null && template != null)
            {
                templateRoot = template.LoadContent() as FrameworkElement;
                if (templateRoot != null) { templateRoot.DataContext = content; FrameworkElement.Adopt(owner, templateRoot); }
            }
            return templateRoot;
        }

        protected virtual void OnContentChanged(object oldContent, object newContent) { }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement.Orphan(d, ((ContentControl)d).templateRoot);
            ((ContentControl)d).templateRoot = null;
            FrameworkElement.Orphan(d, e.OldValue);
            FrameworkElement.Adopt(d, e.NewValue);
            ((ContentControl)d).OnContentChanged(e.OldValue, e.NewValue);
        }
    }

    [System.Windows.Markup.ContentProperty("Content")]
    public class ContentPresenter : FrameworkElement
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), new PropertyMetadata(OnContentChanged));
        public object Content { get { return GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }
        /// <summary>
        /// ContentTemplate is a plain property here, so changing it keeps the already-made root
        /// until Content changes; in Silverlight it is a dependency property and the new template
        /// takes effect right away.
        /// </summary>
        public DataTemplate ContentTemplate { get; set; }

        private FrameworkElement templateRoot;

        internal override IEnumerable<UIElement> LogicalChildren { get { var u = ContentControl.Shown(this, Content, ContentTemplate, ref templateRoot); if (u != null) yield return u; } }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement.Orphan(d, ((ContentPresenter)d).templateRoot);
            ((ContentPresenter)d).templateRoot = null;
            FrameworkElement.Orphan(d, e.OldValue);
            FrameworkElement.Adopt(d, e.NewValue);
        }
    }

    [System.Windows.Markup.ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), new PropertyMetadata(OnContentChanged));

        public UIElement Content { get { return (UIElement)GetValue(ContentProperty); } set { SetValue(ContentProperty, value); } }

        internal override IEnumerable<UIElement> LogicalChildren { get { if (Content != null) yield return Content; } }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement.Orphan(d, e.OldValue);
            FrameworkElement.Adopt(d, e.NewValue);
        }
    }

    public class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), new PropertyMetadata(OnSourceChanged));
        public static readonly DependencyProperty StretchProperty = DependencyProperty.Register("Stretch", typeof(Stretch), typeof(Image), new PropertyMetadata(Stretch.Uniform));

        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public Stretch Stretch { get { return (Stretch)GetValue(StretchProperty); } set { SetValue(StretchProperty, value); } }

        public event EventHandler<RoutedEventArgs> ImageOpened;
        /// <summary>
        /// ImageFailed is never raised in this stub, and ImageOpened fires only as described above;
        /// on the phone ImageFailed reports a source that cannot be downloaded or decoded.
        /// </summary>
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        /// <summary>A source that already holds image data counts as opened at once.</summary>
        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var bmp = e.NewValue as Media.Imaging.BitmapSource;
            var img = (Image)d;
            if (bmp != null && bmp.Data != null && img.ImageOpened != null)
                img.ImageOpened(img, new RoutedEventArgs { OriginalSource = img });
        }
    }

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata("", OnTextChanged));
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextBox), null);
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(TextBox), null);
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(TextBox), new PropertyMetadata(TextWrapping.NoWrap));
        public static readonly DependencyProperty TextAlignmentProperty = DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TextBox), new PropertyMetadata(TextAlignment.Left));
        public static readonly DependencyProperty AcceptsReturnProperty = DependencyProperty.Register("AcceptsReturn", typeof(bool), typeof(TextBox), null);
        public static readonly DependencyProperty InputScopeProperty = DependencyProperty.Register("InputScope", typeof(InputScope), typeof(TextBox), null);
        public static readonly DependencyProperty SelectionForegroundProperty = DependencyProperty.Register("SelectionForeground", typeof(Brush), typeof(TextBox), null);
        public static readonly DependencyProperty SelectionBackgroundProperty = DependencyProperty.Register("SelectionBackground", typeof(Brush), typeof(TextBox), null);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public bool IsReadOnly { get { return (bool)GetValue(IsReadOnlyProperty); } set { SetValue(IsReadOnlyProperty, value); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }
        public TextWrapping TextWrapping { get { return (TextWrapping)GetValue(TextWrappingProperty); } set { SetValue(TextWrappingProperty, value); } }
        public TextAlignment TextAlignment { get { return (TextAlignment)GetValue(TextAlignmentProperty); } set { SetValue(TextAlignmentProperty, value); } }
        public bool AcceptsReturn { get { return (bool)GetValue(AcceptsReturnProperty); } set { SetValue(AcceptsReturnProperty, value); } }
        public InputScope InputScope { get { return (InputScope)GetValue(InputScopeProperty); } set { SetValue(InputScopeProperty, value); } }
        public Brush SelectionForeground { get { return (Brush)GetValue(SelectionForegroundProperty); } set { SetValue(SelectionForegroundProperty, value); } }
        public Brush SelectionBackground { get { return (Brush)GetValue(SelectionBackgroundProperty); } set { SetValue(SelectionBackgroundProperty, value); } }

        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        /// <summary>
        /// SelectedText is always empty and SelectionChanged is never raised here, even after
        /// Select or SelectAll; in Silverlight SelectedText is the selected part of Text and
        /// selection changes raise SelectionChanged.
        /// </summary>
        public string SelectedText { get { return ""; } }
        public void Select(int start, int length) { SelectionStart = start; SelectionLength = length; }
        public void SelectAll() { Select(0, (Text ?? "").Length); }

        public event TextChangedEventHandler TextChanged;
        public event RoutedEventHandler SelectionChanged;

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tb = (TextBox)d;
            var h = tb.TextChanged;
            if (h != null) h(tb, new TextChangedEventArgs { OriginalSource = tb });
        }
    }

    public sealed class PasswordBox : Control
    {
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata("", OnPasswordChanged));
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register("MaxLength", typeof(int), typeof(PasswordBox), null);
        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register("PasswordChar", typeof(char), typeof(PasswordBox), new PropertyMetadata('●'));

        public string Password { get { return (string)GetValue(PasswordProperty); } set { SetValue(PasswordProperty, value); } }
        public int MaxLength { get { return (int)GetValue(MaxLengthProperty); } set { SetValue(MaxLengthProperty, value); } }
        public char PasswordChar { get { return (char)GetValue(PasswordCharProperty); } set { SetValue(PasswordCharProperty, value); } }

        public event RoutedEventHandler PasswordChanged;

        /// <summary>
        /// Empty in this stub; in Silverlight PasswordBox.SelectAll selects all of the entered
        /// characters.
        /// </summary>
        public void SelectAll() { }

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pb = (PasswordBox)d;
            var h = pb.PasswordChanged;
            if (h != null) h(pb, new RoutedEventArgs { OriginalSource = pb });
        }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public static readonly DependencyProperty NavigateUriProperty = DependencyProperty.Register("NavigateUri", typeof(Uri), typeof(HyperlinkButton), null);
        public Uri NavigateUri { get { return (Uri)GetValue(NavigateUriProperty); } set { SetValue(NavigateUriProperty, value); } }
        public string TargetName { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            var frame = Application.Current == null ? null : Application.Current.RootVisual as Microsoft.Phone.Controls.PhoneApplicationFrame;
            // Only relative URIs navigate, through the root frame; an absolute NavigateUri does
            // nothing here, whereas on the phone an absolute address with TargetName "_blank"
            // opens the web browser.
            if (NavigateUri != null && frame != null && !NavigateUri.IsAbsoluteUri)
                frame.Navigate(NavigateUri);
        }
    }

    public class CheckBox : ToggleButton
    {
    }

    public class RadioButton : ToggleButton
    {
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(RadioButton), null);
        public string GroupName { get { return (string)GetValue(GroupNameProperty); } set { SetValue(GroupNameProperty, value); } }

        /// <summary>
        /// Checking does not uncheck the other buttons of the same GroupName or parent here; in
        /// Silverlight checking a RadioButton unchecks the rest of its group.
        /// </summary>
        internal override void Toggle() { IsChecked = true; }
    }

    public class ProgressBar : RangeBase
    {
        public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressBar), null);
        public bool IsIndeterminate { get { return (bool)GetValue(IsIndeterminateProperty); } set { SetValue(IsIndeterminateProperty, value); } }
    }

    public class Slider : RangeBase
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Slider), new PropertyMetadata(Orientation.Horizontal));
        public Orientation Orientation { get { return (Orientation)GetValue(OrientationProperty); } set { SetValue(OrientationProperty, value); } }
    }

    public sealed class ScrollViewer : ContentControl
    {
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty = DependencyProperty.RegisterAttached("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollViewer), new PropertyMetadata(ScrollBarVisibility.Visible));
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty = DependencyProperty.RegisterAttached("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollViewer), new PropertyMetadata(ScrollBarVisibility.Disabled));
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(ScrollViewer), null);
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(ScrollViewer), null);
        public static readonly DependencyProperty ScrollableHeightProperty = DependencyProperty.Register("ScrollableHeight", typeof(double), typeof(ScrollViewer), null);
        public static readonly DependencyProperty ScrollableWidthProperty = DependencyProperty.Register("ScrollableWidth", typeof(double), typeof(ScrollViewer), null);

        public ScrollBarVisibility VerticalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); } set { SetValue(VerticalScrollBarVisibilityProperty, value); } }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); } set { SetValue(HorizontalScrollBarVisibilityProperty, value); } }
        public double VerticalOffset { get { return (double)GetValue(VerticalOffsetProperty); } }
        public double HorizontalOffset { get { return (double)GetValue(HorizontalOffsetProperty); } }
        public double ScrollableHeight { get { return (double)GetValue(ScrollableHeightProperty); } }
        public double ScrollableWidth { get { return (double)GetValue(ScrollableWidthProperty); } }
        public double ViewportHeight { get { return ActualHeight; } }
        public double ViewportWidth { get { return ActualWidth; } }
        public double ExtentHeight { get { return ActualHeight + ScrollableHeight; } }

        /// <summary>
        /// With no layout in this stub, ScrollableHeight is never set from content, so the offset
        /// is clamped against its default value; on the phone the limit is the measured extent of
        /// the content less the viewport.
        /// </summary>
        public void ScrollToVerticalOffset(double offset) { SetValue(VerticalOffsetProperty, Math.Max(0, Math.Min(offset, ScrollableHeight))); }
        public void ScrollToHorizontalOffset(double offset) { SetValue(HorizontalOffsetProperty, Math.Max(0, Math.Min(offset, ScrollableWidth))); }

        /// <summary>
        /// A list's ScrollViewer shows the list's items. The phone keeps the "ScrollStates" group
        /// (Scrolling, NotScrolling) on the root of the ScrollViewer's template, its first visual
        /// child: here that is the presenter of the items.
        /// </summary>
        internal void PresentItems(ItemsControl list)
        {
            var presenter = new ItemsPresenter(list);
            var states = new VisualStateGroup { Name = "ScrollStates" };
            states.States.Add(new VisualState { Name = "Scrolling" });
            states.States.Add(new VisualState { Name = "NotScrolling" });
            VisualStateManager.GetVisualStateGroups(presenter).Add(states);
            Content = presenter;
        }

        public static ScrollBarVisibility GetVerticalScrollBarVisibility(DependencyObject element) { return (ScrollBarVisibility)element.GetValue(VerticalScrollBarVisibilityProperty); }
        public static void SetVerticalScrollBarVisibility(DependencyObject element, ScrollBarVisibility value) { element.SetValue(VerticalScrollBarVisibilityProperty, value); }
        public static ScrollBarVisibility GetHorizontalScrollBarVisibility(DependencyObject element) { return (ScrollBarVisibility)element.GetValue(HorizontalScrollBarVisibilityProperty); }
        public static void SetHorizontalScrollBarVisibility(DependencyObject element, ScrollBarVisibility value) { element.SetValue(HorizontalScrollBarVisibilityProperty, value); }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems ?? new List<object>();
            AddedItems = addedItems ?? new List<object>();
        }
        public IList AddedItems { get; private set; }
        public IList RemovedItems { get; private set; }
    }

    /// <summary>
    /// The items of an ItemsControl: its own list, or a view of ItemsSource read through Count and the
    /// indexer (never its enumerator), following INotifyCollectionChanged.
    /// </summary>
    public sealed class ItemCollection : IList, INotifyCollectionChanged
    {
        private readonly ItemsControl owner;
        private readonly List<object> own = new List<object>();
        private IEnumerable source;

        internal ItemCollection(ItemsControl owner) { this.owner = owner; }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        internal void SetSource(IEnumerable newSource)
        {
            source = newSource;
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        internal bool HasSource { get { return source != null; } }

        internal void Raise(NotifyCollectionChangedEventArgs e)
        {
            var h = CollectionChanged;
            if (h != null) h(this, e);
            if (owner != null) owner.ItemsChangedCore(e);
        }

        private IList SourceList
        {
            get
            {
                var list = source as IList;
                if (list != null || source == null) return list;
                return source.Cast<object>().ToList();
            }
        }

        public int Count { get { return source != null ? SourceList.Count : own.Count; } }

        public object this[int index]
        {
            get { return source != null ? SourceList[index] : own[index]; }
            set
            {
                CheckOwn();
                object old = own[index];
                own[index] = value;
                FrameworkElement.Orphan(owner, old);
                FrameworkElement.Adopt(owner, value);
                Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index));
            }
        }

        public int Add(object value)
        {
            CheckOwn();
            own.Add(value);
            FrameworkElement.Adopt(owner, value);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, own.Count - 1));
            return own.Count - 1;
        }

        public void Insert(int index, object value)
        {
            CheckOwn();
            own.Insert(index, value);
            FrameworkElement.Adopt(owner, value);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, value, index));
        }

        public void Remove(object value)
        {
            int i = IndexOf(value);
            if (i >= 0) RemoveAt(i);
        }

        public void RemoveAt(int index)
        {
            CheckOwn();
            object old = own[index];
            own.RemoveAt(index);
            FrameworkElement.Orphan(owner, old);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, old, index));
        }

        public void Clear()
        {
            CheckOwn();
            object[] old = own.ToArray();
            own.Clear();
            foreach (object o in old) FrameworkElement.Orphan(owner, o);
            Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(object value) { return IndexOf(value) >= 0; }

        public int IndexOf(object value)
        {
            int n = Count;
            for (int i = 0; i < n; i++)
                if (Equals(this[i], value)) return i;
            return -1;
        }

        private void CheckOwn()
        {
            if (source != null) throw new InvalidOperationException("Operation not supported while ItemsSource is set.");
        }

        public bool IsFixedSize { get { return false; } }
        public bool IsReadOnly { get { return source != null; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public void CopyTo(Array array, int index)
        {
            int n = Count;
            for (int i = 0; i < n; i++) array.SetValue(this[i], index + i);
        }

        public IEnumerator GetEnumerator()
        {
            int n = Count;
            for (int i = 0; i < n; i++) yield return this[i];
        }
    }

    /// <summary>Containers are made on request (ContainerFromItem/Index) and kept per item.</summary>
    public sealed class ItemContainerGenerator
    {
        private readonly ItemsControl owner;
        private readonly Dictionary<object, DependencyObject> byItem = new Dictionary<object, DependencyObject>(new RefComparer());

        internal ItemContainerGenerator(ItemsControl owner) { this.owner = owner; }

        public DependencyObject ContainerFromItem(object item)
        {
            if (item == null || owner.Items.IndexOf(item) < 0) return null;
            return Realize(item);
        }

        /// <summary>
        /// Any index in range gets a container here, made on the spot and cached by item;
        /// Silverlight returns null for an item whose container has not been generated yet, for
        /// example one that is scrolled out of a virtualized list.
        /// </summary>
        public DependencyObject ContainerFromIndex(int index)
        {
            if (index < 0 || index >= owner.Items.Count) return null;
            return Realize(owner.Items[index]);
        }

        public object ItemFromContainer(DependencyObject container)
        {
            foreach (var kv in byItem) if (ReferenceEquals(kv.Value, container)) return kv.Key;
            return DependencyProperty.UnsetValue;
        }

        public int IndexFromContainer(DependencyObject container)
        {
            object item = ItemFromContainer(container);
            return item == DependencyProperty.UnsetValue ? -1 : owner.Items.IndexOf(item);
        }

        internal DependencyObject Realize(object item)
        {
            DependencyObject c;
            if (byItem.TryGetValue(item, out c)) return c;
            c = owner.MakeContainer(item);
            byItem[item] = c;
            return c;
        }

        internal void Forget() { byItem.Clear(); }

        private sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
        }
    }

    [System.Windows.Markup.ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), new PropertyMetadata(OnItemsSourceChanged));
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), null);
        public static readonly DependencyProperty ItemsPanelProperty = DependencyProperty.Register("ItemsPanel", typeof(ItemsPanelTemplate), typeof(ItemsControl), null);
        public static readonly DependencyProperty DisplayMemberPathProperty = DependencyProperty.Register("DisplayMemberPath", typeof(string), typeof(ItemsControl), null);
        public static readonly DependencyProperty ItemContainerStyleProperty = DependencyProperty.Register("ItemContainerStyle", typeof(Style), typeof(ItemsControl), null);

        private readonly ItemCollection items;
        private readonly ItemContainerGenerator generator;
        private INotifyCollectionChanged observed;

        public ItemsControl()
        {
            items = new ItemCollection(this);
            generator = new ItemContainerGenerator(this);
        }

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public ItemsPanelTemplate ItemsPanel { get { return (ItemsPanelTemplate)GetValue(ItemsPanelProperty); } set { SetValue(ItemsPanelProperty, value); } }
        public string DisplayMemberPath { get { return (string)GetValue(DisplayMemberPathProperty); } set { SetValue(DisplayMemberPathProperty, value); } }
        public Style ItemContainerStyle { get { return (Style)GetValue(ItemContainerStyleProperty); } set { SetValue(ItemContainerStyleProperty, value); } }
        public ItemCollection Items { get { return items; } }
        public ItemContainerGenerator ItemContainerGenerator { get { return generator; } }

        /// <summary>The ScrollViewer of its template, which shows the items; else its own items.</summary>
        internal override IEnumerable<UIElement> LogicalChildren
        {
            get
            {
                if (TemplateScrollViewer != null) return new UIElement[] { TemplateScrollViewer };
                if (items.HasSource) return new UIElement[0];
                return items.OfType<UIElement>().ToArray();
            }
        }

        protected virtual DependencyObject GetContainerForItemOverride() { return new ContentPresenter(); }
        protected virtual bool IsItemItsOwnContainerOverride(object item) { return item is UIElement; }

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            DataTemplate template = ItemTemplate ?? DisplayMemberTemplate();
            var cc = element as ContentControl;
            if (cc != null && !ReferenceEquals(cc, item))
            {
                cc.Content = item;
                if (template != null) cc.ContentTemplate = template;
            }
            var cp = element as ContentPresenter;
            if (cp != null) { cp.ContentTemplate = template; cp.Content = item; }
        }

        /// <summary>DisplayMemberPath without an ItemTemplate: the item shows that member in a TextBlock.</summary>
        private DataTemplate DisplayMemberTemplate()
        {
            string path = DisplayMemberPath;
            if (string.IsNullOrEmpty(path)) return null;
            return new DataTemplate { Factory = () => { var t = new TextBlock(); t.SetBinding(TextBlock.TextProperty, new Data.Binding(path)); return t; } };
        }

        protected virtual void ClearContainerForItemOverride(DependencyObject element, object item) { }

        protected virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e) { }

        internal DependencyObject MakeContainer(object item)
        {
            DependencyObject c = IsItemItsOwnContainerOverride(item) ? (DependencyObject)item : GetContainerForItemOverride();
            var fe = c as FrameworkElement;
            if (fe != null && !ReferenceEquals(c, item))
            {
                fe.DataContext = item;
                fe.SetLogicalParent(this);
            }
            PrepareContainerForItemOverride(c, item);
            return c;
        }

        internal void ItemsChangedCore(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset) generator.Forget();
            OnItemsChanged(e);
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ic = (ItemsControl)d;
            if (ic.observed != null) ic.observed.CollectionChanged -= ic.OnSourceCollectionChanged;
            ic.observed = e.NewValue as INotifyCollectionChanged;
            if (ic.observed != null) ic.observed.CollectionChanged += ic.OnSourceCollectionChanged;
            ic.items.SetSource((IEnumerable)e.NewValue);
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            items.Raise(e);
        }
    }

    [TemplatePart(Name = "ScrollViewer", Type = typeof(ScrollViewer))]
    public class ListBox : Selector
    {
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(ListBox), null);
        public SelectionMode SelectionMode { get { return (SelectionMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }

        /// <summary>
        /// SelectedItems is the selector's plain list: adding to it or calling SelectAll changes
        /// neither SelectedItem nor SelectedIndex and raises no SelectionChanged, unlike
        /// Silverlight, where these select the items and raise SelectionChanged.
        /// </summary>
        public IList SelectedItems { get { return SelectedItemsCore; } }

        /// <summary>Host hook: the item last scrolled into view, or null.</summary>
        public object ScrolledIntoView { get; private set; }

        /// <summary>
        /// Only records the item for the host; nothing scrolls, whereas Silverlight scrolls the
        /// list until the item's container is in view.
        /// </summary>
        public void ScrollIntoView(object item) { ScrolledIntoView = item; }
        public void SelectAll() { foreach (object o in Items) if (!SelectedItemsCore.Contains(o)) SelectedItemsCore.Add(o); }

        protected override DependencyObject GetContainerForItemOverride() { return new ListBoxItem(); }
        protected override bool IsItemItsOwnContainerOverride(object item) { return item is ListBoxItem; }
    }

    public class ListBoxItem : ContentControl
    {
        /// <summary>
        /// Selector never sets IsSelected and setting it selects nothing, so it stays false for the
        /// selected item's container; in Silverlight IsSelected and the list's selection follow
        /// each other.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ListBoxItem), null);
        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }

        /// <summary>A tap on the item selects it in its list, unless a button inside the item took the tap.</summary>
        protected override void OnTap(GestureEventArgs e)
        {
            for (var fe = e.OriginalSource as FrameworkElement; fe != null && fe != this; fe = fe.Parent as FrameworkElement)
                if (fe is ButtonBase) return;
            var list = Parent as Selector;
            if (list == null) return;
            object item = list.ItemContainerGenerator.ItemFromContainer(this);
            list.SelectedItem = item == DependencyProperty.UnsetValue ? this : item;
        }
    }

    public class ComboBox : Selector
    {
        public bool IsDropDownOpen { get; set; }
    }

    /// <summary>Base of Page: content, navigation context and service, the overridable navigation steps.</summary>
    public class Page : UserControl
    {
        public Navigation.NavigationService NavigationService { get; internal set; }
        public Navigation.NavigationContext NavigationContext { get; internal set; }
        public string Title { get; set; }

        protected virtual void OnNavigatedTo(Navigation.NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(Navigation.NavigationEventArgs e) { }
        protected virtual void OnNavigatingFrom(Navigation.NavigatingCancelEventArgs e) { }

        internal void CallOnNavigatedTo(Navigation.NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void CallOnNavigatedFrom(Navigation.NavigationEventArgs e) { OnNavigatedFrom(e); }
        internal void CallOnNavigatingFrom(Navigation.NavigatingCancelEventArgs e) { OnNavigatingFrom(e); }
    }

    /// <summary>Base of PhoneApplicationFrame: shows one page at a time (the navigation lives in the phone frame).</summary>
    public class Frame : ContentControl
    {
        public event Navigation.NavigatedEventHandler Navigated;
        public event Navigation.NavigatingCancelEventHandler Navigating;
        public event Navigation.NavigationFailedEventHandler NavigationFailed;
        /// <summary>
        /// Nothing raises NavigationStopped, since Frame has a raise method only for the other
        /// three events; Silverlight raises it when a pending navigation is stopped.
        /// </summary>
        public event Navigation.NavigationStoppedEventHandler NavigationStopped;

        internal void RaiseNavigated(Navigation.NavigationEventArgs e) { var h = Navigated; if (h != null) h(this, e); }
        internal void RaiseNavigating(Navigation.NavigatingCancelEventArgs e) { var h = Navigating; if (h != null) h(this, e); }
        internal bool RaiseNavigationFailed(Navigation.NavigationFailedEventArgs e)
        {
            var h = NavigationFailed;
            if (h == null) return false;
            h(this, e);
            return true;
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    using System.Windows.Controls;

    public abstract class RangeBase : Control
    {
        /// <summary>
        /// Value is not coerced here: with Minimum 0 and Maximum 1, setting 5 keeps 5 and
        /// ValueChanged reports it, where Silverlight's RangeBase clamps Value to lie between
        /// Minimum and Maximum.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), new PropertyMetadata(0.0, OnValueChanged));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeBase), null);
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeBase), new PropertyMetadata(1.0));
        public double Value { get { return (double)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var r = (RangeBase)d;
            var h = r.ValueChanged;
            if (h != null) h(r, new RoutedPropertyChangedEventArgs<double>((double)e.OldValue, (double)e.NewValue));
        }
    }

    public abstract class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase), null);
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ButtonBase), null);
        public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register("IsPressed", typeof(bool), typeof(ButtonBase), null);
        public static readonly DependencyProperty ClickModeProperty = DependencyProperty.Register("ClickMode", typeof(ClickMode), typeof(ButtonBase), null);

        public ICommand Command { get { return (ICommand)GetValue(CommandProperty); } set { SetValue(CommandProperty, value); } }
        public object CommandParameter { get { return GetValue(CommandParameterProperty); } set { SetValue(CommandParameterProperty, value); } }
        public bool IsPressed { get { return (bool)GetValue(IsPressedProperty); } protected set { SetValue(IsPressedProperty, value); } }
        public ClickMode ClickMode { get { return (ClickMode)GetValue(ClickModeProperty); } set { SetValue(ClickModeProperty, value); } }

        public event RoutedEventHandler Click;

        /// <summary>Raises Click, then runs Command.</summary>
        protected virtual void OnClick()
        {
            var h = Click;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
            ICommand c = Command;
            // CanExecute is asked only at click time: the button does not follow CanExecuteChanged
            // or turn itself off when CanExecute is false, as Silverlight's ButtonBase does.
            if (c != null && c.CanExecute(CommandParameter)) c.Execute(CommandParameter);
        }

        /// <summary>A tap on the button: pressed, released, clicked.</summary>
        internal void PerformClick()
        {
            if (!IsEnabled) return;
            IsPressed = true;
            IsPressed = false;
            // ClickMode is not consulted: each tap gives one click after the press and release,
            // whereas Silverlight clicks on the press for ClickMode.Press and when the pointer
            // enters for Hover.
            OnClick();
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false, OnIsCheckedChanged));
        public static readonly DependencyProperty IsThreeStateProperty = DependencyProperty.Register("IsThreeState", typeof(bool), typeof(ToggleButton), null);

        public bool? IsChecked { get { return (bool?)GetValue(IsCheckedProperty); } set { SetValue(IsCheckedProperty, value); } }
        public bool IsThreeState { get { return (bool)GetValue(IsThreeStateProperty); } set { SetValue(IsThreeStateProperty, value); } }

        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;
        public event RoutedEventHandler Indeterminate;

        protected override void OnClick()
        {
            Toggle();
            base.OnClick();
        }

        internal virtual void Toggle()
        {
            if (IsChecked == true) IsChecked = IsThreeState ? (bool?)null : false;
            else IsChecked = IsChecked.HasValue;
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var t = (ToggleButton)d;
            var v = (bool?)e.NewValue;
            RoutedEventHandler h = v == true ? t.Checked : v == false ? t.Unchecked : t.Indeterminate;
            if (h != null) h(t, new RoutedEventArgs { OriginalSource = t });
        }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    /// <summary>SelectedItem/SelectedIndex kept in step with each other and with the items; raises SelectionChanged.</summary>
    public abstract class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), new PropertyMetadata(OnSelectedItemChanged));
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Selector), new PropertyMetadata(-1, OnSelectedIndexChanged));
        private bool syncing;
        private readonly List<object> selectedItems = new List<object>();

        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public string SelectedValuePath { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        internal IList SelectedItemsCore { get { return selectedItems; } }

        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            var h = SelectionChanged;
            if (h != null) h(this, e);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = (Selector)d;
            if (s.syncing) return;
            int index = e.NewValue == null ? -1 : s.Items.IndexOf(e.NewValue);
            if (e.NewValue != null && index < 0)
            {
                // not one of the items: the selection does not change
                s.syncing = true;
                try { s.SetValue(SelectedItemProperty, e.OldValue); }
                finally { s.syncing = false; }
                return;
            }
            s.Select(e.OldValue, e.NewValue, index);
        }

        private static void OnSelectedIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var s = (Selector)d;
            if (s.syncing) return;
            int index = (int)e.NewValue;
            if (index < -1 || index >= s.Items.Count)
            {
                s.syncing = true;
                try { s.SetValue(SelectedIndexProperty, e.OldValue); }
                finally { s.syncing = false; }
                throw new ArgumentOutOfRangeException("SelectedIndex");
            }
            object old = s.SelectedItem;
            s.Select(old, index < 0 ? null : s.Items[index], index);
        }

        private void Select(object oldItem, object newItem, int index)
        {
            syncing = true;
            try
            {
                SetValue(SelectedItemProperty, newItem);
                SetValue(SelectedIndexProperty, index);
            }
            finally { syncing = false; }
            if (oldItem != null) selectedItems.Remove(oldItem);
            if (newItem != null && !selectedItems.Contains(newItem)) selectedItems.Add(newItem);
            if (ReferenceEquals(oldItem, newItem)) return;
            OnSelectionChanged(new SelectionChangedEventArgs(
                oldItem == null ? new List<object>() : new List<object> { oldItem },
                newItem == null ? new List<object>() : new List<object> { newItem }) { OriginalSource = this });
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            object selected = SelectedItem;
            if (selected == null) return;
            int index = Items.IndexOf(selected);
            if (index < 0)
                Select(selected, null, -1);
            else if (index != SelectedIndex)
            {
                syncing = true;
                try { SetValue(SelectedIndexProperty, index); }
                finally { syncing = false; }
            }
        }
    }

    /// <summary>Opening a popup is announced to the host (Popup.AnyOpened), which prints toasts and the like.</summary>
    [System.Windows.Markup.ContentProperty("Child")]
    public sealed class Popup : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Popup), new PropertyMetadata(OnChildChanged));
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), new PropertyMetadata(false, OnIsOpenChanged));
        public static readonly DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(Popup), null);
        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffset", typeof(double), typeof(Popup), null);
        private static readonly List<Popup> open = new List<Popup>();

        public UIElement Child { get { return (UIElement)GetValue(ChildProperty); } set { SetValue(ChildProperty, value); } }
        public bool IsOpen { get { return (bool)GetValue(IsOpenProperty); } set { SetValue(IsOpenProperty, value); } }
        public double HorizontalOffset { get { return (double)GetValue(HorizontalOffsetProperty); } set { SetValue(HorizontalOffsetProperty, value); } }
        public double VerticalOffset { get { return (double)GetValue(VerticalOffsetProperty); } set { SetValue(VerticalOffsetProperty, value); } }

        public event EventHandler Opened;
        public event EventHandler Closed;

        /// <summary>Host hook: raised when any popup opens / closes.</summary>
        public static event EventHandler AnyOpened;
        public static event EventHandler AnyClosed;

        /// <summary>Host hook: the popups open now, oldest first.</summary>
        public static IList<Popup> OpenPopups { get { lock (open) return open.ToArray(); } }

        internal override IEnumerable<UIElement> LogicalChildren { get { if (Child != null) yield return Child; } }

        private static void OnChildChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement.Orphan(d, e.OldValue);
            FrameworkElement.Adopt(d, e.NewValue);
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var p = (Popup)d;
            if ((bool)e.NewValue)
            {
                lock (open) open.Add(p);
                if (p.Parent == null) p.RaiseLoadedTree();
                var h = p.Opened; if (h != null) h(p, EventArgs.Empty);
                var a = AnyOpened; if (a != null) a(p, EventArgs.Empty);
            }
            else
            {
                lock (open) open.Remove(p);
                if (p.Parent == null) p.RaiseUnloadedTree();
                var h = p.Closed; if (h != null) h(p, EventArgs.Empty);
                var a = AnyClosed; if (a != null) a(p, EventArgs.Empty);
            }
        }
    }

    public sealed class Thumb : Control
    {
    }
}

namespace System.Windows.Documents
{
    using System.Windows.Controls;

    public abstract class TextElement : DependencyObject
    {
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Media.Brush), typeof(TextElement), null);
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextElement), new PropertyMetadata(20.0));
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextElement), null);
        public Media.Brush Foreground { get { return (Media.Brush)GetValue(ForegroundProperty); } set { SetValue(ForegroundProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontWeight FontWeight { get { return (FontWeight)GetValue(FontWeightProperty); } set { SetValue(FontWeightProperty, value); } }
        public string Name { get; set; }
        internal TextBlock OwnerBlock;
        internal override DependencyObject InheritanceParent { get { return OwnerBlock; } }
    }

    public abstract class Inline : TextElement
    {
        internal virtual string TextCore { get { return ""; } }
    }

    [System.Windows.Markup.ContentProperty("Text")]
    public sealed class Run : Inline
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Run), new PropertyMetadata("", OnTextChanged));
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        internal override string TextCore { get { return Text; } }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var r = (Run)d;
            if (r.OwnerBlock != null) r.OwnerBlock.SyncFromInlines();
        }
    }

    public sealed class LineBreak : Inline
    {
        internal override string TextCore { get { return "\n"; } }
    }

    public sealed class InlineCollection : System.Collections.ObjectModel.Collection<Inline>
    {
        private readonly TextBlock owner;
        internal InlineCollection(TextBlock owner) { this.owner = owner; }

        protected override void InsertItem(int index, Inline item)
        {
            base.InsertItem(index, item);
            item.OwnerBlock = owner;
            owner.SyncFromInlines();
        }

        protected override void RemoveItem(int index)
        {
            this[index].OwnerBlock = null;
            base.RemoveItem(index);
            owner.SyncFromInlines();
        }

        protected override void ClearItems()
        {
            foreach (Inline i in this) i.OwnerBlock = null;
            base.ClearItems();
        }
    }
}
