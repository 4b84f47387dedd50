// Stand-in for Android's Android.Widget namespace (Mono.Android): only what the app calls; the
// stand-in device in Device.cs shows and touches these widgets. See the README.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A view that shows text.
    /// </summary>
    public class TextView : View
    {
        public string Text { get; set; } = string.Empty;

        public void SetText(string text, BufferType type) => Text = text;

        public void SetTextColor(Color color) { }

        public enum BufferType
        {
            Normal
        }
    }

    public class Button : TextView { }

    public class EditText : TextView { }

    /// <summary>
    /// A button that shows a drawable.
    /// </summary>
    public class ImageButton : View
    {
        internal int Image;

        public void SetImageResource(int resId) => Image = resId;
    }

    public class DatePicker : View { }

    /// <summary>
    /// A view whose items come from an adapter.
    /// </summary>
    public class AdapterView : ViewGroup
    {
        public BaseAdapter Adapter { get; set; }

        /// <summary>
        /// Tells that an item was picked.
        /// </summary>
        public class ItemSelectedEventArgs : EventArgs { }
    }

    /// <summary>
    /// Draws a row per adapter item, handing each row it drew back to GetView; a new adapter
    /// drops the old rows.
    /// </summary>
    public class ListView : AdapterView
    {
        BaseAdapter drawn;
        internal readonly List<View> Rows = new List<View>();

        public int DividerHeight { get; set; }

        internal void Draw()
        {
            if (drawn != Adapter)
            {
                Rows.Clear();
                drawn = Adapter;
            }
            int count = Adapter?.Count ?? 0;
            for (int position = 0; position < count; position++)
            {
                var row = Adapter.GetView(position, position < Rows.Count ? Rows[position] : null, this);
                if (position < Rows.Count)
                {
                    Rows[position] = row;
                }
                else
                {
                    Rows.Add(row);
                }
            }
            Rows.RemoveRange(count, Rows.Count - count);
        }
    }

    /// <summary>
    /// Shows the selected item; a touch opens its list, and a pick raises ItemSelected.
    /// </summary>
    public class Spinner : AdapterView, IPopup
    {
        internal int Selected;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public object SelectedItem => Adapter?.GetItem(Selected);

        IEnumerable<(string Text, bool Checked)> IPopup.Items =>
            Enumerable.Range(0, Adapter.Count).Select(position => (Adapter.GetItem(position).ToString(), position == Selected));

        void IPopup.Pick(int position)
        {
            Selected = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs());
        }
    }

    /// <summary>
    /// Hands items and their row views to a list.
    /// </summary>
    public abstract class BaseAdapter
    {
        public abstract int Count { get; }

        public virtual object GetItem(int position) => null;

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() { }
    }

    /// <summary>
    /// An adapter over typed items.
    /// </summary>
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override object GetItem(int position) => this[position];
    }

    /// <summary>
    /// Shows each item's text in a row inflated from the given layout.
    /// </summary>
    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly int resource;
        readonly T[] objects;

        public ArrayAdapter(Context context, int textViewResourceId, T[] objects)
        {
            resource = textViewResourceId;
            this.objects = objects;
        }

        public override T this[int position] => objects[position];

        public override int Count => objects.Length;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = (TextView)(convertView ?? Device.Current.Inflate(resource));
            view.Text = objects[position].ToString();
            return view;
        }
    }

    /// <summary>
    /// A menu inflated from a menu resource, opened by Show; a touched item is reported by
    /// MenuItemClick.
    /// </summary>
    public class PopupMenu : IPopup
    {
        readonly List<MenuItem> items = new List<MenuItem>();

        public PopupMenu(Context context, View anchor) { }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Inflate(int menuRes)
        {
            foreach (var group in Device.Current.ReadXml("menu", "Menu", menuRes).Root.DescendantsAndSelf().Where(e => e.Elements("item").Any()))
            {
                var single = (string)group.Attribute(Device.AndroidNs + "checkableBehavior") == "single" ? new List<MenuItem>() : null;
                foreach (XElement element in group.Elements("item"))
                {
                    var item = new MenuItem((string)element.Attribute(Device.AndroidNs + "title"), single);
                    item.SetChecked((bool?)element.Attribute(Device.AndroidNs + "checked") ?? false);
                    single?.Add(item);
                    items.Add(item);
                }
            }
        }

        public void Show() => Device.Current.Popup = this;

        IEnumerable<(string Text, bool Checked)> IPopup.Items => items.Select(item => (item.ToString(), item.Checked));

        void IPopup.Pick(int position) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(items[position]));

        /// <summary>
        /// The item touched.
        /// </summary>
        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) => Item = item;

            public IMenuItem Item { get; }
        }

        /// <summary>
        /// A menu item; its text is its title, and checking it unchecks the others of a
        /// single-choice group.
        /// </summary>
        class MenuItem : IMenuItem
        {
            readonly string title;
            readonly List<MenuItem> group;

            internal bool Checked;

            internal MenuItem(string title, List<MenuItem> group)
            {
                this.title = title;
                this.group = group;
            }

            public IMenuItem SetChecked(bool check)
            {
                group?.ForEach(other => other.Checked = false);
                Checked = check;
                return this;
            }

            public override string ToString() => title;
        }
    }

    public enum ToastLength
    {
        Short
    }

    /// <summary>
    /// A short message the device shows once.
    /// </summary>
    public class Toast
    {
        string text;

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };

        public void Show() => Device.Current.Toasts.Add(text);
    }
}
