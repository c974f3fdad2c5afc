/*
 * Integration tests against the Sales database. They launch the built application and read its
 * trace log, drive Form1 through its list box and File menu, check that Globals reads customers
 * sorted by last name and then first name, and confirm that DataAccess passes SQL errors to the
 * caller. Schema is the expected name list of the seeded table. The delete test puts both
 * Globals.Customers and the table back to that list.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BusinessTier;
using DataAccessTier;
using Xunit;

namespace BankCustomerApp.Tests
{
	/// <summary>
	/// Runs against the Sales database of db/Sales.sql, served by the stand-in that test.sh starts.
	/// </summary>
	public class SalesTests
	{
		const string Connection = "Server=localhost;Database=Sales;Integrated Security=SSPI";
		const string Schema = "Becker, Tom|Khan, Aisha|Lopez, Maria|O'Brien, Sean|Smith, Anna|Smith, James";

		[Fact]
		public void StartOpensTheWindowAndTracesToAppLog()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			string log = Path.Combine(dir, "AppLog.txt");
			File.Delete(log);
			using (Process app = Process.Start("mono", "\"" + Path.Combine(dir, "BankCustomerApp.exe") + "\""))
			{
				// Polls at most 60 times, 500 ms apart (about 30 seconds), until the log shows a
				// selection, then kills the process.
				for (int i = 0; i < 60 && !(File.Exists(log) && ReadShared(log).Contains("User selected")); i++)
					Thread.Sleep(500);
				app.Kill();
			}
			string trace = ReadShared(log);
			Assert.Contains("App starting", trace);
			// The selection made at startup is the first customer in Schema order.
			Assert.Contains("User selected 'Becker, Tom.", trace);
		}

		[Fact]
		public void GlobalsListsTheCustomersByLastThenFirstName()
		{
			Assert.Equal(Schema, BusinessTierTests.Join(Globals.BTCustomers.Get()));
			// Index 1 in last-name order is Khan.
			BankCustomer khan = (BankCustomer)Globals.BTCustomers.Get()[1];
			Assert.Equal(103, khan.CustomerID);
			Assert.Equal(12000.50m, khan.Balance);
		}

		[Fact]
		public void SelectingShowsTheCustomerAndExitCloses()
		{
			// Fixing the culture makes the balance format as "$2,500.00" whatever the machine's
			// settings.
			CultureInfo.CurrentCulture = new CultureInfo("en-US");
			Form1 form = new Form1();
			form.Show();
			ListBox list = (ListBox)form.Controls["lstCustomers"];
			list.SelectedIndex = 2;
			// DoEvents lets the selection handling fill the text boxes before the test reads them.
			Application.DoEvents();
			Assert.Equal("101", form.Controls["txtCID"].Text);
			Assert.Equal("Maria", form.Controls["txtFirstName"].Text);
			Assert.Equal("Lopez", form.Controls["txtLastName"].Text);
			Assert.Equal("$2,500.00", form.Controls["txtBalance"].Text);

			// Item 6 of the first menu is the one that closes the form.
			form.Menu.MenuItems[0].MenuItems[6].PerformClick();
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void DeleteRemovesOnlyTheSelectedCustomersRowOnce()
		{
			ArrayList customers = Globals.Customers;
			// DataAccess.Delete runs any parameterised command that changes exactly one row: here it
			// adds a second Anna Smith, whose delete must leave the first one in place.
			new DataAccess(Connection).Delete("Insert Into Customers (CID, FirstName, LastName, AcctBalance) Values (107, @F, @L, 50);",
				new string[] { "@F", "@L" }, new object[] { "Anna", "Smith" });
			BankCustomer twin = new BankCustomer(107, "Anna", "Smith", 50m);
			customers.Add(twin);
			Form1 form = new Form1();
			form.Show();
			((ListBox)form.Controls["lstCustomers"]).SelectedIndex = customers.Count - 1;
			// The timer closes the "Deleted!" box, which waits for the user.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
			timer.Tick += (sender, args) => Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => f.Close());
			// The timer has to start before the click, because PerformClick does not return until
			// the message box closes.
			timer.Start();
			form.Menu.MenuItems[0].MenuItems[4].PerformClick();
			timer.Stop();
			form.Close();
			// Both the shared list and the table are back to Schema, so the delete removed one
			// Anna Smith and kept the other.
			Assert.Equal(Schema, BusinessTierTests.Join(customers));
			Assert.Equal(Schema, BusinessTierTests.Join(Globals.BTCustomers.Get()));
			// The twin's row is already gone, so a second delete changes no row and is reported as
			// a failure.
			Exception e = Assert.Throws<ApplicationException>(() => Globals.BTCustomers.Delete(twin));
			Assert.Equal("Delete failed?!", e.Message);
		}

		[Fact]
		public void DataAccessErrorsReachTheCaller()
		{
			DataAccess sales = new DataAccess(Connection);
			Assert.Throws<SqlException>(() => sales.Retrieve("Select * From NoSuchTable;"));
			// Port 1 with a two-second timeout makes the connection itself fail, and that also
			// surfaces as a SqlException.
			DataAccess nowhere = new DataAccess(Connection.Replace("localhost", "localhost,1") + ";Connect Timeout=2");
			Assert.Throws<SqlException>(() => nowhere.Retrieve("Select * From Customers;"));
		}

		static string ReadShared(string path)
		{
			// FileShare.ReadWrite lets the log be read while the application may still have it
			// open for writing.
			using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				return reader.ReadToEnd();
		}
	}
}
