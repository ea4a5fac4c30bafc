// Stand-in for the .NET Framework's Microsoft.VisualBasic (Microsoft.VisualBasic.Devices): the computer's keyboard
// state, read from Windows Forms (the keys held down, the lock keys).
using System.Reflection;
using System.Windows.Forms;

[assembly: AssemblyVersion("10.0.0.0")]

namespace Microsoft.VisualBasic.Devices
{
    public class Computer
    {
        public Keyboard Keyboard { get; } = new Keyboard();
    }

    public class Keyboard
    {
        public bool CtrlKeyDown => (Control.ModifierKeys & Keys.Control) == Keys.Control;
        public bool NumLock => Control.IsKeyLocked(Keys.NumLock);
    }
}
