using System;
using System.Windows.Forms;

namespace SampleApp
{
    /// <summary>
    /// ActivatorForm repeats ApplicationId as a literal, so both must change together.
    /// </summary>
    static class Program
    {
        // The product ID under which this application is licensed.
        public static readonly Guid ApplicationId = new Guid("5b0c7e2a-93d4-4f61-a8e5-2c7f1d39b604");

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
