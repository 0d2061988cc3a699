// Stand-in for the Android host (not the real API): menus read from the app's Resources/menu,
// the window and the display.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        IMenuItem SetVisible(bool visible);
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        bool PerformIdentifierAction(int id, MenuPerformFlags flags);
    }

    public enum MenuPerformFlags
    {
        None = 0
    }

    /// <summary>Items in order; a tapped item goes to the menu's owner (an activity's OnOptionsItemSelected, a PopupMenu's MenuItemClick).</summary>
    internal sealed class MenuImpl : Java.Lang.Object, IMenu
    {
        private readonly List<Item> mItems = new List<Item>();
        private readonly Func<IMenuItem, bool> mOnClick;

        public MenuImpl(Func<IMenuItem, bool> onClick)
        {
            mOnClick = onClick;
        }

        public int Size() => mItems.Count;
        public IMenuItem GetItem(int index) => mItems[index];
        public IMenuItem FindItem(int id) => mItems.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem Add(string title) => Add(0, title);
        public bool PerformIdentifierAction(int id, MenuPerformFlags flags) => FindItem(id) is Item item && Tap(item);

        internal IMenuItem Add(int id, string title)
        {
            var item = new Item(this, id, title);
            mItems.Add(item);
            return item;
        }

        internal bool Tap(IMenuItem item) => item.IsVisible && mOnClick(item);

        public override string ToString() => string.Join(" | ", mItems.Where(i => i.IsVisible).Select(i => i.Title));

        private sealed class Item : Java.Lang.Object, IMenuItem
        {
            public Item(MenuImpl menu, int id, string title)
            {
                Menu = menu;
                ItemId = id;
                Title = title;
            }

            public MenuImpl Menu { get; }
            public int ItemId { get; }
            public string Title { get; }
            public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title);
            public bool IsVisible { get; private set; } = true;

            public IMenuItem SetVisible(bool visible)
            {
                IsVisible = visible;
                return this;
            }
        }

        /// <summary>The menu an item belongs to.</summary>
        internal static MenuImpl Of(IMenuItem item) => (item as Item)?.Menu;
    }

    /// <summary>Reads Resources/menu/&lt;name&gt;.xml: each item's id (@+id/x) and title (text or @string/x).</summary>
    public class MenuInflater : Java.Lang.Object
    {
        private static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";
        private readonly Context mContext;

        public MenuInflater(Context context)
        {
            mContext = context;
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            string file = mContext.Resources.FileOf(menuRes, "menu") ?? throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + menuRes.ToString("x"));
            // Only top-level item elements and their id and title are read. Android also reads
            // groups, submenus and attributes such as visible, enabled and icon.
            foreach (var element in XDocument.Load(file).Root.Elements("item"))
            {
                string id = (string)element.Attribute(Ns + "id");
                string title = (string)element.Attribute(Ns + "title") ?? "";
                if (title.StartsWith("@string/"))
                {
                    title = mContext.Resources.GetString(mContext.Resources.GetIdentifier(title.Substring(8), "string", mContext.PackageName));
                }
                ((MenuImpl)menu).Add(id == null ? 0 : mContext.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", mContext.PackageName), title);
            }
        }
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    /// <summary>A window keeps what is set on it; a feature asked for after the content is set fails, as on the host.</summary>
    public class Window : Java.Lang.Object
    {
        internal bool ContentSet { get; set; }
        public Drawable BackgroundDrawable { get; private set; }

        public bool RequestFeature(WindowFeatures featureId)
        {
            if (ContentSet)
            {
                throw new AndroidRuntimeException("requestFeature() must be called before adding content");
            }
            return true;
        }

        public void SetBackgroundDrawable(Drawable drawable)
        {
            BackgroundDrawable = drawable;
        }
    }

    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        private readonly Util.DisplayMetrics mMetrics;

        internal Display(Util.DisplayMetrics metrics)
        {
            mMetrics = metrics;
        }

        public int Width => mMetrics.WidthPixels;
        public int Height => mMetrics.HeightPixels;

    }
}
