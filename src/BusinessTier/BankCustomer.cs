using System;
using System.Collections;
using System.Globalization; // for NumberFormatInfo
using System.Diagnostics;   // for Trace info


namespace BusinessTier
{
	/// <summary>
	/// A bank customer has a CustomerID which is a database
	/// key, a first name, last name, and a current account
	/// balance.
	/// </summary>
	public class BankCustomer : ICloneable, IComparable
	{
		/// <summary>
		/// CustomerID and the names are fixed after construction. Only Deposit and Withdraw change
		/// m_Balance.
		/// </summary>
		private int m_CustomerID;
		private string m_FirstName;
		private string m_LastName;
		private decimal m_Balance;

		public BankCustomer(int cid, string fn, string ln, decimal balance)
		{
			this.m_CustomerID = cid;
			this.m_FirstName = fn;
			this.m_LastName = ln;
			this.m_Balance = balance;
		}


		/// <summary>
		/// A new customer starts with a zero balance.
		/// </summary>
		public BankCustomer(int cid, string fn, string ln)
			: this(cid, fn, ln, 0)
		{
		}


		// Accessible fields for Customer ID, FirstName, LastName, and Account Balance.
		public int CustomerID
		{
			get { return m_CustomerID; }
		}
		public string FirstName
		{
			get { return m_FirstName; }
		}
		public string LastName
		{
			get { return m_LastName; }
		}
		public decimal Balance
		{
			get { return m_Balance; }
		}

		// A read-only 'money' format.
		public string FormattedBalance
		{
			get { return GetFormattedBalance(); }
		}
		public string GetFormattedBalance()
		{
			// Uses the "C" format in the current culture. For example, 1234.5 becomes "$1,234.50"
			// under en-US.
			return Balance.ToString("C", NumberFormatInfo.CurrentInfo);
		}


		// Business logic... adjust data members...

		public void Deposit(decimal amt)
		{
			// Zero is allowed and leaves the balance unchanged.
			if (amt < 0)
				throw new ArgumentException("BankCustomer.Deposit(amt): negative amount.");

			m_Balance += amt;
		}

		public void Withdraw(decimal amt)
		{
			if (amt < 0)
				throw new ArgumentException("BankCustomer.Withdraw(amt): negative amount.");

			// Withdrawing the exact balance is allowed. With a balance of 100, withdrawing 100
			// leaves 0, while 100.01 throws.
			if (amt > Balance)
				throw new ApplicationException("BankCustomer.Withdraw(amt): insufficient funds.");

			m_Balance -= amt;
		}


		// Override ToString()
		public override string ToString()
		{
			return LastName + ", " + FirstName;
		}


		// .NET architectural support

        
		// Equals(obj) defines equality of this type (two BankCustomers are equal if 
		// they have the same first and last names).
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			else if (!obj.GetType().Equals(this.GetType()))
				return false;
			else
			{
				// We know objects are not null and are the same type, so do a comparison.
				BankCustomer that = (BankCustomer)obj;
				// Equality ignores CustomerID and balance, so ArrayList.Remove removes the first
				// customer with matching names.
				return this.FirstName.Equals(that.FirstName) && this.LastName.Equals(that.LastName);
			}
		}

        
		/// <summary>
		/// Agrees with Equals, since equal names give equal hash codes.
		/// </summary>
		public override int GetHashCode()
		{
			// Hash code is based on addition of FirstName.GetHashCode() and LastName.GetHashCode().
			return FirstName.GetHashCode() + LastName.GetHashCode();
		}

        
		// Clone() will return a 'duplicate' BankCustomer.
		public object Clone()
		{
			// The fields are an int, a decimal and immutable strings, so the shallow copy shares
			// nothing mutable.
			return this.MemberwiseClone(); // NOTE easy .NET clone method.
		}

    
		// IComparable.CompareTo(object) defines a 'natural' ordering.
		// This is based on BankCustomer's CustomerID.
		public int CompareTo(object obj)
		{
			// A non-BankCustomer argument throws InvalidCastException.
			return this.CustomerID.CompareTo(((BankCustomer)obj).CustomerID);
		}


		// A helper class to sort BankCustomer by last name...
		public class SortByLastName : IComparer
		{
			public int Compare(object o1, object o2)
			{
				BankCustomer first = (BankCustomer)o1;
				BankCustomer second = (BankCustomer)o2;

				// Orders by last name, and ties are broken by first name.
				int cmp = first.LastName.CompareTo(second.LastName);
				if (cmp == 0)
					cmp = first.FirstName.CompareTo(second.FirstName);

				return cmp; // negative for less-than, zero for equal, positive for greater-than.
			}
		}

		// A helper class to sort BankCustomer by balance, highest first...
		public class SortByBalance : IComparer
		{
			public int Compare(object o1, object o2)
			{
				BankCustomer first = (BankCustomer)o1;
				BankCustomer second = (BankCustomer)o2;

				// Negated to sort descending, so a balance of 500 comes before 200.
				return -first.Balance.CompareTo(second.Balance);
			}
		}

	}
}
