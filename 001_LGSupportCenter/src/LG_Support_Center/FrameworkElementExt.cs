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

            // The only child of its panel has no sibling to rise above, so nothing changes.
            var siblings = parent.Children.OfType<UIElement>()
              .Where(x => x != element);
            if (!siblings.Any())
                return;
            var maxZ = siblings
              .Select(x => Panel.GetZIndex(x))
              .Max();

            // One above the highest sibling, so the element draws on top. Repeated calls keep
            // raising the value.
            Panel.SetZIndex(element, maxZ + 1);
        }
    }
}
