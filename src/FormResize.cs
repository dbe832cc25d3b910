/*
 * Scales a Windows Forms form and its controls to the primary screen's working area, treating the
 * designed client size as a layout made for a 1920 by 1050 working area. Resize sizes and centres
 * the form, derives one font ratio, then walks the control tree, recursing into container types
 * before scaling each control's font, bounds and ListView columns against the new client size.
 * MakeFormPercentageSmaller applies one fixed factor the same way. UserManualResizeBegin records a
 * client size in static fields that UserManualResizeEnd later compares against, so the two must be
 * called in pairs for the same form; CheckForValidManualLocationAndSizeAndShow wraps that pair.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZalleDor
{
    public static class FormResize
    {
        /// <summary>
        /// Uses the current client size as the design size, no forced full size, font scaling in
        /// both directions, the kept ratio and the DPI font correction.
        /// </summary>
        public static void Resize(Form qForm)
        {
            Resize(qForm, 0, 0,0,0);
        }
        public static void Resize(Form qForm, int ForceFullSize)
        {
            Resize(qForm, ForceFullSize, 0, 0, 0);
        }

        public static void Resize(Form qForm, int ForceFullSize, int fontBehavior, int FormStartingClientSizeWidth, int FormStartingClientSizeHeight)
        {
            Resize(qForm, ForceFullSize, fontBehavior, FormStartingClientSizeWidth, FormStartingClientSizeHeight, true, true);
        }

        /// <summary>
        /// Control bounds are scaled by new client size over starting client size in each
        /// direction, so the starting sizes must be the client size the layout was designed at.
        /// </summary>
        public static void Resize(Form qForm, int ForceFullSize, int fontBehavior,int FormStartingClientSizeWidth,int FormStartingClientSizeHeight,
            bool KeepHeightWidthRatioIfNotFullScreen,bool ForceNormalFontSize)
        {   // Note: font behavior param can be:  0 = resize both directions, 1 = resize on shrink only, 2 = resize up only, 3 = no font resize
            // Note: if you want to resize by width and height, but DON'T want the width / height ratio to remain the same, USE False in the param KeepHeightWidthRatioIfNotFullScreen

            // Turn off the visible property during the resize
            qForm.Visible = false;

            // This assumes the form layout for it is what resolution you are editing in Visual Studio
            // Collect the Original Client Size Height and Width
            int localStartingClientSizeHeight = qForm.ClientSize.Height;
            int localStartingClientSizeWidth = qForm.ClientSize.Width;

            // A zero or negative override keeps the form's current client size as the design size;
            // a positive value replaces it, for a form whose size already changed before this
            // call.
            if (FormStartingClientSizeHeight > 0)
                localStartingClientSizeHeight = FormStartingClientSizeHeight;

            if (FormStartingClientSizeWidth > 0)
                localStartingClientSizeWidth = FormStartingClientSizeWidth;

            // Collect the Form Adjustment from client size to window size
            int FormHeightAdj = qForm.Height - qForm.ClientSize.Height;
            // Border and caption thickness, added back so the computed size applies to the client
            // area: a 1216-wide window with a 1200-wide client gives 16.
            int FormWidthAdj = qForm.Width - qForm.ClientSize.Width;

            // Scaler changes the font size
            float fontChangeRatio;

            // Base the changed screen dimensions on the 1920 x 1050 baseline - with adjustment based on the differences in form size
            Rectangle r = Screen.PrimaryScreen.WorkingArea;

            // Any non-zero ForceFullSize skips the scaling and takes the working area as the outer
            // window size.
            if (ForceFullSize == 0)
            {
                if (KeepHeightWidthRatioIfNotFullScreen == false)
                {
                    // Independent scaling in integer arithmetic, which truncates: an 800 by 600
                    // client on a 1280 by 1010 working area becomes 533 by 577 plus the border
                    // adjustments.
                    qForm.Width = (localStartingClientSizeWidth * r.Width / 1920) + FormWidthAdj;
                    qForm.Height = (localStartingClientSizeHeight * r.Height / 1050) + FormHeightAdj;
                }
                else
                {
                    double newWidth = r.Width;
                    double newHeight = r.Height;
                    double widthRatio = newWidth / 1920;
                    double heightRatio = newHeight / 1050;

                    // Both sides use the height ratio first, and the width ratio only if that
                    // result is wider than the working area. Example: an 1800 by 900 client on a
                    // 1280 by 1010 area gives 0.962 × 1800 = 1731 plus border, too wide, so both
                    // sides use 0.667 and become 1200 by 600 plus the borders.
                    qForm.Width = Convert.ToInt32((localStartingClientSizeWidth * heightRatio) + FormWidthAdj);
                    qForm.Height = Convert.ToInt32((localStartingClientSizeHeight * heightRatio) + FormHeightAdj);

                    if (qForm.Width > r.Width)
                    {
                        qForm.Width = Convert.ToInt32((localStartingClientSizeWidth * widthRatio) + FormWidthAdj);
                        qForm.Height = Convert.ToInt32((localStartingClientSizeHeight * widthRatio) + FormHeightAdj);
                    }

                }
            }
            else
            {
                // Full screen desired, so just set the size of the screen
                qForm.Width = r.Width;
                qForm.Height = r.Height;
            }
        
            // Expand the location of the form around the center
            CenterForm(qForm);

            //Determine the need for resizing fonts
                fontChangeRatio = DetermineFontSizeRatio(qForm, localStartingClientSizeWidth, localStartingClientSizeHeight, ForceNormalFontSize);
                // fontBehavior is not consulted here, so the form's own font is scaled even when
                // fontBehavior is 3; controls without a font of their own follow this new font.
                qForm.Font = new Font(qForm.Font.Name, qForm.Font.Size * fontChangeRatio, qForm.Font.Style, qForm.Font.Unit);


            // Loop through the controls
            foreach (Control c in qForm.Controls)
            {
                // Only the form's direct controls are enumerated; the listed container types are
                // recursed into first, so children are rescaled before their container's own
                // bounds change. Children of any other control type keep their bounds and fonts.
                if (c is GroupBox || c is TabControl || c is FlowLayoutPanel || c is Panel || c is SplitContainer || c is TableLayoutPanel)   // check for those controls that have children
                {
                    GroupBoxResize(qForm, c, localStartingClientSizeHeight, localStartingClientSizeWidth, fontBehavior, fontChangeRatio);

                } 

                ResizeFont(qForm, c, fontBehavior, localStartingClientSizeHeight, fontChangeRatio);
                // The form is left hidden when this method returns, so showing it again is up to
                // the caller.
                ResizeControl(qForm, c, localStartingClientSizeHeight, localStartingClientSizeWidth);

            }

            
        }


        /// <summary>
        /// Walks a container depth-first with the same ratios as Resize; child coordinates stay
        /// relative to their parent and are scaled by the form's client ratios, not the
        /// container's.
        /// </summary>
        private static void GroupBoxResize(Form qForm, Control c, int OldHeight, int OldWidth, int fontBehavior, float FontChangeRatio)
        {
            foreach (Control c2 in c.Controls)
            {
                if (c2 is GroupBox || c2 is TabControl || c2 is FlowLayoutPanel || c2 is Panel || c2 is SplitContainer || c2 is TableLayoutPanel)   // check for those controls that have children
                {
                    GroupBoxResize(qForm, c2, OldHeight, OldWidth, fontBehavior, FontChangeRatio);
                }

                ResizeFont(qForm, c2, fontBehavior, OldHeight, FontChangeRatio);
                ResizeControl(qForm, c2, OldHeight, OldWidth);
            }
        }

        /// <summary>
        /// fontBehavior 0 always scales, 1 only when the client height shrank, 2 only when it grew,
        /// 3 or more never. A control that takes the form's font already has it scaled.
        /// </summary>
        private static void ResizeFont(Form qForm, Control ctl, int fontBehavior, int OldHeight,float FontChangeRatio)
        {
            // Example: fontBehavior 1 with the client height going from 600 to 450 leaves keepFont
            // false and scales; if the height grows to 700 the inner test sets keepFont true. For
            // 2 the first test always passes, and keepFont is true unless the height grew.
            if (fontBehavior < 3)
            {
                bool keepFont = false;
                if (fontBehavior != 0)
                    if (!((fontBehavior == 1) && ( qForm.ClientSize.Height < OldHeight )))
                        keepFont = !((fontBehavior == 2) && (qForm.ClientSize.Height > OldHeight));

                if (!keepFont && !ReferenceEquals(ctl.Font, qForm.Font))
                {
                    // The new size is computed from the control's current font, so running Resize
                    // twice on the same form compounds the ratio.
                    ctl.Font = new Font(ctl.Font.Name, ctl.Font.Size * FontChangeRatio, ctl.Font.Style, ctl.Font.Unit);
                }
            }
        }

        /// <summary>
        /// Integer arithmetic truncates: a 30-pixel-high control going from a 600 to a 450 client
        /// height becomes 30 × 450 / 600 = 22. Heights and widths of 0 or 1 are left alone, but
        /// Left and Top are always scaled.
        /// </summary>
        private static void ResizeControl(Form qForm, Control ctl, int OldHeight, int OldWidth)
        {
            if (ctl.Height > 1)
            {
                ctl.Height = (ctl.Height * qForm.ClientSize.Height) / OldHeight;
            }
            if (ctl.Width > 1)
            {
                ctl.Width = (ctl.Width * qForm.ClientSize.Width) / OldWidth;
            }
            ctl.Left = (ctl.Left * qForm.ClientSize.Width) / OldWidth;
            ctl.Top = (ctl.Top * qForm.ClientSize.Height) / OldHeight;

            if (ctl is ListView)
            {
                ListView l = ctl as ListView;
                for (int i = 0; i < l.Columns.Count; i++)
                {
                    // Column widths follow the horizontal ratio only.
                    l.Columns[i].Width = (l.Columns[i].Width * qForm.ClientSize.Width) / OldWidth;
                }
            }
        }

        /// <summary>
        /// Starts from the height ratio; if it is above 1 the smaller of the height and width
        /// ratios is used, otherwise the larger. Example: 1.2 tall and 1.1 wide gives 1.1, and 0.8
        /// tall and 0.9 wide gives 0.9. Division is in float because the old sizes arrive as float
        /// parameters.
        /// </summary>
        private static float DetermineFontSizeRatio(Form qForm, float OldWidth, float OldHeight,bool ForceNormalFontSize)
        {
            float fontChangeRatio = qForm.ClientSize.Height / OldHeight;

            if (fontChangeRatio > 1)
            {
                if ((qForm.ClientSize.Width / OldWidth) < fontChangeRatio)
                {
                    fontChangeRatio = qForm.ClientSize.Width / OldWidth;
                }
            }
            else
            {
                if ((qForm.ClientSize.Width / OldWidth) > fontChangeRatio)
                {
                    fontChangeRatio = qForm.ClientSize.Width / OldWidth;
                }
            }

            if (ForceNormalFontSize)
            {
                using (Graphics g = qForm.CreateGraphics())
                {
                    // Divides out display scaling: at 120 DPI the ratio is multiplied by 96 / 120
                    // = 0.8.
                    fontChangeRatio = fontChangeRatio * 96 / g.DpiX;
                }
            }

            return fontChangeRatio;
        }

        /// <summary>
        /// Centres the outer window within the primary working area, offset by the area's origin; a
        /// window larger than the area gets a negative offset and starts above or left of it.
        /// </summary>
        public static void CenterForm(Form qForm)
        {
            Rectangle r = Screen.PrimaryScreen.WorkingArea;

            qForm.Left = r.Left + (r.Width - qForm.Width) / 2;
            qForm.Top = r.Top + (r.Height - qForm.Height) / 2;
        }

        /// <summary>
        /// Multiplies every control's bounds, font and ListView columns, then the client size, by
        /// the same factor, e.g. 0.8 turns a 500 by 400 client into 400 by 320, and then centres
        /// and shows the form.
        /// </summary>
        public static void MakeFormPercentageSmaller(Form qForm,double reduction)
        {
            // Turn off the visible property during the resize .. at the end
            qForm.Visible = false;

            // This assumes the form layout for it is what resolution you are editing in Visual Studio

            // Collect the Form Adjustment from client size to window size
            int FormHeightAdj = qForm.Height - qForm.ClientSize.Height;
            int FormWidthAdj = qForm.Width - qForm.ClientSize.Width;

            // Loop through the controls
            foreach (Control c in qForm.Controls)
            {
                if (c is GroupBox || c is TabControl || c is FlowLayoutPanel || c is Panel || c is SplitContainer || c is TableLayoutPanel)   // check for those controls that have children
                {
                    GroupBoxPercentageSmaller(qForm, c,reduction);
                }

                ResizeFontPercentageSmaller(qForm, c, reduction);
                ResizeControlPercentageSmaller(qForm, c, reduction);

            }

            // Convert.ToInt16 rounds to the nearest whole number, ties to even, and throws
            // OverflowException above 32767; the same holds for the control conversions below.
            qForm.ClientSize = new Size(Convert.ToInt16(qForm.ClientSize.Width * reduction), Convert.ToInt16(qForm.ClientSize.Height * reduction));

            CenterForm(qForm);
            qForm.Visible = true;
        }

        private static void GroupBoxPercentageSmaller(Form qForm, Control c, double reduction)
        {
            foreach (Control c2 in c.Controls)
            {
                if (c2 is GroupBox || c2 is TabControl || c2 is FlowLayoutPanel || c2 is Panel || c2 is SplitContainer || c2 is TableLayoutPanel)   // check for those controls that have children
                {
                    GroupBoxPercentageSmaller(qForm, c2, reduction);
                }

                ResizeFontPercentageSmaller(qForm, c2, reduction);
                ResizeControlPercentageSmaller(qForm, c2, reduction);
            }
        }

        private static void ResizeFontPercentageSmaller(Form qForm, Control ctl, double reduction)
        {

            // Each visited control gets a font of its own, including controls that had followed
            // the form's font; the form's font itself is not changed here.
            ctl.Font = new Font(ctl.Font.Name, ctl.Font.Size * (float)reduction, ctl.Font.Style, ctl.Font.Unit);

        }

        private static void ResizeControlPercentageSmaller(Form qForm, Control ctl, double reduction)
        {
            if (ctl.Height > 1)
            {
                // Example with 0.8: a height of 25 becomes 20, while a height of 1 stays 1 because
                // it fails the check.
                ctl.Height = Convert.ToInt16(ctl.Height * reduction);
            }
            if (ctl.Width > 1)
            {
                ctl.Width = Convert.ToInt16(ctl.Width * reduction);
            }
            ctl.Left = Convert.ToInt16(ctl.Left * reduction);
            ctl.Top = Convert.ToInt16(ctl.Top * reduction);

            if (ctl is ListView)
            {
                ListView l = ctl as ListView;
                for (int i = 0; i < l.Columns.Count; i++)
                {
                    l.Columns[i].Width = Convert.ToInt16(l.Columns[i].Width * reduction);
                }
            }
        }

        /// <summary>
        /// Shows the current client size in a dialog, in the form Resize accepts as
        /// FormStartingClientSizeWidth and FormStartingClientSizeHeight.
        /// </summary>
        public static void GetClientSizeWidthAndHeight(Form f)
        {
            MessageBox.Show("Width = " + f.ClientSize.Width.ToString() + "  Height = " + f.ClientSize.Height.ToString(), "The Client Size Dimension for this form are:", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        
        /// <summary>
        /// Client size captured by UserManualResizeBegin and read by UserManualResizeEnd; shared by
        /// every form, with zero meaning nothing was captured.
        /// </summary>
        private static int StartingResizeClientHeight = 0;
        private static int StartingResizeClientWidth = 0;

        public static void UserManualResizeBegin(Form f)
        {
            // Only a normal window records its size; from a minimized or maximized state the
            // fields are zeroed, which makes the next UserManualResizeEnd do nothing.
            if (f.WindowState == FormWindowState.Normal)
            {
                StartingResizeClientHeight = f.ClientSize.Height;
                StartingResizeClientWidth = f.ClientSize.Width;
            }
            else
            {
                StartingResizeClientHeight = 0;
                StartingResizeClientWidth = 0;
            }
           
        }

        public static void UserManualResizeEnd(Form f, bool setVisibletoTrue = true)
        {
            
            // Nothing happens when the window is maximized, when no size was recorded, or when the
            // client size did not change.
            if (f.WindowState != FormWindowState.Maximized)
            {
                if (StartingResizeClientHeight > 0 && StartingResizeClientWidth > 0)
                {
                    if (((f.ClientSize.Width != StartingResizeClientWidth) || (f.ClientSize.Height != StartingResizeClientHeight)))
                    {
                        try
                        {
                            f.Visible = false;

                            // Ratios of new to recorded client size: going from 800 by 600 to 1000
                            // by 600 gives a width ratio of 1.25 and a height ratio of 1.0, so a
                            // control at Left 40 moves to 50. The (int) casts truncate.
                            double heightChangeRatio = (float)f.ClientSize.Height / StartingResizeClientHeight;
                            double widthChangeRatio = (float)f.ClientSize.Width / StartingResizeClientWidth;

                            foreach (Control c in f.Controls)
                            {
                                c.Top = (int)(c.Top * heightChangeRatio);
                                c.Left = (int)(c.Left * widthChangeRatio);

                                if (c.Width > 1)
                                    c.Width = (int)(c.Width * widthChangeRatio);

                                if (c.Height > 1)
                                    c.Height = (int)(c.Height * heightChangeRatio);

                                // Only ListViews placed directly on the form get their columns
                                // scaled; this path changes no fonts.
                                if (c is ListView)
                                {

                                    ListView l = c as ListView;
                                    for (int i = 0; i < l.Columns.Count; i++)
                                    {
                                        l.Columns[i].Width = Convert.ToInt16(l.Columns[i].Width * widthChangeRatio);
                                    }
                                }

                                // Unlike Resize, the container is resized before its children.
                                if (c is GroupBox || c is TabControl || c is FlowLayoutPanel || c is Panel || c is SplitContainer || c is TableLayoutPanel)   // check for those controls that have children
                                {
                                    GroupBoxPercentageSmallerManualResize(f, c, widthChangeRatio, heightChangeRatio);
                                }

                            }

                            // The recorded size is not cleared, so a later End without a new Begin
                            // still compares against it.
                            if (setVisibletoTrue)
                                f.Visible = true;
                        }
                        catch 
                        {
                            // Any exception during the pass is swallowed, and controls already
                            // moved keep their new bounds.
                            if (setVisibletoTrue)
                                f.Visible = true;
                        }
                    }
                }
            }

        }




        /// <summary>
        /// Applies the two ratios to every descendant of a listed container type, depth-first,
        /// truncating to int; fonts and ListView columns are left as they are.
        /// </summary>
        public static void GroupBoxPercentageSmallerManualResize(Form qForm, Control c, double WidthChange, double HeightChange)
        {
            foreach (Control c2 in c.Controls)
            {
                if (c2 is GroupBox || c2 is TabControl || c2 is FlowLayoutPanel || c2 is Panel || c2 is SplitContainer || c2 is TableLayoutPanel)   // check for those controls that have children
                {
                    GroupBoxPercentageSmallerManualResize(qForm, c2, WidthChange, HeightChange);
                }
                c2.Top = (int)(c2.Top * HeightChange);
                c2.Left = (int)(c2.Left * WidthChange);

                if (c2.Width > 1)
                    c2.Width = (int)(c2.Width * WidthChange);

                if (c2.Height > 1)
                    c2.Height = (int)(c2.Height * HeightChange);
            }
        }




        /// <summary>
        /// Accepts the rectangle if any part lies within the screen size measured from 0, 0, or
        /// within the virtual screen when StartOnPrimaryScreen is false; e.g. top -50 with height
        /// 100 passes. The form is shown only through UserManualResizeEnd, so
        /// only when the size changes and ResizeIndividualControls is true.
        /// </summary>
        public static bool CheckForValidManualLocationAndSizeAndShow(Form f,int left,int top, 
            int height, int width,bool MakeVisible = true, bool ResizeIndividualControls = true,
            bool StartOnPrimaryScreen = true)
        {
            int MaxScreenHeight = Screen.PrimaryScreen.WorkingArea.Height;
            int MaxScreenWidth = Screen.PrimaryScreen.WorkingArea.Width;
            int MinScreenTop = 0;
            int MinScreenLeft = 0;

            if (!StartOnPrimaryScreen)
            {
                // The virtual screen may start left of or above the primary screen.
                MinScreenTop = SystemInformation.VirtualScreen.Top;
                MinScreenLeft = SystemInformation.VirtualScreen.Left;
                MaxScreenHeight = SystemInformation.VirtualScreen.Bottom;
                MaxScreenWidth = SystemInformation.VirtualScreen.Right;
            }

            // Example on a 1920 by 1040 working area: top 1100 fails; left -300 with width 200
            // fails because its right edge at -100 is not above 0; left -100 with width 200
            // passes.
            if (height > 0 && width > 0 && top < MaxScreenHeight && (top + height) > MinScreenTop && left < MaxScreenWidth && (width + left) > MinScreenLeft)
            {
                // Valid top, height, left, width   - Set them and show
                f.Top = top;
                f.Left = left;

                // Location is set first; Begin must run before Height and Width are assigned so
                // that it records the old client size.
                if (f.Height != height || f.Width != width)
                {
                    if (ResizeIndividualControls)
                        UserManualResizeBegin(f);

                    f.Height = height;
                    f.Width = width;

                    if (ResizeIndividualControls)
                        UserManualResizeEnd(f,MakeVisible);
                }

                // True means the bounds were accepted, whether or not the form was resized or
                // shown.
                return true;
            }
            else 
                return false;
        }

    }
}
