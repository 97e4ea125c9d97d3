/*
 * A text-only button built on ButtonBase whose look comes from a default style keyed on its own
 * type. It exposes text, decoration and normal and highlight brush properties for that template to
 * bind to, and moves between the Normal, MouseOver and Click visual states from its click and
 * pointer overrides.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace LanroVik.Controls
{
    /// <summary>
    /// Declares the three CommonStates the template is expected to define; the overrides below
    /// switch between them by these exact names.
    /// </summary>
    [TemplateVisualState(GroupName="CommonStates", Name="MouseOver")]
    [TemplateVisualState(GroupName="CommonStates", Name="Normal")]
    [TemplateVisualState(GroupName="CommonStates", Name="Click")]
    public class TBTextButton : ButtonBase
    {
        #region Text
        public static readonly DependencyProperty TextProperty =
                DependencyProperty.Register("Text", typeof(string), typeof(TBTextButton), null);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        #endregion

        #region TextDecorations
        /// <summary>
        /// Registered under the name TextDecoration, matching the CLR property rather than the
        /// field, so bindings and styles must use TextDecoration.
        /// </summary>
        public static readonly DependencyProperty TextDecorationsProperty =
                DependencyProperty.Register("TextDecoration", typeof(TextDecorationCollection), typeof(TBTextButton), null);

        public TextDecorationCollection TextDecoration
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }
        #endregion

        #region NormalForeground
        /// <summary>
        /// Each default brush is a single object held in the metadata, so all instances without a
        /// local value share that same brush.
        /// </summary>
        public static readonly DependencyProperty NormalForegroundProperty =
                DependencyProperty.Register("NormalForeground", typeof(Brush), typeof(TBTextButton),
                new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public Brush NormalForeground
        {
            get { return (Brush)GetValue(NormalForegroundProperty); }
            set { SetValue(NormalForegroundProperty, value); }
        }
        #endregion

        #region HightligtForeground
        /// <summary>
        /// Both highlight brushes default to Transparent until a brush is assigned.
        /// </summary>
        public static readonly DependencyProperty HightlightForegroundProperty =
                DependencyProperty.Register("HightlightForeground", typeof(Brush), typeof(TBTextButton),
                new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        public Brush HightlightForeground
        {
            get { return (Brush)GetValue(HightlightForegroundProperty); }
            set { SetValue(HightlightForegroundProperty, value); }
        }
        #endregion

        #region NormalBackground
        public static readonly DependencyProperty NormalBackgroundProperty =
                DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(TBTextButton),
                new PropertyMetadata(new SolidColorBrush(Colors.White)));

        public Brush NormalBackground
        {
            get { return (Brush)GetValue(NormalBackgroundProperty); }
            set { SetValue(NormalBackgroundProperty, value); }
        }
        #endregion

        #region HightlightBackground
        public static readonly DependencyProperty HightlightBackgroundProperty =
                DependencyProperty.Register("HightlightBackground", typeof(Brush), typeof(TBTextButton),
                new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        public Brush HightlightBackground
        {
            get { return (Brush)GetValue(HightlightBackgroundProperty); }
            set { SetValue(HightlightBackgroundProperty, value); }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Setting DefaultStyleKey to this type makes the framework look up the theme style for
        /// TBTextButton, which supplies the template.
        /// </summary>
        public TBTextButton()
            : base()
        {
            DefaultStyleKey = typeof(TBTextButton);
        }
        #endregion
        
        #region overwrite functions

        protected override void OnClick()
        {
            base.OnClick();

            // useTransitions is false, so the state switches at once with no animated transition;
            // it is entered after base.OnClick has raised Click.
            VisualStateManager.GoToState(this, "Click", false);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Called on every pointer move, so after a Click the next move returns the control to
            // MouseOver.
            VisualStateManager.GoToState(this, "MouseOver", false);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Leaving the control always resets the visual state to Normal, including from Click.
            VisualStateManager.GoToState(this, "Normal", false);
        }
        #endregion

    }
}
