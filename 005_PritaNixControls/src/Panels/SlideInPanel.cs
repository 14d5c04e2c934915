/*
 * Shows one child of a canvas at a time and animates the switch between children. Setting View, or
 * loading the panel, runs UpdateView. UpdateView finds the matching child by index, Tag or Name.
 * The first match is placed at once. Each later match goes to ShowContent, which compares the
 * PositionX/PositionY attached values of the old and new child to choose a direction. SlideOut and
 * SlideIn then ease Canvas.Left/Top, and Show records the incoming child as _currentSlide.
 * Children are laid out and clipped inside the LeftOffset/TopOffset/RightOffset/BottomOffset
 * margins.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CytaLin.Commons.Enumerations;
using CytaLin.Commons.Interfaces;
using Artefact.Animation;

namespace PritaNix.Controls.Panels
{
	/// <summary>
	/// Every child must be a FrameworkElement, because the lookup, arrange and mask code cast all
	/// children to that type.
	/// </summary>
	public class SlideInPanel : Canvas
	{
		/// <summary>
		/// When true, and index matching is off, View is compared with each child's Tag.ToString()
		/// instead of its Name.
		/// </summary>
		public static readonly DependencyProperty TagBasedControlMatchingProperty =
			DependencyProperty.Register("TagBasedControlMatching", typeof(bool), typeof(SlideInPanel),
				new PropertyMetadata(false));

		/// <summary>
		/// When true, View is parsed as a child index, and this takes precedence over tag matching.
		/// </summary>
		public static readonly DependencyProperty IndexBasedControlMatchingProperty =
			DependencyProperty.Register("IndexBasedControlMatching", typeof(bool), typeof(SlideInPanel),
				new PropertyMetadata(false));

		/// <summary>
		/// Picks which axis decides the direction when both the X and Y differences are nonzero.
		/// </summary>
		public static readonly DependencyProperty HasYDirectionPriorityProperty =
			DependencyProperty.Register("HasYDirectionPriority", typeof(bool), typeof(SlideInPanel),
				new PropertyMetadata(false));

		public static readonly DependencyProperty LoggerProperty =
			DependencyProperty.Register("Logger", typeof(ICytaLin), typeof(SlideInPanel), new PropertyMetadata(null));
		/// <summary>
		/// Grid coordinates of a child; moving from a lower to a higher coordinate slides the new
		/// child in from the bottom or from the right.
		/// </summary>
		public static readonly DependencyProperty PositionXProperty =
			DependencyProperty.RegisterAttached("PositionXProperty", typeof(int), typeof(SlideInPanel));

		public static readonly DependencyProperty PositionYProperty =
			DependencyProperty.RegisterAttached("PositionYProperty", typeof(int), typeof(SlideInPanel));

		/// <summary>
		/// Duration handed to every ease in SlideOut and SlideIn; the constructor raises it to 0.4.
		/// </summary>
		public static readonly DependencyProperty SlideTimeProperty =
			DependencyProperty.Register("SlideTime", typeof(double), typeof(SlideInPanel), new PropertyMetadata(0.0));

		public static readonly DependencyProperty ViewProperty =
			DependencyProperty.Register("View", typeof(string), typeof(SlideInPanel),
				new PropertyMetadata(null, PropertyChangedCallback));

		/// <summary>
		/// Last clip rectangle applied, kept so an unchanged rectangle does not replace Clip.
		/// </summary>
		private Rect _maskRect;
		/// <summary>
		/// Child currently shown. It is set only by Show and stays null until the first match.
		/// </summary>
		private UIElement _currentSlide;
		private double _leftOffset;
		private double _rightOffset;
		private double _topOffset;
		private double _bottomOffset;

		public bool TagBasedControlMatching
		{
			get => (bool)GetValue(TagBasedControlMatchingProperty);
			set => SetValue(TagBasedControlMatchingProperty, value);
		}

		public bool IndexBasedControlMatching
		{
			get => (bool)GetValue(IndexBasedControlMatchingProperty);
			set => SetValue(IndexBasedControlMatchingProperty, value);
		}

		public bool HasYDirectionPriority
		{
			get => (bool)GetValue(HasYDirectionPriorityProperty);
			set => SetValue(HasYDirectionPriorityProperty, value);
		}

		public double SlideTime
		{
			get => (double)GetValue(SlideTimeProperty);
			set => SetValue(SlideTimeProperty, value);
		}

		public ICytaLin Logger
		{
			get => (ICytaLin)GetValue(LoggerProperty);
			set => SetValue(LoggerProperty, value);
		}

		/// <summary>
		/// Throws when attached to anything that is not a SlideInPanel.
		/// </summary>
		private static void PropertyChangedCallback(DependencyObject dependencyObject,
			DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			var slideInPanel = dependencyObject as SlideInPanel;
			if (slideInPanel == null) throw new Exception();

			if (dependencyPropertyChangedEventArgs.Property == ViewProperty) slideInPanel.UpdateView();
		}

		public SlideInPanel()
		{
			HasYDirectionPriority = true;
			SlideTime = 0.4;
			VerticalAlignment = VerticalAlignment.Stretch;
			HorizontalAlignment = HorizontalAlignment.Stretch;

			Loaded += OnLoaded;
		}

		/// <summary>
		/// Lets a View set before the panel loaded show its child once the panel is in the tree.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			UpdateView();
		}

		/// <summary>
		/// Changing View has no effect when it resolves to the child already shown. An unresolved
		/// View is only logged, and the current child stays.
		/// </summary>
		private void UpdateView()
		{
			FrameworkElement next;
			if (IndexBasedControlMatching)
				next = FindChildByIndex(View);
			else if (TagBasedControlMatching)
				next = FindChildByTag(View);
			else
				next = FindChildByName(View);

			if (Equals(next, _currentSlide)) return;

			if (next != null)
			{
				// The first child gets zero time, so it appears at the offset position without
				// animation.
				if (_currentSlide == null)
					SlideIn(next, Direction.Top, 0d);
				else
					ShowContent(next);
			}
			else
				DebugOrLog(Logger, "SlideInPanel show view: " + View + "- does not have a uielement attached",
					CytaLinLevel.ERROR);
		}

		/// <summary>
		/// A null logger silently drops the message.
		/// </summary>
		private void DebugOrLog(ICytaLin logger, string message, CytaLinLevel loglevel)
		{
			if (logger == null) return;

			switch (loglevel)
			{
				case CytaLinLevel.DEBUG:
					logger.Debug(message);
					break;
				case CytaLinLevel.INFO:
					logger.Info(message);
					break;
				case CytaLinLevel.WARN:
					logger.Warn(message);
					break;
				case CytaLinLevel.ERROR:
					logger.Error(message);
					break;
				case CytaLinLevel.FATAL:
					logger.Fatal(message);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Returns null for non-numeric or out-of-range input, and for a child that is not a
		/// FrameworkElement.
		/// </summary>
		private FrameworkElement FindChildByIndex(string view)
		{
			FrameworkElement result = null;
			if (int.TryParse(View, out var index))
				if (index >= 0 && index < Children.Count)
					result = Children[index] as FrameworkElement;

			return result;
		}

		/// <summary>
		/// The first child whose Tag text equals name wins. Children with a null Tag never match.
		/// </summary>
		private FrameworkElement FindChildByTag(string name)
		{
			return !string.IsNullOrWhiteSpace(name)
				? Children.Cast<FrameworkElement>().FirstOrDefault(child => child.Tag?.ToString() == name)
				: null;
		}

		private FrameworkElement FindChildByName(string name)
		{
			return !string.IsNullOrWhiteSpace(name)
				? Children.Cast<FrameworkElement>().FirstOrDefault(child => child.Name == name)
				: null;
		}

		public static void SetPositionX(UIElement element, int value)
		{
			element.SetValue(PositionXProperty, value);
		}

		public static int GetPostionX(UIElement element)
		{
			return (int)element.GetValue(PositionXProperty);
		}

		public static void SetPositionY(UIElement element, int value)
		{
			element.SetValue(PositionYProperty, value);
		}

		public static int GetPositionY(UIElement element)
		{
			return (int)element.GetValue(PositionYProperty);
		}

		public double LeftOffset
		{
			get => _leftOffset;
			set
			{
				_leftOffset = value;
				UpdateMask(ActualWidth, ActualHeight);
			}
		}

		public double RightOffset
		{
			get => _rightOffset;
			set
			{
				_rightOffset = value;
				UpdateMask(ActualWidth, ActualHeight);
			}
		}

		public double TopOffset
		{
			get => _topOffset;
			set
			{
				_topOffset = value;
				UpdateMask(ActualWidth, ActualHeight);
			}
		}

		public double BottomOffset
		{
			get => _bottomOffset;
			set
			{
				_bottomOffset = value;
				UpdateMask(ActualWidth, ActualHeight);
			}
		}

		public string View
		{
			get => (string)GetValue(ViewProperty);
			set => SetValue(ViewProperty, value);
		}

		/// <summary>
		/// Children are measured against the space left after the offsets, e.g. an available width
		/// of 500 with offsets 20 and 30 gives 450, floored at 0. The panel still reports the
		/// Canvas result as its own size.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			var result = base.MeasureOverride(availableSize);
			Size size = new Size(Math.Max(0.0, availableSize.Width - LeftOffset - RightOffset),
				Math.Max(0.0, availableSize.Height - TopOffset - BottomOffset));
			foreach (UIElement internalChild in InternalChildren) internalChild.Measure(size);

			return result;
		}

		/// <summary>
		/// Each child is forced to the full inner size, so every slide fills the masked area.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var result = base.ArrangeOverride(finalSize);

			var size = new Size(Math.Max(0.0, result.Width - LeftOffset - RightOffset),
				Math.Max(0.0, result.Height - TopOffset - BottomOffset));
			foreach (FrameworkElement internalChild in InternalChildren)
			{
				internalChild.Width = size.Width;
				internalChild.Height = size.Height;
			}

			UpdateMask(finalSize.Width, finalSize.Height);

			return result;
		}

		/// <summary>
		/// Clips the panel to the inner rectangle so slides parked or moving outside the offsets
		/// stay invisible. This is skipped while no child is visible.
		/// </summary>
		private void UpdateMask(double width, double height)
		{
			if (InternalChildren.Cast<FrameworkElement>().All(child => child.Visibility != Visibility.Visible)) return;

			Rect rect = new Rect(LeftOffset, TopOffset, Math.Max(0.0, width - LeftOffset - RightOffset),
				Math.Max(0.0, height - TopOffset - BottomOffset));
			if (Equals(rect, _maskRect)) return;
			_maskRect = rect;
			Clip = new RectangleGeometry(_maskRect);
		}

		/// <summary>
		/// Every added UIElement starts hidden, disabled and parked far off-canvas, so it stays
		/// unseen until SlideIn places it.
		/// </summary>
		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			if (!(visualAdded is UIElement)) return;

			UIElement uiElement = (UIElement)visualAdded;
			Hide(uiElement);
			uiElement.SetValue(LeftProperty, double.MaxValue);
			uiElement.SetValue(TopProperty, double.MaxValue);
		}

		/// <summary>
		/// Requires an existing current slide, since it reads its positions first.
		/// </summary>
		public void ShowContent(UIElement element)
		{
			int? positionXcurrentElement = (int?)_currentSlide.GetValue(PositionXProperty);
			int? positionYcurrentElement = (int?)_currentSlide.GetValue(PositionYProperty);
			int? positionXnextElement = (int?)element.GetValue(PositionXProperty);
			int? positionYnextElement = (int?)element.GetValue(PositionYProperty);

			if (IndexBasedControlMatching)
			{
				// When all four coordinates sum to zero, child order is used on both axes. For
				// example, moving from child 1 to child 3 gives differences of -2 and -2.
				if (positionXcurrentElement + positionYcurrentElement + (positionXnextElement + positionYnextElement) == 0)
				{
					int currentIndex = Children.IndexOf(_currentSlide);
					positionXcurrentElement = currentIndex;
					positionYcurrentElement = currentIndex;

					int nextIndex = Children.IndexOf(element);
					positionXnextElement = nextIndex;
					positionYnextElement = nextIndex;
				}
			}

			if (!positionXcurrentElement.HasValue || !positionXnextElement.HasValue) throw new MissingFieldException(PositionXProperty.Name);

			if (!positionYcurrentElement.HasValue || !positionYnextElement.HasValue) throw new MissingFieldException(PositionYProperty.Name);

			// A negative coordinate on either child removes that axis from the decision by making
			// its difference null.
			int? directionX = positionXcurrentElement < 0 || positionXnextElement < 0 ? null : positionXcurrentElement - positionXnextElement;
			int? directionY = positionYcurrentElement < 0 || positionYnextElement < 0 ? null : positionYcurrentElement - positionYnextElement;

			// Two children with equal usable coordinates on both axes cannot be slid between, so
			// this case throws.
			if ((!directionX.HasValue || directionX.Value == 0) && (!directionY.HasValue || directionY.Value == 0))
				throw new NotImplementedException("No support for sliding in no direction");

			var direction = GetDirection(directionX, directionY);
			if (!direction.HasValue) return;

			SlideOut(_currentSlide, direction.Value, SlideTime);
			SlideIn(element, direction.Value, SlideTime);
		}

		/// <summary>
		/// Difference is current minus next. A positive Y gives Top, a negative Y gives Bottom, a
		/// positive X gives Right, and a negative X gives Left. Example: Y going from 0 to 1 gives
		/// -1, so Bottom.
		/// </summary>
		private Direction? GetDirection(int? directionX, int? directionY)
		{
			if (HasYDirectionPriority)
			{
				if (directionY.HasValue && (directionY.Value != 0))
					return directionY.Value > 0 ? Direction.Top : Direction.Bottom;

				if (directionX.HasValue && (directionX.Value != 0))
					return directionX.Value > 0 ? Direction.Right : Direction.Left;
			}
			else
			{
				if(directionX.HasValue && (directionX.Value != 0))
					return directionX.Value > 0 ? Direction.Right : Direction.Left;

				if (directionY.HasValue && (directionY.Value != 0))
					return directionY.Value > 0 ? Direction.Top : Direction.Bottom;
			}

			return null;
		}

		private static PercentHandler GetTransitionType()
		{
			return AnimationTransitions.SineEaseIn;
		}

		/// <summary>
		/// Moves the outgoing child to the side opposite the incoming one. For Top it goes below
		/// the panel, and for Left it goes past the left edge.
		/// </summary>
		private void SlideOut(UIElement element, Direction direction, double time)
		{
			DebugOrLog(Logger, "SlideInPanel: SlideOut - " + element, CytaLinLevel.DEBUG);
			EaseObject transition;
			switch (direction)
			{
				case Direction.Top:
					transition = ArtefactAnimator.AddEase(element, TopProperty, ActualHeight + BottomOffset, time, GetTransitionType());
					break;
				case Direction.Left:
					transition = ArtefactAnimator.AddEase(element, LeftProperty, -ActualWidth - LeftOffset, time, GetTransitionType());
					break;
				case Direction.Bottom:
					transition = ArtefactAnimator.AddEase(element, TopProperty, -ActualHeight - TopOffset, time, GetTransitionType());
					break;
				case Direction.Right:
					transition = ArtefactAnimator.AddEase(element, LeftProperty, ActualWidth + RightOffset, time, GetTransitionType());
					break;
				default:
					throw new NotImplementedException("No GetStoryboard for " + direction);
			}

			// The element is stored on the ease so the completion handler knows which child to
			// hide.
			transition.Data = element;
			transition.Complete += OnSlideOutComplete;
		}

		private void OnSlideOutComplete(EaseObject easeObject, double percent)
		{
			Hide(easeObject.Data as UIElement);
		}

		/// <summary>
		/// Show runs first, so _currentSlide already points at this element while it animates. Each
		/// case first positions the element just outside the masked area, on the side named by the
		/// direction. It then eases the element to the offset origin.
		/// </summary>
		private void SlideIn(UIElement element, Direction direction, double time)
		{
			Show(element);
			switch (direction)
			{
				case Direction.Top:
					element.SetValue(TopProperty, -ActualHeight - TopOffset);
					element.SetValue(LeftProperty, LeftOffset);
					ArtefactAnimator.AddEase(element, TopProperty, TopOffset, time, GetTransitionType());
					break;
				case Direction.Left:
					element.SetValue(TopProperty, TopOffset);
					element.SetValue(LeftProperty, ActualWidth + RightOffset);
					ArtefactAnimator.AddEase(element, LeftProperty, LeftOffset, time, GetTransitionType());
					break;
				case Direction.Bottom:
					element.SetValue(TopProperty, ActualHeight + BottomOffset);
					element.SetValue(LeftProperty, LeftOffset);
					ArtefactAnimator.AddEase(element, TopProperty, TopOffset, time, GetTransitionType());
					break;
				case Direction.Right:
					element.SetValue(TopProperty, TopOffset);
					element.SetValue(LeftProperty, -ActualWidth - LeftOffset);
					ArtefactAnimator.AddEase(element, LeftProperty, LeftOffset, time, GetTransitionType());
					break;
				default:
					throw new NotImplementedException("No GetStoryboard for " + direction);
			}
		}

		private void Show(UIElement element)
		{
			if (element == null) return;
			element.IsHitTestVisible = true;
			element.Visibility = Visibility.Visible;
			element.IsEnabled = true;
			_currentSlide = element;
		}

		/// <summary>
		/// Collapsing the child also excludes it from the visibility check in UpdateMask.
		/// </summary>
		private static void Hide(UIElement element)
		{
			if (element == null) return;
			element.IsHitTestVisible = false;
			element.Visibility = Visibility.Collapsed;
			element.IsEnabled = false;
		}

		/// <summary>
		/// Names the side from which the incoming child enters.
		/// </summary>
		public enum Direction
		{
			Top,
			Left,
			Bottom,
			Right
		}
	}
}
