using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace RUNEDITS_NET
{
    /// <summary>
    /// Lists every problem of a run or a report: its type or engine code, where it happened and
    /// its message.
    /// </summary>
    public partial class ErrorDlg : Form
    {
        public ErrorDlg(List<ErrorObject> errorList)
        {
            InitializeComponent();
            StringBuilder text = new StringBuilder();
            foreach (ErrorObject error in errorList)
            {
                string kind = error.errorType == ErrorType.EditEngine && error.errorCode != 0
                    ? "EditEngine code " + error.errorCode : error.errorType.ToString();
                text.AppendLine(string.Format("{0} in {1}.{2}", kind, error.className, error.functionName));
                text.AppendLine(error.errorMessage);
                text.AppendLine();
            }
            textBoxErrors.Text = text.ToString();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
