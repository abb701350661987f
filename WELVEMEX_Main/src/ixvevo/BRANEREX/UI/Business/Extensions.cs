using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Diagnostics;

namespace ixvevo.BRANEREX.UI.Business
{
    public static class Extensions
    {
        public static bool IsIn<T>(this T value, params T[] checkList)
        {
            bool shouldBeInserted = false;

            // Check if the the value is null. If so, insert it
            if ((checkList == null || checkList.Length <= 0) && (Equals(value, default(T))))
            {
                shouldBeInserted = true;
            }

            if ((checkList != null) && (checkList.Length > 0))
            {
                foreach (T item in checkList)
                {
                    if (Equals(value, item))
                    {
                        shouldBeInserted = true;
                        break;
                    }
                }
            }

            return shouldBeInserted;
        }

        public static bool IsValueBetween(this int value, int startValue, int endValue)
        {
            return (value >= startValue) && (value <= endValue);
        }

        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source)
        {
            return GetBinding(element, bindingPath, source, null);
        }

        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source, object fallbackValue)
        {
            return GetBinding(element, bindingPath, source, null, fallbackValue);
        }

        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source, IValueConverter converter)
        {
            return GetBinding(element, bindingPath, source, converter, DependencyProperty.UnsetValue);
        }

        public static Binding GetBinding(this DependencyObject element, string bindingPath, object source, IValueConverter converter, object fallbackValue)
        {
            Binding binding = null;
            try
            {
                binding = new Binding(bindingPath)
                              {
                                  Source = source,
                                  Mode = BindingMode.OneWay,
                                  Converter = converter,
                                  FallbackValue = fallbackValue
                              };
            }
            catch (System.InvalidOperationException)
            {
            }

            return binding;
        }

        public static void Notify<T>(this PropertyChangedEventHandler handler, ref T field, T value, object sender, string propertyName)
        {
            if (!Equals(value, field))
            {
                field = value;
                handler.Notify(sender, propertyName);
            }
        }

        public static void Notify(this PropertyChangedEventHandler handler, object sender, string propertyName)
        {
            if (handler != null)
            {
#if DEBUG
				VerifyProperty(sender, propertyName);
#endif
                handler(sender, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Conditional("DEBUG")]
        private static void VerifyProperty(object sender, string propertyName)
        {
            Type type = sender.GetType();
            var pi = type.GetProperty(propertyName);
            if (pi == null)
            {
                throw new ArgumentException(string.Format("{0} is not a public property of {1}",
                        propertyName, type.FullName));
            }
        }

        public static T TryFindParent<T>(this DependencyObject element)
                    where T : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(element);
            if (parent == null)
            {
                return null;
            }

            var result = parent as T;
            if (result != null)
            {
                return result;
            }

            return parent.TryFindParent<T>();
        }

        public static FrameworkElement TryFindParent(this DependencyObject element, string name)
        {
            if (((FrameworkElement)element).Name == name)
            {
                return ((FrameworkElement)element);
            }
            else if (VisualTreeHelper.GetParent(element) != null)
            {
                return TryFindParent(VisualTreeHelper.GetParent(element), name);
            }
            return null;
        }

        public static FrameworkElement TryFindChild(this DependencyObject element, string name)
        {
            if (((FrameworkElement)element).Name == name)
            {
                return ((FrameworkElement)element);
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                FrameworkElement result = TryFindChild(VisualTreeHelper.GetChild(element, i), name);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        public static T TryFindFirstChild<T>(this DependencyObject element)
            where T : DependencyObject
        {
            if (element is T)
            {
                return (T)element;
            }

            var count = VisualTreeHelper.GetChildrenCount(element);
            if (count > 0)
            {
                for (var i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(element, i);
                    var result = child.TryFindFirstChild<T>();
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        public static int GetIndexOfItemAtPoint(this ItemsControl listbox, GetPositionDelegate getPosition)
        {
            int index = -1;
            bool indexFound = false;
            for (int i = 0; i < listbox.Items.Count; ++i)
            {
                indexFound = true;
                ListBoxItem listBoxItem = (ListBoxItem)listbox.ItemContainerGenerator.ContainerFromIndex(i);
                // Items scrolled out of a virtualizing list have no container.
                if (listBoxItem != null && listBoxItem.IsMouseOverTarget(getPosition))
                {
                    index = i;
                    indexFound = false;
                    break;
                }
            }

            if (indexFound)
            {
                index = listbox.Items.Count;
            }

            return index;
        }

        public static bool IsMouseOverTarget(this Visual target, GetPositionDelegate getPosition)
        {
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = getPosition((IInputElement)target);
            return bounds.Contains(mousePos);
        }

        public delegate Point GetPositionDelegate(IInputElement element);

        public static BitmapSource ToBitmapSource(this System.Drawing.Bitmap bitmap)
        {
            var source = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(source, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                Gdi32.DeleteObject(source);
            }
        }

        public static TimeSpan TimeIt(this Action action)
        {
            DateTime begin = DateTime.Now;
            action();
            DateTime end = DateTime.Now;

            return end - begin;
        }
    }
}
