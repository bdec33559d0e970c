// Stand-in for XamForms.Controls.SpecialDate (XamForms.Controls.Calendar): a day the Calendar shows in its own colours.
using System;
using Xamarin.Forms;

namespace XamForms.Controls
{
    /// <summary>
    /// Colours for one day of a <see cref="Calendar"/>; only the date part of Date counts. When
    /// several special dates name the same day, the last one added wins.
    /// </summary>
    public class SpecialDate
    {
        public SpecialDate(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; set; }

        public Color BackgroundColor { get; set; } = Color.Default;

        public Color TextColor { get; set; } = Color.Default;

        /// <summary>Whether the day can be tapped; false (the default) disables its button.</summary>
        public bool Selectable { get; set; }
    }
}
