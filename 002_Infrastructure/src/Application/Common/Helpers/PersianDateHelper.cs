using System;
using System.Globalization;

namespace Application.Common.Helpers
{
    /// <summary>
    /// Jalali (Persian calendar) forms of a date, as the documents store them.
    /// </summary>
    public static class PersianDateHelper
    {
        private static readonly PersianCalendar Calendar = new();

        /// <summary>
        /// yyyy/MM/dd, for example 1402/01/15.
        /// </summary>
        public static string ToJalaliDateString(this DateTime date) =>
            $"{Calendar.GetYear(date):0000}/{Calendar.GetMonth(date):00}/{Calendar.GetDayOfMonth(date):00}";

        /// <summary>
        /// yyyy/MM/dd HH:mm:ss.
        /// </summary>
        public static string ToJalaliDateTimeString(this DateTime date) =>
            $"{ToJalaliDateString(date)} {date:HH:mm:ss}";
    }
}
