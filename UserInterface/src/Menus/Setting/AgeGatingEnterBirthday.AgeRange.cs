using System;
using AgeGroup = Ixtarex.Engine.AdsComponent.AgeSetResult;

namespace UserInterface.Menus.Setting
{
    partial class AgeGatingEnterBirthday
    {
        /// <summary>
        /// The age group of a birth year and month: -2 for a date that can't be a birthday (a month
        /// outside 1..12, a year before 1900, or a month to come), else the group of the age reached
        /// by now (AgeSetResult's BELOW_13, BETWEEN_13_18 or ADULT, as the game sets its ads by).
        /// </summary>
        private int GetAgeRange(int year, int month)
        {
            DateTime now = DateTime.Now;
            if (month < 1 || month > 12 || year < 1900 || year > now.Year || (year == now.Year && month > now.Month))
                return -2;

            int age = now.Year - year - (now.Month < month ? 1 : 0);
            if (age < 13)
                return (int)AgeGroup.BELOW_13;
            return (int)(age < 18 ? AgeGroup.BETWEEN_13_18 : AgeGroup.ADULT);
        }

        /// <summary>
        /// The same of the date as typed: -1 when the month typed is no month (a number outside
        /// 1..12); an empty or unreadable field counts as 0.
        /// </summary>
        private int GetAgeRange(string yearText, string monthText)
        {
            int month, year;
            bool hasMonth = int.TryParse(monthText, out month);
            int.TryParse(yearText, out year);
            if (hasMonth && (month < 1 || month > 12))
                return -1;
            return GetAgeRange(year, month);
        }
    }
}
