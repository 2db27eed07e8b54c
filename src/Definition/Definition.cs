namespace XMLPrinter.DOM.Definition
{
	using System;
	using System.Xml;
	using System.IO;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	
	public class Definition : FieldContainer
	{
		#region events
		
		public event IdHandler StructChanged;
		public event IdHandler StructRemoved;
		public event IdHandler StructAdded;
		public event IdPositionHandler StructMoved;
		
		#endregion
		#region constants
		
		static string newStructName = "newstruct";
		
		#endregion
		#region constructors
		
		public Definition() : base("newfield")
		{
			structs = new FieldStructCollection();
		}
		
		#endregion
		#region methods
		
		public void Load(string file)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(file);
			
			structs.Clear();
			sortedIds.Clear();
			fields.Clear();
			
			XmlNodeList definitions = doc.GetElementsByTagName("definition");
			if(definitions.Count == 0)
				throw new FormatException("Definition doesn't contain definition element");
			
			XmlNodeList nodes = definitions[0].ChildNodes;
			
			Field field;
			string type;
			FieldStruct structure;
			foreach (XmlElement node in nodes)
			{
				if(node.Name == "field")
				{
					type = node.Attributes.GetNamedItem("type").Value;
					if(type == "text")
						field = new TextField(this, node);
					else if(type == "path")
						field = new PathField(this, node);
					else if(type == "image")
						field = new ImageField(this, node);
					else
						throw new FormatException("The format of filed is not valid (wrong type (it's \"" + type + "\"))");

					if(fields.ContainsId(field.ID))
						throw new FormatException("The field \"" + field.ID + "\" already exists");
					
					field.Changed += OnChange;
					fields.Add(field);
					sortedIds.Add("field:" + field.ID);
					
					OnFieldAdd(field.ID);
				}
				else if(node.Name == "struct")
				{
					structure = new FieldStruct(this, node);
					
					if(structs.ContainsId(structure.ID))
						throw new FormatException("The field \"" + structure.ID + "\" already exists");
					
					structure.Changed += OnChange;
					structs.Add(structure);
					sortedIds.Add("struct:" + structure.ID);
					
					if(StructAdded != null)
						StructAdded(this, new IdEventArgs(structure.ID, null));
				}
			}
		}
		
		#endregion
		#region properties
		
		public Collection<string> Keys
		{
			get { return new Collection<string>(sortedIds); }
		}
		
		public override Collection<string> FieldKeys
		{
			get { throw new MethodAccessException("\"FieldKeys\" property not supported, use \"Keys\""); }
		}
		
		#endregion
		#region methods
		
		public FieldStruct GetStruct(string id)
		{
			if(id == string.Empty)
				throw new ArgumentException("Supported id is empty");
			
			return structs[id];
		}
		
		public bool AddStruct()
		{
			int count = 2;
			string name = newStructName;
			while(structs.ContainsId(name) || fields.ContainsId(name))
				name = newStructName + (count++);
			
			FieldStruct structure = new FieldStruct(this, name);
			structure.Changed += OnChange;
			structs.Add(structure);
			sortedIds.Add("struct:" + structure.ID);
			
			if(StructAdded != null)
				StructAdded(this, new IdEventArgs(structure.ID, null));
			
			OnChange(this, EventArgs.Empty);
			
			return true;
		}
		
		public override bool AddField(FieldType t) {
			int count = 2;
			string name = newFieldId;
			while(fields.ContainsId(name) || structs.ContainsId(name))
				name = newFieldId + (count++);
			
			if(AddField(t, name))
			{
				OnChange(this, EventArgs.Empty);
				return true;
			}
			else
				return false;
		}
		
		public override bool RemoveStruct(string id)
		{
			structs.RemoveId(id);
			sortedIds.Remove("struct:" + id);
			
			if(StructRemoved != null)
				StructRemoved(this, new IdEventArgs(id, null));
			
			OnChange(this, EventArgs.Empty);
			
			return true;
		}
	
		public override bool RemoveField(string id, bool force)
		{
			if(base.RemoveField(id, force))
			{
				sortedIds.Remove("field:" + id);
				
				OnChange(this, EventArgs.Empty);
				
				return true;
			}
			else
				return false;
		}
		
		public override void MoveStruct(string id, bool down)
		{
			string key = "struct:" + id;
			int pos = sortedIds.IndexOf(key) + (down ? 1 : -1);
			if(pos < 0 || pos >= sortedIds.Count)
				throw new ArgumentOutOfRangeException("id");
			sortedIds.Remove(key);
			sortedIds.Insert(pos, key);
			
			if(StructMoved != null)
				StructMoved(this, new IdPosEventArgs(id, pos));
			
			OnChange(this, EventArgs.Empty);
		}
		
		public override void MoveField(string id, bool down)
		{
			string key = "field:" + id;
			int pos = sortedIds.IndexOf(key) + (down ? 1 : -1);
			if(pos < 0 || pos >= sortedIds.Count)
				throw new ArgumentOutOfRangeException("id");
			sortedIds.Remove(key);
			sortedIds.Insert(pos, key);
			
			OnFieldMoved(id, pos);
			
			OnChange(this, EventArgs.Empty);
		}
		
		internal override bool RenameStruct(string oldId, string newId)
		{
			if(structs.ContainsId(newId) || fields.ContainsId(newId))
				throw new ArgumentException("The id \"" + newId + "\" already exists");
			
			string key = "struct:" + oldId;
			int pos = sortedIds.IndexOf(key);
			sortedIds.RemoveAt(pos);
			sortedIds.Insert(pos, "struct:" + newId);
			
			if(StructChanged != null)
				StructChanged(this, new IdEventArgs(oldId, newId));

			OnChange(this, EventArgs.Empty);

			return true;
		}

		internal override bool RenameField(string oldId, string newId)
		{
			if(structs.ContainsId(newId))
				throw new ArgumentException("The id \"" + newId + "\" already exists");
			
			if(base.RenameField(oldId, newId))
			{
				OnChange(this, EventArgs.Empty);
				return true;
			}
			else
				return false;
		}
		
		public void SaveToFile(string filename)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			doc.AppendChild(doc.CreateComment(" do not edit this file manualy, use Composer "));
			
			XmlElement def = doc.CreateElement("definition");
			
			XmlElement field;
			XmlElement structure;
			string[] splitted;
			foreach (string key in sortedIds)
			{
				splitted = key.Split(':');
				if(splitted[0] == "field")
				{
					field = doc.CreateElement("field");
					GetField(splitted[1]).WriteAttributes(field);
					def.AppendChild(field);
				}
				else if(splitted[0] == "struct")
				{
					structure = doc.CreateElement("struct");
					GetStruct(splitted[1]).WriteAttributesAndFields(structure);
					def.AppendChild(structure);
				}
			}
			
			doc.AppendChild(def);
			doc.Save(filename);
			
			XmlCleaner(filename);
		}
		
		void XmlCleaner(string filename)
		{
			// -- cleaning wrong characters in front of "<?xml version=..."
			FileStream fstream = new FileStream(filename, FileMode.Open);
			int fileLength = (int)fstream.Length;
			byte[] buffer = new byte[fileLength];
			fstream.Read(buffer, 0, fileLength);
			fstream.Close();
			
			if(buffer[0] != 60 || buffer[1] != 63 || buffer[2] != 120) // <?x
			{
				File.Delete(filename);
				FileStream outs = new FileStream(filename, FileMode.Create);
				int offset = 3;
				if(buffer[2] == 60) // <
					offset = 2;
				outs.Write(buffer, offset, fileLength - offset);
				outs.Close();
			}
		}
		
		#endregion
	}
}
