/*
 * Supplies the engine with a fixed document name: FileName and FileTitle both return the title
 * given to the constructor, such as CodeGen1 from the controller.
 */
using System;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;

namespace DialogDesignerEditor
{
    class DLGEditorDocumentInfo : VSDIEngineDocumentInfo
    {

        private String                      _title; //Current title of the dialog being edited
        public DLGEditorDocumentInfo(String iTitle)
        {
            _title = iTitle;
        }
        // Implements VSDIEngineDocumentInfo
        public string FileName { get { return _title; } }
        public string FileTitle { get { return _title; } }
        public event EventHandler FileNameChanged;
    }

}
