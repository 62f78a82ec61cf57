/*
 * Depth-first searches of a WPF visual tree for the first descendant of type T. Each child is
 * tested, then its whole subtree is searched, before the next sibling is visited. Both methods
 * return null for a null parent or when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace ValvaTec
{
    public static class ChildFinder
    {
        public static T ChildByTypeAndName<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
                return null;

            T foundChild = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T)
                {
                    // A null or empty childName matches any T. A T that is not a FrameworkElement
                    // can match only in that case. A T with another name is skipped, but its
                    // subtree is still searched.
                    if(string.IsNullOrEmpty(childName) || ((child as FrameworkElement)?.Name == childName))
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
                // The recursive result overwrites foundChild, so a null here just moves the search
                // on to the next sibling.
                foundChild = ChildByTypeAndName<T>(child, childName);
                if (foundChild != null)
                    break;
            }
            return foundChild;
        }

        public static T ChildByType<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;

            T foundChild = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T)
                {
                    foundChild = (T)child;
                    break;
                }
                foundChild = ChildByType<T>(child);
                if (foundChild != null)
                    break;
            }
            return foundChild;
        }
    }
}
