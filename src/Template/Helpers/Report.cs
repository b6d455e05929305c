/*
 * Report shapes for lesson results: Report with its RootReport wrapper, and ReportResponse, which
 * adds user and report ids, with its RootReportResponse wrapper. Both date fields are serialized
 * through DateTimeConverter. Stars start at 3 unless set, and item lists start empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Template.Helpers
{
	[Serializable]
	public class Report
	{
		public int lessonId;
		[JsonConverter(typeof(DateTimeConverter))]
		public DateTime startDateTime;
		[JsonConverter(typeof(DateTimeConverter))]
		public DateTime finishDateTime;
		public string completeCondition;
		public int coins;
		public int gems;
		public int correct;
		public int wrong;
		public int totalDuration;
		public int stars = 3;
		public List<ReportItem> items = new List<ReportItem>();

		public Report()
		{
		}
		
		public Report(int lessonId)
		{
			this.lessonId = lessonId;
		}
		
		/// <summary>
		/// Copies only stars, completeCondition, coins, correct, wrong and totalDuration. lessonId,
		/// both dates and gems stay at their defaults, and items is a new empty list.
		/// </summary>
		public Report(Report results)
		{
			stars = results.stars;
			completeCondition = results.completeCondition;
			coins = results.coins;
			correct = results.correct;
			wrong = results.wrong;
			totalDuration = results.totalDuration;
		}
	}
	
	[Serializable]
	public class ReportResponse
	{
		public int userId;
		public int reportId;
		public int lessonId;
		[JsonConverter(typeof(DateTimeConverter))]
		public DateTime startDateTime;
		[JsonConverter(typeof(DateTimeConverter))]
		public DateTime finishDateTime;
		public string completeCondition;
		public int coins;
		public int gems;
		public int correct;
		public int wrong;
		public int totalDuration;
		public int stars = 3;
		public List<ReportItem> items = new List<ReportItem>();
	}
	
	[Serializable]
	public class RootReport
	{
		public Report report;

		public RootReport()
		{
		}
		
		public RootReport(Report report)
		{
			this.report = report;
		}
	}
	
	[Serializable]
	public class RootReportResponse
	{
		public ReportResponse report;

		public RootReportResponse()
		{
		}
		
		public RootReportResponse(ReportResponse report)
		{
			this.report = report;
		}
	}

	public class DateTimeConverter : IsoDateTimeConverter
	{
		public DateTimeConverter()
		{
			// Format: four-digit year, month and day, a literal T, 24-hour time to seconds, then
			// the UTC offset as sign, hours, colon and minutes, such as +02:00.
			base.DateTimeFormat = "yyyy-MM-ddTHH:mm:sszzz";
		}
	}
}
