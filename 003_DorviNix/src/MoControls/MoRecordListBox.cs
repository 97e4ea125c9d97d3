using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanroVik.Controls;

namespace DorviNix.MoControls
{
    /// <summary>
    /// Represents a listbox that reports pulls past its top or bottom.
    /// </summary>
    [TemplatePart(Name = ScrollViewerPart, Type = typeof(ScrollViewer))]
    [TemplatePart(Name = TopContentPart, Type = typeof(ContentControl))]
    [TemplatePart(Name = BottomContentPart, Type = typeof(ContentControl))]
    public class MoRecordListBox : TBListBox
    {
        /// <summary>
        /// Setting DefaultStyleKey makes the control use its own default template, which has to
        /// supply the ScrollViewer, TopContent and BottomContent parts.
        /// </summary>
        public MoRecordListBox()
        {
            DefaultStyleKey = typeof(MoRecordListBox);
        }

        #region Template parts

        /// <summary>
        /// Gets the name of the ScrollViewer Part.
        /// The ScrollViewer is used for vertical bouncing.
        /// </summary>
        public const string ScrollViewerPart = "ScrollViewer";

        /// <summary>
        /// Gets the name of the Top Content Part.
        /// </summary>
        public const string TopContentPart = "TopContent";

        /// <summary>
        /// Gets the name of the Bottom Content Part.
        /// </summary>
        public const string BottomContentPart = "BottomContent";

        /// <summary>
        /// Gets the name of the Top Content Repositioned State.
        /// </summary>
        public const string TopContentDisplayStateName = "TopContentDisplayState";


        /// <summary>
        /// Gets the name of the Top Content Hide State.
        /// </summary>
        public const string TopContentHideStateName = "TopContentHideState";


        /// <summary>
        /// Gets the name of the Bottom Content Repositioned State.
        /// </summary>
        public const string BottomContentDisplayStateName = "BottomContentDisplayState";

        /// <summary>
        /// Gets the name of the Bottom Content Hide State.
        /// </summary>
        public const string BottomContentHideStateName = "BottomContentHideState";


        #endregion

        #region Properties

        /// <summary>
        /// A top pull counts only once the content's TranslateY goes past 60 while the list sits at
        /// offset 0.
        /// </summary>
        private double DefaultTopLoadVerticalChangeValue = 60;

        /// <summary>
        /// The bottom threshold is added to ScrollableHeight. For example, with ScrollableHeight
        /// 400 the content must reach a TranslateY below -480.
        /// </summary>
        private double DefaultBottomLoadVerticalChangeValue = 80;

        #endregion

        /// <summary>
        /// Move direction event handler.
        /// </summary>
        public event System.EventHandler<MoveDirectionEventArgs> OnMoveDirectiond;

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or 
        /// internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. 
        /// In simplest terms, this means the method is called just before a UI element displays in an application. 
        /// For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // All three parts are used without null checks in the drag handlers, so the template
            // must contain each one with the matching type.
            _scrollViewer = GetTemplateChild(ScrollViewerPart) as ScrollViewer;
            _topContentPart = GetTemplateChild(TopContentPart) as ContentControl;
            _bottomContentPart = GetTemplateChild(BottomContentPart) as ContentControl;

            // Drag gestures are taken from the toolkit GestureService listener on the
            // ScrollViewer, not on the list box itself.
            var gestrueListener = Microsoft.Phone.Controls.GestureService.GetGestureListener(this._scrollViewer);
            gestrueListener.DragStarted += gestureListener_DragStarted;
            gestrueListener.DragDelta += gestureListener_DragDelta;
            gestrueListener.DragCompleted += gestureListener_DragCompleted;
        }

        /// <summary>
        /// This reports at most one direction per release. Each flag is cleared before its event is
        /// raised.
        /// </summary>
        private void gestureListener_DragCompleted(object sender, Microsoft.Phone.Controls.DragCompletedGestureEventArgs e)
        {
            // Top is checked first, so when both flags are set only Top is reported.
            if (_isLoadTop)
            {
                _isLoadTop = false;
                if (OnMoveDirectiond != null)
                {
                    OnMoveDirectiond(this, new MoveDirectionEventArgs(DirectionState.Top));
                }
            }
            else if (_isLoadBottom)
            {
                _isLoadBottom = false;
                if (OnMoveDirectiond != null)
                {
                    OnMoveDirectiond(this, new MoveDirectionEventArgs(DirectionState.Bottom));
                }
            }

            // Both hint areas are hidden on every release, whether or not an event was raised.
            this.GoToContentState(TopContentHideStateName);
            this.GoToContentState(BottomContentHideStateName);
        }


        /// <summary>
        /// Uses transitions. The state names must match the visual states defined in the template.
        /// </summary>
        public void GoToContentState(string stateName)
        {
            VisualStateManager.GoToState(this, stateName, true);
        }

        /// <summary>
        /// The ScrollViewer's content must carry a CompositeTransform as its RenderTransform. Its
        /// TranslateY measures how far the pull goes past an edge.
        /// </summary>
        private void gestureListener_DragDelta(object sender, Microsoft.Phone.Controls.DragDeltaGestureEventArgs e)
        {
            var UIContent = (_scrollViewer.Content) as UIElement;
            CompositeTransform itemContentTransform = (UIContent.RenderTransform) as CompositeTransform;

            //Vertical
            if (e.Direction == Orientation.Vertical)
            {
                // The flag follows the pull on every delta, so easing back under the threshold
                // before release cancels the top load.
                if (_scrollViewer.VerticalOffset == 0)
                {
                    GoToContentState(TopContentDisplayStateName);
                    if (itemContentTransform.TranslateY > DefaultTopLoadVerticalChangeValue)
                    {
                        _topContentPart.Content = "松开浏览上一个主题";
                        _isLoadTop = true;
                    }
                    else
                    {
                        _topContentPart.Content = "下拉浏览上一个主题";
                        _isLoadTop = false;
                    }
                }
                // When the items fit without scrolling, ScrollableHeight is 0. Both this block and
                // the top block then run on the same delta.
                if (_scrollViewer.VerticalOffset >= _scrollViewer.ScrollableHeight)
                {
                    GoToContentState(BottomContentDisplayStateName);
                   
                    if (itemContentTransform.TranslateY < (-(DefaultBottomLoadVerticalChangeValue + _scrollViewer.ScrollableHeight)))
                    {
                        _bottomContentPart.Content = "松开浏览下一个主题";
                        _isLoadBottom = true;
                    }
                    else
                    {
                        _bottomContentPart.Content = "上拉浏览下一个主题";
                        _isLoadBottom = false;
                    }
                }
                
            }

        }



        private void gestureListener_DragStarted(object sender, Microsoft.Phone.Controls.DragStartedGestureEventArgs e)
        {
        }


        private ScrollViewer _scrollViewer;
        private ContentControl _topContentPart;
        private ContentControl _bottomContentPart;

        /// <summary>
        /// DragDelta sets these flags; DragCompleted reads and clears them.
        /// </summary>
        private bool _isLoadTop, _isLoadBottom;
    }

    /// <summary>
    /// Provides data for the move direction event.
    /// </summary>
    public class MoveDirectionEventArgs : System.EventArgs
    {

        /// <summary>
        /// Gets or sets the move direction.
        /// </summary>
        public DirectionState Direction { get; set; }


        /// <summary>
        /// Initialize a new instance of the <see cref="MoveDirectionEventArgs" /> class.
        /// </summary>
        /// <param name="directionState">Move direction.</param>
        public MoveDirectionEventArgs(DirectionState directionState)
        {
            this.Direction = directionState;
        }
    }

}
