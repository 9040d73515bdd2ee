namespace FicheStock.Etiquette
{
	partial class EditEtiquette
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.vLabel4 = new VegaControl.VLabel();
			this.avRechFileEtq = new AvTextBox.AvRechFile();
			this.vNumericUpDown1 = new VegaControl.VNumericUpDown();
			this.vLabel1 = new VegaControl.VLabel();
			this.vButtonPrint = new VegaControl.VButton();
			this.SuspendLayout();
			// 
			// vLabel4
			// 
			this.vLabel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.vLabel4.Location = new System.Drawing.Point(7, 9);
			this.vLabel4.Name = "vLabel4";
			this.vLabel4.Size = new System.Drawing.Size(243, 16);
			this.vLabel4.TabIndex = 0;
			this.vLabel4.Text = "Imprimer sur une étiquette au format :";
			// 
			// avRechFileEtq
			// 
			this.avRechFileEtq.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.avRechFileEtq.BackColor = System.Drawing.SystemColors.Control;
			this.avRechFileEtq.FormSize = new System.Drawing.Size(0, 0);
			this.avRechFileEtq.IgnoreRef = "";
			this.avRechFileEtq.Location = new System.Drawing.Point(10, 28);
			this.avRechFileEtq.Name = "avRechFileEtq";
			this.avRechFileEtq.Size = new System.Drawing.Size(240, 21);
			this.avRechFileEtq.TabIndex = 1;
			this.avRechFileEtq.TableToUse = AvTextBox.AvRechFile.table.RC_ETIQUETTE;
			// 
			// vNumericUpDown1
			// 
			this.vNumericUpDown1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.vNumericUpDown1.BackColor = System.Drawing.SystemColors.Window;
			this.vNumericUpDown1.ForeColor = System.Drawing.SystemColors.WindowText;
			this.vNumericUpDown1.Location = new System.Drawing.Point(117, 56);
			this.vNumericUpDown1.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			this.vNumericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.vNumericUpDown1.Name = "vNumericUpDown1";
			this.vNumericUpDown1.Size = new System.Drawing.Size(133, 21);
			this.vNumericUpDown1.TabIndex = 3;
			this.vNumericUpDown1.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// vLabel1
			// 
			this.vLabel1.ForeColor = System.Drawing.SystemColors.WindowText;
			this.vLabel1.Location = new System.Drawing.Point(7, 60);
			this.vLabel1.Name = "vLabel1";
			this.vLabel1.Size = new System.Drawing.Size(91, 17);
			this.vLabel1.TabIndex = 2;
			this.vLabel1.Text = "Quantité à sortir :";
			// 
			// vButtonPrint
			// 
			this.vButtonPrint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.vButtonPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.vButtonPrint.IconSize = 32;
			this.vButtonPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.vButtonPrint.ImageFromIconPack = "imprimer";
			this.vButtonPrint.Location = new System.Drawing.Point(10, 89);
			this.vButtonPrint.MultiLineLabel = true;
			this.vButtonPrint.Name = "vButtonPrint";
			this.vButtonPrint.Size = new System.Drawing.Size(240, 40);
			this.vButtonPrint.TabIndex = 4;
			this.vButtonPrint.Text = "&Editer";
			this.vButtonPrint.UseVisualStyleBackColor = true;
			this.vButtonPrint.Click += new System.EventHandler(this.vButtonPrint_Click);
			// 
			// EditEtiquette
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.vButtonPrint);
			this.Controls.Add(this.vLabel4);
			this.Controls.Add(this.avRechFileEtq);
			this.Controls.Add(this.vNumericUpDown1);
			this.Controls.Add(this.vLabel1);
			this.Name = "EditEtiquette";
			this.Size = new System.Drawing.Size(260, 139);
			this.ResumeLayout(false);
		}

		private VegaControl.VLabel vLabel1;
		private VegaControl.VNumericUpDown vNumericUpDown1;
		private VegaControl.VLabel vLabel4;
		private AvTextBox.AvRechFile avRechFileEtq;
		private VegaControl.VButton vButtonPrint;
	}
}
