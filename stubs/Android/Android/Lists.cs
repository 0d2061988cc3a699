// Stand-in for the Android host (not the real API): adapters, list views and spinners. A ListView
// builds a row view per item from its adapter (again on NotifyDataSetChanged); a Spinner reports
// its selection through ItemSelected on the UI thread's next pass, as the host's layout does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event EventHandler Changed;

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual long GetItemId(int position) => position;

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent);
        }

        public void NotifyDataSetChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public void NotifyDataSetInvalidated() => Changed?.Invoke(this, EventArgs.Empty);

        internal static object Unwrap(object item) => item is JavaObject j ? j.Instance : item is Java.Lang.String s ? s.ToString() : item;
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position)
        {
            object item = this[position];
            return item as Java.Lang.Object ?? (item is string s ? new Java.Lang.String(s) : new JavaObject(item));
        }
    }

    /// <summary>Items (a copy of the list given) shown as text views of their ToString().</summary>
    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context mContext;
        private readonly List<object> mObjects;

        public ArrayAdapter(Context context, int textViewResourceId) : this(context, textViewResourceId, new object[0])
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            mContext = context;
            // The items are copied, so later changes to the caller's list do not show; Android's
            // ArrayAdapter keeps the list it is given.
            mObjects = objects.Cast<object>().ToList();
        }

        public Context Context => mContext;
        public int DropDownViewResource { get; private set; }
        public override int Count => mObjects.Count;

        public void SetDropDownViewResource(int resource)
        {
            DropDownViewResource = resource;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            var item = mObjects[position];
            return item as Java.Lang.Object ?? (item is string s ? new Java.Lang.String(s) : new JavaObject(item));
        }

        public int GetPosition(Java.Lang.Object item) => mObjects.FindIndex(o => Equals(Unwrap(o), Unwrap(item)));

        public void Clear()
        {
            mObjects.Clear();
            NotifyDataSetChanged();
        }

        internal List<object> Objects => mObjects;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The resource ids given to the constructors are never used: rows are plain text
            // views, where Android inflates that layout.
            var view = convertView as TextView ?? new TextView(mContext);
            view.Text = mObjects[position]?.ToString();
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects.ToList())
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, objects.ToList())
        {
        }

        public new T GetItem(int position) => (T)Objects[position];

        public void Add(T item)
        {
            Objects.Add(item);
            NotifyDataSetChanged();
        }

        public void AddAll(params T[] items)
        {
            Objects.AddRange(items.Cast<object>());
            NotifyDataSetChanged();
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemClickEventArgs : ItemSelectedEventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public class ItemLongClickEventArgs : ItemSelectedEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

        internal abstract IAdapter RawAdapter { get; }

        public int Count => RawAdapter?.Count ?? 0;

        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);

        /// <summary>A tap on a row: raises ItemClick.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        /// <summary>A long press on a row: raises ItemLongClick.</summary>
        public bool PerformItemLongClick(View view, int position, long id)
        {
            var args = new ItemLongClickEventArgs(true, this, view, position, id);
            ItemLongClick?.Invoke(this, args);
            return ItemLongClick != null && args.Handled;
        }
    }

    /// <summary>One row view per adapter item, made again (on the UI thread) when the adapter or its data changes.</summary>
    public class ListView : AdapterView
    {
        private IListAdapter mAdapter;
        private readonly HashSet<int> mChecked = new HashSet<int>();
        private bool mLayoutPosted;

        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IListAdapter Adapter
        {
            get { return mAdapter; }
            set
            {
                if (mAdapter is BaseAdapter old)
                {
                    old.Changed -= OnChanged;
                }
                mAdapter = value;
                if (mAdapter is BaseAdapter adapter)
                {
                    adapter.Changed += OnChanged;
                }
                OnChanged(this, EventArgs.Empty);
            }
        }

        internal override IAdapter RawAdapter => mAdapter;

        public Drawable Divider { get; set; } = new ColorDrawable(Graphics.Color.Gray);
        public int DividerHeight { get; set; }

        public void SetItemChecked(int position, bool value)
        {
            if (value)
            {
                mChecked.Add(position);
            }
            else
            {
                mChecked.Remove(position);
            }
        }

        public bool IsItemChecked(int position) => mChecked.Contains(position);

        /// <summary>The rows are made again at the UI thread's next layout pass in which the list is shown, as the host's layout does.</summary>
        private void OnChanged(object sender, EventArgs e)
        {
            if (mLayoutPosted)
            {
                return;
            }
            mLayoutPosted = true;
            Looper.MainLooper.RequestLayoutPass(() =>
            {
                if (!IsShown)
                {
                    return false;
                }
                mLayoutPosted = false;
                RemoveAllViews();
                for (int i = 0; i < (mAdapter?.Count ?? 0); i++)
                {
                    // Every row is built anew with convertView null; Android's ListView passes
                    // recycled row views and builds only the rows on screen.
                    AddView(mAdapter.GetView(i, null, this));
                }
                return true;
            });
        }
    }

    /// <summary>Shows the selected item; ItemSelected follows a change of selection at the UI thread's next layout pass in which the spinner is shown.</summary>
    public class Spinner : AdapterView
    {
        private ISpinnerAdapter mAdapter;
        private int mNotified = -1;
        private bool mCheckPosted;

        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public string Prompt { get; set; }
        public int SelectedItemPosition { get; private set; } = -1;
        public Java.Lang.Object SelectedItem => SelectedItemPosition < 0 ? null : GetItemAtPosition(SelectedItemPosition);

        /// <summary>Setting one selects its first item.</summary>
        public ISpinnerAdapter Adapter
        {
            get { return mAdapter; }
            set
            {
                mAdapter = value;
                mNotified = -1;
                Select(mAdapter != null && mAdapter.Count > 0 ? 0 : -1);
            }
        }

        internal override IAdapter RawAdapter => mAdapter;

        public void SetSelection(int position) => Select(position);

        public void SetSelection(int position, bool animate) => Select(position);

        private void Select(int position)
        {
            SelectedItemPosition = position;
            if (!mCheckPosted)
            {
                mCheckPosted = true;
                Looper.MainLooper.RequestLayoutPass(() =>
                {
                    if (!IsShown)
                    {
                        return false;
                    }
                    mCheckPosted = false;
                    if (SelectedItemPosition != mNotified && SelectedItemPosition >= 0)
                    {
                        mNotified = SelectedItemPosition;
                        ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, mNotified, mNotified));
                    }
                    return true;
                });
            }
        }
    }
}
