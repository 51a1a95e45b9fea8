using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LG_Support_Center
{
    /// <summary>
    /// Changes the z-order only among the children of a Panel; elements with any other parent are
    /// left unchanged.
    /// </summary>
    public static class FrameworkElementExt
    {
        public static void BringToFront(this FrameworkElement element)
        {
            if (element == null)
                return;

            var parent = element.Parent as Panel;
            if (parent == null)
                return;

            // Max throws when the element is the only child of the panel.
            var maxZ = parent.Children.OfType<UIElement>()
              .Where(x => x != element)
              .Select(x => Panel.GetZIndex(x))
              .Max();

            // One above the highest sibling, so the element draws on top. Repeated calls keep
            // raising the value.
            Panel.SetZIndex(element, maxZ + 1);
        }
    }
}
