/*
 * Converts a bound value to a Xamarin.Forms LayoutOptions by matching its ToString() text against
 * eight LayoutOptions names. It is meant for use as a binding value converter, and only the
 * one-way direction returns a value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MyAdsPoster.Controllers
{
    public class AlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Matching is exact and case-sensitive, so "start" or "Centre" falls to the
                // default branch. The default and the null case both yield StartAndExpand.
                switch (value.ToString())
                {
                    case "Start":
                        return LayoutOptions.Start;

                    case "End":
                        return LayoutOptions.End;

                    case "Center":
                        return LayoutOptions.Center;

                    case "CenterAndExpand":
                        return LayoutOptions.CenterAndExpand;

                    case "Fill":
                        return LayoutOptions.Fill;

                    case "FillAndExpand":
                        return LayoutOptions.FillAndExpand;

                    case "EndAndExpand":
                        return LayoutOptions.EndAndExpand;

                    case "StartAndExpand":
                        return LayoutOptions.StartAndExpand;

                   
                    default:
                        return LayoutOptions.StartAndExpand;
                }
            }
            else
                return LayoutOptions.StartAndExpand;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
