/*
 * Per-item report entry with a result, a duration and a list of attempts, each attempt holding an
 * answer and a status string. The attempts list starts empty, and both types derive from
 * ToStringSerializedJson.
 */
using System;
using System.Collections.Generic;

namespace Template.Helpers
{
	[Serializable]
	public class ReportItem : ToStringSerializedJson
	{
		public int itemId;
		public string result;
		public int duration;
		public List<Attempt> attempts = new List<Attempt>();

		public ReportItem()
		{
		}
		
		public ReportItem(int itemId)
		{
			this.itemId = itemId;
		}
	}
	
	[Serializable]
	public class Attempt : ToStringSerializedJson
	{
		public string answer;
		public string status;

		public Attempt()
		{
		}
		
		public Attempt(string answer, string status)
		{
			this.answer = answer;
			this.status = status;
		}
	}
}
