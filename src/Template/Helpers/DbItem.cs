/*
 * Base record with the short code, title, description and text that content types share.
 */
namespace Template.Helpers
{
	public class DbItem
	{
		public string shortCode;
		public string title;
		public string description;
		public string dataText;
	}
}
