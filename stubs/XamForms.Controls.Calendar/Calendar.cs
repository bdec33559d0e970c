// Stand-in for XamForms.Controls.Calendar (XamForms.Controls.Calendar): a month view built from plain Xamarin.Forms views.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace XamForms.Controls
{
    /// <summary>
    /// Shows StartDate's month: a title ("&lt;", month and year, "&gt;"), the weekday names from
    /// StartDay on, and one Button per day whose Text is the day number. Tapping a day sets
    /// SelectedDate and raises DateClicked; the arrows move StartDate a month back or forward.
    /// </summary>
    public class Calendar : ContentView
    {
        public static readonly BindableProperty StartDateProperty =
            BindableProperty.Create(nameof(StartDate), typeof(DateTime), typeof(Calendar),
                propertyChanged: Rebuild, defaultValueCreator: b => DateTime.Today);

        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), null,
                propertyChanged: (b, o, n) => ((Calendar)b).StyleDays());

        public static readonly BindableProperty StartDayProperty =
            BindableProperty.Create(nameof(StartDay), typeof(DayOfWeek), typeof(Calendar), DayOfWeek.Sunday,
                propertyChanged: Rebuild);

        public static readonly BindableProperty BorderColorProperty = CreateColor(nameof(BorderColor));
        public static readonly BindableProperty SelectedBorderColorProperty = CreateColor(nameof(SelectedBorderColor));
        public static readonly BindableProperty WeekdaysTextColorProperty = CreateColor(nameof(WeekdaysTextColor));
        public static readonly BindableProperty TitleLeftArrowBorderColorProperty = CreateColor(nameof(TitleLeftArrowBorderColor));
        public static readonly BindableProperty TitleRightArrowBorderColorProperty = CreateColor(nameof(TitleRightArrowBorderColor));
        public static readonly BindableProperty TitleLeftArrowTextColorProperty = CreateColor(nameof(TitleLeftArrowTextColor));
        public static readonly BindableProperty TitleRightArrowTextColorProperty = CreateColor(nameof(TitleRightArrowTextColor));

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(Calendar), 1, propertyChanged: Rebuild);

        // The day buttons of the month on show, by date.
        Dictionary<DateTime, Button> dayButtons = new Dictionary<DateTime, Button>();

        public Calendar()
        {
            SpecialDates = new ObservableCollection<SpecialDate>();
            SpecialDates.CollectionChanged += (sender, args) => StyleDays();
            Build();
        }

        /// <summary>Raised when a selectable day is tapped, after SelectedDate is set.</summary>
        public event EventHandler<DateTimeEventArgs> DateClicked;

        /// <summary>Any day of the month to show.</summary>
        public DateTime StartDate
        {
            get { return (DateTime)GetValue(StartDateProperty); }
            set { SetValue(StartDateProperty, value); }
        }

        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>The first day of each week row.</summary>
        public DayOfWeek StartDay
        {
            get { return (DayOfWeek)GetValue(StartDayProperty); }
            set { SetValue(StartDayProperty, value); }
        }

        /// <summary>Days shown in their own colours; changes show at once.</summary>
        public ObservableCollection<SpecialDate> SpecialDates { get; }

        /// <summary>Border of the day buttons.</summary>
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        /// <summary>Border width of the day buttons.</summary>
        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }

        /// <summary>Border of the selected day's button.</summary>
        public Color SelectedBorderColor
        {
            get { return (Color)GetValue(SelectedBorderColorProperty); }
            set { SetValue(SelectedBorderColorProperty, value); }
        }

        public Color WeekdaysTextColor
        {
            get { return (Color)GetValue(WeekdaysTextColorProperty); }
            set { SetValue(WeekdaysTextColorProperty, value); }
        }

        public Color TitleLeftArrowBorderColor
        {
            get { return (Color)GetValue(TitleLeftArrowBorderColorProperty); }
            set { SetValue(TitleLeftArrowBorderColorProperty, value); }
        }

        public Color TitleRightArrowBorderColor
        {
            get { return (Color)GetValue(TitleRightArrowBorderColorProperty); }
            set { SetValue(TitleRightArrowBorderColorProperty, value); }
        }

        public Color TitleLeftArrowTextColor
        {
            get { return (Color)GetValue(TitleLeftArrowTextColorProperty); }
            set { SetValue(TitleLeftArrowTextColorProperty, value); }
        }

        public Color TitleRightArrowTextColor
        {
            get { return (Color)GetValue(TitleRightArrowTextColorProperty); }
            set { SetValue(TitleRightArrowTextColorProperty, value); }
        }

        static BindableProperty CreateColor(string name)
        {
            return BindableProperty.Create(name, typeof(Color), typeof(Calendar), Color.Default, propertyChanged: Rebuild);
        }

        static void Rebuild(BindableObject bindable, object oldValue, object newValue)
        {
            ((Calendar)bindable).Build();
        }

        void Build()
        {
            var culture = CultureInfo.CurrentCulture;
            var first = new DateTime(StartDate.Year, StartDate.Month, 1);

            var previous = new Button
            {
                Text = "<",
                TextColor = TitleLeftArrowTextColor,
                BorderColor = TitleLeftArrowBorderColor,
                BorderWidth = 1
            };
            previous.Clicked += (sender, args) => StartDate = first.AddMonths(-1);
            var next = new Button
            {
                Text = ">",
                TextColor = TitleRightArrowTextColor,
                BorderColor = TitleRightArrowBorderColor,
                BorderWidth = 1
            };
            next.Clicked += (sender, args) => StartDate = first.AddMonths(1);
            var title = new Label
            {
                Text = first.ToString("MMMM yyyy", culture),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var header = new Grid();
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.Children.Add(previous, 0, 0);
            header.Children.Add(title, 1, 0);
            header.Children.Add(next, 2, 0);

            int offset = ((int)first.DayOfWeek - (int)StartDay + 7) % 7;
            int daysInMonth = DateTime.DaysInMonth(first.Year, first.Month);
            int weeks = (offset + daysInMonth + 6) / 7;

            var grid = new Grid { ColumnSpacing = 2, RowSpacing = 2 };
            for (int column = 0; column < 7; column++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int row = 0; row <= weeks; row++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            for (int column = 0; column < 7; column++)
            {
                var weekday = (DayOfWeek)(((int)StartDay + column) % 7);
                grid.Children.Add(new Label
                {
                    Text = culture.DateTimeFormat.GetAbbreviatedDayName(weekday),
                    TextColor = WeekdaysTextColor,
                    HorizontalTextAlignment = TextAlignment.Center
                }, column, 0);
            }

            var buttons = new Dictionary<DateTime, Button>();
            // Only the days of StartDate's month get buttons here: the cells before day 1 stay
            // empty, and there are only as many rows as the month needs. The library's calendar
            // also fills its grid with days from the months before and after.
            for (int day = 1; day <= daysInMonth; day++)
            {
                var date = first.AddDays(day - 1);
                int cell = offset + day - 1;
                var button = new Button { Text = day.ToString(CultureInfo.InvariantCulture), Padding = 0 };
                button.Clicked += (sender, args) => OnDayClicked(date);
                grid.Children.Add(button, cell % 7, 1 + cell / 7);
                buttons.Add(date, button);
            }

            dayButtons = buttons;
            Content = new StackLayout { Spacing = 4, Children = { header, grid } };
            StyleDays();
        }

        /// <summary>Colours the day buttons from SpecialDates, SelectedDate and the border settings.</summary>
        void StyleDays()
        {
            var specials = SpecialDates.ToArray();
            var selected = SelectedDate?.Date;
            foreach (var pair in dayButtons)
            {
                var special = FindSpecial(specials, pair.Key);
                var button = pair.Value;
                button.BackgroundColor = special?.BackgroundColor ?? Color.Default;
                button.TextColor = special?.TextColor ?? Color.Default;
                button.IsEnabled = special == null || special.Selectable;
                bool isSelected = pair.Key == selected;
                button.BorderColor = isSelected ? SelectedBorderColor : BorderColor;
                button.BorderWidth = isSelected ? Math.Max(BorderWidth, 1) : BorderWidth;
            }
        }

        static SpecialDate FindSpecial(IEnumerable<SpecialDate> specials, DateTime date)
        {
            return specials.LastOrDefault(s => s != null && s.Date.Date == date);
        }

        void OnDayClicked(DateTime date)
        {
            var special = FindSpecial(SpecialDates.ToArray(), date);
            if (special != null && !special.Selectable)
                return;
            SelectedDate = date;
            DateClicked?.Invoke(this, new DateTimeEventArgs(date));
        }
    }
}
