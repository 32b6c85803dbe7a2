namespace Ixtarex.Engine
{
    public class ThaiCulture : System.Globalization.CultureInfo
    {
        static ThaiCulture()
        {
        }

        /// <summary>
        /// The name goes unchanged to CultureInfo, which throws CultureNotFoundException for an
        /// unknown name.
        /// </summary>
        public ThaiCulture(string name) : base(name)
        {
            // Thai dates count the years of the Buddhist era.
            DateTimeFormat.Calendar = Calendars.ThaiBuddhistCalendar;
        }
    }
}
