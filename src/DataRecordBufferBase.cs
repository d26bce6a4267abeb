/*
 * Builds the typed getters, setters and GetValues on the abstract indexers and FieldSchema, so a
 * subclass supplies only those and Clear.
 */
using System;

namespace Sage.Data.Pervasive.Marshaller
{
	/// <summary>
	/// Typed access through the indexers; a DBNull or null value reads as "", 0 or false.
	/// </summary>
	public abstract class DataRecordBufferBase : IDataRecordBuffer
	{
		public abstract IDataFieldSchema FieldSchema { get; }
		public abstract object this[int num] { get; set; }
		public abstract object this[string name] { get; set; }
		public abstract void Clear();

		private object Value(int num)
		{
			object value = this[num];
			// Mapping DBNull to null lets Convert return its defaults, because Convert.ToInt32 and
			// ToBoolean throw on DBNull itself.
			return (value == DBNull.Value) ? null : value;
		}

		public int GetInt32(int num)
		{
			return Convert.ToInt32(Value(num));
		}

		public void PutInt32(int num, int value)
		{
			this[num] = value;
		}

		public string GetString(int num)
		{
			return Convert.ToString(Value(num));
		}

		public void PutString(int num, string value)
		{
			this[num] = value;
		}

		public bool GetBoolean(int num)
		{
			return Convert.ToBoolean(Value(num));
		}

		public int GetValues(object[] values)
		{
			IDataFieldSchema schema = FieldSchema;
			// A 3-slot array on a 6-field buffer gets ordinals 0 to 2 and a return of 3; slots
			// past the field count are left untouched.
			int count = Math.Min(values.Length, schema.FieldCount);

			for (int ord = 0; ord < count; ord++)
			{
				values[ord] = this[schema.GetFieldNumByOrdinal(ord)];
			}

			return count;
		}
	}
}
