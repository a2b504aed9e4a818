// A stand-in for the host IDE's SDK: the template base class, the interfaces the host calls a
// template through, and the property table a template declares its inputs in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Artech.TemplateEngine
{
	// Base of every template. Subclasses declare their members `virtual` (they hide nothing here),
	// so Render reaches the subclass's RenderCode through ITemplateInterface.
	public class Template
	{
		// The writer of the render in progress; sub-templates render into it.
		protected TextWriter Response;
		// Shared by reference with sub-templates, so a pending newline carries over between them.
		protected bool m_NewLinePending;

		public Template()
		{
		}

		public int IndentLevel { get; set; }

		// Writes the value's text; null writes nothing.
		public void Write(TextWriter writer, object value)
		{
			if (value != null)
				writer.Write(value.ToString());
		}

		// "IndentLevel" sets IndentLevel; any other name sets the template's public writable instance
		// property of that name. A name the template does not declare is ignored, as the host does.
		public void SetProperty(string name, object value)
		{
			if (name == "IndentLevel")
			{
				IndentLevel = (int)value;
				return;
			}
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (property != null && property.CanWrite)
				{
					property.SetValue(this, value);
					return;
				}
			}
		}

		// Renders the template into writer, taking the pending-newline flag in and handing it back.
		public void Render(TextWriter writer, ref bool newLinePending)
		{
			Response = writer;
			m_NewLinePending = newLinePending;
			((ITemplateInterface)this).RenderCode(writer);
			newLinePending = m_NewLinePending;
		}
	}

	// What the host calls on every template.
	public interface ITemplateInterface
	{
		Artech.Helper.PropertyTable PropertiesObject { get; set; }
		void CreateEmptyPropertiesTable();
		void RenderCode(TextWriter writer);
		void DisposeDomain();
	}

	// How the host describes a template.
	public interface ITemplateInfoInterface
	{
		string DirectoryName { get; set; }
		string LanguageString { get; set; }
		string Description { get; set; }
		string TargetLanguage { get; set; }
	}

	// A template the host may start on its own (the others are only sub-templates).
	public interface IMainTemplateInterface
	{
		bool IsMainTemplate { get; }
	}
}

namespace Artech.Helper
{
	// A template's inputs: the declared properties and their values by name.
	public class PropertyTable
	{
		Dictionary<string, object> m_Values = new Dictionary<string, object>();

		public List<PropertySpec> Properties { get; } = new List<PropertySpec>();

		// A key never set reads null.
		public object this[string key]
		{
			get
			{
				object value;
				return m_Values.TryGetValue(key, out value) ? value : null;
			}
			set
			{
				m_Values[key] = value;
			}
		}
	}

	// One declared input: its name and type (category and description are only shown by the host).
	public class PropertySpec
	{
		public PropertySpec(string name, Type type, string category, string description)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; }
		public Type Type { get; }
	}
}
