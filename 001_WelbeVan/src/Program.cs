using System;
using System.Windows.Forms;

namespace WelbeVan
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] commandLineArguments)
		{
			// Visual styles and text rendering must be set before the first form is created, so
			// these two calls stay ahead of Run.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm(commandLineArguments));
		}
	}
}
