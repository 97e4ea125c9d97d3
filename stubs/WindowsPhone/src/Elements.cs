// Stand-in for the Windows Phone runtime, not the real thing: UIElement and FrameworkElement
// (logical tree, inherited DataContext, names, resources, bindings, Loaded/Unloaded, input events
// that the host raises), plus the small value types. No layout or rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum TextAlignment { Center, Left, Right, Justify }
    public enum TextWrapping { Wrap = 2, NoWrap = 1 }
    public enum TextTrimming { None, WordEllipsis }
    public enum FlowDirection { LeftToRight, RightToLeft }
    public enum LineStackingStrategy { MaxHeight, BlockLineHeight }
    public enum GridUnitType { Auto, Pixel, Star }
    public enum MessageBoxButton { OK = 0, OKCancel = 1 }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public override string ToString() { return Left + "," + Top + "," + Right + "," + Bottom; }
    }

    public struct CornerRadius
    {
        public CornerRadius(double uniformRadius) : this(uniformRadius, uniformRadius, uniformRadius, uniformRadius) { }
        public CornerRadius(double topLeft, double topRight, double bottomRight, double bottomLeft) : this()
        {
            TopLeft = topLeft; TopRight = topRight; BottomRight = bottomRight; BottomLeft = bottomLeft;
        }
        public double TopLeft { get; set; }
        public double TopRight { get; set; }
        public double BottomRight { get; set; }
        public double BottomLeft { get; set; }
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }
        public GridLength(double value, GridUnitType type) : this() { Value = value; GridUnitType = type; }
        public static GridLength Auto { get { return new GridLength(1, GridUnitType.Auto); } }
        public double Value { get; private set; }
        public GridUnitType GridUnitType { get; private set; }
        public bool IsAuto { get { return GridUnitType == GridUnitType.Auto; } }
        public bool IsStar { get { return GridUnitType == GridUnitType.Star; } }
        public bool IsAbsolute { get { return GridUnitType == GridUnitType.Pixel; } }
    }

    public struct Point
    {
        public Point(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        public override string ToString() { return X + "," + Y; }
    }

    public struct Size
    {
        /// <summary>
        /// This constructor takes a negative width or height without complaint, unlike the platform
        /// Size, which throws ArgumentException for negative values.
        /// </summary>
        public Size(double width, double height) : this() { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
        public static Size Empty { get { return new Size(double.NegativeInfinity, double.NegativeInfinity); } }
        public bool IsEmpty { get { return Width < 0; } }
        public override string ToString() { return Width + "," + Height; }
    }

    public struct Rect
    {
        /// <summary>
        /// A negative width or height is stored as given here, unlike the platform Rect
        /// constructor, which throws ArgumentException for negative sizes.
        /// </summary>
        public Rect(double x, double y, double width, double height) : this() { X = x; Y = y; Width = width; Height = height; }
        public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public double Right { get { return X + Width; } }
        public double Bottom { get { return Y + Height; } }
        public static Rect Empty { get { return new Rect(double.PositiveInfinity, double.PositiveInfinity, double.NegativeInfinity, double.NegativeInfinity); } }
        public bool IsEmpty { get { return Width < 0; } }
        public bool Contains(Point p) { return p.X >= X && p.X <= X + Width && p.Y >= Y && p.Y <= Y + Height; }
    }

    public struct Duration
    {
        private readonly TimeSpan timeSpan;
        private readonly int kind; // 0 time span, 1 automatic, 2 forever
        public Duration(TimeSpan timeSpan) { this.timeSpan = timeSpan; kind = 0; }
        private Duration(int kind) { timeSpan = TimeSpan.Zero; this.kind = kind; }
        public static Duration Automatic { get { return new Duration(1); } }
        public static Duration Forever { get { return new Duration(2); } }
        public bool HasTimeSpan { get { return kind == 0; } }
        /// <summary>
        /// For Automatic and Forever this stub returns TimeSpan.Zero, where the platform Duration
        /// throws InvalidOperationException because there is no time span to give.
        /// </summary>
        public TimeSpan TimeSpan { get { return timeSpan; } }
        public static implicit operator Duration(TimeSpan timeSpan) { return new Duration(timeSpan); }
        public override string ToString() { return kind == 1 ? "Automatic" : kind == 2 ? "Forever" : timeSpan.ToString(); }
    }

    public struct FontWeight
    {
        internal int Weight;
        public override string ToString() { return Weight.ToString(); }
    }

    public static class FontWeights
    {
        public static FontWeight Thin { get { return new FontWeight { Weight = 100 }; } }
        public static FontWeight Light { get { return new FontWeight { Weight = 300 }; } }
        public static FontWeight Normal { get { return new FontWeight { Weight = 400 }; } }
        public static FontWeight Medium { get { return new FontWeight { Weight = 500 }; } }
        public static FontWeight SemiBold { get { return new FontWeight { Weight = 600 }; } }
        public static FontWeight Bold { get { return new FontWeight { Weight = 700 }; } }
        public static FontWeight Black { get { return new FontWeight { Weight = 900 }; } }
    }

    public struct FontStyle
    {
        internal int Style;
    }

    public static class FontStyles
    {
        public static FontStyle Normal { get { return new FontStyle { Style = 0 }; } }
        public static FontStyle Italic { get { return new FontStyle { Style = 1 }; } }
    }

    public struct FontStretch
    {
        internal int Stretch;
    }

    public static class FontStretches
    {
        public static FontStretch Normal { get { return new FontStretch { Stretch = 5 }; } }
    }

    public sealed class TextDecorationCollection
    {
    }

    public static class TextDecorations
    {
        public static TextDecorationCollection Underline { get { return new TextDecorationCollection(); } }
    }

    public class RoutedEventArgs : EventArgs
    {
        public RoutedEventArgs() { }
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs
    {
        public Exception ErrorException { get; set; }
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; set; }
        public Size PreviousSize { get; set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public sealed class Style
    {
        public Style() { Setters = new List<Setter>(); }
        public Style(Type targetType) : this() { TargetType = targetType; }
        public Type TargetType { get; set; }
        public Style BasedOn { get; set; }
        public List<Setter> Setters { get; private set; }
    }

    public sealed class Setter
    {
        public DependencyProperty Property { get; set; }
        public object Value { get; set; }
    }

    public abstract class FrameworkTemplate : DependencyObject
    {
    }

    /// <summary>Kept; expanded only by a content control whose content is no element (ContentControl), when code looks into it.</summary>
    public class DataTemplate : FrameworkTemplate
    {
        public DataTemplate() { }
        /// <summary>Builds the template's content (the XAML step fills it when a template has one root).</summary>
        public Func<DependencyObject> Factory { get; set; }
        public DependencyObject LoadContent() { return Factory != null ? Factory() : null; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplatePartAttribute : Attribute
    {
        public string Name { get; set; }
        public Type Type { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        public string Name { get; set; }
        public string GroupName { get; set; }
    }

    public sealed class PropertyPathConverter : System.ComponentModel.TypeConverter
    {
    }

    public sealed class PropertyPath : DependencyObject
    {
        public PropertyPath(string path, params object[] pathParameters) { Path = path; }
        public PropertyPath(object parameter)
        {
            DependencyProperty = parameter as DependencyProperty;
            Path = DependencyProperty != null ? DependencyProperty.Name : Convert.ToString(parameter);
        }
        public string Path { get; private set; }
        internal DependencyProperty DependencyProperty { get; private set; }
        public override string ToString() { return Path; }
    }

    public abstract class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), new PropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty IsHitTestVisibleProperty = DependencyProperty.Register("IsHitTestVisible", typeof(bool), typeof(UIElement), new PropertyMetadata(true));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);
        public static readonly DependencyProperty ProjectionProperty = DependencyProperty.Register("Projection", typeof(Projection), typeof(UIElement), null);
        public static readonly DependencyProperty RenderTransformOriginProperty = DependencyProperty.Register("RenderTransformOrigin", typeof(Point), typeof(UIElement), null);
        public static readonly DependencyProperty OpacityMaskProperty = DependencyProperty.Register("OpacityMask", typeof(Brush), typeof(UIElement), null);
        public static readonly DependencyProperty CacheModeProperty = DependencyProperty.Register("CacheMode", typeof(object), typeof(UIElement), null);
        public static readonly DependencyProperty UseLayoutRoundingProperty = DependencyProperty.Register("UseLayoutRounding", typeof(bool), typeof(UIElement), new PropertyMetadata(true));

        public Visibility Visibility { get { return (Visibility)GetValue(VisibilityProperty); } set { SetValue(VisibilityProperty, value); } }
        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public bool IsHitTestVisible { get { return (bool)GetValue(IsHitTestVisibleProperty); } set { SetValue(IsHitTestVisibleProperty, value); } }
        public Transform RenderTransform { get { return (Transform)GetValue(RenderTransformProperty); } set { SetValue(RenderTransformProperty, value); } }
        public Projection Projection { get { return (Projection)GetValue(ProjectionProperty); } set { SetValue(ProjectionProperty, value); } }
        public Point RenderTransformOrigin { get { return (Point)GetValue(RenderTransformOriginProperty); } set { SetValue(RenderTransformOriginProperty, value); } }
        public Brush OpacityMask { get { return (Brush)GetValue(OpacityMaskProperty); } set { SetValue(OpacityMaskProperty, value); } }
        public object CacheMode { get { return GetValue(CacheModeProperty); } set { SetValue(CacheModeProperty, value); } }
        public bool UseLayoutRounding { get { return (bool)GetValue(UseLayoutRoundingProperty); } set { SetValue(UseLayoutRoundingProperty, value); } }

        public Size DesiredSize { get; private set; }
        public Size RenderSize { get; internal set; }

        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event MouseEventHandler MouseMove;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;
        public event EventHandler<ManipulationDeltaEventArgs> ManipulationDelta;
        public event EventHandler<ManipulationCompletedEventArgs> ManipulationCompleted;
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<GestureEventArgs> DoubleTap;
        public event EventHandler<GestureEventArgs> Hold;

        /// <summary>
        /// There is no layout pass: DesiredSize is MeasureOverride's result with a set Width or
        /// Height put in its place. Margin, MinWidth, MaxWidth and Visibility are ignored, whereas
        /// the phone adds the margin, clamps to the limits and measures a collapsed element as 0 by
        /// 0.
        /// </summary>
        public void Measure(Size availableSize)
        {
            var fe = this as FrameworkElement;
            DesiredSize = fe != null ? fe.MeasureCore(availableSize) : new Size(0, 0);
        }

        /// <summary>
        /// RenderSize is the rect's size passed through ArrangeOverride, with Margin and the
        /// alignments ignored and no SizeChanged raised, unlike a real arrange pass.
        /// </summary>
        public void Arrange(Rect finalRect)
        {
            var fe = this as FrameworkElement;
            RenderSize = fe != null ? fe.ArrangeCore(new Size(finalRect.Width, finalRect.Height)) : new Size(finalRect.Width, finalRect.Height);
        }

        /// <summary>
        /// These three do nothing, so no layout is queued or run; the phone's UpdateLayout runs any
        /// pending measure and arrange at once.
        /// </summary>
        public void InvalidateMeasure() { }
        public void InvalidateArrange() { }
        public void UpdateLayout() { }
        /// <summary>
        /// Always true here, where the phone grants capture only in some cases, such as inside a
        /// left-button-down handler, and otherwise returns false.
        /// </summary>
        public bool CaptureMouse() { return true; }
        public void ReleaseMouseCapture() { }

        /// <summary>
        /// The argument is ignored and an empty MatrixTransform comes back, where the phone
        /// computes the transform from this element to the given one.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual) { return new MatrixTransform(); }

        // Input raised by the host (there is no touch screen here).
        internal virtual void RaiseGotFocus(RoutedEventArgs e) { var h = GotFocus; if (h != null) h(this, e); }
        internal virtual void RaiseLostFocus(RoutedEventArgs e) { var h = LostFocus; if (h != null) h(this, e); }
        internal virtual void RaiseKeyDown(KeyEventArgs e) { var h = KeyDown; if (h != null) h(this, e); }
        internal virtual void RaiseKeyUp(KeyEventArgs e) { var h = KeyUp; if (h != null) h(this, e); }
        internal virtual void RaiseMouseEnter(MouseEventArgs e) { var h = MouseEnter; if (h != null) h(this, e); }
        internal virtual void RaiseMouseLeave(MouseEventArgs e) { var h = MouseLeave; if (h != null) h(this, e); }
        internal virtual void RaiseMouseMove(MouseEventArgs e) { var h = MouseMove; if (h != null) h(this, e); }
        internal virtual void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { var h = MouseLeftButtonDown; if (h != null) h(this, e); }
        internal virtual void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { var h = MouseLeftButtonUp; if (h != null) h(this, e); }
        internal virtual void RaiseManipulationStarted(ManipulationStartedEventArgs e) { var h = ManipulationStarted; if (h != null) h(this, e); }
        internal virtual void RaiseManipulationDelta(ManipulationDeltaEventArgs e) { var h = ManipulationDelta; if (h != null) h(this, e); }
        internal virtual void RaiseManipulationCompleted(ManipulationCompletedEventArgs e) { var h = ManipulationCompleted; if (h != null) h(this, e); }
        internal virtual void RaiseTap(GestureEventArgs e) { var h = Tap; if (h != null) h(this, e); }
        internal virtual void RaiseDoubleTap(GestureEventArgs e) { var h = DoubleTap; if (h != null) h(this, e); }
        internal virtual void RaiseHold(GestureEventArgs e) { var h = Hold; if (h != null) h(this, e); }
    }

    public class MatrixTransform : GeneralTransform
    {
    }

    public abstract class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty = MakeInherited(DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null));
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(""));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth", typeof(double), typeof(FrameworkElement), null);
        public static readonly DependencyProperty MinHeightProperty = DependencyProperty.Register("MinHeight", typeof(double), typeof(FrameworkElement), null);
        public static readonly DependencyProperty MaxWidthProperty = DependencyProperty.Register("MaxWidth", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.PositiveInfinity));
        public static readonly DependencyProperty MaxHeightProperty = DependencyProperty.Register("MaxHeight", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.PositiveInfinity));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));
        /// <summary>
        /// No change callback is attached here, so storing a Style through this property does not
        /// apply its Setters to the element, as the phone would.
        /// </summary>
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), null);
        public static readonly DependencyProperty FlowDirectionProperty = DependencyProperty.Register("FlowDirection", typeof(FlowDirection), typeof(FrameworkElement), null);

        private static DependencyProperty MakeInherited(DependencyProperty dp) { dp.Inherits = true; return dp; }

        private DependencyObject parent;
        private ResourceDictionary resources;
        private Dictionary<string, object> names;
        private bool loaded;

        public object DataContext { get { return GetValue(DataContextProperty); } set { SetValue(DataContextProperty, value); } }
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
        public string Name { get { return (string)GetValue(NameProperty); } set { SetValue(NameProperty, value); } }
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public double Height { get { return (double)GetValue(HeightProperty); } set { SetValue(HeightProperty, value); } }
        public double MinWidth { get { return (double)GetValue(MinWidthProperty); } set { SetValue(MinWidthProperty, value); } }
        public double MinHeight { get { return (double)GetValue(MinHeightProperty); } set { SetValue(MinHeightProperty, value); } }
        public double MaxWidth { get { return (double)GetValue(MaxWidthProperty); } set { SetValue(MaxWidthProperty, value); } }
        public double MaxHeight { get { return (double)GetValue(MaxHeightProperty); } set { SetValue(MaxHeightProperty, value); } }
        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
        public HorizontalAlignment HorizontalAlignment { get { return (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); } set { SetValue(HorizontalAlignmentProperty, value); } }
        public VerticalAlignment VerticalAlignment { get { return (VerticalAlignment)GetValue(VerticalAlignmentProperty); } set { SetValue(VerticalAlignmentProperty, value); } }
        public Style Style { get { return (Style)GetValue(StyleProperty); } set { SetValue(StyleProperty, value); } }
        public FlowDirection FlowDirection { get { return (FlowDirection)GetValue(FlowDirectionProperty); } set { SetValue(FlowDirectionProperty, value); } }

        /// <summary>No layout: the set size, or 0.</summary>
        public double ActualWidth { get { return double.IsNaN(Width) ? RenderSize.Width : Width; } }
        /// <summary>
        /// A set Height is returned as is, even beyond MinHeight or MaxHeight. Otherwise this gives
        /// the height from the last Arrange call, which is 0 before any call, where the phone
        /// reports the height that layout produced.
        /// </summary>
        public double ActualHeight { get { return double.IsNaN(Height) ? RenderSize.Height : Height; } }

        public DependencyObject Parent { get { return parent; } }

        public ResourceDictionary Resources
        {
            get { if (resources == null) resources = new ResourceDictionary(); return resources; }
            set { resources = value; }
        }

        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event SizeChangedEventHandler SizeChanged;
        public event EventHandler LayoutUpdated;
        /// <summary>Raised when the effective (own or inherited) DataContext changes.</summary>
        public event DependencyPropertyChangedEventHandler DataContextChanged;

        internal bool IsLoaded { get { return loaded; } }

        internal override DependencyObject InheritanceParent { get { return parent; } }

        internal override IEnumerable<DependencyObject> InheritanceChildren
        {
            get
            {
                foreach (UIElement child in LogicalChildren) yield return child;
                foreach (DependencyObject attached in Interaction.AttachedObjects(this)) yield return attached;
            }
        }

        /// <summary>False for the frame: it loads its page itself, at its step of a navigation.</summary>
        internal virtual bool LoadsChildrenOnAdopt { get { return true; } }

        /// <summary>The element's children in the (logical = visual) tree.</summary>
        internal virtual IEnumerable<UIElement> LogicalChildren { get { yield break; } }

        internal override void OnPropertyChangedCore(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == DataContextProperty)
            {
                var h = DataContextChanged;
                if (h != null) h(this, e);
            }
        }

        /// <summary>Makes this element a child of the given parent (or detaches it with null).</summary>
        internal void SetLogicalParent(DependencyObject newParent)
        {
            if (ReferenceEquals(parent, newParent)) return;
            DependencyObject old = parent;
            bool wasLoaded = loaded;
            parent = newParent;
            OnInheritanceParentChanged(old);
            foreach (BindingExpression b in AllBindings) b.OnTreeChanged();
            var p = newParent as FrameworkElement;
            if (p != null && p.loaded && p.LoadsChildrenOnAdopt && !loaded) RaiseLoadedTree();
            else if (newParent == null && wasLoaded) RaiseUnloadedTree();
        }

        internal static void Adopt(DependencyObject parent, object child)
        {
            var fe = child as FrameworkElement;
            if (fe != null) fe.SetLogicalParent(parent);
        }

        internal static void Orphan(DependencyObject parent, object child)
        {
            var fe = child as FrameworkElement;
            if (fe != null && ReferenceEquals(fe.parent, parent)) fe.SetLogicalParent(null);
        }

        internal void RaiseLoadedTree()
        {
            if (loaded) return;
            loaded = true;
            var control = this as Control;
            if (control != null) control.ApplyTemplate();
            // As on the phone, an element's children are loaded before it.
            foreach (UIElement child in LogicalChildren.ToArray())
            {
                var fe = child as FrameworkElement;
                if (fe != null) fe.RaiseLoadedTree();
            }
            var h = Loaded;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }

        internal void RaiseUnloadedTree()
        {
            if (!loaded) return;
            loaded = false;
            foreach (UIElement child in LogicalChildren.ToArray())
            {
                var fe = child as FrameworkElement;
                if (fe != null) fe.RaiseUnloadedTree();
            }
            var h = Unloaded;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>Registers a name in this element's name scope (the XAML step does this for x:Name).</summary>
        internal void RegisterNameCore(string name, object scopedElement)
        {
            if (names == null) names = new Dictionary<string, object>();
            names[name] = scopedElement;
        }

        public object FindName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            object found = FindBelow(this, name);
            if (found != null) return found;
            // then the enclosing name scopes
            for (DependencyObject p = parent; p != null; p = (p as FrameworkElement) == null ? null : ((FrameworkElement)p).parent)
            {
                var fe = p as FrameworkElement;
                if (fe == null) break;
                object v;
                if (fe.names != null && fe.names.TryGetValue(name, out v)) return v;
                if (fe.parent == null) return FindBelow(fe, name);
            }
            return null;
        }

        private static object FindBelow(FrameworkElement root, string name)
        {
            object v;
            if (root.names != null && root.names.TryGetValue(name, out v)) return v;
            if (root.Name == name) return root;
            foreach (UIElement child in root.LogicalChildren)
            {
                var fe = child as FrameworkElement;
                if (fe == null) continue;
                object found = FindBelow(fe, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>A resource by key from this element up to the application (what {StaticResource} does).</summary>
        internal object FindResourceCore(object key)
        {
            for (FrameworkElement fe = this; fe != null; fe = fe.parent as FrameworkElement)
                if (fe.resources != null && fe.resources.Contains(key))
                    return fe.resources[key];
            if (Application.Current != null && Application.Current.Resources.Contains(key))
                return Application.Current.Resources[key];
            return null;
        }

        public BindingExpressionBase SetBinding(DependencyProperty dp, Binding binding)
        {
            return BindingOperations.SetBinding(this, dp, binding);
        }

        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            return GetBindingExpressionCore(dp);
        }

        /// <summary>Called by the stand-in only for a control that declares template parts (Control.ApplyTemplate).</summary>
        public virtual void OnApplyTemplate() { }

        protected virtual Size MeasureOverride(Size availableSize) { return new Size(0, 0); }
        protected virtual Size ArrangeOverride(Size finalSize) { return finalSize; }

        internal Size MeasureCore(Size available)
        {
            Size s = MeasureOverride(available);
            if (!double.IsNaN(Width)) s.Width = Width;
            if (!double.IsNaN(Height)) s.Height = Height;
            return s;
        }

        internal Size ArrangeCore(Size final) { return ArrangeOverride(final); }
    }
}
