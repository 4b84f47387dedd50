// Stand-in for Android's Android.Views namespace (Mono.Android): only what the app calls; the
// stand-in device in Device.cs inflates, shows and touches these views. See the README.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.StandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Gone = 8
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    /// <summary>
    /// A view as a layout file declares it; a disabled or hidden one takes no touch.
    /// </summary>
    public class View
    {
        internal string Background;

        public int Id { get; set; }

        public ViewStates Visibility { get; set; }

        public bool Enabled { get; set; } = true;

        public object Tag { get; set; }

        public event EventHandler Click;

        public event EventHandler LongClick;

        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal void PerformLongClick() => LongClick?.Invoke(this, EventArgs.Empty);

        public void SetBackgroundColor(Color color) => Background = color.ToString();

        internal virtual IEnumerable<View> Children => Array.Empty<View>();

        public T FindViewById<T>(int id) where T : View
        {
            if (Id == id)
            {
                return (T)this;
            }
            foreach (var child in Children)
            {
                if (child.FindViewById<T>(id) is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A view that holds others, in layout order.
    /// </summary>
    public class ViewGroup : View
    {
        internal readonly List<View> Views = new List<View>();

        internal override IEnumerable<View> Children => Views;
    }

    /// <summary>
    /// Builds views from a layout resource.
    /// </summary>
    public class LayoutInflater
    {
        public static LayoutInflater From(Context context) => new LayoutInflater();

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Device.Current.Inflate(resource);
    }

    public interface IMenuItem
    {
        IMenuItem SetChecked(bool check);
    }
}
