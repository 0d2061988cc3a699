// Stand-in for the Android host (not the real API): more Android.Widget views that keep what is
// set on them, and what the host shows over the screen (toasts, popup menus), printed one line each.
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>Children stacked at their margins.</summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }

        /// <summary>
        /// Each child is placed at its top-left margin; layout_gravity is ignored, unlike Android's
        /// FrameLayout.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in Children)
            {
                var m = child.LayoutParameters as MarginLayoutParams;
                int left = PaddingLeft + (m?.LeftMargin ?? 0), top = PaddingTop + (m?.TopMargin ?? 0);
                child.Layout(left, top, left + child.MeasuredWidth, top + child.MeasuredHeight);
            }
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int Max { get; set; } = 100;
        public int Progress { get; set; }
        public bool Indeterminate { get; set; }
    }

    public abstract class CompoundButton : Button
    {
        private bool mChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>A change raises CheckedChange.</summary>
        public bool Checked
        {
            get { return mChecked; }
            set
            {
                if (mChecked != value)
                {
                    mChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        /// <summary>A tap toggles, then clicks.</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    /// <summary>Shown toasts print one line to standard output; the last text is kept.</summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string mText;

        private Toast(string text)
        {
            mText = text;
        }

        public static string LastText { get; private set; }

        /// <summary>
        /// The duration is ignored in this stub; Android shows the toast for a short or long time
        /// by this value.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(context.Resources.GetString(resId));
        }

        public void Show()
        {
            LastText = mText;
            Host.Print("[Toast] " + mText);
        }
    }

    /// <summary>
    /// A menu over an anchor view; Show prints its items. The last shown is kept (Last) and
    /// Host.Tap(item) taps one of its items, which raises MenuItemClick and dismisses it.
    /// </summary>
    public class PopupMenu : Java.Lang.Object
    {
        private readonly Context mContext;
        private readonly MenuPopupHelper mPopup = new MenuPopupHelper();

        public PopupMenu(Context context, View anchor)
        {
            mContext = context;
            Anchor = anchor;
            Menu = new MenuImpl(item =>
            {
                var args = new MenuItemClickEventArgs(true, item);
                MenuItemClick?.Invoke(this, args);
                Dismiss();
                return args.Handled;
            });
        }

        public static PopupMenu Last { get; private set; }

        public View Anchor { get; }
        public IMenu Menu { get; }
        public MenuInflater MenuInflater => new MenuInflater(mContext);
        public bool IsShowing { get; private set; }

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }
            public IMenuItem Item { get; }
        }

        public class DismissEventArgs : EventArgs
        {
            public DismissEventArgs(PopupMenu menu)
            {
                Menu = menu;
            }

            public PopupMenu Menu { get; }
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
        public event EventHandler<DismissEventArgs> DismissEvent;

        public void Inflate(int menuRes) => MenuInflater.Inflate(menuRes, Menu);

        public void Show()
        {
            IsShowing = true;
            Last = this;
            Host.Print("[PopupMenu] " + Menu);
        }

        public void Dismiss()
        {
            if (IsShowing)
            {
                IsShowing = false;
                DismissEvent?.Invoke(this, new DismissEventArgs(this));
            }
        }

        /// <summary>The host's popup window behind the menu.</summary>
        private sealed class MenuPopupHelper : Java.Lang.Object
        {
            public bool ForceShowIcon { get; private set; }

            private void setForceShowIcon(bool forceShow)
            {
                ForceShowIcon = forceShow;
            }
        }
    }
}
