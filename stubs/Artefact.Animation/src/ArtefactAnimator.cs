// Stand-in for the Artefact.Animation library (not served by any registry): eases a dependency
// property with WPF's own DoubleAnimation.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Artefact.Animation
{
    public static class ArtefactAnimator
    {
        /// <summary>
        /// Eases a double property of the target from the value it shows now to the given value
        /// within the given seconds. The end value becomes the property's own value, so later
        /// SetValue calls take effect once the ease is over.
        /// </summary>
        public static EaseObject AddEase(UIElement target, DependencyProperty property, double value, double seconds, PercentHandler ease)
        {
            var easeObject = new EaseObject();

            // GetValue returns the animated value while an earlier ease still runs, so a new ease
            // takes over from where the old one is. An unset value (NaN) cannot be eased from.
            var from = (double)target.GetValue(property);
            if (double.IsNaN(from)) from = value;

            target.SetValue(property, value);

            var animation = new DoubleAnimation(from, value, new Duration(TimeSpan.FromSeconds(Math.Max(0, seconds))))
            {
                EasingFunction = new PercentEasing(ease),
                FillBehavior = FillBehavior.Stop
            };
            animation.Completed += (sender, args) => easeObject.RaiseComplete();
            target.BeginAnimation(property, animation);

            return easeObject;
        }

        /// <summary>
        /// Lets a PercentHandler drive a WPF animation; without one the ease is linear.
        /// </summary>
        private class PercentEasing : IEasingFunction
        {
            private readonly PercentHandler _handler;

            public PercentEasing(PercentHandler handler)
            {
                _handler = handler;
            }

            public double Ease(double normalizedTime)
            {
                return _handler?.Invoke(normalizedTime) ?? normalizedTime;
            }
        }
    }
}
