using System;

namespace Sage.Data.Pervasive.Marshaller
{
	/// <summary>
	/// Marks a public field of a row struct as record field number num; Key fields make up the
	/// primary key and Internal fields are reached by name or number only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class FieldAttribute : Attribute
	{
		internal readonly string Name;
		internal readonly int Num;

		public FieldAttribute(string name, int num)
		{
			Name = name;
			Num = num;
		}

		public bool Key { get; set; }
		public bool Internal { get; set; }
	}
}
