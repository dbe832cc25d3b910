/*
 * Builds a window laid out for a 1800 x 900 client area with three buttons that play a tone, a dit
 * and a dash, then fits it to the screen with FormResize.Resize. After that it reads a saved left,
 * top, height and width from an XML settings file in the user's documents folder and applies them
 * only when all four are stored. Manual resizes go through the UserManualResizeBegin and
 * UserManualResizeEnd pair, and closing the form writes the current place and size back to the
 * same four keys.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalleDor.Example
{
    /// <summary>
    /// A form laid out for the 1920 x 1050 baseline, fitted to the screen, whose place and size
    /// are kept in a settings file between starts.
    /// </summary>
    public class ExampleForm : Form
    {
        /// <summary>
        /// Holds the settings text that LoadSettingsFile fills and SaveSettingsFile writes; the
        /// form reads it at start and updates it on close.
        /// </summary>
        private UserPreferencesGeneric preferences = new UserPreferencesGeneric();
        private string settingsFile;

        public ExampleForm()
        {
            Text = "ZalleDor example";
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(1800, 900);

            GroupBox tones = new GroupBox();
            tones.Text = "Tones";
            tones.Bounds = new Rectangle(300, 300, 1200, 300);
            // The last child goes leftmost, so Tone, Dit and Dash read from left to right.
            AddButton(tones, "Dash", delegate { TonePlayer.CreateDash(700, 300); });
            AddButton(tones, "Dit", delegate { TonePlayer.CreateDit(700, 100); });
            AddButton(tones, "Tone", delegate { TonePlayer.PlayTone(700, 300); });
            // Every button is added at left 0, so this call sets their horizontal places, spacing
            // them evenly across the 1200-wide group box.
            GroupBoxItemSpace.GroupBoxCenterControlsHorizontally(tones);
            Controls.Add(tones);

            // Scaling runs before the saved bounds are read, so a stored place and size replaces
            // the fitted one while the control scaling still comes from the screen fit.
            FormResize.Resize(this);

            // Creates the folder chain under the user profile's documents folder, as FileTests
            // shows, and returns its path; the file name is joined with a backslash.
            settingsFile = UserProfileDefaults.CreateUserProfileDataDirectories("ZalleDor\\Example") + "\\settings.xml";
            preferences.LoadSettingsFile(settingsFile);
            string left = preferences.GetUserPerferences("LEFT");
            string top = preferences.GetUserPerferences("TOP");
            string height = preferences.GetUserPerferences("HEIGHT");
            string width = preferences.GetUserPerferences("WIDTH");
            // GetUserPerferences gives "" for a key that is not stored, so a partial set of values
            // is ignored and the screen-fitted bounds stay.
            if (left != "" && top != "" && height != "" && width != "")
                FormResize.CheckForValidManualLocationAndSizeAndShow(this, int.Parse(left), int.Parse(top),
                    int.Parse(height), int.Parse(width), false);

            // Begin and End are paired: Begin records the client size, and End scales the children
            // by how far the client area changed since then.
            ResizeBegin += delegate { FormResize.UserManualResizeBegin(this); };
            ResizeEnd += delegate { FormResize.UserManualResizeEnd(this); };
            FormClosing += delegate
            {
                // The same four keys the constructor reads, stored as decimal text that int.Parse
                // reads back on the next start.
                preferences.UpdateUserPreferences("LEFT", Left.ToString());
                preferences.UpdateUserPreferences("TOP", Top.ToString());
                preferences.UpdateUserPreferences("HEIGHT", Height.ToString());
                preferences.UpdateUserPreferences("WIDTH", Width.ToString());
                preferences.SaveSettingsFile(settingsFile);
            };
        }

        /// <summary>
        /// Gives each button the same 240 x 90 size at top 120 and a 20-point font;
        /// GroupBoxCenterControlsHorizontally later decides where each one goes across.
        /// </summary>
        private static void AddButton(GroupBox tones, string text, EventHandler click)
        {
            Button b = new Button();
            b.Text = text;
            b.Bounds = new Rectangle(0, 120, 240, 90);
            b.Font = new Font("Arial", 20f);
            b.Click += click;
            tones.Controls.Add(b);
        }

        /// <summary>
        /// Windows Forms needs the UI thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExampleForm());
        }
    }
}
