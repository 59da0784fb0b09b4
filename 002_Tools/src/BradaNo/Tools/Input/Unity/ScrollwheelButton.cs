/*
 * Treats the mouse scrollwheel as an IButton: a frame with a positive scroll value, or a negative
 * one when inverted, counts as a press.
 */
using System;
using UnityEngine;

namespace BradaNo.Tools.Input.Unity
{
    public class ScrollwheelButton : IButton
    {
        private readonly bool invert;
        private readonly string axisName;

        public ScrollwheelButton(bool invert = false)
        {
            this.invert = invert;
            axisName = InputUtility.GetAxisName(Axis.Type.MouseScrollwheel, null);
        }

        public bool Pressed { get; private set; }

        public bool Released { get; private set; }

        public bool IsDown { get; private set; }

        public bool UpdateButton()
        {
            float value = UnityEngine.Input.GetAxis(axisName);
            if (invert)
            {
                value = -value;
            }
            Pressed = value > 0;
            // Press and release are reported on the same frame, and IsDown is never set here.
            Released = Pressed;
            return Pressed;
        }

        public void Reset()
        {
            Pressed = false;
            Released = false;
        }

        public InputBinding ToBinding()
        {
            // The input is stored as the name of the scrollwheel enum value, with no action.
            return new InputBinding(null, Axis.Type.MouseScrollwheel, null, invert);
        }
    }
}
