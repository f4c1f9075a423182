/*
 * Stand-in for the PDF printer COM component that EasyPDFPrinterTest imports (absent on this
 * machine, and Mono has no COM). A printer is a device, so the rendering is handed to LibreOffice
 * (soffice, started headless for each job); PDFsharp counts the pages. Every PrintJobMonitor that
 * the process has made is told of each job: init, start, each page (0-based), update and end with
 * its error code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace BCL.easyPDF6.Interop.EasyPDFPrinter
{
	public class PrintJobInfo
	{
	}

	public class PrintJobMonitor
	{
		private static readonly List<PrintJobMonitor> oMonitors = new List<PrintJobMonitor>();

		public event Func<int, PrintJobInfo, int> OnPrinterInit;
		public event Func<int, PrintJobInfo, int> OnPrinterUpdate;
		public event Func<int, int> OnPrinterStart;
		public event Func<int, int, int> OnPageStart;
		public event Func<int, int, int> OnPrinterEnd;

		public PrintJobMonitor()
		{
			oMonitors.Add(this);
		}

		internal static void Begin(int nJobID)
		{
			foreach (PrintJobMonitor oMonitor in oMonitors)
			{
				oMonitor.OnPrinterInit?.Invoke(nJobID, new PrintJobInfo());
				oMonitor.OnPrinterStart?.Invoke(nJobID);
			}
		}

		internal static void Finish(int nJobID, int nPages, int nErrCode)
		{
			foreach (PrintJobMonitor oMonitor in oMonitors)
			{
				for (int i = 0; i < nPages; i++)
					oMonitor.OnPageStart?.Invoke(nJobID, i);
				oMonitor.OnPrinterUpdate?.Invoke(nJobID, new PrintJobInfo());
				oMonitor.OnPrinterEnd?.Invoke(nJobID, nErrCode);
			}
		}
	}

	public class Printer
	{
		private const int E_FAIL = unchecked((int)0x80004005);
		private static int nLastJobID;

		public void PrintFile(string sInFile, string sOutFile)
		{
			print(sInFile, sOutFile, "");
		}

		public void PrintHtml(string sInFile, string sOutFile)
		{
			print(sInFile, sOutFile, " \"--infilter=HTML (StarWriter)\"");
		}

		private void print(string sInFile, string sOutFile, string sFilter)
		{
			int nJobID = ++nLastJobID;
			PrintJobMonitor.Begin(nJobID);
			string sTempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			string sProfile = "file://" + Path.Combine(Path.GetTempPath(), "pdfprinter-profile");
			Process oProcess = Process.Start(new ProcessStartInfo("soffice", "--headless -env:UserInstallation=" + sProfile + sFilter
				+ " --convert-to pdf --outdir \"" + sTempDir + "\" \"" + sInFile + "\"") { UseShellExecute = false });
			// A call into an out-of-process COM server pumps the caller's messages while it waits, so the
			// caller's window repaints with the job's progress.
			while (!oProcess.WaitForExit(100))
				Application.DoEvents();

			string sPdf = Path.Combine(sTempDir, Path.GetFileNameWithoutExtension(sInFile) + ".pdf");
			int nPages = 0;
			if (File.Exists(sPdf))
			{
				using (PdfDocument oDocument = PdfReader.Open(sPdf, PdfDocumentOpenMode.Import))
					nPages = oDocument.PageCount;
				File.Copy(sPdf, sOutFile, true);
			}
			if (Directory.Exists(sTempDir))
				Directory.Delete(sTempDir, true);
			PrintJobMonitor.Finish(nJobID, nPages, nPages > 0 ? 0 : E_FAIL);
			if (nPages == 0)
				throw new COMException("The document could not be printed: " + sInFile, E_FAIL);
		}
	}
}
