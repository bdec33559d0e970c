// Stand-in for XamForms.Controls.Droid.Calendar (XamForms.Controls.Calendar, Android side): renderer registration.
namespace XamForms.Controls.Droid
{
    public static class Calendar
    {
        /// <summary>Called once by MainActivity; the calendar is made of plain views, so it does nothing.</summary>
        public static void Init()
        {
        }
    }
}
