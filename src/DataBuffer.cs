/*
 * Exposes a row struct as a record buffer by reflection. The constructor reads each public field's
 * FieldAttribute into lookups by number and by name, builds the ordinal list and the primary key,
 * then boxes a default row. Indexers read and write that one box until Clear or CloseBuffer
 * replaces it.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Sage.Data.Pervasive.Marshaller
{
	/// <summary>
	/// Record buffer over the [Field] fields of a row struct, numbered by their attribute. The
	/// current row is a boxed struct whose fields are written in place.
	/// </summary>
	public class DataBuffer : DataRecordBufferBase, IDataFieldSchema, IDataIndexSchema
	{
		private Type _rowType;
		/// <summary>
		/// _fields maps field number to FieldInfo, and _nums maps attribute name to number with
		/// case-sensitive string matching.
		/// </summary>
		private Hashtable _fields;
		private Hashtable _nums;
		/// <summary>
		/// Numbers of the non-Internal fields in ascending order; a field's position in this array
		/// is its ordinal.
		/// </summary>
		private int[] _ordinals;
		private IDataIndexSchema _indexSchema;
		private object _row;

		public DataBuffer(Type rowType)
		{
			_rowType = rowType;
			_fields = new Hashtable();
			_nums = new Hashtable();

			ArrayList ordinals = new ArrayList();
			// SortedList orders key fields by number, so RecordDef's key is named
			// FILE_ID+RECORD_ID; Add throws if two Key fields share a number.
			SortedList keys = new SortedList();

			foreach (FieldInfo field in rowType.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				FieldAttribute attr = (FieldAttribute)Attribute.GetCustomAttribute(field, typeof(FieldAttribute));

				if (attr == null)
				{
					continue;
				}

				_fields[attr.Num] = field;
				_nums[attr.Name] = attr.Num;

				if (!attr.Internal)
				{
					ordinals.Add(attr.Num);
				}

				if (attr.Key)
				{
					keys.Add(attr.Num, attr.Name);
				}
			}

			ordinals.Sort();
			_ordinals = (int[])ordinals.ToArray(typeof(int));

			string[] keyNames = new string[keys.Count];
			int[] keyNums = new int[keys.Count];
			keys.Values.CopyTo(keyNames, 0);
			keys.Keys.CopyTo(keyNums, 0);
			_indexSchema = DataIndexSchema.PrimaryKeyAndNoKey(keyNames, keyNums);

			// Without this the row would be null, and every indexer read or write would throw.
			Clear();
		}

		/// <summary>
		/// The current row, a boxed instance of the row type.
		/// </summary>
		protected object InternalBufferObject
		{
			get { return _row; }
			set { _row = value; }
		}

		protected void CloseBuffer()
		{
			_row = null;
		}

		private FieldInfo Field(int num)
		{
			FieldInfo field = (FieldInfo)_fields[num];

			if (field == null)
			{
				throw new IndexOutOfRangeException(string.Format("Field number {0} is not in this schema.", num));
			}

			return field;
		}

#region DataRecordBufferBase Members

		public override IDataFieldSchema FieldSchema
		{
			get { return this; }
		}

		public override object this[int num]
		{
			get { return Field(num).GetValue(_row); }
			// SetValue on the boxed struct changes the box itself, which is why _row stays typed
			// as object.
			set { Field(num).SetValue(_row, value); }
		}

		public override object this[string name]
		{
			get { return this[GetFieldNum(name)]; }
			set { this[GetFieldNum(name)] = value; }
		}

		public override void Clear()
		{
			_row = Activator.CreateInstance(_rowType);
		}

#endregion DataRecordBufferBase Members

#region IDataFieldSchema Members

		/// <summary>
		/// Internal fields are not counted: FieldDef has seven fields but a count of six, yet
		/// number 7 still works in the indexers.
		/// </summary>
		public int FieldCount
		{
			get { return _ordinals.Length; }
		}

		public int GetFieldNumByOrdinal(int ord)
		{
			return _ordinals[ord];
		}

		public string GetFieldTypeName(int num)
		{
			return Field(num).FieldType.Name;
		}

		public int GetFieldNum(string name)
		{
			object num = _nums[name];

			if (num == null)
			{
				throw new IndexOutOfRangeException(string.Format("Field name {0} is not in this schema.", name));
			}

			return (int)num;
		}

		public string GetFieldName(int num)
		{
			return ((FieldAttribute)Attribute.GetCustomAttribute(Field(num), typeof(FieldAttribute))).Name;
		}

		public string GetFieldDescription(int num)
		{
			// Row fields carry no description, so the name stands in.
			return GetFieldName(num);
		}

		public Type GetFieldType(int num)
		{
			return Field(num).FieldType;
		}

#endregion IDataFieldSchema Members

#region IDataIndexSchema Members

		public int GetIndexNumByOrdinal(int ord)
		{
			return _indexSchema.GetIndexNumByOrdinal(ord);
		}

		public string GetIndexName(int num)
		{
			return _indexSchema.GetIndexName(num);
		}

#endregion IDataIndexSchema Members

	}
}
