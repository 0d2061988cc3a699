/*
 * Fills a file-browser list with directory entries. Each row shows a name, a time, a size and an
 * icon picked by entry kind and extension, plus a more button that opens a popup menu. A parallel
 * list of selection flags, indexed by position, drives row colours and icons; AddDirectoryContents
 * and SelectItem update it and then ask the list to redraw, which reruns GetView. Choosing a menu
 * item raises MoreButtonPressedEventHandler with the item title and the entry's path text, and
 * Helpers supplies the inflater lookup and the entry checks.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang.Reflect;
using System;
using System.Collections.Generic;
using System.Linq;
using DataLogger.Util;
using DataLogger.TaltarexGlobal;
using System.IO;

namespace DataLogger.TaltarexFileBrowser
{
    public class FileListAdapter : ArrayAdapter<FileSystemInfo>
    {
        /// <summary>
        /// Raised from inside the popup menu with the chosen item's title, the entry's Tag text and
        /// the file flag worked out in GetView.
        /// </summary>
        public event EventHandler<moreButtonEventArgs> MoreButtonPressedEventHandler;
        public ImageView moreButton;
        private readonly Context _context;
        private ImageButton more_button;
        /// <summary>
        /// Holds one flag per adapter item, in the same order. GetView and SelectItem index it by
        /// position, so it must be at least as long as the item list.
        /// </summary>
        private List<bool> _IsSelect;

        public FileListAdapter(Context context, IList<FileSystemInfo> fsi) : base(context, Resource.Layout.lsfiles, Android.Resource.Id.Text1,fsi) {
            _context = context;

            _IsSelect = new List<bool>();

            _IsSelect.AddRange(Enumerable.Repeat(false, fsi.Count));
        }
        /// <summary>
        /// Clear empties the items first. The flags are rebuilt, all false, only when there are new
        /// entries; an empty listing leaves the old flags in place while Count drops to zero.
        /// </summary>
        public void AddDirectoryContents(IEnumerable<FileSystemInfo> directoryContents){
            Clear();
            if (directoryContents.Any()){
                AddAll(directoryContents.ToArray());
                _IsSelect = new List<bool>();
                _IsSelect.AddRange(Enumerable.Repeat(false, directoryContents.ToList().Count));

                NotifyDataSetChanged();
            }else{
                NotifyDataSetInvalidated();
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var fileSystemInfo = GetItem(position);

            // A new row is inflated on every call and convertView is ignored, so each row gets its
            // own fresh more button and the Click handler below is attached once per view.
            View itemView = _context.GetLayoutInflater().Inflate(Resource.Layout.lsfiles, parent, false);
            // retrieve MoreButton and set TAG to filename enabling the Popupmenu to use the filename selected
            moreButton = itemView.FindViewById<ImageView>(Resource.Id.lsfile_moreButton2);
           
            // The Tag carries the entry's ToString text, which the click handler reads back as the
            // path for Java.IO.File and for the event.
            moreButton.Tag = ((FileSystemInfo)fileSystemInfo).ToString();
            var viewHolder = new FileListRowViewHolder(itemView.FindViewById<TextView>(Resource.Id.lsfile_fileName),
                itemView.FindViewById<TextView>(Resource.Id.lsfile_fileDetail),
                itemView.FindViewById<TextView>(Resource.Id.lsfile_fileSize),
                itemView.FindViewById<ImageView>(Resource.Id.lsfile_Image));
            viewHolder.MoreButton = moreButton;
            itemView.Tag = viewHolder;
            // IsDirectory returns false for an entry that no longer exists, so such an entry
            // counts as a file here.
            bool isFile = (!Helpers.IsDirectory(fileSystemInfo)) ?  true : false ;   //true when its a not a directory - its a file!
            String FavDir = TaltarexGlobal.Singleton.Instance.AppSetting._FavouriteDataLocation;
            String filesystemdir = fileSystemInfo.ToString();
            // The favourite folder is matched to the stored setting by exact, case-sensitive
            // string equality of the ToString text. It always shows the filled folder icon, while
            // other folders show it only when selected.
            if (Helpers.IsDirectory(fileSystemInfo))
            {
                // It is a directory...
                if (filesystemdir == FavDir) {
                    viewHolder.Update(fileSystemInfo.Name, fileSystemInfo.LastWriteTime.ToShortTimeString(), String.Empty,
              _IsSelect[position] ? Resource.Mipmap.folder_filled : Resource.Mipmap.folder_filled);
                    itemView.SetBackgroundColor(_IsSelect[position] ? Color.LightBlue : Color.White);
                } else {
                    viewHolder.Update(fileSystemInfo.Name, fileSystemInfo.LastWriteTime.ToShortTimeString(), String.Empty,
                        _IsSelect[position] ? Resource.Mipmap.folder_filled : Resource.Mipmap.folder);
                    itemView.SetBackgroundColor(_IsSelect[position] ? Color.LightBlue : Color.White);
                }
            }
            else
            {
                // it is a file...
                // Unlike fileSystemInfo when you create a new file you get the file size information.
                FileInfo file = new FileInfo(fileSystemInfo.FullName);

                // The kind is read from the text after the first dot and compared
                // case-sensitively. "run.pdf" gives pdf, but "run.v2.pdf" gives "v2" and "RUN.PDF"
                // gives "PDF", so both fall to the last branch; the header shows only b[0], so
                // "run.v2.pdf" is listed as "run".
                string[] b= fileSystemInfo.Name.Split('.');
                if (b.Length > 1 && b[1].Equals("pdf")) { 
                viewHolder.Update(b[0], fileSystemInfo.LastWriteTime.ToLocalTime().ToString(), FileUtils.FileSizeString(file.Length),  // Use this to format the file size.
                    _IsSelect[position] ? Resource.Mipmap.lspdfcan1 : Resource.Mipmap.lspdfcan1); //pdf image here
                    itemView.SetBackgroundColor(_IsSelect[position] ? Color.LightBlue : Color.White);
                }
                else if(b.Length > 1 && (b[1].Equals("csv") || b[1].Equals("xlsx")|| b[1].Equals("xls")))
                {
                    viewHolder.Update(b[0], fileSystemInfo.LastWriteTime.ToLocalTime().ToString(), FileUtils.FileSizeString(file.Length),  // Use this to format the file size.
                    _IsSelect[position] ? Resource.Mipmap.blue_excel_data : Resource.Mipmap.blue_excel_data); //csv image here
                    itemView.SetBackgroundColor(_IsSelect[position] ? Color.LightBlue : Color.White);
                }
                else
                {
                    // Any other file, including a name with no dot, uses one red file icon when
                    // selected and another when not.
                    viewHolder.Update(b[0], fileSystemInfo.LastWriteTime.ToLocalTime().ToString(), FileUtils.FileSizeString(file.Length),  // Use this to format the file size.
                    _IsSelect[position] ? Resource.Mipmap.lsfilered1 : Resource.Mipmap.lsshpffilered1); //xml/exercise image here
                    itemView.SetBackgroundColor(_IsSelect[position] ? Color.LightBlue : Color.White);
                }
            }
            // Runs on each tap of this row's more button; the sender is that button, whose Tag was
            // set above.
            moreButton.Click += (s, e) =>
            {
                // display popup window with three options: select, details, share,  etc 
                ImageView MeanButton = s as ImageView;
                PopupMenu menu;
                menu = new PopupMenu(_context, MeanButton);
                // PopupMenu hides item icons by default. This reads its private mPopup field and
                // calls setForceShowIcon(true) on it by reflection so the icons appear, which
                // depends on those private framework members being present.
                Field field = menu.Class.GetDeclaredField("mPopup");
                field.Accessible = true;
                Java.Lang.Object popup = field.Get(menu);
                popup.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type).Invoke(popup, true);

                string directory = (s as ImageView).Tag.ToString();

                // The menu is chosen by asking the file system, at tap time and from the Tag text,
                // whether the entry is a directory.
                Boolean isdirectory = new Java.IO.File(directory).IsDirectory;

                if (isdirectory)
                {
                    menu.Inflate(Resource.Menu.menu_file_directory);
                }
                else
                {
                    menu.Inflate(Resource.Menu.menu_file_dafault);
                }
                menu.Show();
                // Handlers receive the item's title text, not its id, so they must match on the
                // displayed wording; isFile is the value captured when this row was built.
                menu.MenuItemClick += (s1, arg1) =>
                {
                    MoreButtonPressedEventHandler?.Invoke(this, new moreButtonEventArgs(
                        arg1.Item.TitleFormatted.ToString(), directory, isFile));
                };

                menu.DismissEvent += (s2, arg2) =>
                {
                  System.Console.WriteLine("menu dismissed");
                };
            };
            return itemView;

        }
        void openDataRangeViewer() {
        }
        /// <summary>
        /// position must be below the flag count or the list indexer throws. The redraw reruns
        /// GetView, which repaints that row's colour and icon.
        /// </summary>
        public void SelectItem(int position, bool select)
        {
            _IsSelect[position] = select;
            NotifyDataSetChanged();
        }


    }

    /// <summary>
    /// Payload for MoreButtonPressedEventHandler. The constructor fills action, Directory and
    /// isFile, while fileSystemEntry stays null unless it is set afterwards.
    /// </summary>
    public class moreButtonEventArgs : EventArgs {
        private FileSystemInfo mfileSystemEntry;
        private string maction;
        private string mdirectory;
        private bool misfile;

        public FileSystemInfo fileSystemEntry {
            get { return this.mfileSystemEntry; }
            set { this.mfileSystemEntry = value; }
        }

        public string action {
            get { return this.maction; }
            set { this.maction = value; }
        }

        public string Directory {
            get { return this.mdirectory; }
            set { this.mdirectory = value; }
        }
        public bool isFile {
            get { return this.misfile; }
            set { this.misfile = value; }
        }
        public moreButtonEventArgs(string action, string directory, bool isfile){
            this.mdirectory = directory;
            this.maction = action;
            this.misfile = isfile;
        }
    }

    /// <summary>
    /// Pairs an entry with a selection flag, and neither can change after construction.
    /// </summary>
    public class FileListAdapterItem {

        private FileSystemInfo _Fsi;
        private bool _IsSelect;

        public FileSystemInfo FSI
        {
            get { return _Fsi; }
        }

        public bool IsSelect
        {
            get { return _IsSelect; }
        }

        public FileListAdapterItem(FileSystemInfo fsi, bool select)
        {
            _Fsi = fsi;
            _IsSelect = select;
        }
    }
    #region ViewHolder
	/// <summary>
	/// Derives from Java.Lang.Object so an instance can be stored in View.Tag, which only accepts
	/// Java objects.
	/// </summary>
	public class FileListRowViewHolder : Java.Lang.Object {
		
        public FileListRowViewHolder(TextView headerView, TextView detailView, TextView sizeView, ImageView imageView) {
            HeaderTextView = headerView;
			ImageView = imageView;
			DetailTextView = detailView;
			SizeTextView = sizeView;
		}
        public ImageView MoreButton { get; set; }

		public ImageView ImageView { get; private set; }

		public TextView HeaderTextView { get; private set; }

		public TextView DetailTextView { get; private set; }

		public TextView SizeTextView { get; private set; }

		/// <summary>
		/// Writes all four parts of a row in one call, with the image set by resource id.
		/// </summary>
		public void Update(string fileName, string filedetail, string fileSize, int fileImageResourceId) {
			HeaderTextView.Text = fileName;
			DetailTextView.Text = filedetail;
			SizeTextView.Text = fileSize;
			ImageView.SetImageResource(fileImageResourceId);
		}
	}
    #endregion
    public static class Helpers {

		/// <summary>
		/// An array of strings containing file extensions
		/// </summary>
        public static readonly String[] FileFilters_extension = new string[] { "*.shpf", "*.pdf", "*.xlsx", "All"};

		/// <summary>
		/// Returns the LayoutInflator from a Context
		/// </summary>
		/// <param name="context">The Context to inflate the layout in.</param>
		/// <returns>The LayoutInflater</returns>
		public static LayoutInflater GetLayoutInflater(this Context context) {
			// GetSystemService returns a plain Java object, and JavaCast turns it into the
			// LayoutInflater wrapper.
			return context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
		}
		/// <summary>
		/// Determines if a FileSystemInfo object is a directory.
		/// </summary>
		/// <param name="fsi">The FileSystemInfo object to check</param>
		/// <returns>true if it is a directory, false otherwise.</returns>
		public static bool IsDirectory(this FileSystemInfo fsi) {
			// Exists is checked first, so a null or missing entry yields false without Attributes
			// being read.
			return (fsi != null && fsi.Exists) ? (fsi.Attributes & FileAttributes.Directory) == FileAttributes.Directory : false;
		}

		/// <summary>
		/// Determines if a FileSystemInfo object is a file.
		/// </summary>
		/// <param name="fsi">The FileSystemInfo object to check</param>
		/// <returns>true if it is a file, false otherwise.</returns>
		public static bool IsFile(this FileSystemInfo fsi) {
			// A null or missing entry is neither a file nor a directory, because both checks
			// return false for it.
			return (fsi != null && fsi.Exists) ? !IsDirectory(fsi) : false;
		}

		/// <summary>
		/// Determines if a FileSystemInfo object is visible (not marked as hidden)
		/// </summary>
		/// <param name="fsi">The FileSystemInfo object to check</param>
		/// <returns>true if it is visible, false otherwise.</returns>
		public static bool IsVisible(this FileSystemInfo fsi) {
			// A missing entry also counts as not visible.
			return (fsi != null && fsi.Exists) ? (fsi.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden : false;
		}
	}
}
