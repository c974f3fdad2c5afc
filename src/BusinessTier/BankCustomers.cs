using System;
using System.Data;
using System.Collections;
using DataAccessTier; // for DataAccess


namespace BusinessTier
{
    /// <summary>
    /// The BankCustomers class is the business tier for the
    /// 'BankCustomer' application.  The GUI front-end presentation
    /// tier is a WinForms app called 'BankCustomerApp', while its data 
    /// storage tier is Microsoft SQL Server.
    /// </summary>
	public class BankCustomers
	{
        private DataAccess dataStore; // for data access transactions
		

		/// <summary>
		/// Builds a connection string for the local server's Sales database with Windows
		/// authentication. No connection is opened here.
		/// </summary>
		public BankCustomers() 
		{
            // Bit o' setup work:
			//
			// The following Link will be constructed at run-time to store
			// our connection string to SQL.
			string connection = String.Format("Server={0};Database={1};{2}", 
				"localhost", "Sales", "Integrated Security=SSPI");

			dataStore = new DataAccess(connection);
		}



		// Get customers from data store and return as ArrayList.
		public ArrayList Get()
		{
            ArrayList final = new ArrayList();

            // Get data from DataAccess tier...
			DataSet dataSet;
			// The list starts in name order, as the database returns it.
			string sql = "Select * From Customers Order By LastName Asc, FirstName Asc;";
			dataSet = dataStore.Retrieve(sql);

            // Create, and add to results ...
			BankCustomer bc;
			// SqlDataAdapter.Fill names the first result table "Table". A null CID or AcctBalance
			// throws when converted.
			foreach (DataRow dr in dataSet.Tables["Table"].Rows)
			{
				bc = new BankCustomer(Convert.ToInt32(dr["CID"]), dr["FirstName"].ToString(), 
					dr["LastName"].ToString(), Convert.ToDecimal(dr["AcctBalance"]));
				final.Add(bc);
			}

            // Done.
            return final; 
        }



		public void Delete(BankCustomer bc)
		{
			string sql = "Delete from Customers where CID=@CID and FirstName=@FirstName and LastName=@LastName;";
			// The CID keeps a customer who shares another's name from deleting both rows. The
			// values are passed as parameters.
			dataStore.Delete(sql,
				            new string[] { "@CID", "@FirstName", "@LastName" },
				            new object[] { bc.CustomerID, bc.FirstName, bc.LastName });
		}

	}
    

}
