//// TaltaDex — Computer ID helper (C#) : main window ////
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace TaltaDex.ComputerIdTool
{
    /// <summary>
    /// Shared palette for the window; Text holds the same RGB as Charcoal, and PlateYellow is used
    /// for both the top band and the email button.
    /// </summary>
    internal static class Theme
    {
        public static readonly Color Charcoal     = Color.FromArgb(30, 35, 41);
        public static readonly Color CharcoalDeep = Color.FromArgb(20, 24, 28);
        public static readonly Color Blue         = Color.FromArgb(47, 107, 255);
        public static readonly Color BlueDark     = Color.FromArgb(31, 85, 217);
        public static readonly Color PlateYellow  = Color.FromArgb(255, 195, 0);
        public static readonly Color Surface      = Color.FromArgb(245, 247, 250);
        public static readonly Color Card         = Color.White;
        public static readonly Color Text         = Color.FromArgb(30, 35, 41);
        public static readonly Color Muted        = Color.FromArgb(91, 100, 112);
    }

    /// <summary>
    /// Fixed-size window that shows the id passed in, copies it when the label or the Copy button
    /// is clicked, and opens a prefilled mail message.
    /// </summary>
    internal sealed class MainForm : Form
    {
        /// <summary>
        /// Set once by the constructor; every copy and the email text read this same value.
        /// </summary>
        private readonly string _id;
        /// <summary>
        /// Its text switches to "Copied" after a successful copy and back to "Copy" 1.6 seconds
        /// later.
        /// </summary>
        private Button _copy;
        /// <summary>
        /// Status line under the buttons; empty until the first copy attempt and never cleared
        /// afterwards.
        /// </summary>
        private Label _copied;

        public MainForm(string id)
        {
            _id = id;
            Text = "TaltaDex — Computer ID";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = true;
            AutoScaleMode = AutoScaleMode.Dpi;
            Font = new Font("Segoe UI", 9.75f);
            BackColor = Theme.Surface;
            // Every control below is placed by fixed pixel coordinates within this 520 by 420
            // client area, so moving one means checking its neighbours.
            ClientSize = new Size(520, 420);
            // If the executable's icon cannot be read, the exception is swallowed and the form
            // keeps its default icon.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); } catch { }

            var band = new Panel { Dock = DockStyle.Top, Height = 6, BackColor = Theme.PlateYellow };
            // The band (6 px) and header (86 px) take the top 92 px once docked, which is why the
            // card starts at y 110.
            var head = new Panel { Dock = DockStyle.Top, Height = 86, BackColor = Theme.Charcoal };
            var title = new Label
            {
                Text = "TALTADEX",
                Font = new Font("Segoe UI Semibold", 18f, FontStyle.Bold),
                ForeColor = Color.White,
                AutoSize = false,
                Location = new Point(24, 14),
                Size = new Size(470, 34)
            };
            var sub = new Label
            {
                Text = "Computer ID helper",
                Font = new Font("Segoe UI", 10f),
                ForeColor = Color.FromArgb(200, 206, 214),
                AutoSize = false,
                Location = new Point(24, 50),
                Size = new Size(470, 24)
            };
            head.Controls.Add(title);
            head.Controls.Add(sub);

            var card = new Panel { Location = new Point(24, 110), Size = new Size(472, 132), BackColor = Theme.Card };
            // Draws a one-pixel grey border; Width - 1 and Height - 1 keep the right and bottom
            // edges inside the panel, since a rectangle of width w covers w + 1 pixels.
            card.Paint += delegate(object s, PaintEventArgs e)
            {
                using (Pen p = new Pen(Color.FromArgb(213, 218, 225)))
                    e.Graphics.DrawRectangle(p, 0, 0, card.Width - 1, card.Height - 1);
            };
            var lbl = new Label
            {
                Text = "YOUR COMPUTER ID",
                Font = new Font("Segoe UI Semibold", 8.5f),
                ForeColor = Theme.Muted,
                AutoSize = false,
                Location = new Point(20, 16),
                Size = new Size(430, 20)
            };
            var value = new Label
            {
                Text = _id,
                Font = new Font("Consolas", 22f, FontStyle.Bold),
                ForeColor = Theme.Charcoal,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Location = new Point(16, 40),
                Size = new Size(440, 48),
                Cursor = Cursors.Hand
            };
            // Clicking the large id does the same as the Copy button.
            value.Click += delegate { CopyId(); };
            var hint = new Label
            {
                Text = "Click the ID or use Copy below",
                Font = new Font("Segoe UI", 8.5f),
                ForeColor = Theme.Muted,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Location = new Point(16, 96),
                Size = new Size(440, 22)
            };
            card.Controls.Add(lbl);
            card.Controls.Add(value);
            card.Controls.Add(hint);

            var desc = new Label
            {
                Text = "Paste this Computer ID at checkout when you buy TaltaDex, PlateBench or " +
                       "SignBench. It is the same ID shown in the software under Help ▸ Licence.",
                Font = new Font("Segoe UI", 9.5f),
                ForeColor = Theme.Text,
                AutoSize = false,
                Location = new Point(24, 254),
                Size = new Size(472, 52)
            };

            // Two buttons side by side at y 318: Copy spans x 24 to 244, the email button x 256 to
            // 496, matching the card's right edge at 496.
            _copy = MakeButton("Copy", Theme.Blue, Color.White, 24, 318, 220, 42);
            _copy.Click += delegate { CopyId(); };
            var email = MakeButton("Email to support@", Theme.PlateYellow, Theme.Charcoal, 256, 318, 240, 42);
            email.Click += delegate { EmailSupport(); };

            _copied = new Label
            {
                Text = "",
                Font = new Font("Segoe UI Semibold", 9f),
                ForeColor = Color.FromArgb(27, 122, 58),
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Location = new Point(24, 366),
                Size = new Size(220, 22)
            };
            var foot = new Label
            {
                Text = "support@taltadex.example  ·  No install needed",
                Font = new Font("Segoe UI", 8.25f),
                ForeColor = Theme.Muted,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleRight,
                Location = new Point(240, 366),
                Size = new Size(256, 22)
            };

            // Controls added later have a higher index and are docked first, so band, added last,
            // sits at the very top with head below it; swapping the last two Add calls swaps the
            // strips.
            Controls.Add(foot);
            Controls.Add(_copied);
            Controls.Add(email);
            Controls.Add(_copy);
            Controls.Add(desc);
            Controls.Add(card);
            Controls.Add(head);
            Controls.Add(band);
        }

        /// <summary>
        /// Builds a flat, borderless button whose hover colour is 15% lighter and pressed colour 5%
        /// darker than its back colour.
        /// </summary>
        private static Button MakeButton(string text, Color back, Color fore, int x, int y, int w, int h)
        {
            var b = new Button
            {
                Text = text,
                Font = new Font("Segoe UI Semibold", 10.5f),
                BackColor = back,
                ForeColor = fore,
                FlatStyle = FlatStyle.Flat,
                Location = new Point(x, y),
                Size = new Size(w, h),
                Cursor = Cursors.Hand,
                TabStop = true,
                UseVisualStyleBackColor = false
            };
            b.FlatAppearance.BorderSize = 0;
            b.FlatAppearance.MouseOverBackColor = ControlPaint.Light(back, 0.15f);
            b.FlatAppearance.MouseDownBackColor = ControlPaint.Dark(back, 0.05f);
            return b;
        }

        /// <summary>
        /// Shared by the id label and the Copy button; success and failure both report through the
        /// status label.
        /// </summary>
        private void CopyId()
        {
            try
            {
                // Clipboard.SetText throws when the clipboard cannot be opened or the text is
                // empty; either case lands in the catch below.
                Clipboard.SetText(_id);
                // A success puts back the green that an earlier failed copy may have turned red.
                _copied.ForeColor = Color.FromArgb(27, 122, 58);
                _copied.Text = "Copied to clipboard";
                _copy.Text = "Copied";
                // Each successful copy starts its own one-shot timer, stopped and disposed in its
                // first Tick; IsDisposed keeps a late Tick from touching a closed form.
                var t = new Timer { Interval = 1600 };
                t.Tick += delegate { t.Stop(); t.Dispose(); if (!IsDisposed) _copy.Text = "Copy"; };
                t.Start();
            }
            catch
            {
                // The error colour lasts until the next successful copy sets the green back.
                _copied.ForeColor = Color.Firebrick;
                _copied.Text = "Could not copy — select the ID instead";
            }
        }

        /// <summary>
        /// Opens the default mail handler with a mailto URL whose subject and body already contain
        /// the id.
        /// </summary>
        private void EmailSupport()
        {
            // EscapeDataString encodes spaces as %20 and each newline as %0D%0A, so the body keeps
            // its blank lines inside the URL.
            string subject = Uri.EscapeDataString("TaltaDex Computer ID");
            string body = Uri.EscapeDataString(
                "Hello TaltaDex support," + Environment.NewLine + Environment.NewLine +
                "My Computer ID is: " + _id + Environment.NewLine + Environment.NewLine + "Thanks.");
            string url = "mailto:support@taltadex.example?subject=" + subject + "&body=" + body;
            try
            {
                // UseShellExecute lets the shell resolve the mailto scheme instead of treating the
                // URL as a file to run.
                Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // When no mail handler opens, the message repeats the id and the system's error
                // text so the user can send it by other means.
                MessageBox.Show(this,
                    "Could not open your email app. Please send your Computer ID (" + _id +
                    ") to support@taltadex.example." + Environment.NewLine + Environment.NewLine + ex.Message,
                    "TaltaDex", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
