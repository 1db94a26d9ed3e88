/*
 * Provides a control of four slider thumbs, Slider1 to Slider4, that are kept in order and at
 * least MIN_SLIDER_VAL apart within 15 to 85. Slider_Reset removes every value handler, can apply
 * a no-arrow style, and places the thumbs for a zone count of one to five. Slider_ReLoaded runs on
 * Loaded. It hides each of Slider2 to Slider4 whose SliderNValue property is 0 and hooks handlers
 * only for the thumbs it shows. Each handler clamps the moved thumb, stops it from coming within
 * 15 of a neighbour, and then raises one of the four public events. The shared m_bReset flag turns
 * clamping and spacing off until the next reload.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Welberex.GameSuite.Views
{
    /// <summary>
    /// Interaction logic for MultiThumbSlider.xaml
    /// </summary>
    public partial class MultiThumbSlider : UserControl
    {
        /// <summary>
        /// Each of these is raised with the slider's RoutedPropertyChangedEventArgs&lt;double&gt;,
        /// so a subscriber can cast the EventArgs to read OldValue and NewValue. The event follows
        /// the handler name, not the thumb that moved: Slider1 and Slider2 raise
        /// Slider1ValueChanged, Slider3 raises Slider2ValueChanged and Slider4ValueChanged, and
        /// Slider2 and Slider4 raise Slider3ValueChanged.
        /// </summary>
        public event EventHandler Slider1ValueChanged;
        public event EventHandler Slider2ValueChanged;
        public event EventHandler Slider3ValueChanged;
        public event EventHandler Slider4ValueChanged;
        /// <summary>
        /// When true, every handler skips its clamp and spacing steps but still raises its event.
        /// Slider_Reset sets it from its argument and Slider_ReLoaded clears it.
        /// </summary>
        public bool m_bReset = false;

        /// <summary>
        /// Slider_ReLoaded reads Slider2Value to Slider4Value, not the thumbs' own Value, to decide
        /// which thumbs to show and wire.
        /// </summary>
        public static DependencyProperty Slider1ValueProperty = 
           DependencyProperty.Register("Slider1Value", typeof(double), typeof(MultiThumbSlider),
                                        new UIPropertyMetadata((double)0));

        public static DependencyProperty Slider2ValueProperty =
           DependencyProperty.Register("Slider2Value", typeof(double), typeof(MultiThumbSlider),
                                        new UIPropertyMetadata((double)0));

        public static DependencyProperty Slider3ValueProperty =
           DependencyProperty.Register("Slider3Value", typeof(double), typeof(MultiThumbSlider),
                                        new UIPropertyMetadata((double)0));

        public static DependencyProperty Slider4ValueProperty =
           DependencyProperty.Register("Slider4Value", typeof(double), typeof(MultiThumbSlider),
                                        new UIPropertyMetadata((double)0));

        public static readonly DependencyProperty MinimumProperty =
           DependencyProperty.Register("Minimum", typeof(double), typeof(MultiThumbSlider),
           new UIPropertyMetadata((double)0));

        public static readonly DependencyProperty MaximumProperty =
           DependencyProperty.Register("Maximum", typeof(double), typeof(MultiThumbSlider),
           new UIPropertyMetadata((double)1));

        /// <summary>
        /// MIN_SLIDER_VAL is both the lowest allowed thumb value and the smallest gap between
        /// neighbouring thumbs. Together with MAX_SLIDER_VAL it gives the upper clamp of 100 - 15 =
        /// 85.
        /// </summary>
        internal const int MIN_SLIDER_VAL = 15;
        internal const int MAX_SLIDER_VAL = 100;

        public MultiThumbSlider()
        {
            InitializeComponent();
            // Handlers are added each time Loaded fires, so running Slider_Reset before a later
            // load keeps each handler attached once.
            this.Loaded += new RoutedEventHandler(Slider_ReLoaded);
        }

        /// <summary>
        /// Writes preset positions without clamping or spacing, and raises none of this control's
        /// events, because the handlers are removed before any value is set. Values outside 15 to
        /// 85, such as 0 and 100, therefore stand. The sender and e arguments are not read.
        /// </summary>
        public void Slider_Reset(object sender, RoutedEventArgs e, int iZoneCount, bool bReset, bool bWithArrow)
        {
            // The no-arrow style replaces each thumb's current Style. Slider_MouseMove later swaps
            // in the arrow style for a thumb under the pointer.
            if (!bWithArrow)
            {
                /*-- Remove arrow marker under the thumbs --*/
                Slider1.Style = (Style)System.Windows.Application.Current.Resources["SliderNoArrow"];
                Slider2.Style = (Style)System.Windows.Application.Current.Resources["SliderNoArrow"];
                Slider3.Style = (Style)System.Windows.Application.Current.Resources["SliderNoArrow"];
                Slider4.Style = (Style)System.Windows.Application.Current.Resources["SliderNoArrow"];
            }
            m_bReset = bReset;
            // Each removal matches an addition made by Slider_ReLoaded. A new delegate equals an
            // attached one with the same target and method, and removing a delegate that was never
            // added does nothing, so this works whichever thumbs were shown.
            Slider1.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider1_Value);
            Slider1.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider1_ValueLimit);
            Slider2.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider1_ValueChanged);
            Slider2.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider3_ValueChanged);
            Slider3.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider2_ValueChanged);
            Slider3.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider4_ValueChanged);
            Slider4.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider3_ValueChanged);

            // For k zones, thumbs 1 to k-1 go to j*100/k. For example, 3 zones gives Slider1 33
            // and Slider2 66, with Slider3 and Slider4 at 0. One zone puts Slider1 at 100, and any
            // count outside 1 to 5 leaves all values unchanged.
            switch (iZoneCount)
            {
                case 1:
                    Slider4.Value = 0;
                    Slider3.Value = 0;
                    Slider2.Value = 0;
                    Slider1.Value = 100;
                    break;
                case 2:
                    Slider4.Value = 0;
                    Slider3.Value = 0;
                    Slider2.Value = 0;
                    Slider1.Value = 50;
                    break;
                case 3:
                    Slider4.Value = 0;
                    Slider3.Value = 0;
                    Slider2.Value = 66;
                    Slider1.Value = 33;
                    break;
                case 4:
                    Slider4.Value = 0;
                    Slider3.Value = 75;
                    Slider2.Value = 50;
                    Slider1.Value = 25;
                    break;
                case 5:
                    Slider4.Value = 80;
                    Slider3.Value = 60;
                    Slider2.Value = 40;
                    Slider1.Value = 20;
                    break;
            }
            return;
        }
        /// <summary>
        /// Slider1 is always shown and always gets Slider1_Value. Each further thumb whose property
        /// is nonzero is shown and linked to its lower neighbour by two handlers, one on each
        /// thumb, so neither thumb can close the gap from its side.
        /// </summary>
        public void Slider_ReLoaded(object sender, RoutedEventArgs e)
        {
            m_bReset = false;
            Slider1.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider1_Value);

            // For example, Slider2Value 50 shows Slider2 and adds both Slider1 handlers. Slider1
            // then runs two handlers per change and raises Slider1ValueChanged from each.
            if (Slider2Value.Equals(0))
            {
                Slider2.Visibility = Visibility.Hidden;
            }
            else
            {
                Slider2.Visibility = Visibility.Visible;
                Slider2.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider1_ValueChanged);
                Slider1.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider1_ValueLimit);
            }
            if (Slider3Value.Equals(0))
            {
                Slider3.Visibility = Visibility.Hidden;
            }
            else
            {
                Slider3.Visibility = Visibility.Visible;
                Slider2.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider3_ValueChanged);
                Slider3.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider2_ValueChanged);
            }
            if (Slider4Value.Equals(0))
            {
                Slider4.Visibility = Visibility.Hidden;
            }
            else
            {
                Slider4.Visibility = Visibility.Visible;
                Slider4.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider3_ValueChanged);
                Slider3.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider4_ValueChanged);
            }
            return;
        }
        /// <summary>
        /// Keeps the moved thumb within MIN_SLIDER_VAL to MAX_SLIDER_VAL - MIN_SLIDER_VAL, which is
        /// 15 to 85. For example, a drag to 90 is set back to 85. Writing slider.Value raises
        /// ValueChanged again with the clamped value. Returning true lets the caller skip its gap
        /// logic and event, because that nested call runs them.
        /// </summary>
        public bool Slider_Boundary_Check(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast assumes the handler is attached to a Slider, which holds for every wiring
            // made in Slider_ReLoaded.
            Slider slider = sender as Slider;
            if (e.NewValue < MIN_SLIDER_VAL)
            {
                slider.Value = MIN_SLIDER_VAL;
                return true;
            }
            else if (e.NewValue > MAX_SLIDER_VAL - MIN_SLIDER_VAL)
            {
                slider.Value = MAX_SLIDER_VAL - MIN_SLIDER_VAL;
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Attached to Slider1 alone. It only clamps, so with Slider2 hidden Slider1 can move
        /// anywhere in 15 to 85.
        /// </summary>
        public void Slider1_Value(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bReset)
            {
                if (Slider_Boundary_Check(sender, e)) return;
            }
            Slider1ValueChanged(this, e);
        }

        /// <summary>
        /// Attached to Slider1 when Slider2 is shown. With Slider2 at 50, a drag of Slider1 to 40
        /// sets it to 35. That write re-enters the handlers, which accept 35, and this outer call
        /// then raises the event with e, whose NewValue is still 40.
        /// </summary>
        public void Slider1_ValueLimit(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bReset)
            {
                if (Slider_Boundary_Check(sender, e)) return;
                Slider1.Value = Math.Min(Slider2.Value - MIN_SLIDER_VAL, Slider1.Value);
            }
            Slider1ValueChanged(this, e);
        }
        /// <summary>
        /// Attached to Slider2, so sender is Slider2. It writes Slider2 back to at least Slider1 +
        /// 15. For example, with Slider1 at 30, a drag of Slider2 to 40 returns it to 45.
        /// </summary>
        public void Slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bReset)
            {
                if (Slider_Boundary_Check(sender, e)) return;
                Slider2.Value = Math.Max(Slider2.Value, Slider1.Value + MIN_SLIDER_VAL);
            }
            Slider1ValueChanged(this, e);
        }

        /// <summary>
        /// Attached to Slider3. It keeps Slider3 at or above Slider2 + 15 in the same way and
        /// raises Slider2ValueChanged.
        /// </summary>
        public void Slider2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bReset)
            {
                if (Slider_Boundary_Check(sender, e)) return;
                Slider3.Value = Math.Max(Slider3.Value, Slider2.Value + MIN_SLIDER_VAL);
            }
            Slider2ValueChanged(this, e);
        }

        public void Slider3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bReset)
            {
                if (Slider_Boundary_Check(sender, e)) return;
                // This is attached to both Slider2 and Slider4. It pulls Slider2 down and pushes
                // Slider4 up so each stays MIN_SLIDER_VAL away from Slider3. A hidden Slider4
                // stays at 0.
                Slider2.Value = Math.Min(Slider3.Value - MIN_SLIDER_VAL, Slider2.Value);
                // When Slider2 is the sender, the line above holds it below Slider3 - 15 and this
                // step leaves Slider4 as it is. When Slider4 is the sender, only this step can
                // move it.
                if (Slider4.Visibility == Visibility.Visible)
                {
                    Slider4.Value = Math.Max(Slider4.Value, Slider3.Value + MIN_SLIDER_VAL);
                }
            }
            Slider3ValueChanged(this, e);
        }
        /// <summary>
        /// Attached to Slider3 when Slider4 is shown. It caps Slider3 at Slider4 - 15. For example,
        /// with Slider4 at 80, a drag of Slider3 to 70 becomes 65.
        /// </summary>
        public void Slider4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!m_bReset)
            {
                if (Slider_Boundary_Check(sender, e)) return;
                Slider3.Value = Math.Min(Slider4.Value - MIN_SLIDER_VAL, Slider3.Value);
            }
            Slider4ValueChanged(this, e);
        }

        public double Slider1Value
        {
            get { return (double)GetValue(Slider1ValueProperty); }
            set { SetValue(Slider1ValueProperty, value); }
        }
        public double Slider2Value
        {
            get { return (double)GetValue(Slider2ValueProperty); }
            set { SetValue(Slider2ValueProperty, value); }
        }
        public double Slider3Value
        {
            get { return (double)GetValue(Slider3ValueProperty); }
            set { SetValue(Slider3ValueProperty, value); }
        }
        public double Slider4Value
        {
            get { return (double)GetValue(Slider4ValueProperty); }
            set { SetValue(Slider4ValueProperty, value); }
        }
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }
      
        /// <summary>
        /// Replaces the hovered thumb's Style, including the no-arrow style applied by
        /// Slider_Reset.
        /// </summary>
        private void Slider_MouseMove(object sender, MouseEventArgs e)
        {
            var s = (Slider)sender;
            if (s.IsMouseOver)
            {
                s.Style = (Style)System.Windows.Application.Current.Resources["SliderWithLeftRightArrows"];
            }
        }
    }
}
