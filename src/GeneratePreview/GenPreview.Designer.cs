namespace GeneratePreview
{
    partial class GenPreview
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenPreview));
            this._gecko = new AxMOZILLACONTROLLib.AxMozillaBrowser();
            ((System.ComponentModel.ISupportInitialize)(this._gecko)).BeginInit();
            this.SuspendLayout();
            // 
            // _gecko
            // 
            this._gecko.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this._gecko.CausesValidation = false;
            this._gecko.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gecko.Enabled = true;
            this._gecko.Location = new System.Drawing.Point(0, 0);
            this._gecko.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_gecko.OcxState")));
            this._gecko.Size = new System.Drawing.Size(227, 199);
            this._gecko.TabIndex = 0;
            this._gecko.DocumentComplete += new AxMOZILLACONTROLLib.DWebBrowserEvents2_DocumentCompleteEventHandler(this._gecko_DocumentComplete);
            // 
            // GenPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.Controls.Add(this._gecko);
            this.Name = "GenPreview";
            this.Size = new System.Drawing.Size(227, 199);
            ((System.ComponentModel.ISupportInitialize)(this._gecko)).EndInit();
            this.ResumeLayout(false);
        }

        private AxMOZILLACONTROLLib.AxMozillaBrowser _gecko;
    }
}
