/*
 * Static helpers for quoting and checking text input. isProperlyEscaped accepts a string only if
 * every apostrophe sits in a doubled pair, and ProperlyEscape doubles each apostrophe otherwise:
 * "O'Brien" becomes "O''Brien", while "O''Brien" is returned unchanged. IsInteger has the shape of
 * a Validating handler for a TextBox.
 */
using System;
using System.Windows.Forms; // for 'TextBox' and 'MessageBox'
using System.ComponentModel; // for CancelEventArgs
using System.Text.RegularExpressions; // for Regex


namespace BusinessTier
{
	public class Validation
	{
		public static bool isProperlyEscaped(string s)
		{
			// Regular expression to match "zero or more non-apostrophe, or '' pairs"
			string strRegex = @"^([^']|('')){0,}$";
			Regex r = new Regex(strRegex);

			Match m = r.Match(s);
			return m.Success;
		}


		public static string ProperlyEscape(string s)
		{
			if (isProperlyEscaped(s))
				return s;
			else 
				return s.Replace("'", "''"); // Replace single-quotes with doubled single-quotes
		}



		public static void IsInteger(object sender, CancelEventArgs e)
		{
			TextBox tb = (TextBox) sender;
			try
			{
				int.Parse(tb.Text);
			}
			catch(FormatException ex)
			{
				MessageBox.Show("Please enter a numeric value.", "Bank Customer App");
				// Setting Cancel keeps focus in the text box until it holds a valid int.
				e.Cancel = true;
			}
			catch (OverflowException oe)
			{
				MessageBox.Show("Please enter an integer in the range " + int.MinValue
					+ " ... " + int.MaxValue, "Bank Customer App");
				e.Cancel = true;
			}
			catch(Exception exc)
			{
				MessageBox.Show("Unknown error: " + exc.Message, "Bank Customer App");
				e.Cancel = true;
			}
		}
	}
}
