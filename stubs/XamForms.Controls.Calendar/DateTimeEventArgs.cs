// Stand-in for XamForms.Controls.DateTimeEventArgs (XamForms.Controls.Calendar): the day a Calendar tap chose.
using System;

namespace XamForms.Controls
{
    public class DateTimeEventArgs : EventArgs
    {
        public DateTimeEventArgs(DateTime dateTime)
        {
            DateTime = dateTime;
        }

        /// <summary>The tapped day, at midnight.</summary>
        public DateTime DateTime { get; }
    }
}
