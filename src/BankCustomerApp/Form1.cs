/*
 * Lists the customers held in Globals.Customers and lets the user view, adjust, reorder and delete
 * them. Picking a list entry binds the read-only text boxes to that BankCustomer. The Deposit and
 * Withdrawal buttons parse the amount box and change the selected customer's balance in memory.
 * The File menu sorts the shared ArrayList in place or deletes the selected customer, and each of
 * these then calls resetGUI to rebind the list and select the first entry. Trace lines are written
 * only when Globals.Trace is set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BusinessTier; // for BankCustomers
using System.Diagnostics; // for Trace


namespace BankCustomerApp
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtFirstName;
		private System.Windows.Forms.TextBox txtLastName;
		private System.Windows.Forms.TextBox txtBalance;
		private System.Windows.Forms.ListBox lstCustomers;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtAmount;
		private System.Windows.Forms.Button cmdDeposit;
		private System.Windows.Forms.Button cmdWithdrawal;
		
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuFileExit;

		private System.Windows.Forms.TextBox txtCID;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuFileSortbyID;
		private System.Windows.Forms.MenuItem mnuFileSortbyName;
		private System.Windows.Forms.MenuItem mnuFileSortbyBalance;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuFileDeleteSelected;

		private System.ComponentModel.Container components = null;

		public Form1()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.lstCustomers = new System.Windows.Forms.ListBox();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.txtBalance = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtAmount = new System.Windows.Forms.TextBox();
            this.cmdDeposit = new System.Windows.Forms.Button();
            this.cmdWithdrawal = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuFileSortbyID = new System.Windows.Forms.MenuItem();
            this.mnuFileSortbyName = new System.Windows.Forms.MenuItem();
            this.mnuFileSortbyBalance = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnuFileExit = new System.Windows.Forms.MenuItem();
            this.txtCID = new System.Windows.Forms.TextBox();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuFileDeleteSelected = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // lstCustomers
            // 
            this.lstCustomers.ItemHeight = 24;
            this.lstCustomers.Location = new System.Drawing.Point(24, 24);
            this.lstCustomers.Name = "lstCustomers";
            this.lstCustomers.Size = new System.Drawing.Size(184, 340);
            this.lstCustomers.TabIndex = 0;
            this.lstCustomers.TabStop = false;
            this.lstCustomers.SelectedIndexChanged += new System.EventHandler(this.lstCustomers_SelectedIndexChanged);
            // 
            // txtFirstName
            // 
            this.txtFirstName.Location = new System.Drawing.Point(248, 64);
            this.txtFirstName.Name = "txtFirstName";
            this.txtFirstName.ReadOnly = true;
            this.txtFirstName.Size = new System.Drawing.Size(176, 29);
            this.txtFirstName.TabIndex = 2;
            this.txtFirstName.Text = "";
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(248, 104);
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.ReadOnly = true;
            this.txtLastName.Size = new System.Drawing.Size(176, 29);
            this.txtLastName.TabIndex = 3;
            this.txtLastName.Text = "";
            // 
            // txtBalance
            // 
            this.txtBalance.Location = new System.Drawing.Point(248, 144);
            this.txtBalance.Name = "txtBalance";
            this.txtBalance.ReadOnly = true;
            this.txtBalance.Size = new System.Drawing.Size(176, 29);
            this.txtBalance.TabIndex = 4;
            this.txtBalance.Text = "";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(248, 200);
            this.label1.Name = "label1";
            this.label1.TabIndex = 5;
            this.label1.Text = "amount:";
            // 
            // txtAmount
            // 
            this.txtAmount.Location = new System.Drawing.Point(248, 232);
            this.txtAmount.Name = "txtAmount";
            this.txtAmount.Size = new System.Drawing.Size(168, 29);
            this.txtAmount.TabIndex = 6;
            this.txtAmount.Text = "";
            // 
            // cmdDeposit
            // 
            this.cmdDeposit.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cmdDeposit.Location = new System.Drawing.Point(256, 280);
            this.cmdDeposit.Name = "cmdDeposit";
            this.cmdDeposit.Size = new System.Drawing.Size(152, 32);
            this.cmdDeposit.TabIndex = 7;
            this.cmdDeposit.Text = "Deposit";
            this.cmdDeposit.Click += new System.EventHandler(this.cmdDeposit_Click);
            // 
            // cmdWithdrawal
            // 
            this.cmdWithdrawal.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.cmdWithdrawal.Location = new System.Drawing.Point(256, 328);
            this.cmdWithdrawal.Name = "cmdWithdrawal";
            this.cmdWithdrawal.Size = new System.Drawing.Size(152, 32);
            this.cmdWithdrawal.TabIndex = 8;
            this.cmdWithdrawal.Text = "Withdrawal";
            this.cmdWithdrawal.Click += new System.EventHandler(this.cmdWithdrawal_Click);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.mnuFile});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.mnuFileSortbyID,
                                                                                    this.mnuFileSortbyName,
                                                                                    this.mnuFileSortbyBalance,
                                                                                    this.menuItem1,
                                                                                    this.mnuFileDeleteSelected,
                                                                                    this.menuItem2,
                                                                                    this.mnuFileExit});
            this.mnuFile.Text = "&File";
            // 
            // mnuFileSortbyID
            // 
            this.mnuFileSortbyID.Index = 0;
            this.mnuFileSortbyID.Text = "Sort by ID";
            this.mnuFileSortbyID.Click += new System.EventHandler(this.mnuFileSortbyID_Click);
            // 
            // mnuFileSortbyName
            // 
            this.mnuFileSortbyName.Index = 1;
            this.mnuFileSortbyName.Text = "Sort by Name";
            this.mnuFileSortbyName.Click += new System.EventHandler(this.mnuFileSortbyName_Click);
            // 
            // mnuFileSortbyBalance
            // 
            this.mnuFileSortbyBalance.Index = 2;
            this.mnuFileSortbyBalance.Text = "Sort by Balance";
            this.mnuFileSortbyBalance.Click += new System.EventHandler(this.mnuFileSortbyBalance_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 5;
            this.menuItem2.Text = "-";
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Index = 6;
            this.mnuFileExit.Text = "E&xit";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // txtCID
            // 
            this.txtCID.Location = new System.Drawing.Point(248, 24);
            this.txtCID.Name = "txtCID";
            this.txtCID.ReadOnly = true;
            this.txtCID.Size = new System.Drawing.Size(176, 29);
            this.txtCID.TabIndex = 1;
            this.txtCID.Text = "";
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 3;
            this.menuItem1.Text = "-";
            // 
            // mnuFileDeleteSelected
            // 
            this.mnuFileDeleteSelected.Index = 4;
            this.mnuFileDeleteSelected.Text = "Delete selected";
            this.mnuFileDeleteSelected.Click += new System.EventHandler(this.mnuFileDeleteSelected_Click);
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(10, 22);
            this.ClientSize = new System.Drawing.Size(446, 383);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.txtCID,
                                                                          this.cmdWithdrawal,
                                                                          this.cmdDeposit,
                                                                          this.txtAmount,
                                                                          this.label1,
                                                                          this.txtBalance,
                                                                          this.txtLastName,
                                                                          this.txtFirstName,
                                                                          this.lstCustomers});
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "Bank Customer App";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }
		#endregion

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// Each entry shows BankCustomer.ToString, as "LastName, FirstName".
			lstCustomers.DataSource = Globals.Customers;
		}

		private void lstCustomers_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BankCustomer cust = (BankCustomer)lstCustomers.SelectedItem;
			if (cust == null)
				return;

			Trace.WriteLineIf(Globals.Trace, "User selected '" + cust.ToString() + ".");
			Trace.Flush();
			
			// Old bindings are cleared first, since adding a second binding to the same Text
			// property of a box throws.
			txtCID.DataBindings.Clear();
			txtFirstName.DataBindings.Clear();
			txtLastName.DataBindings.Clear();
			txtBalance.DataBindings.Clear();
			txtCID.DataBindings.Add("Text", cust, "CustomerID");
			txtFirstName.DataBindings.Add("Text", cust, "FirstName");
			txtLastName.DataBindings.Add("Text", cust, "LastName");
			txtBalance.DataBindings.Add("Text", cust, "FormattedBalance");

		}

		private void cmdDeposit_Click(object sender, System.EventArgs e)
		{
			BankCustomer cust = (BankCustomer)lstCustomers.SelectedItem;
			if (cust == null)
			{
				MessageBox.Show("Please select a customer first.");
				return;
			}

			// An empty or non-numeric amount throws here and is not caught in this method, so
			// App's ThreadException handler shows the message and exits.
			decimal amount = decimal.Parse(txtAmount.Text);
			Trace.Indent();
			Trace.WriteLineIf(Globals.Trace, "About to deposit " + amount.ToString());
			Trace.Flush();

			cust.Deposit(amount);
			// The box is set by hand because BankCustomer raises no change notice, so the
			// FormattedBalance binding would keep showing the old text.
			txtBalance.Text = cust.GetFormattedBalance();

			Trace.WriteLineIf(Globals.Trace, "New balance: " + cust.GetFormattedBalance());
			Trace.Flush();
			Trace.Unindent();

			MessageBox.Show("Deposited.");
		}

		private void cmdWithdrawal_Click(object sender, System.EventArgs e)
		{
			BankCustomer cust = (BankCustomer) lstCustomers.SelectedItem;
			if (cust == null)
			{
				MessageBox.Show("Please select a customer first.");
				return;
			}

			decimal amount = decimal.Parse(txtAmount.Text);
			Trace.Indent();
			Trace.WriteLineIf(Globals.Trace, "About to withdraw " + amount.ToString());
			Trace.Flush();

			// Throws for a negative amount or for one above the balance, e.g. 50 against a balance
			// of 20, and the balance is then left unchanged.
			cust.Withdraw(amount);
			txtBalance.Text = cust.GetFormattedBalance();

			Trace.WriteLineIf(Globals.Trace, "New balance: " + cust.GetFormattedBalance());
			Trace.Flush();
			Trace.Unindent();

			MessageBox.Show("Withdrawn.");
		}

		private void mnuFileExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Called after each sort or delete. It selects the first entry and calls the selection
		/// handler directly, because setting SelectedIndex to a value it already holds raises no
		/// SelectedIndexChanged, and the boxes would stay cleared.
		/// </summary>
		private void resetGUI()
		{
			// Clearing first makes the list reread the reordered or shrunk ArrayList. Assigning
			// the same reference again does not refresh it. The ArrayList raises no change events,
			// so the binding's position is refreshed too, or it may lie past a shrunk list's end.
			((CurrencyManager)BindingContext[Globals.Customers]).Refresh();
			lstCustomers.DataSource = null;
			lstCustomers.DataSource = Globals.Customers;
			
			// This also empties the amount box. With an empty list all boxes stay blank.
			foreach (Control c in this.Controls)
				if (c is TextBox)
					((TextBox)c).Clear();

			if (lstCustomers.Items.Count > 0)
			{
				lstCustomers.SelectedIndex = 0;
				lstCustomers_SelectedIndexChanged(null, null);
			}
		}

		private void mnuFileSortbyID_Click(object sender, System.EventArgs e)
		{
			// With no comparer the sort uses CompareTo, ordering by CustomerID ascending.
			Globals.Customers.Sort();
			resetGUI();
		}

		private void mnuFileSortbyName_Click(object sender, System.EventArgs e)
		{
			Globals.Customers.Sort(new BankCustomer.SortByLastName());
			resetGUI();
		}

		private void mnuFileSortbyBalance_Click(object sender, System.EventArgs e)
		{
			// SortByBalance negates the comparison, so the highest balance comes first.
			Globals.Customers.Sort(new BankCustomer.SortByBalance());
			resetGUI();
		}

		private void mnuFileDeleteSelected_Click(object sender, System.EventArgs e)
		{
			BankCustomer cust = (BankCustomer) lstCustomers.SelectedItem;

			if (cust == null)
			{
				MessageBox.Show("Please select a customer to delete...");
				return;
			}

			// The database row goes first. If Delete throws, the customer stays in the in-memory
			// list. The list drops the selected entry itself, since Equals matches by names alone.
			Globals.BTCustomers.Delete(cust);

            Globals.Customers.RemoveAt(lstCustomers.SelectedIndex);
            resetGUI();

            MessageBox.Show("Deleted!");
		}

    }
}
