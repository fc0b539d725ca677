using System.Windows.Forms;

namespace WelbeVan
{
	/// <summary>
	/// Column positions, in order: number, name, time created, then id.
	/// </summary>
	enum ColumnIndex
	{
		Number, Name, TimeCreated, Id
	}
	
	/// <summary>
	/// Column kinds: text, number or date.
	/// </summary>
	enum ColumnType
	{
		Text, Number, Date
	}
}
