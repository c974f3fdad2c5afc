using System;
using System.Collections;   // for ArrayList
using System.Configuration; // for ConfigurationSettings
using System.Diagnostics;   // for Trace
using BusinessTier;         // for BankCustomers and their list of Customers



namespace BankCustomerApp
{
    /// <summary>
    /// The first access runs the static setup, which reads the config and loads every customer from
    /// the database.
    /// </summary>
    public class Globals
	{
		public static readonly bool Trace;
		static Globals()
		{
			try
			{
				// Extract whether we want to trace (config file).
				Trace = Convert.ToBoolean(ConfigurationSettings.AppSettings["Tracing"]);
			}
			catch
			{
				Trace = false; // any problem, default to no tracing
			}
		}



		// This application uses BankCustomers as its BusinessTier interface.
		// The BankCustomers class will load itself with its current list of
		// bank customers on construction.  The app can reference this list
		// in the Globals.Customers property.

		public static BankCustomers BTCustomers = new BankCustomers();
		/// <summary>
		/// Static initializers run in text order, so BTCustomers must be declared above this line.
		/// </summary>
		public static ArrayList Customers = BTCustomers.Get();
	}
}
