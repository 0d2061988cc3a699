/*
 * A drawer layout that changes which touches it keeps. The base drawer still handles every event,
 * and the return value decides whether the rest of each gesture comes back to this layout.
 */
using System;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;

namespace DataLogger.TaltarexLayout
{
    class CustomDrawerLayout : DrawerLayout
    {
        public CustomDrawerLayout(Context context) : base(context)
        { }

        public CustomDrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        { }

        public CustomDrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        { }

        /// <summary>
        /// The base handler runs first, and its result is ignored. The returned value only tells
        /// Android whether this layout keeps getting the gesture. With the left drawer closed, a
        /// Down at x = 10 returns true, while a Down at x = 50 (at least 30) returns false, so the
        /// layout gets no more events from that gesture.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            Console.WriteLine(" Touch detect in CustomDrawerLayout");
            base.OnTouchEvent(e);
            float edgeVal = 30;

            if (IsDrawerOpen((int)GravityFlags.Left) || IsDrawerVisible((int)GravityFlags.Left))
            {
                Console.WriteLine("visible now  ");
                return true;
            }
            else if (e.Action == MotionEventActions.Down && e.GetX() >= edgeVal)
            {
                Console.WriteLine("edge works here ");
                return false;
            }
            else
            {
                return true;
            }

        }
    }
}
