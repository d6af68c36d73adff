#region Namespaces

using System;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;
using com.dassault_systemes.dsxdev.codegen.Infra;
using com.dassault_systemes.dsxdev.codegen.Dialog.Interfaces;

#endregion

namespace DialogDesignerEditor
{
    /// <summary>
    /// Keeps the last serialized document and a ring buffer of at most 50 serialized states for
    /// undo and redo.
    /// </summary>
    class DLGFileHandler : VSDIUndoManager
    {
        public event EventHandler DocumentChanged;
        public string DocumentCode
        {
            get { return _documentCode; }
        }

        //---------------------------
        // Undo mechansim section
        // Memory allocate to the undo stack
        private const int _undoStackSize = 50;
        //Array containing actual stack
        private string[] _undoStack;
        //Pointer to the element in undo stack that has to undo'd comes out of the stack
        private int _undoStackStart;
        //Pointer to the element last pushed in the undo stack
        private int _undoStackEnd;
        //intial value of undo stack is marked as not initialized
        private bool _stackInitialized = false;
        private int _undoStackPosition;

        private VSDIExtensionDocument         _document;

        private String _documentCode;

        public DLGFileHandler(VSDIExtensionDocument iDocument)
        {
            _undoStack = new string[_undoStackSize];
            // get pointer to the current extension
            _document = iDocument;
        }

        public void LoadContent(String code, VSDReloadCause iReloadCause)
        {
            VSDModelObject metadata = VSDModelObjectPersistence.Deserialize(code);
            VSDModelObject content = metadata.GetProperty("Content");
            _document.Reload(content, iReloadCause);
            _documentCode = code;
        }

        public void LoadContent(VSDModelObject iContentNode)
        {
            _document.Reload(iContentNode, VSDReloadCause.VSD_IMPORT);
        }

        public void Save()
        {
            VSDModelObject metadata = new VSDModelObject(VSDModelObjectType.VSD_PROPERTY);
            // Set the Metadata attribute(s)
            metadata.SetAttribute("ExtensionName", _document.GetFactory().GetXMLNodeId());
            // Create content
            VSDModelObject content = _document.Save();
            metadata.SetProperty("Content", content);
            // Free IDG save
            _documentCode = VSDModelObjectPersistence.Serialize(metadata);
            // Update Undo
            AddUndoData(_documentCode);
            // End Undo
            if (DocumentChanged != null) DocumentChanged(this, null);
        }

        #region VSDIUndoManager Members

        public void Undo()
        {
            if (!CanUndo())
                return;
            // Moves back one slot, wrapping: from 0 it goes to 49 by adding the size before the
            // modulo.
            _undoStackPosition = (_undoStackPosition + _undoStackSize - 1) % _undoStackSize;
            // The reload is not saved again (that would push a new undo state); LoadContent makes
            // the reloaded state the document code.
            LoadContent(_undoStack[_undoStackPosition], VSDReloadCause.VSD_UNDO);
        }

        public void Redo()
        {
            if (!CanRedo())
                return;
            _undoStackPosition = (_undoStackPosition + 1) % _undoStackSize;
            LoadContent(_undoStack[_undoStackPosition], VSDReloadCause.VSD_REDO);
        }

        public bool CanUndo()
        {
            if (!_stackInitialized) return false;
            // Undo is possible while the position has not reached the oldest kept state.
            return (_undoStackPosition != _undoStackStart);
        }

        public bool CanRedo()
        {
            if (!_stackInitialized) return false;
            // Redo is possible while the position has not reached the newest pushed state.
            return (_undoStackPosition != _undoStackEnd);
        }

        public void Discard()
        {
        }

        #endregion

        private void AddUndoData(string iData)
        {
            if (!_stackInitialized)
            {
                _undoStack[0] = iData;
                _undoStackStart = 0;
                _undoStackEnd = 0;
                _undoStackPosition = 0;
                _stackInitialized = true;
                return;
            }
            // A new state is written after the current position; any states beyond it are dropped
            // because the end is moved here.
            _undoStackPosition = (_undoStackPosition + 1) % _undoStackSize;
            _undoStack[_undoStackPosition] = iData;
            _undoStackEnd = _undoStackPosition;

            // When the ring is full, the oldest state is dropped; 50 slots thus keep 49 undo steps
            // plus the current state.
            if (_undoStackStart == _undoStackEnd) _undoStackStart = (_undoStackStart + 1) % _undoStackSize;
        }
    }
}
