using OBREZA.JobServer.Abstract;
using OBREZA.JobServer.Model;

namespace OBREZA.JobServer.Manager.App
{
	/// <summary>
	/// One run of a job as the history grid and the log window's header show it. The grid's
	/// columns follow the order of these properties, and frmExecutionHistory draws its glyph in
	/// column 1, so IsTriggered stays second.
	/// </summary>
	public class ExecuteHistoryDtoForUI
	{
		private const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		public ExecuteHistoryDtoForView Dto { get; set; }
		public bool IsTriggered => Dto != null && Dto.TriggerType != TriggerType.Manual;
		public string SubmitDate { get; set; }
		public string EndDate { get; set; }
		public string ElapsedTime { get; }
		public string Status { get; set; }
		public string Outcome { get; set; }
		public string StartedBy { get; }
		public string IPAddress { get; }

		public ExecuteHistoryDtoForUI()
		{
		}

		public ExecuteHistoryDtoForUI(ExecuteHistoryDtoForView dto)
		{
			Dto = dto;
			SubmitDate = dto.SubmitDate?.ToString(DateFormat) ?? string.Empty;
			EndDate = dto.EndDate?.ToString(DateFormat) ?? string.Empty;
			var start = dto.StartDate ?? dto.SubmitDate;
			if (start.HasValue && dto.EndDate.HasValue)
				ElapsedTime = (dto.EndDate.Value - start.Value).FormatElapsedTime();
			Status = dto.Status.ToString();
			Outcome = dto.Outcome.ToString();
			StartedBy = dto.StartedBy;
			IPAddress = dto.IPAddress;
		}
	}
}
