/*
 * Stand-in for the PDF processor COM component that PDFProcessorTest imports (absent on this
 * machine, and Mono has no COM). It does the work for real with PDFsharp; any failure becomes a
 * COMException that carries the message and an HRESULT, as the component reports its errors.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace BCL.easyPDF6.Interop.EasyPDFProcessor
{
	public enum prcPageRotation
	{
		prcPageRotationRotateRight = 90
	}

	public class PDFProcessor
	{
		// Merge(out, next, out) is how callers chain merges, so each input is read whole into memory
		// before the output is written.
		public void Merge(string sInFile1, string sInFile2, string sOutFile)
		{
			Run(delegate
			{
				PdfDocument oFirst = open(sInFile1, "", PdfDocumentOpenMode.Import);
				PdfDocument oSecond = open(sInFile2, "", PdfDocumentOpenMode.Import);
				PdfDocument oOut = new PdfDocument();
				foreach (PdfPage oPage in oFirst.Pages)
					oOut.AddPage(oPage);
				foreach (PdfPage oPage in oSecond.Pages)
					oOut.AddPage(oPage);
				oOut.Save(sOutFile);
			});
		}

		// Pages nFirstPage..nLastPage (0-based, inclusive) turn on top of their present rotation.
		public void RotatePages(string sInFile, string sOutFile, int nFirstPage, int nLastPage, prcPageRotation nRotation)
		{
			Run(delegate
			{
				PdfDocument oDocument = open(sInFile, "", PdfDocumentOpenMode.Modify);
				for (int i = nFirstPage; i <= nLastPage; i++)
					oDocument.Pages[i].Rotate = (oDocument.Pages[i].Rotate + (int)nRotation) % 360;
				oDocument.Save(sOutFile);
			});
		}

		public void GetDocumentInfo(string sInFile, string sPassword, ref object oTitle, ref object oAuthor,
			ref object oSubject, ref object oKeywords, ref object oCreator, ref object oProducer)
		{
			PdfDocumentInformation oInfo = null;
			Run(delegate { oInfo = open(sInFile, sPassword, PdfDocumentOpenMode.Import).Info; });
			oTitle = oInfo.Title;
			oAuthor = oInfo.Author;
			oSubject = oInfo.Subject;
			oKeywords = oInfo.Keywords;
			oCreator = oInfo.Creator;
			oProducer = oInfo.Producer;
		}

		private static PdfDocument open(string sFile, string sPassword, PdfDocumentOpenMode nMode)
		{
			return PdfReader.Open(new MemoryStream(File.ReadAllBytes(sFile)), sPassword, nMode);
		}

		private static void Run(Action oWork)
		{
			try
			{
				oWork();
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, ex.HResult);
			}
		}
	}
}
