/*
 * Field list with linear-scan lookup by ID. The indexer throws when the ID is missing, so RemoveId
 * and IndexOfId throw too, and ContainsId is the test that does not throw.
 */
namespace XMLPrinter.DOM.Definition
{
	using System;
	using System.Collections.ObjectModel;

	public class FieldCollection : Collection<Field>
	{
		#region constructors
		
		public FieldCollection()
		{
		}
		#endregion
		#region properties
		
		public Field this[string id]
		{
			get
			{
				foreach (Field field in this)
				{
					if(field.ID == id)
						return field;
				}
				
				throw new ArgumentException("Supported field id is not present. (" + id + ")");
			}
		}
		
		#endregion
		#region methods
		
		public bool ContainsId(string id)
		{
			foreach (Field field in this)
			{
				if(field.ID == id)
					return true;
			}
			
			return false;
		}
		
		public void RemoveId(string id)
		{
			Remove(this[id]);
		}
		
		public int IndexOfId(string id)
		{
			return IndexOf(this[id]);
		}
		
		public void MoveFromTo(int oldIndex, int newIndex)
		{
			Field f = this[oldIndex];
			RemoveAt(oldIndex);
			// newIndex counts after the removal: moving index 0 to 2 in A, B, C gives B, C, A.
			Insert(newIndex, f);
		}
		
		#endregion
	}
}
