/*
 * Stateless extension helpers convert time spans to decimal hours, write and parse compact
 * timestamp strings, build a treatment query string and round times to minute intervals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SalonPortal
{
    public static class Extensions
    {
        /// <summary>
        /// Only hours and minutes count, so days and seconds are dropped; 1h30m gives 1.5.
        /// </summary>
        public static double ToDouble(this TimeSpan instance)
        {
            if (instance == TimeSpan.Zero) return 0;
            return instance.Hours + (instance.Minutes / 60.0);
        }

        /// <summary>
        /// Formats the value as given, with no conversion to UTC, then appends a fixed +0000
        /// offset.
        /// </summary>
        public static string ToISO(this DateTime instance)
        {
            return instance.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture) + "+0000";
        }

        public static DateTime ToDateTimeFromISO(this string instance)
        {
            try
            {
                var date = DateTimeOffset.ParseExact(instance, "yyyyMMdd'T'HHmmsszzz", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                return date.UtcDateTime;
            }
            catch {
                // Falls back to a culture-dependent parse, and returns DateTime.MinValue when both
                // parses fail.
                try
                {
                    return Convert.ToDateTime(instance);
                }
                catch { }
                return DateTime.MinValue;
            }        
        }

        public static string QueryString(this List<Treatment> treatments)
        {
            // One treatment gives idTreatment=Id; any other count, an empty list included, gives a
            // comma-joined treatments= list.
            if (treatments.Count == 1) return string.Format("idTreatment={0}", treatments[0].Id.ToString());
            else return string.Format("treatments={0}", string.Join(",", treatments.Select(s => s.Id.ToString()).ToArray()));
        }

        public static DateTime Round(this DateTime instance, int interval)
        {
            // An interval of zero throws here; times already on an interval boundary return
            // unchanged, seconds included.
            if (instance.Minute % interval == 0) return instance;
            var referenceDate = new DateTime(1900,1,1);
            double minutes = (instance - referenceDate).TotalMinutes;
            
            double incrementalMinutes = minutes / interval; //Ponemos los minutos en una escala donde cada valor es un tramo de x minutos.
            double roundedIncrementalMinutes = System.Math.Round(incrementalMinutes, 0); //Redondeamos

            // Math.Round sends halves to the even value; at interval 15, 10:07 becomes 10:00 and
            // 10:08 becomes 10:15.
            return referenceDate.AddMinutes(roundedIncrementalMinutes * interval);
        }
    }
}
