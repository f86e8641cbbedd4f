using System;
using System.Windows.Forms;
using AnalogClock;

namespace Example
{
    /// <summary>
    /// Shows a form with one clock, docked to fill it.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var form = new Form { Text = "Analog Clock", ClientSize = new System.Drawing.Size(300, 300) };
            form.Controls.Add(new Clock { Dock = DockStyle.Fill });
            Application.Run(form);
        }
    }
}
