/*
 * Small Windows Forms tool: each button handler collects file paths through standard file dialogs
 * and passes them to a worker method. Each worker creates a new easyPDF PDFProcessor object
 * directly and makes one call: merge, rotate or read document info. Handlers share no
 * state; each click builds its own dialogs and processor object. Every worker catches COMException
 * and reports the message with its HRESULT error code.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.IO;
using BCL.easyPDF6.Interop.EasyPDFProcessor;

namespace PDFProcessorTest
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button_Merge;
		private System.Windows.Forms.Button button_Rotate;
		private System.Windows.Forms.Button button_DocInfo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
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
			// Only the dispose path frees the designer container; finalizer calls (disposing
			// false) leave managed members untouched.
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
			this.button_Merge = new System.Windows.Forms.Button();
			this.button_Rotate = new System.Windows.Forms.Button();
			this.button_DocInfo = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button_Merge
			// 
			this.button_Merge.Location = new System.Drawing.Point(88, 24);
			this.button_Merge.Name = "button_Merge";
			this.button_Merge.Size = new System.Drawing.Size(96, 23);
			this.button_Merge.TabIndex = 0;
			this.button_Merge.Text = "Merge";
			this.button_Merge.Click += new System.EventHandler(this.button_Merge_Click);
			// 
			// button_Rotate
			// 
			this.button_Rotate.Location = new System.Drawing.Point(88, 61);
			this.button_Rotate.Name = "button_Rotate";
			this.button_Rotate.Size = new System.Drawing.Size(96, 24);
			this.button_Rotate.TabIndex = 1;
			this.button_Rotate.Text = "Rotate";
			this.button_Rotate.Click += new System.EventHandler(this.button_Rotate_Click);
			// 
			// button_DocInfo
			// 
			this.button_DocInfo.Location = new System.Drawing.Point(88, 95);
			this.button_DocInfo.Name = "button_DocInfo";
			this.button_DocInfo.Size = new System.Drawing.Size(96, 25);
			this.button_DocInfo.TabIndex = 2;
			this.button_DocInfo.Text = "Document Info";
			this.button_DocInfo.Click += new System.EventHandler(this.button_DocInfo_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(272, 145);
			this.Controls.Add(this.button_DocInfo);
			this.Controls.Add(this.button_Rotate);
			this.Controls.Add(this.button_Merge);
			this.Name = "Form1";
			this.Text = "PDF Proecssor Test";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// The STAThread attribute on Main keeps the message loop on a single-threaded
			// apartment, which the file dialogs and the COM component both need.
			Application.Run(new Form1());
		}


		//Merge files
		private void button_Merge_Click(object sender, System.EventArgs e)
		{
			System.Collections.ArrayList files = new System.Collections.ArrayList();
			OpenFileDialog opendlg = new OpenFileDialog();
			SaveFileDialog savedlg = new SaveFileDialog();

			//get input filenames
			opendlg.Filter = "PDF Files (*.pdf)|*.pdf";
			opendlg.Title = "Select a File";
			// The dialog reopens until the user cancels, and each OK adds one path. The same file
			// may be picked twice and is then merged twice.
			while(opendlg.ShowDialog() == DialogResult.OK)
			{
				files.Add(opendlg.FileName);
				// Clearing the name makes each new dialog open with an empty file box instead of
				// the last pick.
				opendlg.FileName = "";
			}

			//only proceed if user selected more than 1 file
			if(files.Count > 1)
			{
				//get output filename
				savedlg.Filter = "PDF Files (*.pdf)|*.pdf";
				savedlg.Title = "Save PDF File";
				savedlg.FileName = "merged.pdf";
				if(savedlg.ShowDialog() == DialogResult.OK)
				{
					// The ArrayList is copied into a string array for Merge_File. Cancelling the
					// save dialog returns without any message.
					Merge_File((String[])files.ToArray(typeof (String)), savedlg.FileName);
				}
			}
			else
			{
				// This runs when zero or one file was picked, so cancelling the first dialog also
				// lands here.
				MessageBox.Show("You need to select more than 1 file");
			}
		}

		//perform file merge
		private void Merge_File(String[] files, String outFileName)
		{
			try
			{
				PDFProcessor objPDFProcessor = new PDFProcessor();

				//merge the files two at a time into the output file
				String infile = files[0];
				// For picks A, B and C, the loop calls Merge(A, B, out), then Merge(out, C, out).
				// From the second pass on, the output path is both the first input and the target.
				for(int i=1; i<files.Length; i++)
				{
					objPDFProcessor.Merge(infile, files[i], outFileName);
					infile = outFileName;
				}

				// The count includes every input file and is shown only if no COMException was
				// thrown during the merges.
				MessageBox.Show(files.Length.ToString() + " files merged!");
			}
			catch (COMException ex) 
			{ 
				// Only COMException is handled; the HRESULT is appended in parentheses.
				MessageBox.Show(ex.Message + " (" + ex.ErrorCode.ToString() + ")");
			}
		}

		//rotate pages
		private void button_Rotate_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog opendlg = new OpenFileDialog();
			SaveFileDialog savedlg = new SaveFileDialog();
			string infile, outfile;


			//get input file
			opendlg.Filter = "PDF Files (*.pdf)|*.pdf";
			opendlg.Title = "Select a File";
			if(opendlg.ShowDialog() == DialogResult.OK)
			{
				infile = opendlg.FileName;

				//get output file
				savedlg.Filter = "PDF Files (*.pdf)|*.pdf";
				savedlg.Title = "Save PDF File";	
				savedlg.FileName = "";
				if(savedlg.ShowDialog() == DialogResult.OK)
				{
					outfile = savedlg.FileName;
					Rotate_Test(infile, outfile);
				}
			}
			else
			{
				// Only cancelling the input dialog shows this; cancelling the save dialog returns
				// silently.
				MessageBox.Show("Please select a file");
			}
		}

		//perform test, rotating pages
		private void Rotate_Test(string inFile, string outFile)
		{
			try
			{
				PDFProcessor objPDFProcessor = new PDFProcessor();

				//apply rotation
				//this statement will rotate the first page of the infile to the right
				objPDFProcessor.RotatePages(inFile, outFile, 0, 0, prcPageRotation.prcPageRotationRotateRight);
				MessageBox.Show("Rotate Success!");
			}
			catch (COMException ex) 
			{ 
				MessageBox.Show(ex.Message + " (" + ex.ErrorCode.ToString() + ")");
			}
		}

		//show document information
		private void button_DocInfo_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog opendlg = new OpenFileDialog();

			//get input file
			opendlg.Filter = "PDF Files (*.pdf)|*.pdf";
			opendlg.Title = "Select a File";
			if(opendlg.ShowDialog() == DialogResult.OK)
			{
				DocInfo_Test(opendlg.FileName);
			}
		}

		//perform test, reading document info
		private void DocInfo_Test(string inFile)
		{
			try
			{
				PDFProcessor objPDFProcessor = new PDFProcessor();

				// The six values must be initialised because they are passed by ref.
				// GetDocumentInfo overwrites them with the file's metadata.
				object objTitle = "";
				object objAuthor = "";
				object objSubject = "";
				object objKeywords = "";
				object objCreator = "";
				object objProducer = "";

				//To read document information
				objPDFProcessor.GetDocumentInfo(inFile, "", ref objTitle, ref objAuthor, ref objSubject, 
					ref objKeywords, ref objCreator, ref objProducer);

				// Concatenation calls ToString on each object, so a null value appears as an empty
				// field.
				MessageBox.Show("Title: " + objTitle +
					"\nAuthor: " + objAuthor +
					"\nSubject: " + objSubject +
					"\nKeywords: " + objKeywords +
					"\nCreator: " + objCreator +
					"\nProducer: " + objProducer);
			}
			catch (COMException ex) 
			{ 
				MessageBox.Show(ex.Message + " (" + ex.ErrorCode.ToString() + ")");
			}
		}
	}
}
