/*
 * Holds the activity, layout resource and item list that the derived list adapters need, and
 * answers count, item and id lookups straight from that list, leaving GetView to subclasses.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace DataLogger.TaltarexAdapter
{
    public abstract class GenericAdapterBase<T> : BaseAdapter<T>
    {
        protected Activity context;
        protected int resource;
        protected IList<T> items;

        public IList<T> Items
        {
            get { return items; }
        }

        public GenericAdapterBase(Activity context, int resource, IList<T> items)
        {
            this.context = context;
            this.items = items;
            this.resource = resource;
        }

        /// <summary>
        /// The id is just the position, so ids shift when items are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override T this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }
    }
}
