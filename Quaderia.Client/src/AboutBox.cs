using System;
using System.Reflection;
using System.Windows.Forms;

namespace Quaderia.Client
{
    /// <summary>
    /// Help > About: the program's name and version, read from the assembly.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();

            this.Icon = Properties.Resources.Quaderia;
            Assembly assembly = Assembly.GetExecutingAssembly();
            m_productName.Text = "Quaderia";
            m_version.Text = "Version " + assembly.GetName().Version.ToString();
        }
    }
}
