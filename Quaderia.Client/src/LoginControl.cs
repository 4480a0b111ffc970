/*
 * Login panel with credential fields and two connect-mode buttons.
 */
using System.Windows.Forms;

namespace Quaderia.Client
{
    public partial class LoginControl : UserControl
    {
        public LoginControl()
        {
            InitializeComponent();
        }
    }
}
