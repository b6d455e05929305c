/*
 * Tenant settings holding levels, which start as an empty list. Lookups by id or by exact title
 * return the first match, or null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Template.Helpers
{
	public class OrgSettings
	{
		public int tenantId;
		public List<Level> levels = new List<Level>();
		
		public Level ReturnLevelById(int id)
		{
			return levels.FirstOrDefault(level => level.levelId == id);
		}

		public Level ReturnLevelByTitle(string title)
		{
			return levels.FirstOrDefault(level => level.title == title);
		}
	}
}
