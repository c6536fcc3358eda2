/*
 * A modal form that asks for a username and password. OK first checks that neither field is empty,
 * then calls the delegate supplied by the caller, and closes with OK only when that returns true.
 * Cancel and Escape close it with Cancel through the designer's CancelButton. The title, icon and
 * error messages come from the parent properties form.
 */
using System;
using System.Windows.Forms;

namespace UStreamAddIn
{
    /// <summary>
    /// Asks for the username and password and closes with OK once the credentials check passes.
    /// </summary>
    class AuthPopup : Form
    {
        /// <summary>
        /// Supplies the localized title, the icon and ShowError for the empty-field messages.
        /// </summary>
        private UStreamProps ParentProps;
        private CheckCredentialsDelegate CheckCredentials;

        /// <summary>
        /// When checkCredentials returns false, this form shows no message, so any explanation must
        /// come from the delegate itself.
        /// </summary>
        public AuthPopup(UStreamProps parentProps, CheckCredentialsDelegate checkCredentials)
        {
            InitializeComponent();

            ParentProps = parentProps;
            CheckCredentials = checkCredentials;
            Text = ParentProps.GetLocalizedText(StringKey.titleAuthPopup);
            Icon = ParentProps.Icon;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // An empty field is reported and the popup stays open; so does a failed check.
            if (String.IsNullOrEmpty(txtUsername.Text))
                ParentProps.ShowError(StringKey.msgUsernameEmpty);
            else if (String.IsNullOrEmpty(txtPassword.Text))
                ParentProps.ShowError(StringKey.msgPasswordEmpty);
            else if (CheckCredentials(txtUsername.Text, txtPassword.Text))
                DialogResult = DialogResult.OK;
        }

        private System.Windows.Forms.Label lblUsername;
        private XSplit.ControlLibrary.BorderlessTextField txtUsername;
        private System.Windows.Forms.Label lblPassword;
        private XSplit.ControlLibrary.BorderlessTextField txtPassword;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new XSplit.ControlLibrary.BorderlessTextField();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new XSplit.ControlLibrary.BorderlessTextField();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblUsername
            // 
            this.lblUsername.BackColor = System.Drawing.Color.Black;
            this.lblUsername.Location = new System.Drawing.Point(12, 15);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblUsername.Size = new System.Drawing.Size(66, 21);
            this.lblUsername.TabIndex = 0;
            this.lblUsername.Text = "Username:";
            this.lblUsername.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtUsername
            // 
            this.txtUsername.BackColor = System.Drawing.SystemColors.Window;
            this.txtUsername.Location = new System.Drawing.Point(79, 15);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(223, 21);
            this.txtUsername.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.BackColor = System.Drawing.Color.Black;
            this.lblPassword.Location = new System.Drawing.Point(12, 43);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.lblPassword.Size = new System.Drawing.Size(66, 21);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password:";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPassword
            // 
            this.txtPassword.BackColor = System.Drawing.SystemColors.Window;
            this.txtPassword.Location = new System.Drawing.Point(79, 43);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(223, 21);
            this.txtPassword.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.DimGray;
            this.btnOK.Location = new System.Drawing.Point(170, 76);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(63, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.DimGray;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(239, 76);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(63, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // AuthPopup
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(33)))), ((int)(((byte)(33)))));
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(314, 111);
            this.Controls.Add(this.lblUsername);
            this.Controls.Add(this.txtUsername);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AuthPopup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
