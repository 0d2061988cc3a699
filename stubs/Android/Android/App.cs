// Stand-in for the Android host (not the real API): Android.App - activities, fragments and their
// manager, services, the app's Application, run by the host (Host.cs) on its UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public int Icon { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    /// <summary>The app: Application.Context is the host's application context.</summary>
    public class Application : ContextWrapper
    {
        public static Context Context => Host.Application;
    }

    public class Activity : ContextThemeWrapper
    {
        private FragmentManager mFragmentManager;
        private readonly Window mWindow = new Window();

        internal ActivityState State { get; set; }
        internal IMenu OptionsMenu { get; set; }
        internal Activity Caller { get; set; }
        internal int RequestCode { get; set; } = -1;
        internal Fragment ResultFragment { get; set; }

        public Intent Intent { get; set; }
        public View ContentView { get; private set; }
        public bool IsDestroyed => State == ActivityState.Destroyed;
        public string Title { get; set; }
        public Context BaseContext => this;
        public FragmentManager FragmentManager => mFragmentManager ??= new FragmentManager(this);
        public MenuInflater MenuInflater => new MenuInflater(this);
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public IWindowManager WindowManager => new WindowManagerImpl(this);
        public Window Window => mWindow;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>Runs the transactions committed so far, as the host does when a screen starts.</summary>
        protected virtual void OnStart()
        {
            FragmentManager.ExecutePendingTransactions();
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState, PersistableBundle outPersistentState)
        {
            OnSaveInstanceState(outState);
        }

        /// <summary>Pops the fragment back stack, or finishes when it is empty.</summary>
        public virtual void OnBackPressed()
        {
            if (!FragmentManager.PopBackStackImmediate())
            {
                Finish();
            }
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public void SetContentView(int layoutResID)
        {
            SetContentView(LayoutInflater.Inflate(layoutResID, null));
        }

        public void SetContentView(View view)
        {
            if (ContentView != null)
            {
                View.SetWindowRoot(ContentView, false);
            }
            ContentView = view;
            View.SetWindowRoot(view, true);
            mWindow.ContentSet = true;
        }

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        public View FindViewById(int id) => FindViewById<View>(id);

        /// <summary>Runs now on the UI thread, else posts to it.</summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Enqueue(action, 0, this);
            }
        }

        public void SetTitle(int titleId) => Title = GetString(titleId);

        public void Finish()
        {
            if (State != ActivityState.Destroyed && Host.Activities.Contains(this))
            {
                Host.Finish(this);
            }
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Host.StartActivity(intent, this, requestCode);
        }

        /// <summary>Permissions are granted: the answer comes through OnRequestPermissionsResult on the UI thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Every permission is granted without a prompt, unlike Android, where the user is
            // asked and may deny it. The result is still posted to the UI thread, so it never
            // arrives within this call.
            var granted = permissions.Select(p => Permission.Granted).ToArray();
            Host.Print("[Permissions] " + string.Join(", ", permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))) + ": granted");
            Looper.MainLooper.Enqueue(() => OnRequestPermissionsResult(requestCode, permissions, granted), 0, this);
        }

        /// <summary>
        /// Always false in this stub, while Android returns true once the user has denied the
        /// permission.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        // The host's lifecycle passes.
        internal void PerformCreate(Bundle state)
        {
            OnCreate(state);
            State = ActivityState.Created;
        }

        internal void PerformStart(bool restart)
        {
            if (restart)
            {
                OnRestart();
            }
            OnStart();
            State = ActivityState.Started;
            FragmentManager.MoveTo(FragmentState.Started);
        }

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            FragmentManager.MoveTo(FragmentState.Resumed);
            if (OptionsMenu == null)
            {
                OptionsMenu = new MenuImpl(OnOptionsItemSelected);
                if (OnCreateOptionsMenu(OptionsMenu))
                {
                    OnPrepareOptionsMenu(OptionsMenu);
                }
            }
        }

        internal void PerformPause()
        {
            FragmentManager.MoveTo(FragmentState.Started);
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformStop()
        {
            FragmentManager.MoveTo(FragmentState.Created);
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            FragmentManager.MoveTo(FragmentState.None);
            OnDestroy();
            State = ActivityState.Destroyed;
            if (ContentView != null)
            {
                View.SetWindowRoot(ContentView, false);
            }
        }

        internal void DispatchActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        private sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
        {
            private readonly Activity mActivity;

            public WindowManagerImpl(Activity activity)
            {
                mActivity = activity;
            }

            public Display DefaultDisplay => new Display(mActivity.Resources.DisplayMetrics);
        }
    }

    internal enum ActivityState
    {
        None,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed
    }

    public class ListActivity : Activity
    {
        public IListAdapter ListAdapter { get; set; }
    }

    public enum PopBackStackFlags
    {
        None = 0,
        Inclusive = 1
    }

    internal enum FragmentState
    {
        None,
        Created,
        Started,
        Resumed
    }

    public class Fragment : Java.Lang.Object
    {
        internal FragmentState State { get; set; }
        internal ViewGroup Container { get; set; }

        public Activity Activity { get; internal set; }
        public Context Context => Activity;
        public FragmentManager FragmentManager { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public View View { get; internal set; }
        public bool IsAdded => Activity != null && State != FragmentState.None;
        public bool IsHidden { get; internal set; }
        public bool IsVisible => IsAdded && !IsHidden && View != null;
        public Content.Res.Resources Resources => (Activity ?? throw new InvalidOperationException("Fragment " + this + " not attached to Activity")).Resources;

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        /// <summary>Hands on to OnAttach(Activity), as the host's does.</summary>
        public virtual void OnAttach(Context context)
        {
            if (context is Activity activity)
            {
                OnAttach(activity);
            }
        }

        public virtual void OnAttach(Activity activity)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        /// <summary>The result, when there is one, comes back to this fragment.</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartActivity(intent, Activity, requestCode, this);

        internal virtual LayoutInflater GetLayoutInflater(Bundle savedInstanceState) => Activity.LayoutInflater;

        internal virtual void PerformActivityCreated()
        {
            OnActivityCreated(null);
        }

        internal virtual void PerformStart()
        {
            OnStart();
        }

        internal virtual void PerformStop()
        {
            OnStop();
        }
    }

    public class ListFragment : Fragment
    {
        private IListAdapter mAdapter;
        private ListView mList;

        public IListAdapter ListAdapter
        {
            get { return mAdapter; }
            set
            {
                mAdapter = value;
                if (mList != null)
                {
                    mList.Adapter = value;
                }
            }
        }

        /// <summary>The view's ListView with id @android:id/list.</summary>
        public ListView ListView => mList ??= View?.FindViewById<ListView>(Android.Resource.Id.List) ?? throw new InvalidOperationException("Content has view with id attribute 'android.R.id.list' that is not a ListView class");

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new ListView(Activity) { Id = Android.Resource.Id.List };
        }

        public virtual void OnListItemClick(ListView l, View v, int position, long id)
        {
        }

        internal override void PerformActivityCreated()
        {
            mList = null;
            ListView.ItemClick += (s, e) => OnListItemClick(mList, e.View, e.Position, e.Id);
            if (mAdapter != null)
            {
                mList.Adapter = mAdapter;
            }
            base.PerformActivityCreated();
        }
    }

    /// <summary>A fragment shown as a dialog: its view goes into the Dialog from OnCreateDialog.</summary>
    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener
    {
        private bool mDismissed;

        public Dialog Dialog { get; private set; }
        public bool Cancelable { get; set; } = true;

        public void Show(FragmentManager manager, string tag)
        {
            var transaction = manager.BeginTransaction();
            transaction.Add(this, tag);
            transaction.Commit();
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!mDismissed)
            {
                Dismiss();
            }
        }

        /// <summary>Closes the dialog and removes the fragment.</summary>
        public void Dismiss()
        {
            if (mDismissed)
            {
                return;
            }
            mDismissed = true;
            Dialog?.Dismiss();
            if (FragmentManager != null)
            {
                var transaction = FragmentManager.BeginTransaction();
                transaction.Remove(this);
                transaction.Commit();
            }
        }

        internal override LayoutInflater GetLayoutInflater(Bundle savedInstanceState)
        {
            mDismissed = false;
            Dialog = OnCreateDialog(savedInstanceState);
            Dialog.SetCancelable(Cancelable);
            Dialog.DismissListener = this;
            return base.GetLayoutInflater(savedInstanceState);
        }

        /// <summary>Puts the fragment's view into its dialog.</summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (View != null)
            {
                Dialog.SetContentView(View);
            }
        }

        internal override void PerformStart()
        {
            base.PerformStart();
            if (Dialog != null && !mDismissed)
            {
                Dialog.Show();
            }
        }

        internal override void PerformStop()
        {
            base.PerformStop();
            Dialog?.Hide();
        }
    }

    /// <summary>Keeps the added fragments and the back stack; transactions run on the UI thread.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        private readonly Activity mActivity;
        private readonly List<Fragment> mAdded = new List<Fragment>();
        private readonly List<FragmentTransaction> mPending = new List<FragmentTransaction>();
        private readonly List<FragmentTransaction> mBackStack = new List<FragmentTransaction>();
        private int mNextId;
        private FragmentState mState = FragmentState.Created;

        internal FragmentManager(Activity activity)
        {
            mActivity = activity;
        }

        public interface IBackStackEntry
        {
            int Id { get; }
            string Name { get; }
        }

        public int BackStackEntryCount => mBackStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public IBackStackEntry GetBackStackEntryAt(int index) => mBackStack[index];

        public Fragment FindFragmentByTag(string tag) => mAdded.LastOrDefault(f => f.Tag == tag);

        /// <summary>Runs the committed transactions now; true when there were any.</summary>
        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (mPending.Count > 0)
            {
                var transaction = mPending[0];
                mPending.RemoveAt(0);
                transaction.Run(false);
                any = true;
            }
            return any;
        }

        public void PopBackStack()
        {
            Looper.MainLooper.Enqueue(() => PopBackStackImmediate(), 0, this);
        }

        public void PopBackStack(int id, PopBackStackFlags flags)
        {
            Looper.MainLooper.Enqueue(() => PopTo(mBackStack.FindIndex(t => t.Id == id), flags), 0, this);
        }

        public void PopBackStack(string name, PopBackStackFlags flags)
        {
            Looper.MainLooper.Enqueue(() => PopTo(mBackStack.FindLastIndex(t => t.Name == name), flags), 0, this);
        }

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            return PopTo(mBackStack.Count - 1, PopBackStackFlags.Inclusive);
        }

        private bool PopTo(int index, PopBackStackFlags flags)
        {
            if (index < 0)
            {
                return false;
            }
            int keep = flags == PopBackStackFlags.Inclusive ? index : index + 1;
            if (keep >= mBackStack.Count)
            {
                return false;
            }
            while (mBackStack.Count > keep)
            {
                var transaction = mBackStack[mBackStack.Count - 1];
                mBackStack.RemoveAt(mBackStack.Count - 1);
                transaction.Run(true);
            }
            return true;
        }

        internal int Commit(FragmentTransaction transaction)
        {
            int id = -1;
            if (transaction.AddToBackStackRequested)
            {
                id = mNextId++;
                mBackStack.Add(transaction);
            }
            mPending.Add(transaction);
            Looper.MainLooper.Enqueue(() => ExecutePendingTransactions(), 0, this);
            return id;
        }

        internal void Add(Fragment fragment, int containerId, string tag)
        {
            if (mAdded.Contains(fragment))
            {
                throw new InvalidOperationException("Fragment already added: " + fragment);
            }
            fragment.FragmentManager = this;
            fragment.Tag = tag ?? fragment.Tag;
            fragment.Id = containerId;
            fragment.Activity = mActivity;
            mAdded.Add(fragment);
            Bring(fragment, mState);
        }

        internal void Remove(Fragment fragment)
        {
            if (mAdded.Remove(fragment))
            {
                Bring(fragment, FragmentState.None);
            }
        }

        internal void SetHidden(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
            {
                return;
            }
            fragment.IsHidden = hidden;
            if (fragment.View != null)
            {
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            }
            fragment.OnHiddenChanged(hidden);
        }

        /// <summary>Moves every added fragment with the activity's state.</summary>
        internal void MoveTo(FragmentState state)
        {
            mState = state;
            foreach (var fragment in mAdded.ToList())
            {
                Bring(fragment, state);
            }
        }

        private void Bring(Fragment f, FragmentState target)
        {
            while (f.State < target)
            {
                switch (f.State)
                {
                    case FragmentState.None:
                        f.Activity = mActivity;
                        f.OnAttach((Context)mActivity);
                        f.OnCreate(null);
                        var inflater = f.GetLayoutInflater(null);
                        f.Container = f.Id == 0 ? null : mActivity.FindViewById<ViewGroup>(f.Id);
                        f.View = f.OnCreateView(inflater, f.Container, null);
                        f.State = FragmentState.Created;
                        if (f.View != null)
                        {
                            f.Container?.AddView(f.View);
                            if (f.IsHidden)
                            {
                                f.View.Visibility = ViewStates.Gone;
                            }
                        }
                        f.PerformActivityCreated();
                        break;
                    case FragmentState.Created:
                        f.State = FragmentState.Started;
                        f.PerformStart();
                        break;
                    case FragmentState.Started:
                        f.State = FragmentState.Resumed;
                        f.OnResume();
                        break;
                }
            }
            while (f.State > target)
            {
                switch (f.State)
                {
                    case FragmentState.Resumed:
                        f.State = FragmentState.Started;
                        f.OnPause();
                        break;
                    case FragmentState.Started:
                        f.State = FragmentState.Created;
                        f.PerformStop();
                        break;
                    case FragmentState.Created:
                        if (f.View != null && f.View.Parent is ViewGroup parent)
                        {
                            parent.RemoveView(f.View);
                        }
                        f.View = null;
                        f.OnDestroy();
                        f.State = FragmentState.None;
                        f.Activity = null;
                        break;
                }
            }
        }
    }

    /// <summary>Add, remove, hide and show, run in order on commit; on the back stack, popped in reverse.</summary>
    public class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
    {
        private readonly FragmentManager mManager;
        private readonly List<(char op, Fragment fragment, int container, string tag)> mOps = new List<(char, Fragment, int, string)>();
        private bool mCommitted;

        internal FragmentTransaction(FragmentManager manager)
        {
            mManager = manager;
        }

        internal bool AddToBackStackRequested { get; private set; }
        public int Id { get; private set; } = -1;
        public string Name { get; private set; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Op('a', fragment, containerViewId, tag);
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Op('a', fragment, containerViewId, null);
        public FragmentTransaction Add(Fragment fragment, string tag) => Op('a', fragment, 0, tag);
        public FragmentTransaction Remove(Fragment fragment) => Op('d', fragment, 0, null);
        public FragmentTransaction Hide(Fragment fragment) => Op('h', fragment, 0, null);
        public FragmentTransaction Show(Fragment fragment) => Op('s', fragment, 0, null);

        /// <summary>
        /// The animation ids are ignored here, whereas Android plays them when the transaction runs
        /// and when it is popped.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction AddToBackStack(string name)
        {
            AddToBackStackRequested = true;
            Name = name;
            return this;
        }

        /// <summary>
        /// There is no check for saved instance state here, whereas Android's Commit throws once
        /// the activity's state has been saved.
        /// </summary>
        public int Commit()
        {
            if (mCommitted)
            {
                throw new InvalidOperationException("commit already called");
            }
            mCommitted = true;
            Id = mManager.Commit(this);
            return Id;
        }

        private FragmentTransaction Op(char op, Fragment fragment, int container, string tag)
        {
            mOps.Add((op, fragment, container, tag));
            return this;
        }

        internal void Run(bool reverse)
        {
            var ops = reverse ? Enumerable.Reverse(mOps) : mOps;
            foreach (var (op, fragment, container, tag) in ops)
            {
                switch (reverse ? Reverse(op) : op)
                {
                    case 'a':
                        mManager.Add(fragment, container, tag);
                        break;
                    case 'd':
                        mManager.Remove(fragment);
                        break;
                    case 'h':
                        mManager.SetHidden(fragment, true);
                        break;
                    case 's':
                        mManager.SetHidden(fragment, false);
                        break;
                }
            }
        }

        private static char Reverse(char op) => op switch { 'a' => 'd', 'd' => 'a', 'h' => 's', 's' => 'h', _ => op };
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        RedeliverIntent = 3,
        Sticky = 1
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2
    }

    /// <summary>A service the host runs: StartService creates it (OnCreate) and calls OnStartCommand, StopService ends it (OnDestroy).</summary>
    public abstract class Service : ContextWrapper
    {
        public Notification ForegroundNotification { get; private set; }

        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }

        public void StartForeground(int id, Notification notification)
        {
            ForegroundNotification = notification;
            Host.Print("[Notification] " + notification);
        }

        /// <summary>
        /// removeNotification is ignored, while Android takes the notification down when it is
        /// true. Here only ForegroundNotification is cleared, and NotificationManager.Shown is left
        /// as it is.
        /// </summary>
        public void StopForeground(bool removeNotification)
        {
            ForegroundNotification = null;
        }

        public void StopSelf()
        {
            Host.StopService(GetType());
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; private set; }
        public string Text { get; private set; }
        public int SmallIcon { get; private set; }
        public bool Ongoing { get; private set; }

        public override string ToString() => Title + ": " + Text;

        public class Builder : Java.Lang.Object
        {
            private readonly Notification mNotification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentTitle(string title)
            {
                mNotification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                mNotification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                mNotification.SmallIcon = icon;
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                mNotification.Ongoing = ongoing;
                return this;
            }

            public Notification Build() => mNotification;
        }
    }

    /// <summary>Keeps the notifications shown, by id.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        public static Dictionary<int, Notification> Shown { get; } = new Dictionary<int, Notification>();

        public void Notify(int id, Notification notification)
        {
            Shown[id] = notification;
            Host.Print("[Notification] " + notification);
        }

        public void Cancel(int id)
        {
            Shown.Remove(id);
        }
    }
}
