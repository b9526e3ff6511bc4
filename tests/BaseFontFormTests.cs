using System.Drawing;
using System.Windows.Forms;
using Container;
using Xunit;

namespace Tests
{
    public class BaseFontFormTests
    {
        class DerivedForm : BaseFontForm
        {
            public readonly Label Label = new Label { Text = "label" };

            public DerivedForm()
            {
                Controls.Add(Label);
            }
        }

        [Fact]
        public void DerivedFormShowsTheFixedFontAndSizeUnscaled()
        {
            using (DerivedForm form = new DerivedForm())
            {
                form.Show();
                // This lets the shown form handle its pending messages before the font and size
                // are read.
                Application.DoEvents();

                // The label sets no font, so it shows the one the form gives it.
                Assert.Equal(8.25f, form.Label.Font.SizeInPoints);
                Assert.Equal("Tahoma", form.Label.Font.OriginalFontName);
                // With no auto scaling, the client size stays the same at any screen DPI.
                Assert.Equal(new Size(427, 98), form.ClientSize);
                Assert.Equal(AutoScaleMode.None, form.AutoScaleMode);
                Assert.Equal(FormStartPosition.CenterParent, form.StartPosition);

                form.Close();
            }
        }
    }
}
