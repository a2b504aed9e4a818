using System.Xml;

namespace PuntoExe.Patterns.PXWorkWith.Helpers
{
	// The work-with settings the templates ask for, read from the settings document
	// (src/PXWorkWithSettings.xml): each key is an attribute of its section element.
	public static class GlobalWorkWithConfig
	{
		static WorkWithConfig m_Config = new WorkWithConfig(null);

		public static WorkWithConfig Config
		{
			get { return m_Config; }
		}

		// Replaces the values with those of the document.
		public static void FromXml(XmlDocument document)
		{
			m_Config = new WorkWithConfig(document.DocumentElement);
		}

		// Each method returns the value of its key, "" when the section or key is absent.
		public class WorkWithConfig
		{
			readonly XmlNode m_Root;

			public WorkWithConfig(XmlNode root)
			{
				m_Root = root;
			}

			public string Label(string key) { return PXTools.Helper.GlobalConfigGeneral.SectionValue(m_Root, "Labels", key); }
			public string Grid(string key) { return PXTools.Helper.GlobalConfigGeneral.SectionValue(m_Root, "Grid", key); }
			public string Form(string key) { return PXTools.Helper.GlobalConfigGeneral.SectionValue(m_Root, "Form", key); }
			public string Image(string key) { return PXTools.Helper.GlobalConfigGeneral.SectionValue(m_Root, "Images", key); }
			public string Template(string key) { return PXTools.Helper.GlobalConfigGeneral.SectionValue(m_Root, "Template", key); }

			// A property of a standard action, e.g. ("Search", "Image").
			public string StandardAction(string action, string property)
			{
				if (m_Root != null)
					foreach (XmlElement node in m_Root.SelectNodes("StandardActions/StandardAction"))
						if (node.GetAttribute("name") == action)
							return node.GetAttribute(property);
				return "";
			}
		}
	}
}

namespace PuntoExe.Patterns.PXTools.Helper
{
	// The general settings (the theme's classes), from the same settings document.
	public static class GlobalConfigGeneral
	{
		static GeneralConfig m_Config = new GeneralConfig(null);

		public static GeneralConfig Config
		{
			get { return m_Config; }
		}

		public static void FromXml(XmlDocument document)
		{
			m_Config = new GeneralConfig(document.DocumentElement);
		}

		// The key's value in the root's section element, "" when either is absent.
		internal static string SectionValue(XmlNode root, string section, string key)
		{
			XmlElement element = root == null ? null : root.SelectSingleNode(section) as XmlElement;
			return element == null ? "" : element.GetAttribute(key);
		}

		public class GeneralConfig
		{
			readonly XmlNode m_Root;

			public GeneralConfig(XmlNode root)
			{
				m_Root = root;
			}

			public string Theme(string key) { return SectionValue(m_Root, "Theme", key); }
		}
	}
}
