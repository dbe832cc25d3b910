/*
 * These xUnit tests cover FormResize and GroupBoxItemSpace on real, unshown forms. Sizes depend on
 * the primary screen's working area, so most expected values are worked out from that area at run
 * time. Most tests build the same two-control form with MakeForm, run one scaling entry point and
 * check bounds, font sizes and column widths. The manual-resize tests call UserManualResizeBegin
 * before changing the size and UserManualResizeEnd afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using ZalleDor;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalleDor.Tests
{
    public class FormResizeTests
    {
        // A form laid out for the 1920 x 1050 baseline: a GroupBox holding a Button, and a
        // ListView with one column; each control has its own font. StartPosition Manual keeps
        // the place FormResize gives it.
        private static Form MakeForm(out Button button, out ListView list)
        {
            Form f = new Form();
            f.StartPosition = FormStartPosition.Manual;
            f.ClientSize = new Size(1800, 900);
            GroupBox g = new GroupBox();
            g.Bounds = new Rectangle(0, 0, 900, 600);
            g.Font = new Font("Arial", 12f);
            button = new Button();
            button.Bounds = new Rectangle(180, 90, 360, 180);
            button.Font = new Font("Arial", 20f);
            g.Controls.Add(button);
            list = new ListView();
            list.View = View.Details;
            list.Bounds = new Rectangle(900, 0, 900, 450);
            list.Font = new Font("Arial", 12f);
            // A column width of 360 lets the tests check that ListView columns scale along with
            // the client width.
            list.Columns.Add("A", 360);
            f.Controls.Add(g);
            f.Controls.Add(list);
            return f;
        }

        [Fact]
        public void ResizeFitsTheBaselineFormToTheScreenKeepingItsRatio()
        {
            Button button;
            ListView list;
            using (Form f = MakeForm(out button, out list))
            {
                Rectangle r = Screen.PrimaryScreen.WorkingArea;
                // adjW is the non-client width (border and frame) that the form adds around its
                // client area.
                int adjW = f.Width - f.ClientSize.Width;
                // The expected scale follows the height, relative to 1050, unless the resulting
                // width plus the frame would not fit. For example, with a 1920 x 1040 area the
                // ratio is 1040/1050 ≈ 0.990, giving a width of 1783 plus adjW, which fits, so the
                // ratio stays.
                double ratio = (double)r.Height / 1050;
                if (Convert.ToInt32(1800 * ratio) + adjW > r.Width)
                    ratio = (double)r.Width / 1920;
                // A control without a font of its own takes the form's.
                Label label = new Label();
                f.Controls.Add(label);
                float formFont = f.Font.Size;

                FormResize.Resize(f);

                // Resize scales and places the form but does not show it.
                Assert.False(f.Visible);
                Assert.Equal(Convert.ToInt32(1800 * ratio), f.ClientSize.Width);
                Assert.Equal(Convert.ToInt32(900 * ratio), f.ClientSize.Height);
                // The form is centered in the working area, using integer division for the
                // margins.
                Assert.Equal(r.Left + (r.Width - f.Width) / 2, f.Left);
                Assert.Equal(r.Top + (r.Height - f.Height) / 2, f.Top);
                // Expected positions use integer multiply-then-divide by the new client size over
                // the 1800 x 900 baseline.
                Assert.Equal(180 * f.ClientSize.Width / 1800, button.Left);
                Assert.Equal(180 * f.ClientSize.Height / 900, button.Height);
                Assert.Equal(900 * f.ClientSize.Width / 1800, list.Left);
                Assert.Equal(360 * f.ClientSize.Width / 1800, list.Columns[0].Width);
                Assert.True(button.Font.Size < 20f);
                // The label takes the form's font, so its size is expected to change by the same
                // factor as the button's 20-point font, to two decimal places.
                Assert.Equal(formFont * button.Font.Size / 20f, label.Font.Size, 2);
            }
        }

        [Fact]
        public void ResizeFillsTheWorkingAreaOrScalesSidesApart()
        {
            Rectangle r = Screen.PrimaryScreen.WorkingArea;
            Button button;
            ListView list;
            using (Form f = MakeForm(out button, out list))
            {
                // With 1 as the first argument the whole form, frame included, takes the working
                // area's size.
                FormResize.Resize(f, 1);
                Assert.Equal(r.Size, f.Size);
            }
            using (Form f = MakeForm(out button, out list))
            {
                // The last flag true scales width and height apart: for a 1920 x 1040 area the
                // client becomes 1800 x 891 (900 × 1040 / 1050).
                FormResize.Resize(f, 0, 0, 0, 0, false, true);
                Assert.Equal(1800 * r.Width / 1920, f.ClientSize.Width);
                Assert.Equal(900 * r.Height / 1050, f.ClientSize.Height);
            }
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, true)]
        [InlineData(2, false)]
        [InlineData(3, false)]
        public void ResizeScalesFontsPerFontBehaviorWhenShrinking(int fontBehavior, bool scaled)
        {
            Button button;
            ListView list;
            using (Form f = MakeForm(out button, out list))
            {
                // Only the font behavior values 0 and 1 are expected to shrink the 20-point button
                // font; 2 and 3 leave it unchanged.
                FormResize.Resize(f, 0, fontBehavior, 0, 0);
                Assert.Equal(scaled, button.Font.Size < 20f);
            }
        }

        [Fact]
        public void MakeFormPercentageSmallerScalesEverythingAndShowsTheForm()
        {
            Button button;
            ListView list;
            using (Form f = MakeForm(out button, out list))
            {
                // A factor of 0.5 halves the client size, the control bounds, the fonts (20 to 10)
                // and the column widths (360 to 180), then shows the form centered.
                FormResize.MakeFormPercentageSmaller(f, 0.5);

                Assert.True(f.Visible);
                Assert.Equal(new Size(900, 450), f.ClientSize);
                Assert.Equal(new Rectangle(90, 45, 180, 90), button.Bounds);
                Assert.Equal(10f, button.Font.Size, 1);
                Assert.Equal(180, list.Columns[0].Width);
                Rectangle r = Screen.PrimaryScreen.WorkingArea;
                Assert.Equal(r.Left + (r.Width - f.Width) / 2, f.Left);
            }
        }

        [Fact]
        public void CenterFormCentresInTheWorkingArea()
        {
            using (Form f = new Form())
            {
                f.Size = new Size(200, 100);
                FormResize.CenterForm(f);
                Rectangle r = Screen.PrimaryScreen.WorkingArea;
                Assert.Equal(r.Left + (r.Width - 200) / 2, f.Left);
                Assert.Equal(r.Top + (r.Height - 100) / 2, f.Top);
            }
        }

        [Fact]
        public void UserManualResizeScalesChildrenByTheClientChange()
        {
            Button button;
            ListView list;
            using (Form f = MakeForm(out button, out list))
            {
                FormResize.UserManualResizeBegin(f);
                // Halving the client area from 1800 x 900 to 900 x 450 halves the button from
                // (180, 90, 360, 180) to (90, 45, 180, 90).
                f.ClientSize = new Size(900, 450);
                FormResize.UserManualResizeEnd(f, false);
                Assert.Equal(new Rectangle(90, 45, 180, 90), button.Bounds);
            }
        }

        [Fact]
        public void UserManualResizeEndLeavesControlsWhenNothingToScale()
        {
            Button button;
            ListView list;
            // Unchanged size.
            using (Form f = MakeForm(out button, out list))
            {
                FormResize.UserManualResizeBegin(f);
                FormResize.UserManualResizeEnd(f, false);
                Assert.Equal(new Rectangle(180, 90, 360, 180), button.Bounds);
            }
            // Begun minimized.
            using (Form f = MakeForm(out button, out list))
            {
                // A resize that begins while the form is minimized does not rescale, even if the
                // size changes afterwards.
                f.WindowState = FormWindowState.Minimized;
                FormResize.UserManualResizeBegin(f);
                f.WindowState = FormWindowState.Normal;
                f.ClientSize = new Size(900, 450);
                FormResize.UserManualResizeEnd(f, false);
                Assert.Equal(new Rectangle(180, 90, 360, 180), button.Bounds);
            }
            // Ended maximized.
            using (Form f = MakeForm(out button, out list))
            {
                FormResize.UserManualResizeBegin(f);
                f.ClientSize = new Size(900, 450);
                // Ending the resize while maximized also leaves the controls as they were.
                f.WindowState = FormWindowState.Maximized;
                FormResize.UserManualResizeEnd(f, false);
                Assert.Equal(new Rectangle(180, 90, 360, 180), button.Bounds);
            }
        }

        [Fact]
        public void CheckForValidManualLocationAppliesOnlyAnOnScreenRectangle()
        {
            using (Form f = new Form())
            {
                f.Bounds = new Rectangle(10, 10, 300, 200);
                Rectangle r = Screen.PrimaryScreen.WorkingArea;

                // A left edge equal to the working area's width puts the form wholly off screen,
                // so the call returns false and leaves the bounds untouched.
                Assert.False(FormResize.CheckForValidManualLocationAndSizeAndShow(f, r.Width, 0, 100, 100, false));
                Assert.Equal(new Rectangle(10, 10, 300, 200), f.Bounds);

                // The arguments run left, top, height, width, so height 150 and width 250 give
                // Rectangle(-50, 20, 250, 150); a form partly off the left edge is still accepted.
                Assert.True(FormResize.CheckForValidManualLocationAndSizeAndShow(f, -50, 20, 150, 250, false));
                Assert.Equal(new Rectangle(-50, 20, 250, 150), f.Bounds);
            }
        }

        [Fact]
        public void GroupBoxCenterControlsHorizontallySpacesChildrenEvenly()
        {
            using (GroupBox g = new GroupBox())
            {
                g.Width = 400;
                Button[] buttons = { new Button(), new Button(), new Button() };
                g.Controls.AddRange(buttons);
                GroupBoxItemSpace.GroupBoxCenterControlsHorizontally(g);
                // The first button added ends up rightmost, and the buttons are spaced 100 apart.
                Assert.Equal(new[] { 300, 200, 100 }, Array.ConvertAll(buttons, b => b.Left));
            }
        }
    }
}
