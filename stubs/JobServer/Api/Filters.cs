// Stand-in for the job server's client API: the filters of the history and the log.
using System;
using System.Collections.Generic;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Api
{
    public class JobHistoryFilter
    {
        public Guid? SessionGuid { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }

        public JobHistoryFilter(Guid? sessionGuid, DateTime? dateFrom, DateTime? dateTo)
        {
            SessionGuid = sessionGuid;
            DateFrom = dateFrom;
            DateTo = dateTo;
        }
    }

    /// <summary>Empty Levels or Types lists do not restrict the entries.</summary>
    public class LogFilter
    {
        public Guid? SessionGuid { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public ICollection<LogEntryLevel> Levels { get; } = new List<LogEntryLevel>();
        public ICollection<LogEntryType> Types { get; } = new List<LogEntryType>();
    }
}
