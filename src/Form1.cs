/*
 * Defines a Windows Forms window whose constructor only sets its title-bar caption.
 */
using System.Windows.Forms;
namespace TextGuard {
    public class Form1 : Form {
        public Form1() {
            Text = "Text Guard lite";
        }
    }
}
