/*
 * Keeps a separate window lying exactly over a target element, so that the Windows Forms control
 * placed in it appears inside that element. The constructor hosts the control, makes the target's
 * window the owner, and hooks the owner's LocationChanged and the target's LayoutUpdated to
 * PositionAndResize. PositionAndResize copies the target's screen position and size onto this
 * window, and OnClosed removes both hooks.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using wfm = System.Windows.Forms;
using winForms = System.Windows.Forms;

namespace LG_Support_Center
{
    /// <summary>
    /// Interaction logic for WePageWindow.xaml
    /// </summary>
    public partial class WePageWindow : Window
    {
        /// <summary>
        /// The element whose screen rectangle this window follows, set only by the two-argument
        /// constructor.
        /// </summary>
        private FrameworkElement t;

        public WePageWindow()
        {
            InitializeComponent();
        }
        public WePageWindow(FrameworkElement target, wfm.Control child)
        {
            InitializeComponent();

            t = target;
            webWindow.Child = child;
            this.Owner = Window.GetWindow(t);
            this.Owner.LocationChanged += PositionAndResize;
            t.LayoutUpdated += PositionAndResize;
            // Places the window once right away, since neither event may fire before it is shown;
            // the handler ignores its arguments, so nulls are accepted.
            PositionAndResize(null, null);

            // Hold off calling Show() until the owner window is visible.
            if (this.Owner.IsVisible == true)
                this.Show();
            else
                this.Owner.IsVisibleChanged += (_, e) =>
                {
                    // This handler is never removed, so Show is called each time the owner becomes
                    // visible again.
                    if (this.Owner.IsVisible == true)
                        this.Show();
                };
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.Owner.LocationChanged -= PositionAndResize;
            t.LayoutUpdated -= PositionAndResize;
        }

        void PositionAndResize(object sender, EventArgs e)
        {
            var source = PresentationSource.FromVisual(t);
            double dpix = 96.0 * source.CompositionTarget.TransformToDevice.M11;
            double dpiy = 96.0 * source.CompositionTarget.TransformToDevice.M22;

            // PointToScreen gives device pixels; at 150% scaling M11 is 1.5, so dpix is 144 and a
            // screen X of 300 becomes Left = 300 * 96 / 144 = 200.
            Point pt = t.PointToScreen(default(Point));

            // Convert from device units to device-independent units (DPI-awareness).
            this.Left = pt.X * 96.0 / dpix;
            this.Top = pt.Y * 96.0 / dpiy;
            this.Height = t.ActualHeight;
            this.Width = t.ActualWidth;
        }


    }
}
