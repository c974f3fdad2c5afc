using System;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics; // for Trace
using System.IO;          // for TextWriter and StreamWriter


namespace BankCustomerApp
{
	/// <summary>
	/// Entry point. It sets up exception handling and tracing before the form runs.
	/// </summary>
	public class App
	{
		[STAThread]
		public static void Main()
		{
			try
			{
				// Attach to two Application Thread events.
				Application.ThreadException += new ThreadExceptionEventHandler(OnAppException);
				// ThreadExit closes Trace on shutdown so the listener's writer gets flushed to
				// AppLog.txt.
				Application.ThreadExit += new EventHandler(OnAppExit);

				// See if the config wants us tracing.
				string errorLog = AppDomain.CurrentDomain.BaseDirectory + "AppLog.txt";
				// AppLog.txt is created or overwritten on every start, even when tracing is off.
				TextWriter writer = new StreamWriter(errorLog);
				if (Globals.Trace) 
				{
					TextWriterTraceListener listener = new TextWriterTraceListener(writer);
					Trace.Listeners.Add(listener);
					Trace.WriteLine("App starting: " + DateTime.Now);
				}
				else
					writer.Close();

				// Go for it.
				Application.Run(new Form1());
			}
			catch (Exception e)
			{
				// Exceptions thrown during setup or escaping Run go to the same handler as
				// UI-thread exceptions.
				OnAppException(null, new ThreadExceptionEventArgs(e));
			}
		}


		// The app handles its own exceptions.
		static void OnAppException(object sender, ThreadExceptionEventArgs e)
		{
			Exception ex = e.Exception;

			// Display generic error to user...
			MessageBox.Show("Halting due to error: " + ex.Message, "Bank Customer App", 
				MessageBoxButtons.OK, MessageBoxIcon.Error);

			// Record exception detail to Trace...
			Trace.WriteLine("Generic Application Exception Handler:");
			// Walks the InnerException chain, outermost exception first.
			while (ex != null)
			{
				Trace.WriteLine(ex.GetType().FullName);
				Trace.Indent();
				Trace.WriteLine("Msg: " + ex.Message);
				Trace.WriteLine("Trace: " + ex.StackTrace);
				Trace.Unindent();
				Trace.Flush();

				ex = ex.InnerException;
			}
			// Closes the listeners before exiting. OnAppExit may close them again.
			Trace.Close();
			
			// Exit.
			Application.Exit();
		}


		// Last app event; have to do our trace clean up work here.
		static void OnAppExit(object sender, EventArgs e)
		{
			Trace.Close();
		}
    
    }
}
