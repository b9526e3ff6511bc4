using System.Windows.Forms;
using Container;

namespace Example
{
    class ExampleForm : BaseFontForm
    {
        public ExampleForm()
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new System.Drawing.Point(12, 12);
            label.Text = "A dialog derived from BaseFontForm. Close it to end the example.";
            this.Controls.Add(label);
            this.Text = "Example";
        }
    }
}
