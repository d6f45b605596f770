/*
 * A WPF user control that wraps an inner slider (MainSlider), a value label and a reset button,
 * exposing the slider's range, value, orientation and changes as its own members. Clicking the
 * reset button sets the slider back to the stored default value. A multi-value converter computes
 * a margin from the slider value, range and widths, placing an element over the thumb's horizontal
 * position. The label appears on hover or focus only while its configured visibility is Hidden.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Data;

namespace Meltazo
{
   public class SliderDefaultBtnPositionConverter : IMultiValueConverter
   {
      //Values: Slider value, Slider minvalue, Slider maxvalue, Width, ButtonWidth
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         // Zero margin is what is returned when there are not exactly five values, the value is
         // null, or any conversion throws.
         Thickness MarginThickness = new Thickness(0.0d);
         double ButtonWidth = 13.0d;
         if (values.Length == 5 && values[0] != null)
         {
            try
            {
               // Adds one extra unit of left shift once the value reaches the midpoint of the
               // range; with min 0 and max 100, values from 50 up get 1.0.
               double offset = (System.Convert.ToDouble(values[0]) >= System.Convert.ToDouble(values[1]) + (System.Convert.ToDouble(values[2]) - System.Convert.ToDouble(values[1])) / 2) ? 1.0d : 0.0d;
               // Maps the value's fraction of the range onto the width minus a 13-unit inset on
               // each side, then centres on the passed width: min 0, max 100, value 50, width 226,
               // values[4] 10 gives 0.5*200 - 5 + 13 + 1 = 109.
               MarginThickness.Left = (System.Convert.ToDouble(values[0]) - System.Convert.ToDouble(values[1])) / (System.Convert.ToDouble(values[2]) - System.Convert.ToDouble(values[1])) * (System.Convert.ToDouble(values[3]) - ButtonWidth * 2) - System.Convert.ToDouble(values[4]) / 2 + ButtonWidth + offset;
               MarginThickness.Top = 25.0d;
               MarginThickness.Right = 0.0d;
               MarginThickness.Bottom = 0.0d;
               return MarginThickness;
            }
            catch (Exception)
            {
               return MarginThickness;
            }
         }
         return MarginThickness;
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }

   /// <summary>
   /// Interaction logic for CTSlider.xaml
   /// </summary>
   public partial class CTSlider : UserControl
   {
      private double _defaultval = 0.0d;
      private CTSliderValueType _slidervaluetype = CTSliderValueType.CTSliderNone;
      private Visibility _valuelabelvisibility = Visibility.Hidden;
      public double DefaultValue
      {
         get
         {
            return _defaultval;
         }
         set
         {
            _defaultval = value;
            // Copies the default onto the button's Tag, skipped while DefaultButton is still null.
            if (DefaultButton != null) DefaultButton.Tag = _defaultval;
         }
      }

      public double Value
      {
         get
         {
            return MainSlider.Value;
         }
         set
         {
            MainSlider.Value = value;
         }
      }

      public double MinValue
      {
         get
         {
            return MainSlider.Minimum;
         }
         set
         {
            MainSlider.Minimum = value;
         }
      }
      public double MaxValue
      {
         get
         {
            return MainSlider.Maximum;
         }
         set
         {
            MainSlider.Maximum = value;

            // A maximum of exactly 1 gets finer steps suited to a 0..1 range; other maxima leave
            // the slider's step settings as they were.
            if (value == 1)
            {
               MainSlider.LargeChange = 0.1;
               MainSlider.SmallChange = 0.01;
               MainSlider.TickFrequency = 0.01;

            }
         }
      }
      public Orientation Orientation
      {
         get { return MainSlider.Orientation; }
         set { MainSlider.Orientation = value; }
      }

      public CTSliderValueType SliderValueType
      {
         get { return _slidervaluetype; }
         // The value type is mirrored onto the label's Tag, which the code-behind otherwise never
         // reads.
         set { _slidervaluetype = value; ValueLabel.Tag = _slidervaluetype; }
      }
      public Visibility ValueLabelVisibility
      {
         get { return _valuelabelvisibility; }
         // Stores the configured visibility, which ShowLabel checks before toggling the label.
         set { _valuelabelvisibility = value; ValueLabel.Visibility = value; }
      }
      public double ValueLabelWidth
      {
         // The getter returns the rendered width, which can differ from the width last set.
         get { return ValueLabel.ActualWidth; }
         set { ValueLabel.Width = value; }
      }

      public Visibility DefaultButtonVisibility
      {
         get { return DefaultButton.Visibility; }
         set { DefaultButton.Visibility = value; }
      }

      public Thickness ValueLabelMargin
      {
         get { return ValueLabel.Margin; }
         set { ValueLabel.Margin = value; }
      }

      public event RoutedPropertyChangedEventHandler<double> ValueChanged;

      public CTSlider()
      {
         InitializeComponent();
      }

      private void MainSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
      {
         // Forwards the inner slider's event args with this control as sender.
         if (ValueChanged != null) ValueChanged(this, e);
      }

      private void DefaultButton_Click(object sender, RoutedEventArgs e)
      {
         MainSlider.Value = _defaultval;
      }

      private void ShowLabel(bool AShow)
      {
         // Only a label configured as Hidden is toggled on focus or hover; Visible or Collapsed
         // labels keep their set state.
         if (_valuelabelvisibility == Visibility.Hidden)
         {
            if (AShow)
            {
               ValueLabel.Visibility = Visibility.Visible;
            }
            else
            {
               ValueLabel.Visibility = Visibility.Hidden;
            }
         }
      }
      private void UserControl_GotFocus(object sender, RoutedEventArgs e)
      {
         ShowLabel(true);
      }

      private void UserControl_LostFocus(object sender, RoutedEventArgs e)
      {
         ShowLabel(false);
      }

      private void UserControl_MouseEnter(object sender, MouseEventArgs e)
      {
         ShowLabel(true);
      }

      private void UserControl_MouseLeave(object sender, MouseEventArgs e)
      {
         ShowLabel(false);
      }
   }
}
