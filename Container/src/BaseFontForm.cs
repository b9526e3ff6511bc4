/*
 * Base form that fixes an 8.25-point Tahoma font, turns off autoscaling and centers over its
 * parent. When disposed with disposing set, it also releases its component container if one
 * exists.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Container
{
    public class BaseFontForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        public BaseFontForm()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(427, 98);
            this.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Name = "BaseFontForm";
            this.Text = "BaseFontForm";
            this.ResumeLayout(false);
        }
    }
}
