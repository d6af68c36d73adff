/*
 * Tests drive DLGEditorController through its public calls the way a host does, with a Recorder
 * listener logging each callback as a string in order. NewEditor builds an editor, attaches the
 * listener and starts a new file. Dialog builds models in memory and Text serializes them, so
 * models are compared by their text. The tests cover the empty new file, passing Save output to
 * Load, refusing bad text, and the bounded undo history.
 */
using System;
using System.Collections.Generic;
using Xunit;
using com.dassault_systemes.dsxdev.codegen.Infra;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;
using com.dassault_systemes.dsxdev.codegen.Dialog.Designer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DialogDesignerEditor.Tests
{
    /// <summary> A host's listener that records the editor's callbacks </summary>
    class Recorder : DLGIEditorEvents
    {
        /// <summary>
        /// Each callback appends one entry in call order, so comparing the whole list checks both
        /// which callbacks came and how many times; failures keep their message after a prefix.
        /// </summary>
        public List<string> Calls = new List<string>();

        public void OnModelChanged() { Calls.Add("changed"); }
        public void OnFailure(string iErrorMessage) { Calls.Add("failure: " + iErrorMessage); }
        public void OnGotFocus() { Calls.Add("got focus"); }
        public void OnLostFocus() { Calls.Add("lost focus"); }
    }

    /// <summary> DLGEditorController driven as a host drives it </summary>
    public class EditorTests
    {
        //====================================
        // Helpers

        internal static DLGEditorController NewEditor(Recorder iListener)
        {
            DLGEditorController editor = new DLGEditorController(".", null);
            editor.SetListener(iListener);
            // NewFile itself fires OnModelChanged, so the returned editor's listener already holds
            // one "changed" entry; callers that want a clean record must clear it.
            editor.NewFile();
            return editor;
        }

        /// <summary> A dialog model; each control is given as Name, Type, Title, X, Y </summary>
        static VSDModelObject Dialog(string iName, params string[][] iControls)
        {
            VSDModelObject dialog = new VSDModelObject(VSDModelObjectType.VSD_OBJECT);
            dialog.SetAttribute("Name", iName);
            // Each control array needs at least five entries, in the order Name, Type, Title, X,
            // Y; the name becomes the child's property key under the dialog and the rest become
            // its string attributes.
            foreach (string[] c in iControls)
            {
                VSDModelObject control = new VSDModelObject(VSDModelObjectType.VSD_OBJECT);
                control.SetAttribute("Type", c[1]);
                control.SetAttribute("Title", c[2]);
                control.SetAttribute("X", c[3]);
                control.SetAttribute("Y", c[4]);
                dialog.SetProperty(c[0], control);
            }
            return dialog;
        }

        internal static string Text(VSDModelObject iModel)
        {
            // Two separately built models are different objects, so content equality is checked on
            // the serialized text.
            return VSDModelObjectPersistence.Serialize(iModel);
        }

        static string Name(DLGEditorController iEditor)
        {
            return iEditor.SaveModel().GetAttribute("Name");
        }

        //====================================
        // Jobs

        [Fact]
        public void NewFileSavesTheEmptyDialogAndTellsTheHostOnce()
        {
            Recorder listener = new Recorder();
            DLGEditorController editor = NewEditor(listener);

            Assert.Equal(new[] { "changed" }, listener.Calls);
            VSDModelObject saved = VSDModelObjectPersistence.Deserialize(editor.Save());
            // Save wraps the dialog in an outer object carrying the factory's node id as
            // ExtensionName and the dialog under Content.
            Assert.Equal(new DLGDialogFactory().GetXMLNodeId(), saved.GetAttribute("ExtensionName"));
            // A new file is expected to hold a dialog named CodeGen1 with no controls.
            Assert.Equal(Text(Dialog("CodeGen1")), Text(saved.GetProperty("Content")));
        }

        [Fact]
        public void LoadGivesBackWhatAnotherEditorSavedAndRefusesOtherText()
        {
            VSDModelObject model = Dialog("Login",
                new[] { "PushButton1", "PushButton", "OK", "10", "20" },
                new[] { "Label1", "Label", "User", "30", "40" });
            DLGEditorController first = NewEditor(new Recorder());
            first.LoadModel(model);
            DLGEditorController second = NewEditor(new Recorder());

            second.Load(first.Save());
            Assert.Equal(Text(model), Text(second.SaveModel()));

            Assert.ThrowsAny<Exception>(() => second.Load("not a dialog"));
            // Load takes only the wrapped form that Save produces, so a bare serialized model is
            // refused just like arbitrary text.
            Assert.ThrowsAny<Exception>(() => second.Load(Text(model)));
            // A refused Load leaves the previously loaded model in place.
            Assert.Equal(Text(model), Text(second.SaveModel()));
        }

        [Fact]
        public void UndoAndRedoMoveThroughTheSavedStates()
        {
            DLGEditorController editor = NewEditor(new Recorder());
            editor.LoadModel(Dialog("First"));
            string first = editor.Save();
            editor.LoadModel(Dialog("Second"));
            string second = editor.Save();

            editor.Undo();
            Assert.Equal("First", Name(editor));
            Assert.Equal(first, editor.Save());
            editor.Redo();
            Assert.Equal("Second", Name(editor));
            Assert.Equal(second, editor.Save());
            // Redo at the newest state changes nothing.
            editor.Redo();
            Assert.Equal("Second", Name(editor));

            for (int i = 0; i < 60; i++)
                editor.LoadModel(Dialog("Dialog" + i));
            for (int i = 0; i < 49; i++)
                editor.Undo();
            // Worked count: the loads push Dialog0 to Dialog59, and 49 undos from Dialog59 reach
            // Dialog10. The next undo stays there, so the history is expected to keep 50 states
            // and drop older ones.
            Assert.Equal("Dialog10", Name(editor));
            editor.Undo();
            Assert.Equal("Dialog10", Name(editor));
        }
    }
}
