/*
 * Unit tests for BankCustomer's money rules, its three orderings and its name-based equality, plus
 * the Validation helpers for apostrophe escaping and integer text boxes, with no database
 * involved. Join turns any collection into its items' "Last, First" strings separated by bars, and
 * SalesTests reuses it to compare orderings.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using BusinessTier;
using Xunit;

namespace BankCustomerApp.Tests
{
	public class BusinessTierTests
	{
		[Fact]
		public void DepositRaisesTheBalanceAndRefusesNegativeAmounts()
		{
			BankCustomer cust = new BankCustomer(1, "Ann", "Lee", 100m);
			cust.Deposit(25.50m);
			Assert.Equal(125.50m, cust.Balance);

			Assert.Throws<ArgumentException>(() => cust.Deposit(-1m));
			// The refused deposit must leave the balance untouched.
			Assert.Equal(125.50m, cust.Balance);
		}

		[Fact]
		public void WithdrawLowersTheBalanceDownToZeroButNotBelow()
		{
			BankCustomer cust = new BankCustomer(1, "Ann", "Lee", 100m);
			cust.Withdraw(40m);
			Assert.Equal(60m, cust.Balance);

			// One cent over the remaining 60 gets an ApplicationException and a negative amount
			// gets an ArgumentException; neither changes the balance.
			Exception e = Assert.Throws<ApplicationException>(() => cust.Withdraw(60.01m));
			Assert.Contains("insufficient funds", e.Message);
			Assert.Throws<ArgumentException>(() => cust.Withdraw(-1m));
			Assert.Equal(60m, cust.Balance);

			// Withdrawing exactly the balance is allowed and leaves zero.
			cust.Withdraw(60m);
			Assert.Equal(0m, cust.Balance);
		}

		[Fact]
		public void FileMenuSortsOrderByIdByNameAndByBalanceHighestFirst()
		{
			ArrayList list = new ArrayList {
				new BankCustomer(3, "Zoe", "Smith", 10m),
				new BankCustomer(1, "Al", "Smith", 500m),
				new BankCustomer(2, "Bo", "Adams", 200m) };

			// With no comparer the order is by ID: 1 Al, 2 Bo, 3 Zoe.
			list.Sort();
			Assert.Equal("Smith, Al|Adams, Bo|Smith, Zoe", Join(list));
			list.Sort(new BankCustomer.SortByLastName());
			Assert.Equal("Adams, Bo|Smith, Al|Smith, Zoe", Join(list));
			// Balance order is descending: 500, 200, 10.
			list.Sort(new BankCustomer.SortByBalance());
			Assert.Equal("Smith, Al|Adams, Bo|Smith, Zoe", Join(list));
		}

		[Fact]
		public void RemoveFindsTheCustomerByNamesAlone()
		{
			ArrayList list = new ArrayList { new BankCustomer(1, "Al", "Smith", 5m), new BankCustomer(2, "Bo", "Smith", 5m) };
			// The probe has a different ID and no balance, yet it removes Bo, because equality
			// compares first and last names alone.
			list.Remove(new BankCustomer(9, "Bo", "Smith"));
			Assert.Equal("Smith, Al", Join(list));
			Assert.False(new BankCustomer(1, "Al", "Smith").Equals(new BankCustomer(1, "Al", "Smyth")));
		}

		[Fact]
		public void ValidationEscapesLoneApostrophesOnly()
		{
			Assert.True(Validation.isProperlyEscaped("O''Brien"));
			Assert.False(Validation.isProperlyEscaped("O'Brien"));
			Assert.Equal("O''Brien", Validation.ProperlyEscape("O'Brien"));
			Assert.Equal("O''Brien", Validation.ProperlyEscape("O''Brien"));
			// One lone apostrophe makes the whole string improperly escaped, so every apostrophe
			// doubles, and the existing pair becomes four.
			Assert.Equal("it''''s o''k", Validation.ProperlyEscape("it''s o'k"));
		}

		[Fact]
		public void IsIntegerLetsAnIntegerThrough()
		{
			CancelEventArgs e = new CancelEventArgs();
			// A leading minus sign still counts as an integer, so validation does not cancel.
			Validation.IsInteger(new TextBox { Text = "-42" }, e);
			Assert.False(e.Cancel);
		}

		internal static string Join(ICollection items)
		{
			object[] all = new object[items.Count];
			items.CopyTo(all, 0);
			return string.Join("|", all);
		}
	}
}
