using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

using SyreZa;
using SyreZa.DatFile;

namespace DatFile
{
	public class XMLValidator
	{
		public XMLValidator() { }

		public void validate(string datFileName, string xsdFileName)
		{
			// Reset so errors from an earlier call on this instance are not reported again.
			errors = "";

			//load Schema from file
			System.Xml.Schema.XmlSchema schema = LoadSchema(xsdFileName);
			
			//create and set ourselves as handler to deal with schema
			//validation problems and issues
			XmlReaderSettings settings = GetReaderSettings(schema);
			
			//validate DAT (xml) file -- in "while" statement as a precaution in case we want to output each node as our parsing proceeds
			try {
				using (XmlReader reader = XmlReader.Create(datFileName, settings)) 
					while (reader.Read());
			} catch (System.IO.FileNotFoundException e) { 
				throw new DatFileNotFoundException(e.Message);
			} catch (System.Xml.XmlException e) { //bad XML is also a problem
				throw new DatFileValidationFailedException("Error validating the DAT file: " + datFileName + ".\r\n" + e.Message);
			}
			
			// Schema violations do not throw; the handler collects them into errors while reading
			// continues, so they are reported together here, one per line with its line and
			// column.
			if (errors != "") {
				throw new DatFileValidationFailedException("Error validating the DAT file: " + datFileName + ".\r\nErrors:\r\n" + errors);
			}
		}

		private System.Xml.Schema.XmlSchema LoadSchema(string xsdFileName)
		{
			try {
				using (XmlTextReader xtr_xsd = new XmlTextReader(xsdFileName)) {
					// Null resolver stops the schema reader from fetching external resources.
					xtr_xsd.XmlResolver = null;
					// Problems found while reading the schema go through ValidationHandler into
					// errors, so they surface in the DAT error message rather than as
					// XsdFileInvalidException.
					return XmlSchema.Read(xtr_xsd, new ValidationEventHandler(ValidationHandler));
				}
			} catch (System.IO.FileNotFoundException e) { 
				throw new XsdFileNotFoundException(e.Message);
			} catch (System.Xml.XmlException e) { //bad XSD file
				throw new XsdFileInvalidException(e.Message);
			}
		}

		/// <summary>
		/// Shared by schema loading and DAT validation; empty means no problems.
		/// </summary>
		private string errors = "";

		private void ValidationHandler(object sender, ValidationEventArgs args)
		{
			errors += String.Format("(Ln {0}, Col {1}) {2}\r\n",
				args.Exception.LineNumber,
				args.Exception.LinePosition,
				args.Message);
		}

		private XmlReaderSettings GetReaderSettings(System.Xml.Schema.XmlSchema schema)
		{
			XmlReaderSettings settings = new XmlReaderSettings();

			//set up validation settings
			settings.ValidationType = ValidationType.Schema;
			settings.Schemas.Add(schema);
			settings.ValidationEventHandler += new ValidationEventHandler(ValidationHandler);

			return settings;
		}
	}
}
