/*
 * Tests edit a dialog with the mouse through the Windows Forms controls inside the editor's main
 * frame. Open builds an editor, clears the record of its start-up change, and finds the design
 * surface, toolbox and properties window by walking the frame's control tree; each test calls it
 * first because the other helpers use those fields. Presses and menu clicks are raised by invoking
 * protected On... methods through reflection, so no real input is needed, except in the focus
 * test, which shows a form and pumps messages. Results are read back from the text that Save
 * returns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using com.dassault_systemes.dsxdev.codegen.Infra;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;
using com.dassault_systemes.dsxdev.codegen.EditorUIComponents;
using com.dassault_systemes.dsxdev.codegen.Dialog.Interfaces;

namespace DialogDesignerEditor.Tests
{
    /// <summary> A listener that also offers one context-menu item </summary>
    class MenuRecorder : Recorder, DLGIContextMenuEvents
    {
        /// <summary>
        /// The same item is handed out on every opening, so a test can check afterwards through its
        /// Owner which menu it was added to.
        /// </summary>
        public ToolStripMenuItem Item = new ToolStripMenuItem("Host item");

        public void OnContextMenuOpening(string iSelectedObjectType, out ToolStripItem[] oItems)
        {
            Calls.Add("menu: " + iSelectedObjectType);
            oItems = new ToolStripItem[] { Item };
        }
        public void OnContextMenuItemClicked(ToolStripMenuItem iItem)
        {
            Calls.Add("clicked: " + iItem.Text);
        }
    }

    /// <summary> Editing with the mouse, through the controls of the editor's main frame </summary>
    public class SurfaceTests
    {
        //====================================
        // Helpers

        private Recorder _listener;
        private DLGEditorController _editor;
        private Control _surface;
        private VSDToolboxWnd _toolbox;
        private VSDPropertiesWnd _properties;

        private void Open(Recorder iListener)
        {
            _listener = iListener;
            _editor = EditorTests.NewEditor(iListener);
            // NewFile has already logged one "changed"; clearing it lets each test assert only the
            // calls that its own actions cause.
            _listener.Calls.Clear();
            Control frame = Control.FromHandle(_editor.GetMainFramePtr());
            // The surface is matched by exact type, so classes derived from Panel do not match,
            // and it must sit directly inside a SplitterPanel.
            _surface = Find(frame, c => c.GetType() == typeof(Panel) && c.Parent is SplitterPanel);
            _toolbox = (VSDToolboxWnd)Find(frame, c => c is VSDToolboxWnd);
            _properties = (VSDPropertiesWnd)Find(frame, c => c is VSDPropertiesWnd);
        }

        /// <summary>
        /// Preorder depth-first search: the root is tested before its children, children go in
        /// Controls order, and the first match wins; null comes back when nothing matches.
        /// </summary>
        private static Control Find(Control iRoot, Func<Control, bool> iWanted)
        {
            if (iWanted(iRoot))
                return iRoot;
            foreach (Control c in iRoot.Controls)
            {
                Control found = Find(c, iWanted);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static void MouseDown(Control iControl, MouseButtons iButton, int iX, int iY)
        {
            // OnMouseDown is protected, so it is reached through reflection; it raises the
            // control's MouseDown handlers with one click, a zero wheel delta and coordinates
            // relative to that control.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(iControl, new object[] { new MouseEventArgs(iButton, 1, iX, iY, 0) });
        }

        /// <summary> Picks the toolbox item and clicks the surface </summary>
        private void Place(int iItem, int iX, int iY)
        {
            // Selecting a toolbox index picks the item; the following left press on the surface
            // places it at that point.
            _toolbox.SelectedIndex = iItem;
            MouseDown(_surface, MouseButtons.Left, iX, iY);
        }

        /// <summary> The dialog in the text that Save() gives </summary>
        private VSDModelObject Saved()
        {
            return VSDModelObjectPersistence.Deserialize(_editor.Save()).GetProperty("Content");
        }

        private void SetProperty(string iName, object iValue)
        {
            object shown = _properties.SelectedObject;
            // Setting the value through the TypeDescriptor of the object that the properties
            // window shows takes the same path as an edit in its grid; an unknown name makes the
            // indexer return null and the call throw.
            TypeDescriptor.GetProperties(shown)[iName].SetValue(shown, iValue);
        }

        //====================================
        // Jobs

        [Fact]
        public void PlacingTwoControlsFromTheToolboxCanBeUndone()
        {
            Open(new Recorder());
            Place(0, 10, 20);
            Place(1, 50, 60);

            // Each placement reports one change; items 0 and 1 are expected to give a push button
            // and a label, each named with a counter starting at 1.
            Assert.Equal(new[] { "changed", "changed" }, _listener.Calls);
            Assert.Equal("PushButton", Saved().GetProperty("PushButton1").GetAttribute("Type"));
            Assert.Equal("Label", Saved().GetProperty("Label1").GetAttribute("Type"));
            Assert.Equal(2, _surface.Controls.Count);
            _editor.Undo();
            Assert.NotNull(Saved().GetProperty("PushButton1"));
            Assert.Null(Saved().GetProperty("Label1"));
        }

        [Fact]
        public void PropertyEditsChangeTheModelAndBadNamesAreRefused()
        {
            Open(new Recorder());
            Place(0, 10, 20);
            Place(0, 50, 60);
            // Pressing on the first placed control selects it, so the properties window shows
            // PushButton1.
            MouseDown(_surface.Controls[0], MouseButtons.Left, 1, 1);

            SetProperty("Title", "Sign in");
            Assert.Equal("Sign in", Saved().GetProperty("PushButton1").GetAttribute("Title"));
            string before = _editor.Save();
            _listener.Calls.Clear();
            SetProperty("Name", "");
            SetProperty("Name", "PushButton2");
            // An empty name and a name already used by the other button each give exactly one
            // failure callback and no change to the saved text.
            Assert.Equal(2, _listener.Calls.Count);
            Assert.All(_listener.Calls, c => Assert.StartsWith("failure: ", c));
            Assert.Equal(before, _editor.Save());
            SetProperty("Name", "SignIn");
            // Renaming moves the control to a new key while keeping its other attributes.
            Assert.Equal("Sign in", Saved().GetProperty("SignIn").GetAttribute("Title"));
        }

        [Fact]
        public void CancelDropsThePickedItem()
        {
            Open(new Recorder());
            _toolbox.SelectedIndex = 0;
            // After Cancel drops the pick, the next press places nothing and reports nothing.
            _editor.Cancel();
            MouseDown(_surface, MouseButtons.Left, 10, 20);

            Assert.Empty(_surface.Controls);
            Assert.Empty(_listener.Calls);
        }

        [Fact]
        public void RightClickOffersTheHostsItemsOnlyToAContextMenuListener()
        {
            MenuRecorder menuListener = new MenuRecorder();
            Open(menuListener);
            Place(0, 10, 20);
            MouseDown(_surface.Controls[0], MouseButtons.Right, 1, 1);
            Assert.Contains("menu: PushButton", _listener.Calls);
            // Owner being a ContextMenuStrip shows that the editor added the host's item to its
            // menu; the reported type is that of the right-clicked control.
            Assert.IsType<ContextMenuStrip>(menuListener.Item.Owner);
            // Invoking the protected OnItemClicked on the owning menu simulates a click without
            // showing the menu.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(menuListener.Item.Owner, new object[] { new ToolStripItemClickedEventArgs(menuListener.Item) });
            Assert.Contains("clicked: Host item", _listener.Calls);

            Open(new Recorder());
            Place(0, 10, 20);
            MouseDown(_surface.Controls[0], MouseButtons.Right, 1, 1);
            // With a listener that lacks DLGIContextMenuEvents, the right-click records nothing;
            // only the placement's change is logged.
            Assert.Equal(new[] { "changed" }, _listener.Calls);
        }

        [Fact]
        public void AToolboxItemThatNamesNoKindIsReportedAsAFailure()
        {
            Open(new Recorder());
            _toolbox.AddItem(new VSDToolboxItem("Broken", new VSDDataObject(null)));
            _toolbox.SelectedIndex = _toolbox.Items.Count - 1;

            // Selecting the item, with no click on the surface, is expected to give exactly one
            // failure.
            Assert.Single(_listener.Calls, c => c.StartsWith("failure: "));
        }

        [Fact]
        public void FocusIsReportedOnceOnEnteringAndOnceOnLeaving()
        {
            Open(new Recorder());
            // Focus moves only between controls shown in a real window, so the frame is hosted in
            // a form next to an outside text box.
            Form form = new Form();
            TextBox outside = new TextBox();
            outside.Dock = DockStyle.Top;
            Control frame = Control.FromHandle(_editor.GetMainFramePtr());
            form.Controls.Add(frame);
            form.Controls.Add(outside);
            form.Show();
            Pump(100);
            outside.Focus();
            Pump(100);
            _listener.Calls.Clear();

            _toolbox.Focus();
            Pump(100);
            Assert.Equal(new[] { "got focus" }, _listener.Calls);
            _properties.Focus();
            Pump(100);
            // Moving focus between two parts of the frame adds no second "got focus".
            Assert.Equal(new[] { "got focus" }, _listener.Calls);
            outside.Focus();
            Pump(200);
            // Leaving the frame for the outside text box reports "lost focus" once.
            Assert.Equal(new[] { "got focus", "lost focus" }, _listener.Calls);
            form.Close();
        }

        private static void Pump(int iMilliseconds)
        {
            // Processes queued window messages until the given time has passed, so focus events
            // are delivered before the next assertion.
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < iMilliseconds)
                Application.DoEvents();
        }
    }
}
