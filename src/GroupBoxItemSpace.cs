/*
 * Spreads a container's child controls at equal horizontal steps across its width.
 */
using System;
using System.Windows.Forms;


namespace ZalleDor
{
    public static class GroupBoxItemSpace
    {

        public static void GroupBoxCenterControlsHorizontally(Control c)
        {
            int i = 1;
            for (int x = c.Controls.Count-1; x>-1;x--)
            {
                // Left edges land at i/(n+1) of the width in reverse collection order: in a
                // 400-wide box with three controls, the last child gets 100 and the first gets
                // 300.
                double hPosition = c.Width * (i / (((double)c.Controls.Count + 1)));
                c.Controls[x].Left = (Int32)hPosition;
                i++;
            }
            

        }

    }
}
