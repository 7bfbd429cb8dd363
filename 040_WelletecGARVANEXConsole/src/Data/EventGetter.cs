/*
 * Loads events for one host from PostgreSQL through ConsolePGSQLEngine and turns each raw row into
 * an EventModel with display strings for source, level and time. Rows are read by column position,
 * so the query's column order must match the indexes used below.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;


namespace Welletec.GARVANEX.Console.Data
{
	public class EventGetter
	{
		private ConsolePGSQLEngine pgEngine;
		public EventGetter(ConsolePGSQLEngine pgEngine)
		{
			this.pgEngine = pgEngine;
		}
		public List<EventModel> GetHostEvents(int HostId, MudBlazor.DateRange dateRange)
		{
			var records = new List<EventModel>();
			// A null range passes null start and end bounds to the engine, and the last argument
			// is passed as null.
			List<object[]> result = pgEngine.GetEvents(HostId, dateRange?.Start, dateRange?.End, null);
			if (result != null && result.Count() > 0)
            {
                foreach (var item in result)
				{
					EventModel record = new EventModel();
					// Column order is 0 id, 1 host id, 2 source, 3 level, 4 message, 5 time, 6
					// solved flag and 7 host name.
					record.Id = Convert.ToInt32(item[0]);
					record.HostId = Convert.ToInt32(item[1]);
					record.EventSource = ((EventSource)Convert.ToInt32(item[2])).ToName();
					// The level is kept as a number as well as a name, so callers can compare or
					// sort by severity value.
					record.EventLevelValue = Convert.ToInt32(item[3]);
					record.EventLevel = ((EventLevel)Convert.ToInt32(item[3])).ToName();
					record.Message = (Convert.ToString(item[4]) ?? "").Trim();
					// A database null time becomes an empty string and a null solved flag becomes
					// false; otherwise the time uses the current culture's default format.
					record.EventAt = item[5]== DBNull.Value ? string.Empty : Convert.ToDateTime(item[5]).ToString();
					record.Solved = item[6]== DBNull.Value ? false : Convert.ToBoolean(item[6]);
					record.HostName = (Convert.ToString(item[7]) ?? "").Trim();
					records.Add(record);
				}
			}
			// An empty list, not null, is returned when the engine gives null or no rows.
			return records;
		}  
	}
	public class EventModel
	{
		public int Id { get; set; }
		public int HostId { get; set; }
		public string HostName { get;set; }
		public string? EventSource { get; set; }
		public string? EventLevel { get; set; }
		public int EventLevelValue { get; set; }
		public string? Message { get; set; }
		public string? EventAt { get; set; }
		public bool Solved { get => solved; set => solved = value; }
		private bool solved = false;
	}
}
