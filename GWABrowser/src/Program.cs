/*
 * Runs the Windows Forms application with FrmMain as its main window and holds helpers that start
 * or stop the web server service through a hidden "net" command. The stop helpers use the shared
 * semaphore smf as a counter: only when a release overflows its maximum does the catch actually
 * stop the service.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;

namespace GWABrowser
{
	internal static class Program
	{
		private const bool ManageServices = false;
		private const bool AutoUpdateEnabled = false;
		private static Semaphore smf;
		private static void InitiallyStopCassini()
		{
			try
			{
				// Release then WaitOne leaves the count unchanged, so only an overflow reaches the
				// stop.
				smf.Release();
				smf.WaitOne();
			}
			catch (SemaphoreFullException)
			{
				try
				{
					ProcessStartInfo psiCassini = new ProcessStartInfo("net", "stop \"UltiDev Cassini Web Server for ASP.NET 2.0\"");
					psiCassini.WindowStyle = ProcessWindowStyle.Hidden;
					Process prcCassini = Process.Start(psiCassini);
					// Waits at most 60 seconds for net to finish.
					prcCassini.WaitForExit(60000);
					prcCassini.Close();
				}
				catch (Exception) { }
			}
		}
		private static void StopCassini()
		{
			try
			{
				// Two releases and one wait leave the count one higher on success.
				smf.Release(1);
				smf.Release(1);
				smf.WaitOne();
			}
			catch (SemaphoreFullException)
			{
				try
				{
					ProcessStartInfo psiCassini = new ProcessStartInfo("net", "stop \"UltiDev Cassini Web Server for ASP.NET 2.0\"");
					psiCassini.WindowStyle = ProcessWindowStyle.Hidden;
					Process prcCassini = Process.Start(psiCassini);
					prcCassini.WaitForExit(60000);
					prcCassini.Close();
					smf.Close();
				}
				catch (Exception) { }
			}
		}
		private static void StartCassini()
		{
			ProcessStartInfo psiCassini = new ProcessStartInfo("net", "start \"UltiDev Cassini Web Server for ASP.NET 2.0\"");
			psiCassini.WindowStyle = ProcessWindowStyle.Hidden;
			Process prcCassini = Process.Start(psiCassini);
			prcCassini.WaitForExit(60000);
			// A non-zero exit code from net means the start failed, so the user is told.
			if (prcCassini.ExitCode != 0)
				MessageBox.Show("Wystąpił problem z uruchomieniem silnika GWA.\n", "Informacja", MessageBoxButtons.OK, MessageBoxIcon.Information);
			prcCassini.Close();
			return;
		}
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FrmMain());
		}
	}
}
