/*
 * Converts a file to PDF through the printer component, either as an ordinary print job or through
 * the HTML input filter. Both workers catch only COMException and show its message with the
 * HRESULT in parentheses, and createPrinter hooks the job monitor before it hands back a new
 * Printer.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using BCL.easyPDF6.Interop.EasyPDFPrinter;

namespace EasyPDFPrinterTest
{
	public partial class EasyPDFTest
	{
		private void Convert(string sInFile, string sOutFile)
		{
			try
			{
				createPrinter().PrintFile(sInFile, sOutFile);
			}
			catch (COMException ex)
			{
				MessageBox.Show(ex.Message + " (" + ex.ErrorCode.ToString() + ")");
			}
		}

		private void ConvertHtmlToPdf(string sInFile, string sOutFile)
		{
			try
			{
				createPrinter().PrintHtml(sInFile, sOutFile);
			}
			catch (COMException ex)
			{
				MessageBox.Show(ex.Message + " (" + ex.ErrorCode.ToString() + ")");
			}
		}

		// The monitor is made once and reports every job of this process to the status label.
		private Printer createPrinter()
		{
			// Every PrintJobMonitor that is built stays registered and hears every job, so making
			// one per call would repeat each status step.
			if (oPrintJobMonitor == null)
			{
				oPrintJobMonitor = new PrintJobMonitor();
				oPrintJobMonitor.OnPrinterInit += oPrintJobMonitor_OnPrinterInit;
				oPrintJobMonitor.OnPrinterStart += oPrintJobMonitor_OnPrinterStart;
				oPrintJobMonitor.OnPageStart += oPrintJobMonitor_OnPageStart;
				oPrintJobMonitor.OnPrinterUpdate += oPrintJobMonitor_OnPrinterUpdate;
				oPrintJobMonitor.OnPrinterEnd += oPrintJobMonitor_OnPrinterEnd;
			}
			return new Printer();
		}
	}
}
