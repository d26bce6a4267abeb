using System;

namespace Sage.Data
{
	/// <summary>
	/// Names, numbers and types of the fields of a record buffer.
	/// </summary>
	public interface IDataFieldSchema
	{
		int FieldCount { get; }
		int GetFieldNumByOrdinal(int ord);
		string GetFieldTypeName(int num);
		int GetFieldNum(string name);
		string GetFieldName(int num);
		string GetFieldDescription(int num);
		Type GetFieldType(int num);
	}
}
