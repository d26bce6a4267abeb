namespace Sage.Data
{
	/// <summary>
	/// The current row of a cursor, read and written by field number or name.
	/// </summary>
	public interface IDataRecordBuffer
	{
		IDataFieldSchema FieldSchema { get; }

		object this[int num] { get; set; }
		object this[string name] { get; set; }

		int GetInt32(int num);
		void PutInt32(int num, int value);
		string GetString(int num);
		void PutString(int num, string value);
		bool GetBoolean(int num);

		/// <summary>
		/// Fills values in field ordinal order and returns how many were filled.
		/// </summary>
		int GetValues(object[] values);
	}
}
