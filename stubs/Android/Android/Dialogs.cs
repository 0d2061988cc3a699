// Stand-in for the Android host (not the real API): dialogs. Show prints one line (title,
// message, buttons) and keeps the dialog (Dialog.Last, Dialog.Showing); its buttons are Button
// views (GetButton), so a test presses one as a user would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public interface IDialogInterface
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnDismissListener
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.App
{
    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private static readonly List<Dialog> sShowing = new List<Dialog>();

        public Dialog(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The theme is ignored in this stub, unlike Android, which styles the dialog with it.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        /// <summary>The dialog shown last.</summary>
        public static Dialog Last { get; private set; }

        /// <summary>The dialogs showing now, the one in front last.</summary>
        public static IReadOnlyList<Dialog> Showing
        {
            get { lock (sShowing) { return sShowing.ToList(); } }
        }

        public Context Context { get; }
        public Window Window { get; } = new Window();
        public View ContentView { get; private set; }
        public string Title { get; private set; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        internal IDialogInterfaceOnDismissListener DismissListener { get; set; }

        public event EventHandler DismissEvent;

        public void SetTitle(int titleId) => Title = Context.GetString(titleId);

        public void SetTitle(string title) => Title = title;

        public void SetContentView(View view)
        {
            ContentView = view;
            Window.ContentSet = true;
        }

        public void SetCancelable(bool flag) => Cancelable = flag;

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            if (ContentView != null)
            {
                View.SetWindowRoot(ContentView, true);
            }
            lock (sShowing)
            {
                sShowing.Add(this);
            }
            Last = this;
            App.Host.Print("[" + Kind + "] " + Describe());
        }

        public void Hide()
        {
            IsShowing = false;
            if (ContentView != null)
            {
                View.SetWindowRoot(ContentView, false);
            }
        }

        public void Dismiss()
        {
            bool showing;
            lock (sShowing)
            {
                showing = sShowing.Remove(this);
            }
            Hide();
            if (showing)
            {
                DismissEvent?.Invoke(this, EventArgs.Empty);
                DismissListener?.OnDismiss(this);
            }
        }

        /// <summary>Back or a tap outside: the dialog is dismissed.</summary>
        public void Cancel()
        {
            // Cancel only dismisses here; Android also notifies an OnCancelListener before the
            // dismissal.
            Dismiss();
        }

        internal virtual string Kind => "Dialog";

        internal virtual string Describe() => Title ?? "";
    }

    /// <summary>Title, message and buttons of an alert dialog, shared by both alert dialog classes.</summary>
    internal sealed class AlertContent
    {
        public string Title;
        public string Message;
        public View View;
        public readonly Dictionary<DialogButtonType, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();
        public bool Cancelable = true;

        /// <summary>Builds the dialog's views: the custom view and a Button per button.</summary>
        public void Apply(Dialog dialog, Dictionary<DialogButtonType, Button> buttons)
        {
            var context = dialog.Context;
            dialog.SetTitle(Title);
            dialog.SetCancelable(Cancelable);
            var root = new LinearLayout(context) { Orientation = Orientation.Vertical };
            if (View != null)
            {
                root.AddView(View);
            }
            foreach (var item in Buttons)
            {
                var button = new Button(context) { Text = item.Value.text };
                var (which, handler) = (item.Key, item.Value.handler);
                button.Click += (s, e) =>
                {
                    handler?.Invoke(dialog, new DialogClickEventArgs((int)which));
                    dialog.Dismiss();
                };
                buttons[item.Key] = button;
                root.AddView(button);
            }
            dialog.SetContentView(root);
        }

        public string Describe()
        {
            return (Title ?? "") + (Message == null ? "" : (Title == null ? "" : ": ") + Message)
                + string.Concat(Buttons.OrderBy(b => -(int)b.Key).Select(b => " [" + b.Value.text + "]"));
        }
    }

    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, Button> mButtons = new Dictionary<DialogButtonType, Button>();
        private AlertContent mContent = new AlertContent();

        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Message => mContent.Message;

        public Button GetButton(int whichButton) => mButtons.TryGetValue((DialogButtonType)whichButton, out Button b) ? b : null;

        public void SetMessage(string message) => mContent.Message = message;

        internal override string Kind => "AlertDialog";

        internal override string Describe() => mContent.Describe();

        public class Builder : Java.Lang.Object
        {
            private readonly Context mContext;
            private readonly AlertContent mContent = new AlertContent();

            public Builder(Context context)
            {
                mContext = context;
            }

            public Context Context => mContext;

            public Builder SetTitle(string title) { mContent.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(mContext.GetString(titleId));
            public Builder SetMessage(string message) { mContent.Message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(mContext.GetString(messageId));
            public Builder SetView(View view) { mContent.View = view; return this; }
            /// <summary>
            /// The icon is ignored in this stub; Android shows it in the dialog's title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetCancelable(bool cancelable) { mContent.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, mContext.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, mContext.GetString(textId), handler);

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(mContext) { mContent = mContent };
                mContent.Apply(dialog, dialog.mButtons);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            private Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                mContent.Buttons[which] = (text, handler);
                return this;
            }
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public ProgressDialogStyle Style { get; private set; }

        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;

        internal override string Kind => "ProgressDialog";

        internal override string Describe() => (Title == null ? "" : Title + ": ") + Message;
    }
}

namespace Android.Support.V7.App
{
    public class AlertDialog : Android.App.Dialog
    {
        private readonly Dictionary<Android.App.DialogButtonType, Button> mButtons = new Dictionary<Android.App.DialogButtonType, Button>();
        private Android.App.AlertContent mContent = new Android.App.AlertContent();

        protected AlertDialog(Context context) : base(context)
        {
        }


        public Button GetButton(int whichButton) => mButtons.TryGetValue((Android.App.DialogButtonType)whichButton, out Button b) ? b : null;

        internal override string Kind => "AlertDialog";

        internal override string Describe() => mContent.Describe();

        public class Builder : Java.Lang.Object
        {
            private readonly Context mContext;
            private readonly Android.App.AlertContent mContent = new Android.App.AlertContent();

            public Builder(Context context)
            {
                mContext = context;
            }

            public Builder SetTitle(string title) { mContent.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(mContext.GetString(titleId));
            public Builder SetMessage(string message) { mContent.Message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(mContext.GetString(messageId));
            public Builder SetView(View view) { mContent.View = view; return this; }
            public Builder SetCancelable(bool cancelable) { mContent.Cancelable = cancelable; return this; }
            /// <summary>
            /// The icon is ignored in this stub; Android shows it in the dialog's title.
            /// </summary>
            public Builder SetIcon(int iconId) => this;
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(Android.App.DialogButtonType.Positive, text, handler);
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(Android.App.DialogButtonType.Positive, mContext.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(Android.App.DialogButtonType.Negative, text, handler);
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(Android.App.DialogButtonType.Negative, mContext.GetString(textId), handler);

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(mContext) { mContent = mContent };
                mContent.Apply(dialog, dialog.mButtons);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            private Builder Button(Android.App.DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                mContent.Buttons[which] = (text, handler);
                return this;
            }
        }
    }
}
