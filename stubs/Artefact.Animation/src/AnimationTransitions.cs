// Stand-in for the Artefact.Animation library (not served by any registry): the easing curves used.
using System;

namespace Artefact.Animation
{
    public static class AnimationTransitions
    {
        /// <summary>
        /// Starts slowly and speeds up along a quarter sine wave; 0 gives 0, 0.5 gives 0.29, 1 gives 1.
        /// </summary>
        public static double SineEaseIn(double percent)
        {
            return 1 - Math.Cos(percent * Math.PI / 2);
        }
    }
}
