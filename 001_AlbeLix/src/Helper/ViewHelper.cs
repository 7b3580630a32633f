using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace AlbeLix.Helper
{
    /// <summary>
    /// Helps getting access to UI elements.
    /// </summary>
    public static class ViewHelper
    {
        /// <summary>
        /// Searches parents up the visual tree to find the UI element.
        /// </summary>
        /// <param name="name">The unique name of UI element</param>
        /// <param name="startObject">Where to begin to search</param>
        public static FrameworkElement FindFrameworkElementByName(string name, DependencyObject startObject)
        {
            // The start object itself is tested first, so an element whose own name matches is
            // returned without climbing.
            for (var current = startObject; current != null; current = VisualTreeHelper.GetParent(current))
            {
                var ele = current as FrameworkElement;
                if (ele?.Name == name)
                    return ele;
            }

            // Null when no ancestor up to the root carries the name.
            return null;
        }

        /// <summary>
        /// Get all logical children from a Framework element
        /// </summary>
        /// <param name="parent">Source framework element</param>
        /// <returns>List of FrameworkElements</returns>
        public static List<FrameworkElement> GetAllUiElements(FrameworkElement parent)
        {
            var allWindowChildren = new List<FrameworkElement>();

            if (parent == null)
                return allWindowChildren;

            allWindowChildren.Add(parent);

            foreach (var child in LogicalTreeHelper.GetChildren(parent))
            {
                // Logical children that are not FrameworkElements (strings, content objects)
                // become null here and add nothing, but their subtrees are then not searched
                // either.
                allWindowChildren.AddRange(GetAllUiElements(child as FrameworkElement));
            }

            return allWindowChildren;
        }


        /// <summary>
        /// Get all DependencyProperty values of a given DependecyObject
        /// </summary>
        /// <param name="dependencyObject">Source Dependency Object</param>
        /// <returns>List of DependencyProperties</returns>
        public static List<DependencyProperty> GetDependencyProperties(DependencyObject dependencyObject)
        {
            // Only public static fields of type DependencyProperty are collected, inherited ones
            // included through FlattenHierarchy; GetValue on a static field ignores the instance.
            return dependencyObject.GetType().GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public)
                .Where(prop => prop.FieldType == typeof(DependencyProperty))
                .Select(prop => prop.GetValue(dependencyObject)).OfType<DependencyProperty>()
                .ToList();
        }

        /// <summary>
        /// Execute an action on the GUI thread
        /// </summary>
        /// <param name="action">Action to execute</param>
        public static void ExecuteOnGuiThread(System.Action action)
        {
            // Without an Application (design time, tests, hosted code) the action runs
            // synchronously on the calling thread.
            if (Application.Current == null)
            {
                action();
                return;
            }

            if (System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                // Off the UI thread the action is queued and this method returns before it has
                // run, so the caller cannot rely on its effects yet.
                Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Execute an action on the GUI thread asynchrounously
        /// </summary>
        /// <param name="action">Action to execute</param>
        public static async Task AwaitExecuteOnGuiThread(System.Action action)
        {
            if (Application.Current == null)
            {
                action();
            }
            else
            {
                // Awaiting the DispatcherOperation completes after the action has run; this path
                // always goes through the queue, even when already on the UI thread.
                await Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Try tp get a resource string from the Language Resource
        /// </summary>
        /// <param name="resource">The reference key</param>
        /// <returns>A language resource string</returns>
        public static string GetLanguageResourceString(string resource)
        {
            // Returns null with no Application or a missing key; a resource of another type makes
            // the cast throw.
            return (string)Application.Current?.TryFindResource(resource);
        }

        /// <summary>
        /// Calls CommandManager.InvalidateRequerySuggested
        /// </summary>
        public static void InvalidateCommands()
        {
            // Routed through the UI thread so commands re-evaluate CanExecute from any caller
            // thread.
            ExecuteOnGuiThread(CommandManager.InvalidateRequerySuggested);
        }

        /// <summary>
        /// Tries to find a specific child element by parent object
        /// </summary>
        /// <typeparam name="T">Type of the Child</typeparam>
        /// <param name="parent">The parent to start with</param>
        /// <param name="childName">The name of the child searched. Leave "" for every child of the same type</param>
        /// <returns></returns>
        public static T FindChild<T>(DependencyObject parent, string childName)
           where T : DependencyObject
        {
            // Confirm parent is valid.
            if (parent == null) return null;

            T foundChild = null;

            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            // Depth first: each child's subtree is searched fully before its next sibling.
            for (var i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the requested child type child
                if (!(child is T childType))
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child.
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    // An element of type T that is not a FrameworkElement cannot match a name; its
                    // own children are searched like those of a differently named one.
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }

                    foundChild = FindChild<T>(child, childName);
                    if (foundChild != null) break;
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            // Null when nothing in the visual subtree matches; the parent itself is never tested.
            return foundChild;
        }

        /// <summary>
        /// Find a parent item of the type searched based on its name
        /// </summary>
        /// <typeparam name="T">Type of the Object searched</typeparam>
        /// <param name="child">Child to start with</param>
        /// <returns>The found Parent</returns>
        public static T FindVisualParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            // Get the parent DependencyObject.
            var parentObject = VisualTreeHelper.GetParent(child);

            // We’ve reached the end of the tree.
            if (parentObject == null) return null;

            // Check if the parent matches the type we’re looking for.
            if (parentObject is T parent)
            {
                // Only ancestors are tested, never the start object, and the first match by type
                // wins.
                return parent;
            }

            // Recursively search for the parent in the visual tree.
            return FindVisualParent<T>(parentObject);
        }

        /// <summary>
        /// Depth first search for the first visual descendant of type T, without any name check.
        /// </summary>
        public static T FindChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                // A child of type T is returned before its own subtree is looked at.
                var result = (child as T) ?? FindChild<T>(child);
                if (result != null) return result;
            }

            return null;
        }
    }
}
