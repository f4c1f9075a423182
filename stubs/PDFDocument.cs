/*
 * Stand-in for the PDF document COM component that WindowsApplication1 imports (absent on this
 * machine, and Mono has no COM). Open reads the document's AcroForm with PDFsharp and lists its
 * terminal fields with their full names; kind and flags come from /FT and /Ff, values from /V,
 * items from /Opt or from the on-states of a button's widgets. A failing Open throws COMException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace BCL.easyPDF6.Interop.EasyPDFDocument
{
	public enum docFormFieldType
	{
		docFormFieldTypeText,
		docFormFieldTypeChecbox,
		docFormFieldTypeRadiobutton,
		docFormFieldTypeCombobox,
		docFormFieldTypeListbox,
		docFormFieldTypeUnknown
	}

	public class PDFDocument
	{
		private PdfDocument oDocument;

		public FormFields FormFields { get; private set; }

		public void Open(string sFileName)
		{
			try
			{
				oDocument = PdfReader.Open(sFileName, PdfDocumentOpenMode.Import);
				FormFields = new FormFields();
				PdfArray oFields = oDocument.Internals.Catalog.Elements.GetDictionary("/AcroForm")?.Elements.GetArray("/Fields");
				if (oFields != null)
					addFields(oFields, "");
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, ex.HResult);
			}
		}

		public void Close(bool bSave)
		{
			if (oDocument != null)
				oDocument.Dispose();
			oDocument = null;
		}

		// A field whose kids have names of their own is not terminal; kids without a name are its widgets.
		private void addFields(PdfArray oFields, string sParent)
		{
			for (int i = 0; i < oFields.Elements.Count; i++)
			{
				PdfDictionary oField = oFields.Elements.GetDictionary(i);
				string sName = sParent + oField.Elements.GetString("/T");
				PdfArray oKids = oField.Elements.GetArray("/Kids");
				bool bTerminal = true;
				for (int k = 0; oKids != null && k < oKids.Elements.Count; k++)
					bTerminal &= !oKids.Elements.GetDictionary(k).Elements.ContainsKey("/T");
				if (bTerminal)
					FormFields.Add(FormField.Create(oField, sName));
				else
					addFields(oKids, sName + ".");
			}
		}
	}

	public class FormFields : List<FormField>
	{
	}

	public class FormField
	{
		protected PdfDictionary oField;

		public string Name { get; private set; }
		public docFormFieldType Type { get; private set; }

		internal static FormField Create(PdfDictionary oDictionary, string sName)
		{
			string sKind = Get(oDictionary, "/FT") is PdfName oKind ? oKind.Value : "";
			int nFlags = Get(oDictionary, "/Ff") is PdfInteger oFlags ? oFlags.Value : 0;
			FormField oField;
			if (sKind == "/Tx")
				oField = new TextField { Type = docFormFieldType.docFormFieldTypeText };
			else if (sKind == "/Btn" && (nFlags & 1 << 16) != 0)
				oField = new FormField { Type = docFormFieldType.docFormFieldTypeUnknown }; // push button
			else if (sKind == "/Btn" && (nFlags & 1 << 15) != 0)
				oField = new RadioField { Type = docFormFieldType.docFormFieldTypeRadiobutton, NoToggleToOff = (nFlags & 1 << 14) != 0 };
			else if (sKind == "/Btn")
				oField = new CheckField { Type = docFormFieldType.docFormFieldTypeChecbox };
			else if (sKind == "/Ch" && (nFlags & 1 << 17) != 0)
				oField = new ComboField { Type = docFormFieldType.docFormFieldTypeCombobox, CustomValueEnabled = (nFlags & 1 << 18) != 0 };
			else if (sKind == "/Ch")
				oField = new ListField { Type = docFormFieldType.docFormFieldTypeListbox, MultiSelect = (nFlags & 1 << 21) != 0 };
			else
				oField = new FormField { Type = docFormFieldType.docFormFieldTypeUnknown };
			oField.oField = oDictionary;
			oField.Name = sName;
			if (oField is TextField oText)
			{
				oText.Multiline = (nFlags & 1 << 12) != 0;
				oText.Password = (nFlags & 1 << 13) != 0;
				oText.MaxLen = Get(oDictionary, "/MaxLen") is PdfInteger oMaxLen ? oMaxLen.Value : 0;
			}
			return oField;
		}

		// Looks the key up in the field and then in its ancestors, as inheritable entries are.
		internal static PdfItem Get(PdfDictionary oDictionary, string sKey)
		{
			for (; oDictionary != null; oDictionary = oDictionary.Elements.GetDictionary("/Parent"))
				if (oDictionary.Elements.ContainsKey(sKey))
					return oDictionary.Elements.GetValue(sKey);
			return null;
		}

		// The value as text: a string as it is, a name without its slash, the members of an array.
		internal List<string> Values()
		{
			PdfItem oValue = Get(oField, "/V");
			List<string> oValues = new List<string>();
			foreach (PdfItem oItem in oValue is PdfArray oArray ? (IEnumerable<PdfItem>)oArray.Elements : new[] { oValue })
				if (oItem is PdfString oString)
					oValues.Add(oString.Value);
				else if (oItem is PdfName oName)
					oValues.Add(oName.Value.Substring(1));
			return oValues;
		}
	}

	public class TextField : FormField
	{
		public bool Multiline { get; internal set; }
		public bool Password { get; internal set; }
		public int MaxLen { get; internal set; }

		public string Value
		{
			get { return Values().FirstOrDefault() ?? ""; }
		}
	}

	public class ChoiceField : FormField
	{
		public int ItemCount
		{
			get { return Items().Count; }
		}

		public bool get_ItemSelected(int nIndex)
		{
			return Values().Contains(Items()[nIndex]);
		}

		public string get_ItemValue(int nIndex)
		{
			return Items()[nIndex];
		}

		// The entries of /Opt, each a string or a pair whose first member is the exported value.
		internal virtual List<string> Items()
		{
			List<string> oItems = new List<string>();
			PdfArray oOptions = Get(oField, "/Opt") as PdfArray;
			for (int i = 0; oOptions != null && i < oOptions.Elements.Count; i++)
				oItems.Add(oOptions.Elements[i] is PdfArray oPair ? oPair.Elements.GetString(0) : oOptions.Elements.GetString(i));
			return oItems;
		}
	}

	public class CheckField : ChoiceField
	{
		// A button's items are the on-states of its widgets: the names in /AP /N other than /Off.
		internal override List<string> Items()
		{
			List<string> oItems = new List<string>();
			PdfArray oKids = oField.Elements.GetArray("/Kids");
			int nWidgets = oKids != null ? oKids.Elements.Count : 1;
			for (int i = 0; i < nWidgets; i++)
			{
				PdfDictionary oWidget = oKids != null ? oKids.Elements.GetDictionary(i) : oField;
				PdfDictionary oStates = oWidget.Elements.GetDictionary("/AP")?.Elements.GetDictionary("/N");
				foreach (string sState in oStates != null ? oStates.Elements.Keys : new string[0])
					if (sState != "/Off" && !oItems.Contains(sState.Substring(1)))
						oItems.Add(sState.Substring(1));
			}
			return oItems;
		}
	}

	public class RadioField : CheckField
	{
		public bool NoToggleToOff { get; internal set; }
	}

	public class ComboField : ChoiceField
	{
		public bool CustomValueEnabled { get; internal set; }

		// The value when it names none of the items.
		public string CustomValue
		{
			get
			{
				string sValue = Values().FirstOrDefault() ?? "";
				return Items().Contains(sValue) ? "" : sValue;
			}
		}
	}

	public class ListField : ChoiceField
	{
		public bool MultiSelect { get; internal set; }
	}
}
