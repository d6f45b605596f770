/*
 * Provides two WPF multi-binding converters for slider and equalizer labels. One formats a slider
 * value as text according to a CTSliderValueType unit selector, and the other computes a top
 * margin that places a zero label. Both work one way only; ConvertBack throws
 * NotSupportedException. Bad or missing inputs give an empty string or a zero Thickness instead of
 * an exception.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace Meltazo
{
    #region Slider and Equalizer Converter

    /// <summary>
    /// Converter class to translate probable values to string
    /// </summary>
    public class SliderLabelValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects exactly three values, in order: the unit type, the current value and the value
        /// used as the divisor for percentages; any other count, or any null among them, gives an
        /// empty string.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int n = values.Length;
            if (n == 3)
            {
                for (int i = 0; i < n; i++)
                    if (values[i] == null)
                        return ("");

                try
                {
                    switch ((CTSliderValueType)values[0])
                    {
                        case CTSliderValueType.CTSliderValuePercentage:
                            // The value is divided by the third value and shown as a rounded
                            // percentage; for example, 50 and 200 give 0.25, shown as "25%".
                            return string.Format("{0:0%}", System.Convert.ToDouble(values[1]) / System.Convert.ToDouble(values[2]));
                        case CTSliderValueType.CTSliderValueHz:
                            return (System.Convert.ToInt32(values[1]) + "Hz");
                        case CTSliderValueType.CTSliderValuedB:
                            return (System.Convert.ToInt32(values[1]) + "dB");
                        case CTSliderValueType.CTSliderValuePlusdB:
                            // Only positive values get an explicit sign: 3 gives "+3dB", 0 gives
                            // "0dB" and -3 gives "-3dB".
                            int val = System.Convert.ToInt32(values[1]);
                            if(val > 0)
                                return ("+" + val + "dB");
                            else
                                return ( val + "dB");
                        case CTSliderValueType.CTSliderValueDegree:
                            return (System.Convert.ToInt32(values[1]) + "°");
                        default:
                            // Unlike the other cases, this returns a boxed integer rather than a
                            // string.
                            return System.Convert.ToInt32(values[1]);
                    }
                }
                catch (Exception)
                {
                    // Any failed cast or conversion gives an empty label instead of a binding
                    // error.
                    return "";
                }
            }
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ZeroLabelPositionValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Thickness result = new Thickness(0);
            int n = values.Length;
            // Expects four values; any other count leaves all margins at zero.
            if (n == 4)
            {
                try
                {
                    result.Left = 0;
                    // Top = (v0 - v1) * v2 / (v2 - v3). For example, v0 = 100, v1 = 20, v2 = 12
                    // and v3 = -12 give 80 * 12 / 24 = 40.
                    result.Top = (System.Convert.ToDouble(values[0]) - System.Convert.ToDouble(values[1]))* System.Convert.ToDouble(values[2])/(System.Convert.ToDouble(values[2]) - System.Convert.ToDouble(values[3]));
                    result.Right = 0;
                    result.Bottom = 0;
                    return result;
                }
                catch (Exception)
                {
                    // A conversion failure gives the zero Thickness.
                    return result;
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion Slider and Equalizer Converter
}
