/*
 * Stand-in for HedgehogTeam's EasyTouch (HedgehogTeam.EasyTouch): the static gesture events the game
 * subscribes to. There is no touch screen here: the input device (the host, or a test) recognises
 * a gesture and raises it with the Raise... methods. Subscriptions are dropped on a frame loop reset.
 */
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        /// <summary>The swipe's movement since the last event, in screen pixels.</summary>
        public Vector2 swipeVector;
    }

    public static class EasyTouch
    {
        public static event Action<Gesture> On_PinchIn;
        public static event Action<Gesture> On_PinchOut;
        public static event Action<Gesture> On_Swipe2Fingers;

        static EasyTouch()
        {
            FrameLoop.OnReset += () =>
            {
                On_PinchIn = null;
                On_PinchOut = null;
                On_Swipe2Fingers = null;
            };
        }

        /// <summary>Stand-in only: the input device reports a two-finger pinch closing.</summary>
        public static void RaisePinchIn(Gesture gesture)
        {
            On_PinchIn?.Invoke(gesture);
        }

        /// <summary>Stand-in only: the input device reports a two-finger pinch opening.</summary>
        public static void RaisePinchOut(Gesture gesture)
        {
            On_PinchOut?.Invoke(gesture);
        }

        /// <summary>Stand-in only: the input device reports a two-finger swipe step.</summary>
        public static void RaiseSwipe2Fingers(Gesture gesture)
        {
            On_Swipe2Fingers?.Invoke(gesture);
        }
    }
}
