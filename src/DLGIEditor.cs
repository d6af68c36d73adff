using System;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;
namespace DialogDesignerEditor
{
   
    /// <summary>
    /// 
    /// Interface between a client (e.g  IDDDesignerCCPEditor ) 
    /// and a dialog editor 
    /// 
    /// This interface gives the flavour of a generic editor interface and is not custom specific.
    /// 
    /// (we squeeze the features proposed by the native editor to the ones actually needed 
    /// by the host application, by the way it is set in a workbench)
    /// </summary>
    ///
    public interface DLGIEditor
    {
        /// <summary> For 'mouting' the view onto a native container </summary> 
        IntPtr GetMainFramePtr();
        /// <summary> Fill in a string with the VSD serialization </summary> 
        string Save();
        /// <summary> Initializes the editor with default content instead of CodeGenerated content </summary> 
        void NewFile();
        /// <summary> Initialize the view with content from string </summary> 
        void Load(string iCode);
        /// <summary> Returns the model of the current content </summary> 
        VSDModelObject SaveModel();
        /// <summary> Initialize the view with content from model </summary> 
        void LoadModel(VSDModelObject iCode);
        /// <summary> Cancel current transaction (transaction querying / notifying )</summary> 
        void Cancel();
        /// <summary> Undoes the last done tranction </summary> 
        void Undo();
        /// <summary> Undoes the last undone tranction </summary> 
        void Redo();
        /// <summary> To register a listenert to be notified </summary> 
        void SetListener(DLGIEditorEvents iListener);
    }
}
