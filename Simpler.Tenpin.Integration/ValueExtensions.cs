using System;
using System.Globalization;

namespace Simpler.Tenpin.Integration
{
	/// <summary>
	/// Reads dBASE cell values (DataRow and OleDbDataReader items), which may be DBNull, numbers or
	/// numeric text.
	/// </summary>
	public static class ValueExtensions
	{
		public static int Int(this object value)
		{
			return value.IntN() ?? 0;
		}

		public static int? IntN(this object value)
		{
			if (value == null || value is DBNull)
				return null;
			string text = value as string;
			if (text != null)
			{
				decimal number;
				if (!decimal.TryParse(text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out number))
					return null;
				return Convert.ToInt32(number);
			}
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}
