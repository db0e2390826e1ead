// Stand-in for the job server's model: the recurrence of the built-in scheduler trigger. The
// stand-in stores and describes it; it has no scheduler that fires it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OBREZA.JobServer.Abstract;

namespace OBREZA.JobServer.Model
{
    public enum DayPattern
    {
        [Description("Every day")] MonThroughSun,
        [Description("Monday through Friday")] MonThroughFri,
        [Description("Saturday and Sunday")] SatAndSun,
        [Description("Selected days")] SelectedDays
    }

    public class Recurrence
    {
        public DayPattern DayPattern { get; set; }
        /// <summary>The days of SelectedDays.</summary>
        public List<DayOfWeek> Days { get; set; } = new List<DayOfWeek>();
        /// <summary>Time of day of the first run.</summary>
        public TimeSpan StartTime { get; set; }
        /// <summary>Minutes between runs after the first; 0 runs once a day.</summary>
        public int RepeatEveryMinutes { get; set; }
        /// <summary>Time of day of the last repeat; null repeats to the end of the day.</summary>
        public TimeSpan? EndTime { get; set; }

        public Recurrence() { }

        internal Recurrence(Recurrence other)
        {
            DayPattern = other.DayPattern;
            Days = other.Days?.ToList() ?? new List<DayOfWeek>();
            StartTime = other.StartTime;
            RepeatEveryMinutes = other.RepeatEveryMinutes;
            EndTime = other.EndTime;
        }

        /// <summary>
        /// For example "Every day at 00:00" or "Monday through Friday every 15 minutes from 08:00 to 17:00".
        /// </summary>
        public string Description()
        {
            var days = DayPattern.Description();
            if (DayPattern == DayPattern.SelectedDays)
            {
                var selected = (Days ?? new List<DayOfWeek>()).Distinct().OrderBy(d => ((int)d + 6) % 7).ToList();
                days = selected.Count == 0 ? "No day" : "Every " + string.Join(", ", selected);
            }
            var start = DateTime.Today.Add(StartTime).ToString("HH:mm");
            if (RepeatEveryMinutes <= 0)
            {
                return days + " at " + start;
            }
            var end = EndTime.HasValue ? DateTime.Today.Add(EndTime.Value).ToString("HH:mm") : "the end of the day";
            return $"{days} every {RepeatEveryMinutes} minute{(RepeatEveryMinutes == 1 ? "" : "s")} from {start} to {end}";
        }
    }
}
