/*
 * Renders grid event code by handing work to a freshly built GridEvents template. Callers fill the
 * property table, at least Instance and Element, before calling RenderCode. RenderCode loads the
 * work-with instance and finds its section element and XML node. It then passes these, with
 * Object, Part and IndentLevel, to GridEvents, which writes into this template's Response.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
 
using Artech.Architecture.Common.Objects;
using Artech.Genexus.Common;
using Artech.Genexus.Common.Objects;
using Artech.Genexus.Common.Parts;
using Artech.Helper;
using PuntoExe.Patterns.PXWorkWith;
 
using Artech.Packages.Patterns.Objects;
 
namespace Artech.TemplateEngine
{
	[Serializable]
	public class TabGridEvents : Template, ITemplateInterface, ITemplateInfoInterface, IMainTemplateInterface
	{
		protected Template m_GridEvents;
		/// <summary>
		/// Backs Object, Part, Instance and Element: each typed property reads its entry from this
		/// table by name and casts it to the property's type.
		/// </summary>
		protected PropertyTable m_Properties = CreatePropertiesTable();

		public TabGridEvents()
		{
		}

		public virtual bool IsMainTemplate
		{
			get{return true;}
		}

		/// <summary>
		/// These four string properties wrap static fields, so setting one on any instance changes
		/// it for every instance.
		/// </summary>
		public virtual string DirectoryName
		{
			get
			{
				return myDirectoryName;
			}
			set
			{
				myDirectoryName = value;
			}
		}
		public virtual string LanguageString
		{
			get
			{
				return myLanguageString;
			}
			set
			{
				myLanguageString = value;
			}
		}
		public virtual string Description
		{
			get
			{
				return myDescription;
			}
			set
			{
				myDescription = value;
			}
		}
		public virtual string TargetLanguage
		{
			get
			{
				return myTargetLanguage;
			}
			set
			{
				myTargetLanguage = value;
			}
		}

		/// <summary>
		/// After a replacement, the four typed properties read from the new table.
		/// </summary>
		public virtual PropertyTable PropertiesObject
		{
			get
			{
				return m_Properties;
			}
			set
			{
				m_Properties = value;
			}
		}

		[Description("")]
		public virtual KBObject Object
		{
			get{return (KBObject)m_Properties["Object"];}
			set{m_Properties["Object"] = value;}
		}
		[Description("")]
		public virtual KBObjectPart Part
		{
			get{return (KBObjectPart)m_Properties["Part"];}
			set{m_Properties["Part"] = value;}
		}
		[Description("")]
		public virtual PatternInstance Instance
		{
			get{return (PatternInstance)m_Properties["Instance"];}
			set{m_Properties["Instance"] = value;}
		}
		[Description("")]
		public virtual PatternInstanceElement Element
		{
			get{return (PatternInstanceElement)m_Properties["Element"];}
			set{m_Properties["Element"] = value;}
		}

		/// <summary>
		/// Discards any values set so far and starts again from the four declared specs.
		/// </summary>
		public virtual void CreateEmptyPropertiesTable()
		{
			m_Properties = CreatePropertiesTable();
		}

		private void CompileGridEvents()
		{
			// A new GridEvents is built on each render, so no values from an earlier render carry
			// over.
			m_GridEvents = new GridEvents();
		}
		public virtual void RenderCode(TextWriter writer)
		{
			Write(writer, @"
");
			PXWorkWithInstance pxInstance = PXWorkWithInstance.Load(this.Instance);
			SectionElement pxGridElement = pxInstance.GetElement<SectionElement>(this.Element);
			XmlDocument document = this.Instance.PatternPart.ToXmlDocument();
			// InternalPath is used as an XPath query over the whole pattern part; if nothing
			// matches, the node is null and is still passed on as GridNode.
			XmlNode gridNode = document.SelectSingleNode(this.Element.InternalPath);
			Write(writer, @"
");
			
			CompileGridEvents();
			if (m_GridEvents!=null)
			{
				m_GridEvents.SetProperty("Object", this.Object);
				m_GridEvents.SetProperty("Part", this.Part);
				m_GridEvents.SetProperty("Element", this.Element);
				// Passing IndentLevel lets the nested output line up with this template's
				// indentation.
				m_GridEvents.SetProperty("IndentLevel", IndentLevel);
				m_GridEvents.SetProperty("Instance", pxInstance);
				m_GridEvents.SetProperty("GridElement", pxGridElement);
				m_GridEvents.SetProperty("GridNode", gridNode);
				// m_NewLinePending is passed by ref so a newline left pending by either template
				// carries over to the other.
				m_GridEvents.Render(this.Response,ref m_NewLinePending);
			}
			
		}
		public virtual void DisposeDomain()
		{
		}
		/// <summary>
		/// Declares the name and type of each entry but sets no values.
		/// </summary>
		private static PropertyTable CreatePropertiesTable()
		{
			PropertyTable pt = new PropertyTable();
			PropertySpec ps;
			ps = new PropertySpec("Object", typeof(KBObject),"","");
			pt.Properties.Add(ps);
			ps = new PropertySpec("Part", typeof(KBObjectPart),"","");
			pt.Properties.Add(ps);
			ps = new PropertySpec("Instance", typeof(PatternInstance),"","");
			pt.Properties.Add(ps);
			ps = new PropertySpec("Element", typeof(PatternInstanceElement),"","");
			pt.Properties.Add(ps);
			return pt;
		}

		private static string myDirectoryName = @"P:\Patterns\PuntoExe\5.0\for XTilo\DktCompiler\PXWorkWith\";
		public static string myLanguageString = "C#";
		public static string myDescription = "Selection Web Form";
		public static string myTargetLanguage = "GX";
	}
}
