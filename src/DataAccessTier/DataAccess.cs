using System;
using System.Data;
using System.Data.SqlClient;  // for SqlConnection, SqlCommand
using System.Diagnostics;     // for Trace


namespace DataAccessTier
{

	/// <summary>
	/// Every public call opens and closes its own connection. No connection is kept between calls.
	/// </summary>
	public class DataAccess
	{
        /* Note... this class has data member 'm_Connection' that holds
		 * the connection string of the data store ... It has three methods
		 * CreateConnection(), CreateCommand(), and CreateAdapter() that allow
		 * the other members to 'fit' open ADO.Net enough to get the job done
		 * (we create connections and commands and adapters, etc.), but also
		 * 'restrict' the caller to use only the interface described by
		 * IDbConnection, whatever we really use for connection.
        */
        private string m_Connection;


        // These three methods allow the class to 'hide' what
		// ADO.Net interface we really use for Connection, Command, and Adapter
		// objects, but also give all the other members flexible access (interface-wise).
		private IDbConnection CreateConnection(string connection)
		{
			return new SqlConnection(connection);
		}

		private IDbCommand CreateCommand(string sql, IDbConnection conn)
		{
			// These casts require the Sql types that CreateConnection returns.
			return new SqlCommand(sql, (SqlConnection)conn);
		}

		private IDbDataAdapter CreateAdapter(IDbCommand cmd)
		{
			return new SqlDataAdapter((SqlCommand)cmd);
		}



        public DataAccess(string sConnection)
        {
            m_Connection = sConnection;
        }



        /// <summary>
        /// Retrieves a DataSet from the configured store, executing the
        /// given sql query.
        /// </summary>
		public DataSet Retrieve(string sql)
		 {
			/* Open a connection to the data store (m_Connection), and execute
			 * the given sql command; results are returned as a DataSet object
			 * (no ADO.Net interface data is exposed the caller).
			 */ 
			IDbConnection conn = null;
			IDbCommand command;
            IDbDataAdapter adapter;
			DataSet data = new DataSet();
			
			try
			{
				// Open connection, prepare adapter...
                conn = this.CreateConnection(m_Connection);
                command = this.CreateCommand(sql, conn);
                adapter = this.CreateAdapter(command);					

			    // Fill the DataSet...
				conn.Open();
				// Fill leaves an already-open connection open, so the finally block has to close
				// it.
				adapter.Fill(data);
			}
		    catch (Exception e)
			{
				// rethrow up...
				throw e;
			}
			finally
			{
				try
				{ 
					// If CreateConnection threw, conn is null here and the resulting exception is
					// swallowed.
					conn.Close();
				}
			    catch {}; // fail quietly
			}

			// Done.
			return data;
		 }



        public void Delete(string sql)
        {
            // Deletes with no parameters.
            Delete(sql, new string[0], new object[0]);
        }



        /// <summary>
        /// names and values are parallel arrays, so values must be at least as long as names.
        /// </summary>
        public void Delete(string sql, string[] names, object[] values)
        {
            IDbConnection conn = null;

			try
			{
			
				conn = this.CreateConnection(m_Connection);
                IDbCommand cmd = this.CreateCommand(sql, conn);

				// Pass values as parameters, never inside the sql text...
				for (int i = 0; i < names.Length; i++)
				{
					IDbDataParameter param = cmd.CreateParameter();
					param.ParameterName = names[i];
					// A null value becomes DBNull (SQL NULL). Under default ANSI_NULLS, "= NULL"
					// matches no row, so the count check then throws.
					param.Value = (values[i] == null) ? (object)DBNull.Value : values[i];
					cmd.Parameters.Add(param);
				}
			
				conn.Open();

				int rowsAffected = cmd.ExecuteNonQuery();
				// Closing again in finally does nothing on a closed connection.
				conn.Close();

				// Zero rows or several rows both throw. No transaction is used, so deleted rows
				// stay deleted.
				if (rowsAffected != 1)
					throw new ApplicationException("Delete failed?!");
			}
			catch (Exception e)
			{
				// rethrow up...
				throw e;
			}
			finally
			{
				try
				{ 
					conn.Close();
				}
			    catch {}; // fail quietly
			}
        }

    }
}
