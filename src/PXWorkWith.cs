using System.Runtime.CompilerServices;
using System.Xml;
using Artech.Architecture.Common.Objects;
using Artech.Packages.Patterns.Objects;

namespace PuntoExe.Patterns.PXWorkWith
{
	// A work-with pattern instance as the templates read it: the KB's pattern instance, its model,
	// and its XML loaded once.
	public class PXWorkWithInstance
	{
		PatternInstance m_PatternInstance;
		KBModel m_Model;
		XmlDocument m_Document;

		PXWorkWithInstance(PatternInstance patternInstance)
		{
			m_PatternInstance = patternInstance;
			m_Model = patternInstance.Model;
		}

		public static PXWorkWithInstance Load(PatternInstance patternInstance)
		{
			return new PXWorkWithInstance(patternInstance);
		}

		public PatternInstance PatternInstance
		{
			get { return m_PatternInstance; }
		}

		public KBModel Model
		{
			get { return m_Model; }
		}

		// The instance XML, read from the pattern part on first use.
		public XmlDocument Document
		{
			get
			{
				if (m_Document == null)
					m_Document = m_PatternInstance.PatternPart.ToXmlDocument();
				return m_Document;
			}
		}

		// A typed element over the node that element stands for in this instance's document.
		public T GetElement<T>(PatternInstanceElement element) where T : UGridElement, new()
		{
			T result = new T();
			result.Node = Document.SelectSingleNode(element.InternalPath);
			return result;
		}
	}

	// An element of the instance that holds a grid.
	public class UGridElement
	{
		XmlNode m_Node;

		public XmlNode Node
		{
			get { return m_Node; }
			set { m_Node = value; }
		}
	}

	// A section (tab) of a level; a UGridElement so GridEvents can read it back as one.
	public class SectionElement : UGridElement
	{
	}

	// The pattern's settings, shipped as the embedded resource "PXWorkWithSettings.xml".
	public class PXWorkWithSettings
	{
		// One settings object per model, kept only while the model lives.
		static readonly ConditionalWeakTable<KBModel, PXWorkWithSettings> s_ByModel = new ConditionalWeakTable<KBModel, PXWorkWithSettings>();

		readonly XmlDocument m_Document;

		PXWorkWithSettings(XmlDocument document)
		{
			m_Document = document;
		}

		// The model's settings, loaded the first time they are asked for ("Load if lost").
		public static PXWorkWithSettings Get(KBModel model)
		{
			PXWorkWithSettings settings;
			if (!s_ByModel.TryGetValue(model, out settings))
			{
				settings = new PXWorkWithSettings(LoadResource());
				s_ByModel.Add(model, settings);
			}
			return settings;
		}

		public XmlDocument ToXmlDocument()
		{
			return m_Document;
		}

		static XmlDocument LoadResource()
		{
			XmlDocument document = new XmlDocument();
			using (System.IO.Stream stream = typeof(PXWorkWithSettings).Assembly.GetManifestResourceStream("PXWorkWithSettings.xml"))
				document.Load(stream);
			return document;
		}
	}
}
