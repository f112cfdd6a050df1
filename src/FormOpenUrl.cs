/*
 * Dialog that asks for a web address and a window kind before opening a document. The combo box
 * lists the enum names of WindowKind. The OK button is enabled only while the address box has
 * text. A URL dropped on the form fills the address box. The caller reads Uri and WindowKind after
 * the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace rsseditor.windows
{
	public class FormOpenUrl : System.Windows.Forms.Form
	{
		System.ComponentModel.Container components = null;
		private TextBox _textUrl;
		private Label label1;
		private Button _pbCancel;
		private Button _pbOK;
		private Label label2;
		private ComboBox _cmbFileTypes;

		public FormOpenUrl()
		{
			InitializeComponent();
			// The combo box shows exactly the WindowKind member names, so the WindowKind property
			// can always parse its text back.
			_cmbFileTypes.DataSource = Enum.GetNames(typeof(WindowKind));
			new UrlDragDropManager(this).UrlDragDrop += new UrlDragDropManager.UrlDragDropDelegate(OnUrlDragDrop);
		}

		public Uri Uri
		{
			get
			{
				// The text is parsed on every read, so a non-absolute or malformed entry throws
				// here, not while it is typed.
				return new Uri(_textUrl.Text);
			}
		}

		public WindowKind WindowKind
		{
			get
			{
				return (WindowKind)Enum.Parse(typeof(WindowKind), _cmbFileTypes.Text, true);
			}
		}

		private void _textUrl_TextChanged(object sender, System.EventArgs e)
		{
			// Clearing the box disables OK again. Because OK is the AcceptButton, Enter does
			// nothing while the box is empty.
			_pbOK.Enabled = _textUrl.Text.Length > 0;
		}

		private void OnUrlDragDrop(object sender, UrlDragDropManager.UrlDragDropEventArgs e)
		{
			// Setting Text raises TextChanged, which enables OK for the dropped address.
			_textUrl.Text = e.Uri.AbsoluteUri;
		}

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


		void InitializeComponent()
		{
			this._textUrl = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._pbCancel = new System.Windows.Forms.Button();
			this._pbOK = new System.Windows.Forms.Button();
			this._cmbFileTypes = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _textUrl
			// 
			this._textUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this._textUrl.Location = new System.Drawing.Point(96, 9);
			this._textUrl.Name = "_textUrl";
			this._textUrl.Size = new System.Drawing.Size(392, 21);
			this._textUrl.TabIndex = 0;
			this._textUrl.Text = "";
			this._textUrl.TextChanged += new System.EventHandler(_textUrl_TextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(76, 27);
			this.label1.TabIndex = 12;
			this.label1.Text = "网址：";
			// 
			// _pbCancel
			// 
			this._pbCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._pbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._pbCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbCancel.Location = new System.Drawing.Point(416, 72);
			this._pbCancel.Name = "_pbCancel";
			this._pbCancel.Size = new System.Drawing.Size(72, 25);
			this._pbCancel.TabIndex = 3;
			this._pbCancel.Text = "取消";
			// 
			// _pbOK
			// 
			this._pbOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._pbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._pbOK.Enabled = false;
			this._pbOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbOK.Location = new System.Drawing.Point(312, 72);
			this._pbOK.Name = "_pbOK";
			this._pbOK.Size = new System.Drawing.Size(72, 24);
			this._pbOK.TabIndex = 2;
			this._pbOK.Text = "确定";
			// 
			// _cmbFileTypes
			// 
			this._cmbFileTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this._cmbFileTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbFileTypes.Location = new System.Drawing.Point(97, 38);
			this._cmbFileTypes.Name = "_cmbFileTypes";
			this._cmbFileTypes.Size = new System.Drawing.Size(391, 20);
			this._cmbFileTypes.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(10, 34);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(76, 27);
			this.label2.TabIndex = 14;
			this.label2.Text = "类型：";
			// 
			// FormOpenUrl
			// 
			this.AcceptButton = this._pbOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this._pbCancel;
			this.ClientSize = new System.Drawing.Size(520, 103);
			this.Controls.Add(this._cmbFileTypes);
			this.Controls.Add(this.label2);
			this.Controls.Add(this._textUrl);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._pbCancel);
			this.Controls.Add(this._pbOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOpenUrl";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "从WEB打开";
			this.ResumeLayout(false);

		}
	}
}
