/*
 * Lays out the items added to it as a sliding horizontal strip, where the view shows Columns equal
 * slots and Position picks the slot at the view's left edge. Each added item is moved into an
 * inner canvas. UpdateView places items at slot multiples and shifts that canvas left, while a
 * Position change clamps the value and eases the canvas over SlideTime. With StartFull the first
 * item spans all Columns slots and narrows as the strip advances; with EndFull the last item
 * widens to reach the right edge. Two hidden dummy canvases hold those first and last widths, and
 * a clip rectangle grown by the four offset properties limits what is drawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Artefact.Animation;

namespace PritaNix.Controls.Panels
{
    public class CoverFlowPanel : Canvas
    {

        /// <summary>
        /// Clamped position used for layout; it can differ from Position, which keeps whatever
        /// value was set.
        /// </summary>
        private int _fixPosition;
        private Rect _maskRect;
        private int _leftOffset;
        private int _rightOffset;
        private int _topOffset;
        private int _bottomOffset;
        /// <summary>
        /// Holders for the first and last items' widths: the animator eases their Width, and
        /// MeasureOverride and ArrangeOverride copy it to the flagged items.
        /// </summary>
        private readonly Canvas _startPositionDummy;
        private readonly Canvas _stopPositionDummy;
        /// <summary>
        /// Holds every item, so moving it left by whole slots scrolls all items together.
        /// </summary>
        private readonly Canvas _canvas;

        /// <summary>
        /// Read from the panel itself, not from its items, and it has no change callback, so a new
        /// value takes effect only at the next UpdateView or layout pass.
        /// </summary>
        public static readonly DependencyProperty StartFullProperty = DependencyProperty.RegisterAttached(
            "StartFull", typeof (bool), typeof (CoverFlowPanel), new PropertyMetadata(false));

        public static readonly DependencyProperty EndFullProperty = DependencyProperty.RegisterAttached(
            "EndFull", typeof (bool), typeof (CoverFlowPanel), new PropertyMetadata(false));

        public static void SetStartFull(DependencyObject element, bool value)
        {
            element.SetValue(StartFullProperty, value);
        }

        public static void SetEndFull(DependencyObject element, bool value)
        {
            element.SetValue(EndFullProperty, value);
        }

        public static bool GetEndFull(DependencyObject element)
        {
            return (bool) element.GetValue(EndFullProperty);
        }

        public static bool GetStartFull(DependencyObject element)
        {
            return (bool) element.GetValue(StartFullProperty);
        }

        /// <summary>
        /// Requested position; the callback forwards it to FixPosition, which clamps it and starts
        /// the slide.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof (int), typeof (CoverFlowPanel),
                new PropertyMetadata(0, PropertyChangedCallback));

        /// <summary>
        /// Shared by Position and Columns: a Position change goes through the clamping FixPosition
        /// setter, and a Columns change re-lays out without animation.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var coverFlowPanel = dependencyObject as CoverFlowPanel;
            if (coverFlowPanel == null)
            {
                throw new Exception();
            }
            if (dependencyPropertyChangedEventArgs.Property == PositionProperty)
            {
                coverFlowPanel.FixPosition = (int) dependencyPropertyChangedEventArgs.NewValue;
            }
            else if (dependencyPropertyChangedEventArgs.Property == ColumnsProperty)
            {
                coverFlowPanel.UpdateView();
            }
        }

        private int FixPosition
        {
            get { return _fixPosition; }
            set
            {
                // A negative value is dropped, so the last accepted position stays.
                if (value < 0)
                {
                    return;
                }
                // Equality is checked before clamping, so an out-of-range value that clamps to the
                // current position still reruns ShowContent.
                if (value == _fixPosition)
                {
                    return;
                }
                // Highest position at which the view is still filled: with 6 items and 3 columns
                // it is 5 - 2 = 3, and StartFull and EndFull each add Columns - 1, giving 5 or 7.
                int maxValue = _canvas.Children.Count - 1 - (Columns - 1);
                if (GetStartFull(this))
                {
                    maxValue += Columns - 1;
                }
                if (GetEndFull(this))
                {
                    maxValue += Columns - 1;
                }
                // Fewer items than columns make maxValue negative, and the outer Max turns that
                // into 0.
                _fixPosition = Math.Max(0, Math.Min(maxValue, value));
                ShowContent();
            }
        }

        public int Position
        {
            get { return (int) GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            "Columns", typeof (int), typeof (CoverFlowPanel), new PropertyMetadata(default(int), PropertyChangedCallback));

        /// <summary>
        /// Duration passed to every ease in ShowContent; the constructor sets it to 0.3.
        /// </summary>
        public static readonly DependencyProperty SlideTimeProperty = DependencyProperty.Register(
            "SlideTime", typeof (double), typeof (CoverFlowPanel), new PropertyMetadata(default(double)));

        public int Columns
        {
            get { return (int) GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public double SlideTime
        {
            get { return (double) GetValue(SlideTimeProperty); }
            set { SetValue(SlideTimeProperty, value); }
        }

        /// <summary>
        /// Each holder field is assigned before its Add, so OnVisualChildrenChanged recognises it
        /// and leaves it as a direct child.
        /// </summary>
        public CoverFlowPanel()
        {
            _canvas = new Canvas();
            SetTop(_canvas, 0.0);
            SetLeft(_canvas, 0.0);
            Children.Add(_canvas);
            _startPositionDummy = new Canvas();
            SetTop(_startPositionDummy, 0.0);
            SetLeft(_startPositionDummy, 0.0);
            Children.Add(_startPositionDummy);
            _stopPositionDummy = new Canvas();
            SetTop(_stopPositionDummy, 0.0);
            SetLeft(_stopPositionDummy, 0.0);
            Children.Add(_stopPositionDummy);

            // This must come after the dummies exist, because a change of Columns calls UpdateView.
            Columns = 2;
            SlideTime = 0.3;
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            // Before layout the actual sizes are 0, so this first clip spans only the offsets;
            // OnLoaded and OnSizeChanged redo it through UpdateView.
            UpdateMask();
            Loaded += OnLoaded;
            SizeChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            UpdateView();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            UpdateView();
        }

        /// <summary>
        /// Jumps to the current layout with no animation; it runs on load, on resize, on a Columns
        /// change and whenever an item is added.
        /// </summary>
        private void UpdateView()
        {

            _startPositionDummy.SetValue(WidthProperty, GetFirstMaxWidth());
            _stopPositionDummy.SetValue(WidthProperty, GetLastMaxWidth());
            if (_canvas.Children.Count > 0)
            {
                // These widths hold until ArrangeOverride, which gives any unflagged first or last
                // item the plain slot width.
                _canvas.Children[0].SetValue(WidthProperty, _startPositionDummy.Width);
                _canvas.Children[_canvas.Children.Count - 1].SetValue(WidthProperty, _stopPositionDummy.Width);
            }
            UpdateMask();
            for (int index = 0; index < _canvas.Children.Count; index++)
            {
                UIElement element = _canvas.Children[index];
                // InternalIndex turns the item index into a slot, so with StartFull the other
                // items start after the first item's wide span.
                SetPositionForChild(InternalIndex(index), element);
            }
            // Slot width times position: a 600-wide view with 3 columns at position 2 puts the
            // canvas at -400.
            var left = Math.Max(0, (ActualWidth/Columns)*FixPosition);
            _canvas.SetValue(LeftProperty, -left);

            // Puts the widened first item back at the view's left edge after the canvas shift.
            if (IsInStartFullPosition())
            {
                _canvas.Children[0].SetValue(LeftProperty, GetFirstOffSet());
            }
        }


        private void SetPositionForChild(int index, UIElement child)
        {
            // Slot width is the actual width over Columns, so slot 4 of a 600-wide, 3-column view
            // lies at 800 inside the inner canvas.
            child.SetValue(LeftProperty, index * (ActualWidth / Columns));
            child.SetValue(TopProperty, 0.0);
        }

        /// <summary>
        /// Measures the inner canvas's items: flagged first and last items at their dummy width,
        /// all others at one column of the available width. The returned size is that of the
        /// largest slot item, so flagged items do not count toward it.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            double maxHeight = 0;
            double maxWidth = 0;
            for (int i = 0; i < _canvas.Children.Count; i++)
            {
                UIElement child = _canvas.Children[i];
                if (i == 0 && GetStartFull(this))
                {
                    child.Measure(new Size(Math.Max(_startPositionDummy.Width, 0), availableSize.Height));
                    continue;
                }
                if (i == _canvas.Children.Count - 1 && GetEndFull(this))
                {
                    child.Measure(new Size(Math.Max(_stopPositionDummy.Width, 0), availableSize.Height));
                    continue;
                }
                child.Measure(new Size(Math.Max(availableSize.Width/Columns, 0), availableSize.Height));
                maxWidth = Math.Max(maxWidth, child.DesiredSize.Width);
                maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
            }
            return new Size(maxWidth, maxHeight);
        }

        /// <summary>
        /// The base call arranges the direct children, the inner canvas and the dummies, at their
        /// Left and Top; then each item gets an explicit Width and the full final height.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            base.ArrangeOverride(finalSize);

            for (int i = 0; i < _canvas.Children.Count; i++)
            {
                var element = (FrameworkElement) _canvas.Children[i];
                if (i == 0 && GetStartFull(this))
                {
                    element.Width = _startPositionDummy.Width;
                }
                else if (i == _canvas.Children.Count - 1 && GetEndFull(this))
                {
                    element.Width = _stopPositionDummy.Width;
                }
                else
                {
                    element.Width = finalSize.Width/Columns;
                }
                element.Height = finalSize.Height;
            }
            return finalSize;
        }

        /// <summary>
        /// The clip starts at -LeftOffset, -TopOffset and grows by both offsets on each axis, so a
        /// LeftOffset of 10 lets items show 10 units left of the panel; sizes below 0 clamp to 0,
        /// and a new geometry is built only when the rectangle changed.
        /// </summary>
        private void UpdateMask()
        {
            var newMask = new Rect(-LeftOffset, -TopOffset, Math.Max(0, ActualWidth + LeftOffset + RightOffset),
                Math.Max(0, ActualHeight + TopOffset + BottomOffset));

            if (Equals(newMask, _maskRect))
            {
                return;
            }
            _maskRect = newMask;
            Clip = new RectangleGeometry(newMask);
        }

        /// <summary>
        /// Any element added as a direct child, except the three holders, is moved into the inner
        /// canvas. The removal below raises this override again with no added visual, and the type
        /// check ends that call.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            if (!(visualAdded is UIElement))
            {
                return;
            }
            var element = (UIElement) visualAdded;
            if (_canvas == element)
            {
                return;
            }
            if (_startPositionDummy == element)
            {
                return;
            }
            if (_stopPositionDummy == element)
            {
                return;
            }

            Children.Remove(element);
            _canvas.Children.Add(element);
            UpdateView();
        }

        /// <summary>
        /// Animated counterpart of UpdateView's positioning: it eases the inner canvas to its new
        /// offset and, near either end, the first item's Left and the matching dummy width, which
        /// MeasureOverride and ArrangeOverride read as the item widths.
        /// </summary>
        private void ShowContent()
        {
            if (IsInStartFullPosition())
            {
                ArtefactAnimator.AddEase(_canvas.Children[0], LeftProperty, GetFirstOffSet(),
                    SlideTime, GetTransitionType());
                ArtefactAnimator.AddEase(_startPositionDummy, WidthProperty, GetFirstMaxWidth(), SlideTime,
                    GetTransitionType());
            }
            else if (IsInEndPosition())
            {
                ArtefactAnimator.AddEase(_stopPositionDummy, WidthProperty, GetLastMaxWidth(), SlideTime,
                    GetTransitionType());
            }
            double left = Math.Max(0, (ActualWidth/Columns)*FixPosition);
            ArtefactAnimator.AddEase(_canvas, LeftProperty, -left, SlideTime, GetTransitionType());
        }

        /// <summary>
        /// Equals slot width times position, since ActualWidth is Columns slots, so it cancels the
        /// canvas shift: at 600 wide, 3 columns and position 1 it is 600 - 200 * 2 = 200, and with
        /// the canvas at -200 the first item starts at 0.
        /// </summary>
        private double GetFirstOffSet()
        {
            return (ActualWidth - (ActualWidth/Columns)*(Columns - FixPosition));
        }

        /// <summary>
        /// True once the last item's slot is inside the visible window: for 6 items, 3 columns and
        /// no StartFull the last slot is 5, so from position 3 on.
        /// </summary>
        private bool IsInEndPosition()
        {
            return GetEndFull(this) && !(FixPosition < InternalIndex(_canvas.Children.Count - 1) - (Columns - 1));
        }

        /// <summary>
        /// The widened first item is still visible only while the position is below Columns, and
        /// only once there is a first item.
        /// </summary>
        private bool IsInStartFullPosition()
        {
            return GetStartFull(this) && FixPosition < Columns && _canvas.Children.Count > 0;
        }

        /// <summary>
        /// The first item covers the slots of the view still left of the next item: 3 columns at
        /// position 1 give 2 slots, 400 in a 600-wide view, and from position 3 on it is 0.
        /// </summary>
        private double GetFirstMaxWidth()
        {
            int count = Columns - FixPosition;
            double maxWidth = (ActualWidth/Columns)*count;
            return Math.Max(0.0, maxWidth);
        }

        /// <summary>
        /// The last item spans from its slot to the view's right edge. Example: 3 columns with
        /// StartFull put index 5 at slot 7, so position 7 and a slot of 200 give 3 slots, so 600.
        /// Below 0 it is clamped to 0.
        /// </summary>
        private double GetLastMaxWidth()
        {
            int lastIndex = InternalIndex(_canvas.Children.Count - 1);
            int count = FixPosition - lastIndex + Columns;
            double maxWidth = (ActualWidth/Columns)*count;
            return Math.Max(0.0, maxWidth);
        }

        /// <summary>
        /// With StartFull, index 0 stays at slot 0 and every later index moves up by Columns - 1,
        /// so with 3 columns items 1 and 2 take slots 3 and 4, right after the first item's 3-slot
        /// span.
        /// </summary>
        private int InternalIndex(int index)
        {
            if (GetStartFull(this) && index == 0)
            {
                return index;
            }
            int offset = 0;
            if (GetStartFull(this))
            {
                offset += Columns - 1;
            }
            return offset + index;
        }

        /// <summary>
        /// Every slide uses the same sine ease-in curve.
        /// </summary>
        private static PercentHandler GetTransitionType()
        {
            return AnimationTransitions.SineEaseIn;
        }

        /// <summary>
        /// Each offset setter recomputes the clip at once; a negative value shrinks the clip inside
        /// the panel's edge.
        /// </summary>
        public int LeftOffset
        {
            get { return _leftOffset; }
            set
            {
                _leftOffset = value;
                UpdateMask();
            }
        }

        public int RightOffset
        {
            get { return _rightOffset; }
            set
            {
                _rightOffset = value;
                UpdateMask();
            }
        }

        public int TopOffset
        {
            get { return _topOffset; }
            set
            {
                _topOffset = value;
                UpdateMask();
            }
        }

        public int BottomOffset
        {
            get { return _bottomOffset; }
            set
            {
                _bottomOffset = value;
                UpdateMask();
            }
        }
    }
}
