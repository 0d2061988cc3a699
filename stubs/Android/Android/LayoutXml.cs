// Stand-in for the Android host (not the real API): builds views from a layout XML file of the
// app's resources (Resources/layout/<name>.xml beside the assemblies).
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// Element names are stand-in view classes (Android.Widget, Android.Views) or a view class by
    /// its full name; "@+id/x" is the app's Resource.Id.x; layout_width/height take match_parent,
    /// wrap_content or a size.
    /// </summary>
    internal static class LayoutXml
    {
        private static readonly XNamespace Ns = "http://schemas.android.com/apk/res/android";

        public static View Inflate(Context context, int resource, ViewGroup root, bool attachToRoot)
        {
            var framework = Framework(context, resource);
            if (framework != null)
            {
                return framework;
            }
            string file = context.Resources.FileOf(resource, "layout") ?? throw new InvalidOperationException("No layout file for resource id " + resource);
            var element = XDocument.Load(file).Root;
            // A merge root is added to root even when attachToRoot is false or root is null;
            // Android's inflater rejects a merge layout unless a root is given and attachToRoot is
            // true.
            if (element.Name.LocalName == "merge")
            {
                foreach (var child in element.Elements())
                {
                    root.AddView(Build(context, child, root));
                }
                return root;
            }
            var view = Build(context, element, root);
            if (root == null || !attachToRoot)
            {
                return view;
            }
            root.AddView(view);
            return root;
        }

        private static View Build(Context context, XElement element, ViewGroup parent)
        {
            string name = element.Name.LocalName;
            Type type = name.Contains('.')
                ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, true)).FirstOrDefault(t => t != null)
                : typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name);
            if (type == null)
            {
                throw new InvalidOperationException("Unknown view class " + name);
            }
            var view = (View)Activator.CreateInstance(type, context);
            string id = Value(element, "id");
            if (id != null)
            {
                string idName = id.Substring(id.IndexOf('/') + 1);
                view.Id = id.StartsWith("@android:") ? (int)typeof(Android.Resource.Id).GetFields().First(f => f.Name.Equals(idName, StringComparison.OrdinalIgnoreCase)).GetValue(null)
                    : context.Resources.GetIdentifier(idName, "id", context.PackageName);
            }
            int width = Size(Value(element, "layout_width")), height = Size(Value(element, "layout_height"));
            view.LayoutParameters = parent is LinearLayout ? new LinearLayout.LayoutParams(width, height, float.Parse(Value(element, "layout_weight") ?? "0", System.Globalization.CultureInfo.InvariantCulture))
                : parent is RelativeLayout ? new RelativeLayout.LayoutParams(width, height)
                : new ViewGroup.MarginLayoutParams(width, height);
            view.Visibility = Value(element, "visibility") == "gone" ? ViewStates.Gone : Value(element, "visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            view.Enabled = Value(element, "enabled") != "false";
            view.Clickable = Value(element, "clickable") == "true";
            string textValue = Value(element, "text");
            if (view is TextView text && textValue != null)
            {
                text.Text = textValue.StartsWith("@string/") ? context.Resources.GetString(Reference(context, textValue)) : textValue;
            }
            if (view is GridLayout grid)
            {
                grid.ColumnCount = int.Parse(Value(element, "columnCount") ?? "0");
                grid.RowCount = int.Parse(Value(element, "rowCount") ?? "0");
            }
            if (view is ProgressBar bar && Value(element, "max") != null)
            {
                bar.Max = int.Parse(Value(element, "max"));
            }
            if (view is LinearLayout linear && Value(element, "orientation") == "vertical")
            {
                linear.Orientation = Orientation.Vertical;
            }
            if (view is ImageView image && Value(element, "src") != null)
            {
                image.SetImageResource(Reference(context, Value(element, "src")));
            }
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    group.AddView(Build(context, child, group));
                }
            }
            return view;
        }

        /// <summary>The host's own list item and spinner item layouts: text views with ids Text1 (and Text2).</summary>
        private static View Framework(Context context, int resource)
        {
            switch (resource)
            {
                case Android.Resource.Layout.SimpleListItem1:
                case Android.Resource.Layout.SimpleSpinnerItem:
                case Android.Resource.Layout.SimpleSpinnerDropDownItem:
                case Android.Resource.Layout.SimpleExpandableListItem1:
                    return new TextView(context) { Id = Android.Resource.Id.Text1 };
                case Android.Resource.Layout.SimpleListItem2:
                    var two = new LinearLayout(context) { Orientation = Orientation.Vertical };
                    two.AddView(new TextView(context) { Id = Android.Resource.Id.Text1 });
                    two.AddView(new TextView(context) { Id = Android.Resource.Id.Text2 });
                    return two;
                default:
                    return null;
            }
        }

        private static string Value(XElement element, string name)
        {
            return (string)element.Attribute(Ns + name);
        }

        private static int Reference(Context context, string value)
        {
            int slash = value.IndexOf('/');
            return context.Resources.GetIdentifier(value.Substring(slash + 1), value.Substring(1, slash - 1), context.PackageName);
        }

        private static int Size(string value)
        {
            if (value == null || value == "wrap_content")
            {
                return ViewGroup.LayoutParams.WrapContent;
            }
            if (value == "match_parent" || value == "fill_parent")
            {
                return ViewGroup.LayoutParams.MatchParent;
            }
            // Any unit is dropped without conversion, so "16dp" and "16sp" both give 16, where
            // Android scales them by the screen density.
            return (int)float.Parse(new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
