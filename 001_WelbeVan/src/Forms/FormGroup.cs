/*
 * Holds a group name and a comma-separated string of form ids.
 */
namespace WelbeVan.Forms
{
	public class FormGroup
	{
		public string GroupName { get; set; }

		public string CommaSeparatedFormIds { get; set; }
	}
}
