// A stand-in for the host IDE's SDK: the knowledge base the host has open (attributes,
// transactions, objects with their parts, pattern instances), loaded here from one XML file:
// <kb> <attributes/> <transactions/> <objects/> <instances/> </kb>.
using System.Collections.Generic;
using System.Xml;
using Artech.Genexus.Common;
using Artech.Genexus.Common.Objects;
using Artech.Genexus.Common.Parts;
using Artech.Packages.Patterns.Objects;
using Attribute = Artech.Genexus.Common.Objects.Attribute;

namespace Artech.Architecture.Common.Objects
{
	public class KBModel
	{
		public List<Attribute> Attributes { get; } = new List<Attribute>();
		public List<Transaction> Transactions { get; } = new List<Transaction>();
		public List<KBObject> Objects { get; } = new List<KBObject>();
		public List<PatternInstance> PatternInstances { get; } = new List<PatternInstance>();

		// Each lookup ignores case and returns null when there is none.
		public Attribute GetAttribute(string name) { return Attributes.Find(a => Same(a.Name, name)); }
		public Transaction GetTransaction(string name) { return Transactions.Find(t => Same(t.Name, name)); }
		public KBObject GetObject(string name) { return Objects.Find(o => Same(o.Name, name)); }

		internal static bool Same(string a, string b)
		{
			return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);
		}

		// Reads a knowledge base file. An attribute's type is an eDBType name; a transaction lists its
		// root level attributes (key="true" marks the primary key), each declared under <attributes>.
		public static KBModel Load(string path)
		{
			// The host hands instances without comments, so the file's comments are left out.
			XmlDocument document = new XmlDocument();
			using (XmlReader reader = XmlReader.Create(path, new XmlReaderSettings { IgnoreComments = true }))
				document.Load(reader);
			KBModel model = new KBModel();
			foreach (XmlElement node in document.SelectNodes("/kb/attributes/attribute"))
			{
				Attribute attribute = new Attribute();
				attribute.Name = node.GetAttribute("name");
				attribute.Type = (eDBType)System.Enum.Parse(typeof(eDBType), node.GetAttribute("type"), true);
				model.Attributes.Add(attribute);
			}
			foreach (XmlElement node in document.SelectNodes("/kb/transactions/transaction"))
			{
				Transaction transaction = new Transaction();
				transaction.Name = node.GetAttribute("name");
				foreach (XmlElement item in node.SelectNodes("attribute"))
				{
					TransactionAttribute trnAttribute = new TransactionAttribute();
					trnAttribute.Name = item.GetAttribute("name");
					trnAttribute.Attribute = model.GetAttribute(trnAttribute.Name);
					trnAttribute.IsKey = item.GetAttribute("key") == "true";
					transaction.Structure.Root.Attributes.Add(trnAttribute);
				}
				model.Transactions.Add(transaction);
			}
			foreach (XmlElement node in document.SelectNodes("/kb/objects/object"))
			{
				KBObject kbObject = new KBObject();
				kbObject.Name = node.GetAttribute("name");
				foreach (XmlElement item in node.SelectNodes("part"))
				{
					KBObjectPart part = new KBObjectPart();
					part.Type = item.GetAttribute("type");
					part.Source = item.InnerText;
					kbObject.Parts.Add(part);
				}
				model.Objects.Add(kbObject);
			}
			foreach (XmlElement node in document.SelectNodes("/kb/instances/instance"))
			{
				PatternInstance instance = new PatternInstance();
				instance.Name = node.GetAttribute("name");
				instance.Model = model;
				instance.PatternPart = new PatternPart(node.OuterXml);
				model.PatternInstances.Add(instance);
			}
			return model;
		}
	}

	public class KBObject
	{
		public string Name { get; set; }
		public List<KBObjectPart> Parts { get; } = new List<KBObjectPart>();

		// The part of that type ("Events", "Rules", ...), null if the object has none.
		public KBObjectPart GetPart(string type)
		{
			return Parts.Find(p => KBModel.Same(p.Type, type));
		}
	}

	public class KBObjectPart
	{
		public string Type { get; set; }
		public string Source { get; set; }
	}
}

namespace Artech.Genexus.Common
{
	// Names of an object's parts.
	public static class PartType
	{
		public const string Events = "Events";
		public const string Rules = "Rules";
	}

	public enum eDBType { Numeric, Character, VarChar, Date, DateTime, Boolean, LongVarChar }
}

namespace Artech.Genexus.Common.Objects
{
	public class Attribute
	{
		public string Name { get; set; }
		public eDBType Type { get; set; }
	}

	public class Transaction
	{
		public string Name { get; set; }
		public Structure Structure { get; } = new Structure();
	}

	public class Structure
	{
		public Root Root { get; } = new Root();
	}

	// The transaction's root level.
	public class Root
	{
		public List<TransactionAttribute> Attributes { get; } = new List<TransactionAttribute>();

		// The key attributes, in the order of the level.
		public List<TransactionAttribute> PrimaryKey
		{
			get { return Attributes.FindAll(a => a.IsKey); }
		}
	}
}

namespace Artech.Genexus.Common.Parts
{
	public class TransactionAttribute
	{
		public string Name { get; set; }
		public Artech.Genexus.Common.Objects.Attribute Attribute { get; set; }
		public bool IsKey { get; set; }
	}
}
