/*
 * Lets the user pick a PDF and lists each of its form fields in the text box. The click handler
 * only collects a path. viewFormFields opens the document, walks FormFields by index and builds
 * one text block per field, using the field's Type to cast it to the matching class; it passes
 * choice-type fields to printChoiceField for their item lines. The document is closed in finally
 * and the text box is written once at the end, so a failure still shows the text gathered before
 * the error.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BCL.easyPDF6.Interop.EasyPDFDocument;


namespace WindowsApplication1
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxView;
		private System.Windows.Forms.Button buttonView;
        private System.Windows.Forms.Panel panel1;
        private System.ComponentModel.Container components = null;
		public Form1()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing == true)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.textBoxView = new System.Windows.Forms.TextBox();
            this.buttonView = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // textBoxView
            // 
            this.textBoxView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxView.Location = new System.Drawing.Point(0, 40);
            this.textBoxView.Multiline = true;
            this.textBoxView.Name = "textBoxView";
            this.textBoxView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxView.Size = new System.Drawing.Size(544, 429);
            this.textBoxView.TabIndex = 1;
            this.textBoxView.Text = "";
            // 
            // buttonView
            // 
            this.buttonView.Location = new System.Drawing.Point(8, 8);
            this.buttonView.Name = "buttonView";
            this.buttonView.TabIndex = 0;
            this.buttonView.Text = "&View";
            this.buttonView.Click += new System.EventHandler(this.buttonView_Click);
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(544, 40);
            this.panel1.TabIndex = 2;
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(544, 469);
            this.Controls.Add(this.buttonView);
            this.Controls.Add(this.textBoxView);
            this.Controls.Add(this.panel1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);

		}

		[STAThread]
		private static void Main()
		{
			Application.Run(new Form1());
		}

		private void buttonView_Click(object sender, System.EventArgs e)
		{
            OpenFileDialog oOpenFileDialog = new OpenFileDialog();

            oOpenFileDialog.FileName = "";
            oOpenFileDialog.Filter = "PDF Files (*.pdf)|*.pdf";
            oOpenFileDialog.Title = "Open PDF File";
            // Cancelling leaves the text box as it was.
            if (oOpenFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            viewFormFields(oOpenFileDialog.FileName);
		}

		private void viewFormFields(string inputFileName)
		{
            // Declared outside the try so that finally can close it; it stays null only if the
            // constructor itself fails.
            PDFDocument oDocument = null;
            string sText = "";

			try
			{
                FormFields oFormFields = null;
                FormField oFormField = null;

                oDocument = new PDFDocument();

                sText += "Form fields info:\r\n";

                // If Open throws, the header is the only text before the error line, because no
                // separator has been written yet.
                oDocument.Open(inputFileName);
                oFormFields = oDocument.FormFields;
                for(int i = 0; i < oFormFields.Count; i++)
                {
                    oFormField = oFormFields[i];
                    
                    sText += "------------------------------------------------\r\n";
                    sText += "Name:\t" + oFormField.Name + "\r\n\r\n";
                    sText += "Properties:\r\n";

                    // Each branch casts to the class that matches Type; push buttons and fields of
                    // any other kind fall to the last else, which prints only the name and type.
                    if (oFormField.Type == docFormFieldType.docFormFieldTypeText) // Text field
                    {
                        sText += "\tType: Text\r\n";
                        TextField oTextField = (TextField)oFormField;
                        sText += "\tMultiline: " + oTextField.Multiline.ToString() + "\r\n";
                        sText += "\tPassword: " + oTextField.Password.ToString() + "\r\n";
                        sText += "\tMaxLen: " + oTextField.MaxLen.ToString() + "\r\n";
                        sText += "Value:\r\n";
                        if (oTextField.Value.Length > 0)
                        {
                            // A multiline value is written as it stands, with no tab and no
                            // closing line break, so a value such as "Main St" runs straight into
                            // the next separator.
                            if (oTextField.Multiline)
                                sText += oTextField.Value; // No indent for multiline.
                            else
                                sText += "\t" + oTextField.Value + "\r\n";
                        }
                        else
                        {
                            sText += "\tN/A\r\n";
                        }
                    } 
                    else if (oFormField.Type == docFormFieldType.docFormFieldTypeChecbox) // Check box
                    {
                        sText += "\tType: Check box\r\n";
                        CheckField oCheckField = (CheckField)oFormField;
                        // Items is virtual, so a check box lists the on-state names of its widgets
                        // instead of /Opt entries; a checked box prints as "[o]  Yes".
                        sText += printChoiceField((ChoiceField)oCheckField);

                    }
                    else if (oFormField.Type == docFormFieldType.docFormFieldTypeRadiobutton) // Radio button
                    {
                        sText += "\tType: Radio button\r\n";
                        RadioField oRadioField = (RadioField)oFormField;
                        sText += "\tNoToggleToOff: " + oRadioField.NoToggleToOff.ToString() + "\r\n";
                        sText += printChoiceField((ChoiceField)oRadioField);
                    }
                    else if (oFormField.Type == docFormFieldType.docFormFieldTypeCombobox) // Combo box
                    {
                        sText += "\tType: Combo box\r\n";
                        ComboField oComboField = (ComboField)oFormField;

                        // A custom value is one that names none of the items, so value Oslo with
                        // items Paris and Rome prints "Oslo (selected)" and leaves both items
                        // unmarked.
                        if (oComboField.CustomValueEnabled)
                        {
                            string sCustomValue = oComboField.CustomValue;

                            if (sCustomValue.Length > 0)
                                sText += "\tCustom Value: " + sCustomValue + " (selected)\r\n";
                            else
                                sText += "\tCustom Value: N/A\r\n";
                        }
                        else
                        {
                            sText += "\tCustom Value: Disabled\r\n";
                        }

                        sText += printChoiceField((ChoiceField)oComboField);
                    }
                    else if (oFormField.Type == docFormFieldType.docFormFieldTypeListbox) // List box
                    {
                        sText += "\tType: List box\r\n";
                        ListField oListField = (ListField)oFormField;
                        sText += "\tMultiSelect: " + oListField.MultiSelect.ToString() + "\r\n";
                        sText += printChoiceField((ChoiceField)oListField);
                    }
                    else
                    {
                        sText += "\tType: Unknown\r\n"; 
                    }
                }

                sText += "------------------------------------------------\r\n";
                sText += "Done.\r\n";

			}
			catch(COMException ex)
			{
				// The error is appended after whatever text was built so far, behind a line break,
				// with the HRESULT in parentheses.
				sText += "\r\nError: " + ex.Message + " (" + ex.ErrorCode + ")\r\n";
			}
			finally
			{
				// Runs on both success and error, so the document is released even when Open or a
				// field read throws.
				if(oDocument != null)
					oDocument.Close(false);
			}

			textBoxView.Text = sText;
		}

        /// <summary>
        /// Builds the Value heading and one line per item: a tab, then [o] if the field's value
        /// list contains the item or [ ] if not, then a space and the item. The marker already ends
        /// in a space, so lines read "\t[o]  en" with two spaces, and a list box holding several
        /// values marks several lines.
        /// </summary>
        private string printChoiceField(ChoiceField oField)
        {
            string sText = "";

            sText += "Value:\r\n";

            for (int i = 0; i < oField.ItemCount; i++)
            {
                if (oField.get_ItemSelected(i))
                    sText += "\t[o] ";
                else
                    sText += "\t[ ] ";

                sText += " " + oField.get_ItemValue(i) + "\r\n";
            }

            return sText;
        }
	}
}
