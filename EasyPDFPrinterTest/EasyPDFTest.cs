/*
 * Shows a small window whose two buttons each ask the user for a source file and a PDF save path,
 * then pass both paths to a conversion call: Convert for any file type, ConvertHtmlToPdf for HTML.
 * While a conversion runs, both buttons stay disabled, and every exit path turns them back on,
 * including a cancelled dialog. The print-job handlers report progress by writing the job ID and
 * stage into the status label.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.IO;

using BCL.easyPDF6.Interop.EasyPDFPrinter;

namespace EasyPDFPrinterTest
{
	public partial class EasyPDFTest : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button Printer;
		private System.Windows.Forms.Label label_Status;
		private System.Windows.Forms.Button HtmlToPdfButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private PrintJobMonitor oPrintJobMonitor = null;

		public EasyPDFTest()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// True when called through Dispose() rather than a finalizer, so owned managed
			// components may be released.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Printer = new System.Windows.Forms.Button();
			this.label_Status = new System.Windows.Forms.Label();
			this.HtmlToPdfButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// Printer
			// 
			this.Printer.Location = new System.Drawing.Point(32, 24);
			this.Printer.Name = "Printer";
			this.Printer.Size = new System.Drawing.Size(104, 32);
			this.Printer.TabIndex = 0;
			this.Printer.Text = "Print to  PDF";
			this.Printer.Click += new System.EventHandler(this.Printer_Click);
			// 
			// label_Status
			// 
			this.label_Status.Location = new System.Drawing.Point(24, 80);
			this.label_Status.Name = "label_Status";
			this.label_Status.Size = new System.Drawing.Size(256, 23);
			this.label_Status.TabIndex = 1;
			this.label_Status.Text = "Status: n/a";
			// 
			// HtmlToPdfButton
			// 
			this.HtmlToPdfButton.Location = new System.Drawing.Point(152, 24);
			this.HtmlToPdfButton.Name = "HtmlToPdfButton";
			this.HtmlToPdfButton.Size = new System.Drawing.Size(112, 32);
			this.HtmlToPdfButton.TabIndex = 2;
			this.HtmlToPdfButton.Text = "HTML to PDF";
			this.HtmlToPdfButton.Click += new System.EventHandler(this.HtmlToPdfButton_Click);
			// 
			// EasyPDFTest
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(304, 110);
			this.Controls.Add(this.HtmlToPdfButton);
			this.Controls.Add(this.label_Status);
			this.Controls.Add(this.Printer);
			this.Name = "EasyPDFTest";
			this.Text = "EasyPDF Printer Test";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The file dialogs need the single-threaded apartment that [STAThread] sets up for
			// this loop.
			Application.Run(new EasyPDFTest());
		}

		private void Printer_Click(object sender, System.EventArgs e)
		{
			// Disabling both buttons stops a second conversion from starting; each return below
			// re-enables them.
			Printer.Enabled = false;
			HtmlToPdfButton.Enabled = false;
			label_Status.Text = "Status: n/a";
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			openFileDialog1.Filter = "all files (*.*)|*.*";
			openFileDialog1.Title = "Select a File";

			if (openFileDialog1.ShowDialog() != DialogResult.OK)
			{
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
			}
			string sFilename = openFileDialog1.FileName;
			string fileName = sFilename;
			// Builds the default PDF name by replacing the text after the last dot, e.g.
			// "C:\docs\report.txt" becomes "C:\docs\report.pdf". A name with no dot (-1) or a
			// leading dot (0) keeps its whole text and gets ".pdf" appended.
			int lastDot = sFilename.LastIndexOf('.');
			if (lastDot > 0)
				fileName = fileName.Substring(0,lastDot);
			fileName = fileName + ".pdf";
   
			SaveFileDialog saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.FileName = fileName;
			saveFileDialog1.Filter = "PDF Files (*.pdf)|*.pdf";
			saveFileDialog1.Title = "Save PDF File";

			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
			}

			fileName = saveFileDialog1.FileName;

			// Conversion runs on the UI thread here, so the buttons come back only after it
			// returns.
			Convert(sFilename,fileName);
		
			Printer.Enabled = true;
			HtmlToPdfButton.Enabled = true;
		}

		private int oPrintJobMonitor_OnPrinterInit(int uID, PrintJobInfo JobInfo)
		{
			label_Status.Text = uID.ToString() +  " : Pinter initialized";
			// Forces the label to repaint now, since the UI thread may be busy converting and
			// would not otherwise paint the new text.
			this.Update();
			return 0;
		}

		private int oPrintJobMonitor_OnPrinterUpdate(int uID, PrintJobInfo JobInfo)
		{
			label_Status.Text = uID.ToString() +  " : Updated";
			this.Update();
			return 0;
		}

		private int oPrintJobMonitor_OnPrinterStart(int uID)
		{	
			label_Status.Text = uID.ToString() +  " : Printing started";
			this.Update();
			return 0;
		}

		private int oPrintJobMonitor_OnPageStart(int uID, int PageNumber)
		{
			// Adds one so that a PageNumber of 0 is shown as page 1.
			label_Status.Text = uID.ToString() +  " : Processing page "+ (PageNumber+1).ToString();
			this.Update();
			return 0;
		}

		private int oPrintJobMonitor_OnPrinterEnd(int uID,int ErrCode)
		{
			// The error code is shown as the raw number received.
			label_Status.Text = uID.ToString() +  " : Printing finished ("+ErrCode.ToString()+")";
			this.Update();
			return 0;
		}

		private void HtmlToPdfButton_Click(object sender, System.EventArgs e)
		{
			Printer.Enabled = false;
			HtmlToPdfButton.Enabled = false;
			label_Status.Text = "Status: n/a";
			OpenFileDialog openFileDialog1 = new OpenFileDialog();
			// Only .html and .htm files are offered.
			openFileDialog1.Filter = "HTML files (*.html)|*.html;*.htm";
			openFileDialog1.Title = "Select a File";

			if (openFileDialog1.ShowDialog() != DialogResult.OK)
			{
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
			}
			string sFilename = openFileDialog1.FileName;
			string fileName = sFilename;
			int lastDot = sFilename.LastIndexOf('.');
			if (lastDot > 0)
				fileName = fileName.Substring(0,lastDot);
			fileName = fileName + ".pdf";
      
			SaveFileDialog saveFileDialog1 = new SaveFileDialog();
			saveFileDialog1.FileName = fileName;
			saveFileDialog1.Filter = "PDF Files (*.pdf)|*.pdf";
			saveFileDialog1.Title = "Save PDF File";

			if (saveFileDialog1.ShowDialog() != DialogResult.OK)
			{
				Printer.Enabled = true;
				HtmlToPdfButton.Enabled = true;
				return;
			}

			fileName = saveFileDialog1.FileName;

			// Same flow as Printer_Click, except the source goes to the HTML converter.
			ConvertHtmlToPdf(sFilename, fileName);
            
			Printer.Enabled = true;
			HtmlToPdfButton.Enabled = true;
		}
	}
}
