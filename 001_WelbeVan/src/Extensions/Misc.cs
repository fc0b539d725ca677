/*
 * Sets a DateTimePicker's value, first replacing any time below the picker's supported minimum
 * with 1 January 1970.
 */
using System;
using System.Windows.Forms;

namespace WelbeVan.Extensions
{
	public static class Misc
	{
		public static void SetValue(this DateTimePicker dateTimePicker, DateTime time)
		{
			if (time < DateTimePicker.MinimumDateTime)
			{
				time = new DateTime(1970, 1, 1);
			}
			dateTimePicker.Value = time;
		}
	}
}
