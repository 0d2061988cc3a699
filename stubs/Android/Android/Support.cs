// Stand-in for the Android host (not the real API): the support libraries' types the app uses -
// AppCompatActivity and its action bar, compat helpers, the file provider, Snackbar, the pull-to-
// refresh and drawer layouts - and Android.Net.Uri.
using System;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
    }

    public static class ActivityCompat
    {
        /// <summary>Permissions are granted: the answer comes through OnRequestPermissionsResult.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            activity.RequestPermissions(permissions, requestCode);
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        private ActionBar mActionBar;

        /// <summary>The theme's action bar; its title starts as the activity's label.</summary>
        public ActionBar SupportActionBar => mActionBar ??= new ActionBar(this) { Title = Title };
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Context mContext;

        internal ActionBar(Context context)
        {
            mContext = context;
        }

        public string Title { get; set; }

        public void SetTitle(int resId) => Title = mContext.GetString(resId);

    }
}

namespace Android.Support.V7.Preferences
{
    public static class PreferenceManager
    {
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }

    /// <summary>content://&lt;authority&gt;/&lt;path&gt; for a file, when the authority is the one in the app's manifest.</summary>
    public class FileProvider : ContentProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (!AppManifest.Authorities().Contains(authority))
            {
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            }
            // Every file maps under "root" by its absolute path. Android's FileProvider uses the
            // paths configured for the provider and throws for a file outside them.
            return Android.Net.Uri.Parse("content://" + authority + "/root" + file.AbsolutePath);
        }
    }
}

namespace Android.Content
{
    public abstract class ContentProvider : Java.Lang.Object
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, OS.IParcelable
    {
        private readonly string mText;

        private Uri(string text)
        {
            mText = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Path => mText.StartsWith("content://") ? mText.Substring(mText.IndexOf('/', 10)) : mText;

        public override bool Equals(object obj) => obj is Uri other && other.mText == mText;
        public override int GetHashCode() => mText.GetHashCode();
        public override string ToString() => mText;
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>A message bar over a view; Show prints it. Its View holds the text and the action's Button.</summary>
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        private readonly TextView mText;
        private readonly Button mAction;

        private Snackbar(View view, string text, int duration)
        {
            Duration = duration;
            var layout = new LinearLayout(view.Context);
            mText = new TextView(view.Context) { Text = text };
            mAction = new Button(view.Context) { Visibility = ViewStates.Gone };
            layout.AddView(mText);
            layout.AddView(mAction);
            View = layout;
        }

        public static Snackbar Last { get; private set; }

        public View View { get; }
        public int Duration { get; }
        public string Text => mText.Text;
        public bool IsShown { get; private set; }

        public static Snackbar Make(View view, string text, int duration)
        {
            if (view == null)
            {
                throw new ArgumentException("No suitable parent found from the given view. Please provide a valid view.");
            }
            return new Snackbar(view, text, duration);
        }

        public static Snackbar Make(View view, int resId, int duration) => Make(view, view?.Context.GetString(resId), duration);

        /// <summary>The action's button runs the handler, then the bar goes.</summary>
        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            mAction.Text = text;
            mAction.Visibility = ViewStates.Visible;
            mAction.Click += (s, e) =>
            {
                clickHandler(mAction);
                Dismiss();
            };
            return this;
        }

        public Snackbar SetAction(int resId, Action<View> clickHandler) => SetAction(View.Context.GetString(resId), clickHandler);

        public void Show()
        {
            // Duration is never acted on, so the bar stays shown until Dismiss. Android hides it
            // after its duration unless it is indefinite.
            IsShown = true;
            Last = this;
            Host.Print("[Snackbar] " + Text + (mAction.Visibility == ViewStates.Visible ? " [" + mAction.Text + "]" : ""));
        }

        public void Dismiss() => IsShown = false;
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>A pull on it raises Refresh (PerformRefresh, as the user's pull).</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }

    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>No drawer is ever opened here.</summary>
        public bool IsDrawerOpen(int drawerGravity) => false;

        public bool IsDrawerVisible(int drawerGravity) => false;
    }
}

namespace Android.Support.V4.View
{
    public static class ViewCompat
    {
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public System.Collections.Generic.IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public static class TextUtils
    {
        public enum TruncateAt
        {
            End,
            Marquee,
            Middle,
            Start
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
    }
}

namespace Android.Media
{
    public class MediaScannerConnection : Java.Lang.Object
    {
    }
}

namespace Android.Database
{
    public interface ICursor
    {
    }
}
