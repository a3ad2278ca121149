/*
 * Builds looping storyboards for decorative elements: a continuous spin around the element's
 * centre and a repeating flash of opacity. Each method targets the given element directly and
 * returns the storyboard without starting it, so the caller decides when to call Begin.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AnimeStartMenu.Classes
{
    public class GadgetAnime
    {
        /// <summary>
        /// One full turn per duration, repeated forever; clockWise picks +360 or -360 degrees, and
        /// the keyframe at 0 restarts each cycle from 0.
        /// </summary>
        public static Storyboard Rotate(FrameworkElement element, TimeSpan duration, bool clockWise)
        {
            var storyboard = new Storyboard {RepeatBehavior = RepeatBehavior.Forever};
            var animation = new DoubleAnimationUsingKeyFrames
                {
                    KeyFrames =
                        {
                            new EasingDoubleKeyFrame {KeyTime = TimeSpan.FromSeconds(0), Value = 0},
                            new EasingDoubleKeyFrame
                                {KeyTime = duration, Value = clockWise ? 360 : -360}
                        }
                };
            // Replaces any existing RenderTransform with a fresh RotateTransform, centred by the
            // 0.5,0.5 origin; the path "(0).(1)" resolves to RenderTransform then Angle through
            // the two properties passed.
            element.RenderTransform = new RotateTransform();
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            Storyboard.SetTargetProperty(animation,
                new PropertyPath("(0).(1)", UIElement.RenderTransformProperty,
                    RotateTransform.AngleProperty));
            Storyboard.SetTarget(animation, element);
            storyboard.Children.Add(animation);
            return storyboard;
        }

        /// <summary>
        /// One cycle fades opacity in over sparkTime, out over another sparkTime, then holds at 0
        /// for invisibleTime. Example: sparkTime 0.5 s and invisibleTime 2 s give keyframes at 0,
        /// 0.5, 1.0 and 3.0 s, a 3-second cycle.
        /// </summary>
        public static Storyboard Spark(FrameworkElement element, TimeSpan invisibleTime, TimeSpan sparkTime)
        {
            var storyboard = new Storyboard {RepeatBehavior = RepeatBehavior.Forever};
            TimeSpan total = TimeSpan.FromSeconds(0);
            var animation = new DoubleAnimationUsingKeyFrames
                {
                    KeyFrames =
                        {
                            new EasingDoubleKeyFrame {KeyTime = total, Value = 0},
                            new EasingDoubleKeyFrame
                                {
                                    KeyTime = AddTime(ref total, sparkTime), Value = 1,
                                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
                                },
                            new EasingDoubleKeyFrame
                                {
                                    KeyTime = AddTime(ref total, sparkTime), Value = 0,
                                    EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }
                                },
                            new EasingDoubleKeyFrame {KeyTime = AddTime(ref total, invisibleTime), Value = 0}
                        }
                };
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(animation, element);
            storyboard.Children.Add(animation);
            return storyboard;
        }

        /// <summary>
        /// Advances the running total by ref and returns it, so the keyframe initializers,
        /// evaluated in order, each receive a cumulative time.
        /// </summary>
        private static TimeSpan AddTime(ref TimeSpan total, TimeSpan add)
        {
            total = total + add;
            return total;
        }
    }
}
