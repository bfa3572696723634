/*
 * Listens for pinch gestures on itself and changes only its Content's Scale and anchor; nothing is
 * panned.
 */
using System;
using Xamarin.Forms;

namespace MemberShip
{
    /// <summary>
    /// Scales its content with a pinch, around the pinch's origin, between 1x and 4x.
    /// </summary>
    public class PinchToZoomContainer : ContentView
    {
        double _startScale = 1;

        public PinchToZoomContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                _startScale = Content.Scale;
                // ScaleOrigin is given as a 0 to 1 fraction of the element, the same units AnchorX
                // and AnchorY use.
                Content.AnchorX = e.ScaleOrigin.X;
                Content.AnchorY = e.ScaleOrigin.Y;
            }
            else if (e.Status == GestureStatus.Running)
            {
                // The scale is clamped: with a start scale of 2 and e.Scale of 3, the product 6
                // becomes 4, and a product of 0.3 becomes 1.
                Content.Scale = Math.Min(4, Math.Max(1, _startScale * e.Scale));
            }
        }
    }
}
