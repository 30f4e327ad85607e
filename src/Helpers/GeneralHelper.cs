using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LOCALPOS.Helpers
{
    public static class GeneralHelper
    {
        /// <summary>
        /// The logo the login screen shows: logo.png beside the program.
        /// </summary>
        public static string LoginLogoPath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logo.png");

        /// <summary>
        /// Makes the login logo the form's icon; without the file the icon stays as it is.
        /// </summary>
        public static void SetFormIconFromLoginLogo(Form form)
        {
            if (!File.Exists(LoginLogoPath))
                return;

            using (Bitmap logo = new Bitmap(LoginLogoPath))
                form.Icon = Icon.FromHandle(logo.GetHicon());
        }
    }
}
