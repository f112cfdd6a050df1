/*
 * Shows the product name and the running assembly's version in a fixed dialog whose single button
 * closes it for both Enter and Escape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace rsseditor.windows
{
	/// <summary>
	/// The modal about box: the product name and the program's version.
	/// </summary>
	public class about : System.Windows.Forms.Form
	{
		System.ComponentModel.Container components = null;
		private Label _labelProduct;
		private Label _labelVersion;
		private Button _pbOK;

		public about()
		{
			InitializeComponent();
			// The version is read at run time from the assembly's metadata.
			_labelVersion.Text = "版本 " + GetType().Assembly.GetName().Version.ToString();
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
			this._labelProduct = new System.Windows.Forms.Label();
			this._labelVersion = new System.Windows.Forms.Label();
			this._pbOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _labelProduct
			// 
			this._labelProduct.Font = new System.Drawing.Font(this.Font.FontFamily, 14F, System.Drawing.FontStyle.Bold);
			this._labelProduct.Location = new System.Drawing.Point(16, 16);
			this._labelProduct.Name = "_labelProduct";
			this._labelProduct.Size = new System.Drawing.Size(264, 32);
			this._labelProduct.TabIndex = 0;
			this._labelProduct.Text = "网络南瓜";
			// 
			// _labelVersion
			// 
			this._labelVersion.Location = new System.Drawing.Point(16, 56);
			this._labelVersion.Name = "_labelVersion";
			this._labelVersion.Size = new System.Drawing.Size(264, 24);
			this._labelVersion.TabIndex = 1;
			// 
			// _pbOK
			// 
			this._pbOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._pbOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._pbOK.Location = new System.Drawing.Point(208, 88);
			this._pbOK.Name = "_pbOK";
			this._pbOK.Size = new System.Drawing.Size(72, 24);
			this._pbOK.TabIndex = 2;
			this._pbOK.Text = "确定";
			// 
			// about
			// 
			this.AcceptButton = this._pbOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this._pbOK;
			this.ClientSize = new System.Drawing.Size(296, 124);
			this.Controls.Add(this._labelProduct);
			this.Controls.Add(this._labelVersion);
			this.Controls.Add(this._pbOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "about";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "关于网络南瓜";
			this.ResumeLayout(false);
		}
	}
}
