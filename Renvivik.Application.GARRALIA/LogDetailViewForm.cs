/*
 * Read-only dialog showing the date, description, user, and old and new values of one log entry,
 * with a different title for server-local logs.
 */
using System;
using MetroFramework.Forms;

namespace Renvivik.Application.GARRALIA
{
    public partial class LogDetailViewForm : MetroForm
    {
        // Shows one log, read only
        public LogDetailViewForm(DateTime date, string description, string username, string oldValue, string newValue, bool isServerLocalLog = false)
        {
            InitializeComponent();

            Text = isServerLocalLog ? "Local log detail" : "Log detail";
            // The date is shown as year-month-day with a 24-hour time to the second.
            DateTextbox.Text = date.ToString("yyyy-MM-dd HH:mm:ss");
            DescriptionTextbox.Text = description;
            UsernameTextbox.Text = username;
            OldValueTextbox.Text = oldValue;
            NewValueTextbox.Text = newValue;
        }

        private void FormCloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
