/*
 * Calls the three forms' private workers by reflection against real files in a per-test temporary
 * folder. Each test checks the output files and what the user would see: status label steps, text
 * box contents or message box text. Message closes each modal box from a timer and returns its
 * text. Parallel runs are turned off because the printer's job monitors and job counter are
 * static, and message boxes are found among the process's open forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, through each form's own workers, then the error paths.
public class JobTests : IDisposable
{
	/// <summary>
	/// The text that the workers append for the printer's E_FAIL code, which is ErrorCode.ToString
	/// inside parentheses.
	/// </summary>
	private const string E_FAIL = "(-2147467259)";
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets a fresh folder, and Dispose
	/// deletes that folder with everything in it.
	/// </summary>
	private readonly string sDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

	public void Dispose()
	{
		Directory.Delete(sDir, true);
	}

	private static void Call(Form oForm, string sWorker, params object[] oArgs)
	{
		// Finds the private instance method by its name alone; an exception that the worker does
		// not catch arrives wrapped in a TargetInvocationException.
		oForm.GetType().GetMethod(sWorker, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, oArgs);
	}

	// Runs the work, closes the message box that it shows and returns its text (Mono's box keeps it in msgbox_text).
	private static string Message(Action oWork)
	{
		string sText = null;
		// A Windows Forms timer ticks only while this thread pumps messages, which the modal box's
		// own loop does while oWork is blocked inside MessageBox.Show.
		Timer oTimer = new Timer { Interval = 100 };
		oTimer.Tick += delegate
		{
			Form oBox = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
			if (oBox == null)
				return;
			sText = (string)oBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oBox);
			oBox.Close();
		};
		oTimer.Start();
		oWork();
		oTimer.Dispose();
		// Returns null when the work showed no box; if it showed several, this is the text of the
		// last one closed.
		return sText;
	}

	// A document whose pages have the given widths, so that their order can be read back.
	private static PdfDocument Pages(params int[] nWidths)
	{
		PdfDocument oDocument = new PdfDocument();
		foreach (int nWidth in nWidths)
			oDocument.AddPage().MediaBox = new PdfRectangle(new PdfSharp.Drawing.XRect(0, 0, nWidth, 100));
		return oDocument;
	}

	private string Save(PdfDocument oDocument, string sName)
	{
		oDocument.Save(Path.Combine(sDir, sName));
		return Path.Combine(sDir, sName);
	}

	private string Text(string sName, string sText)
	{
		File.WriteAllText(Path.Combine(sDir, sName), sText);
		return Path.Combine(sDir, sName);
	}

	[Fact]
	public void Print_to_PDF_prints_a_document_and_shows_each_step()
	{
		EasyPDFPrinterTest.EasyPDFTest oForm = new EasyPDFPrinterTest.EasyPDFTest();
		Control oLabel = oForm.Controls["label_Status"];
		List<string> oSteps = new List<string>();
		// Keeps only the part after the first " : " of each new label text, so the list holds the
		// step texts in the order they appeared.
		oLabel.TextChanged += delegate { oSteps.Add(oLabel.Text.Substring(oLabel.Text.IndexOf(" : ") + 3)); };
		string sOut = Path.Combine(sDir, "note.pdf");

		Call(oForm, "Convert", Text("note.txt", "first line\nsecond line\n"), sOut);

		Assert.Equal(1, PdfReader.Open(sOut, PdfDocumentOpenMode.Import).PageCount);
		// A one-page job yields five steps in the order that Printer raises them: init, start, one
		// page, update, then end with code 0.
		Assert.Equal(new[] { "Pinter initialized", "Printing started", "Processing page 1", "Updated", "Printing finished (0)" }, oSteps);
	}

	[Fact]
	public void HTML_to_PDF_renders_the_page_without_a_blank_one()
	{
		EasyPDFPrinterTest.EasyPDFTest oForm = new EasyPDFPrinterTest.EasyPDFTest();
		string sOut = Path.Combine(sDir, "page.pdf");

		// The page is short, so a single page is expected; an extra empty page would fail the
		// count.
		Call(oForm, "ConvertHtmlToPdf", Text("page.html", "<html><body><h1>Title</h1><p>Some text.</p></body></html>"), sOut);

		Assert.Equal(1, PdfReader.Open(sOut, PdfDocumentOpenMode.Import).PageCount);
		Assert.EndsWith("Printing finished (0)", oForm.Controls["label_Status"].Text);
	}

	[Fact]
	public void Print_to_PDF_of_a_missing_file_shows_the_error_and_ends_the_job_with_it()
	{
		EasyPDFPrinterTest.EasyPDFTest oForm = new EasyPDFPrinterTest.EasyPDFTest();
		string sMissing = Path.Combine(sDir, "missing.txt");

		// With no output file the page count is zero, so the job ends with E_FAIL on the label
		// before the exception reaches the worker's message box.
		string sMessage = Message(() => Call(oForm, "Convert", sMissing, Path.Combine(sDir, "missing.pdf")));

		Assert.Equal("The document could not be printed: " + sMissing + " " + E_FAIL, sMessage);
		Assert.EndsWith("Printing finished " + E_FAIL, oForm.Controls["label_Status"].Text);
	}

	[Fact]
	public void View_lists_every_form_field_with_its_kind_properties_and_value()
	{
		WindowsApplication1.Form1 oForm = new WindowsApplication1.Form1();

		Call(oForm, "viewFormFields", "forms.pdf");

		string sLine = "------------------------------------------------\r\n";
		// address.street is a child field's name joined to its parent's name with a dot. Its
		// multiline value has no closing line break, so the next separator follows "Main St"
		// directly. Oslo matches neither Paris nor Rome, so it is the custom value and no item is
		// marked.
		Assert.Equal("Form fields info:\r\n"
			+ sLine + "Name:\tname\r\n\r\nProperties:\r\n\tType: Text\r\n\tMultiline: False\r\n\tPassword: False\r\n\tMaxLen: 20\r\nValue:\r\n\tAlice\r\n"
			+ sLine + "Name:\taddress.street\r\n\r\nProperties:\r\n\tType: Text\r\n\tMultiline: True\r\n\tPassword: False\r\n\tMaxLen: 0\r\nValue:\r\nMain St"
			+ sLine + "Name:\tagree\r\n\r\nProperties:\r\n\tType: Check box\r\nValue:\r\n\t[o]  Yes\r\n"
			+ sLine + "Name:\tcolor\r\n\r\nProperties:\r\n\tType: Radio button\r\n\tNoToggleToOff: True\r\nValue:\r\n\t[ ]  Red\r\n\t[o]  Blue\r\n"
			+ sLine + "Name:\tcity\r\n\r\nProperties:\r\n\tType: Combo box\r\n\tCustom Value: Oslo (selected)\r\nValue:\r\n\t[ ]  Paris\r\n\t[ ]  Rome\r\n"
			+ sLine + "Name:\tlangs\r\n\r\nProperties:\r\n\tType: List box\r\n\tMultiSelect: True\r\nValue:\r\n\t[o]  en\r\n\t[ ]  de\r\n\t[o]  fr\r\n"
			+ sLine + "Name:\tsend\r\n\r\nProperties:\r\n\tType: Unknown\r\n"
			+ sLine + "Done.\r\n", oForm.Controls["textBoxView"].Text);
	}

	[Fact]
	public void View_of_a_file_that_is_not_a_PDF_shows_the_error_with_its_code()
	{
		WindowsApplication1.Form1 oForm = new WindowsApplication1.Form1();

		Call(oForm, "viewFormFields", Text("note.txt", "not a PDF"));

		// Open fails before the loop, so the text holds only the header, a blank line and the
		// error line, with no separators and no Done.
		Assert.Matches(@"^Form fields info:\r\n\r\nError: .+ \(-?\d+\)\r\n$", oForm.Controls["textBoxView"].Text);
	}

	[Fact]
	public void Merge_joins_all_pages_in_pick_order()
	{
		string[] sFiles = { Save(Pages(101), "a.pdf"), Save(Pages(201, 202), "b.pdf"), Save(Pages(301, 302, 303), "c.pdf") };
		string sOut = Path.Combine(sDir, "merged.pdf");

		Assert.Equal("3 files merged!", Message(() => Call(new PDFProcessorTest.Form1(), "Merge_File", sFiles, sOut)));

		// The widths show the order: a's one page, then b's two, then c's three, as the chained
		// merges append them.
		Assert.Equal(new[] { 101, 201, 202, 301, 302, 303 },
			PdfReader.Open(sOut, PdfDocumentOpenMode.Import).Pages.Cast<PdfPage>().Select(p => (int)p.MediaBox.Width));
	}

	[Fact]
	public void Rotate_turns_the_first_page_right_on_top_of_its_rotation_and_leaves_the_rest()
	{
		PdfDocument oDocument = Pages(100, 100);
		oDocument.Pages[0].Rotate = 90;
		string sIn = Save(oDocument, "in.pdf"), sOut = Path.Combine(sDir, "out.pdf");

		Assert.Equal("Rotate Success!", Message(() => Call(new PDFProcessorTest.Form1(), "Rotate_Test", sIn, sOut)));

		PdfDocument oRotated = PdfReader.Open(sOut, PdfDocumentOpenMode.Import);
		// Page 0 starts at 90 and turns right by 90 to reach 180; page 1 lies outside the range 0
		// to 0 and keeps 0.
		Assert.Equal(180, oRotated.Pages[0].Rotate);
		Assert.Equal(0, oRotated.Pages[1].Rotate);
	}

	[Fact]
	public void Document_info_shows_the_values_set_in_the_file()
	{
		PdfDocument oDocument = Pages(100);
		oDocument.Info.Title = "Report";
		oDocument.Info.Author = "Ann";
		oDocument.Info.Subject = "Sales";
		oDocument.Info.Keywords = "q3";
		string sIn = Save(oDocument, "info.pdf");

		// Creator is not set here, so the comparison stops at its label.
		Assert.StartsWith("Title: Report\nAuthor: Ann\nSubject: Sales\nKeywords: q3\nCreator: ",
			Message(() => Call(new PDFProcessorTest.Form1(), "DocInfo_Test", sIn)));
	}

	[Fact]
	public void Document_info_of_a_file_that_is_not_a_PDF_shows_the_error_with_its_code()
	{
		string sIn = Text("note.txt", "not a PDF");

		// The message must be a single line, followed by a space and the code in parentheses.
		Assert.Matches(@"^[^\n]+ \(-?\d+\)$", Message(() => Call(new PDFProcessorTest.Form1(), "DocInfo_Test", sIn)));
	}
}
