/*
 * Shows an exception as a tree in a dialog. The constructor stores the exception after building
 * the controls, and the tree is filled only when the form loads. The exception gets a root node,
 * and so does its inner exception if there is one. The OK button closes the dialog with an OK
 * result.
 */
using System;
using System.Windows.Forms;

namespace DrameLio.Forms
{
	/// <summary>
	/// Summary description for ErrorDetailsForm.
	/// </summary>
	public class ErrorDetailsForm : System.Windows.Forms.Form
	{
		private System.Exception _exception;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.TreeView treeViewErrorDetails;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ErrorDetailsForm(System.Exception exception)
		{
			InitializeComponent();
			_exception = exception;
		}

		/// <summary>
		/// Builds one root titled with the message, with children for type, help link, source and
		/// stack trace, then appends it; two calls give two sibling roots, outer first.
		/// </summary>
		private void AddExceptionTreeNode(Exception exception)
		{
			// root first
			TreeNode rootNode = new TreeNode();
			rootNode.Text = exception.Message;
			TreeNode typeNode = new TreeNode();
			typeNode.Text = "Type => " + exception.GetType().ToString();
			rootNode.Nodes.Add(typeNode);
			TreeNode helpLinkNode = new TreeNode();
			helpLinkNode.Text = "HelpLink => " + exception.HelpLink;
			rootNode.Nodes.Add(helpLinkNode);
			TreeNode sourceNode = new TreeNode();
			sourceNode.Text = "Source => " + exception.Source;
			rootNode.Nodes.Add(sourceNode);
			// Stacktrace
			TreeNode stacktraceNode = new TreeNode("Stacktrace");
			rootNode.Nodes.Add(stacktraceNode);
			// Each non-empty line of the trace becomes its own child, so three frames give three
			// nodes.
			string[] traces = exception.StackTrace.Split(new string[]{System.Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
			foreach(string s in traces)
			{
				stacktraceNode.Nodes.Add(new TreeNode(s));
			}
			treeViewErrorDetails.Nodes.Add(rootNode);
		}
		#region Events
		private void ErrorDetailsForm_Load(object sender, System.EventArgs e)
		{
			AddExceptionTreeNode(_exception);
			// Only the first inner exception is shown; deeper ones are not walked.
			if (_exception.InnerException != null)
			{
				AddExceptionTreeNode(_exception.InnerException);
			}
		}
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult lets a caller using ShowDialog read OK.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorDetailsForm));
            this.buttonOK = new System.Windows.Forms.Button();
            this.treeViewErrorDetails = new System.Windows.Forms.TreeView();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(483, 180);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(77, 24);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // treeViewErrorDetails
            // 
            this.treeViewErrorDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewErrorDetails.Location = new System.Drawing.Point(8, 48);
            this.treeViewErrorDetails.Name = "treeViewErrorDetails";
            this.treeViewErrorDetails.Size = new System.Drawing.Size(550, 119);
            this.treeViewErrorDetails.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(39, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(524, 31);
            this.label1.TabIndex = 0;
            this.label1.Text = "There is a problem connecting to the specified server,  please see the error deta" +
                "ils for more information. Please check that you have entered the correct server c" +
                "onnection settings.";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(8, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(31, 31);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // ErrorDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(567, 213);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.treeViewErrorDetails);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(559, 247);
            this.Name = "ErrorDetailsForm";
            this.Text = "Error";
            this.Load += new System.EventHandler(this.ErrorDetailsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
