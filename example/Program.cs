/*
 * Hosts a dialog editor in a window for the one file named on the command line, and prints the
 * editor's callbacks to the console. Main creates the editor controller, gives it a
 * ConsoleListener, docks the editor's main frame in a form and adds File and Edit menus that call
 * the editor. It then loads the file or starts a new dialog before running the message loop.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using com.dassault_systemes.dsxdev.codegen.Dialog.Interfaces;

namespace DialogDesignerEditor.Example
{
    /// <summary> The host's listener: writes each callback to the console </summary>
    class ConsoleListener : DLGIEditorEvents, DLGIContextMenuEvents
    {
        private string _selectedObjectType;

        public void OnModelChanged() { Console.WriteLine("model changed"); }
        public void OnFailure(string iErrorMessage) { Console.WriteLine("failure: " + iErrorMessage); }
        public void OnGotFocus() { Console.WriteLine("got focus"); }
        public void OnLostFocus() { Console.WriteLine("lost focus"); }

        /// <summary> Offers one item </summary>
        public void OnContextMenuOpening(string iSelectedObjectType, out ToolStripItem[] oItems)
        {
            // The type is kept so that a later click on the offered item can report which kind of
            // control the menu was opened on.
            _selectedObjectType = iSelectedObjectType;
            oItems = new ToolStripItem[] { new ToolStripMenuItem("Host item") };
        }
        public void OnContextMenuItemClicked(ToolStripMenuItem iItem)
        {
            Console.WriteLine(iItem.Text + " clicked on a " + _selectedObjectType);
        }
    }

    /// <summary> A host that edits one dialog file </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] iArgs)
        {
            // Any argument count other than one prints the usage and exits without opening a
            // window.
            if (iArgs.Length != 1)
            {
                Console.WriteLine("usage: DialogDesignerExample.exe <dialog file>");
                return;
            }
            string file = iArgs[0];
            DLGEditorController editor = new DLGEditorController(Environment.CurrentDirectory, null);
            editor.SetListener(new ConsoleListener());

            Form form = new Form();
            form.Text = file;
            form.Size = new Size(800, 500);
            // The editor hands over a window handle, which is wrapped as a Control so it can be
            // docked in the form.
            Control frame = Control.FromHandle(editor.GetMainFramePtr());
            frame.Dock = DockStyle.Fill;
            form.Controls.Add(frame);

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("File");
            fileMenu.DropDownItems.Add("New", null, (s, e) => editor.NewFile());
            // Save overwrites the path given at startup, even after New.
            fileMenu.DropDownItems.Add("Save", null, (s, e) => File.WriteAllText(file, editor.Save()));
            ToolStripMenuItem editMenu = new ToolStripMenuItem("Edit");
            editMenu.DropDownItems.Add("Undo", null, (s, e) => editor.Undo());
            editMenu.DropDownItems.Add("Redo", null, (s, e) => editor.Redo());
            editMenu.DropDownItems.Add("Cancel", null, (s, e) => editor.Cancel());
            menu.Items.Add(fileMenu);
            menu.Items.Add(editMenu);
            // The menu is added after the frame, so layout docks it to the top before the Fill
            // frame takes the rest.
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;

            // A missing file is not an error: the editor starts a new dialog, and a later Save
            // creates the file.
            if (File.Exists(file))
                editor.Load(File.ReadAllText(file));
            else
                editor.NewFile();
            Application.Run(form);
        }
    }
}
