// STAND-IN for the outside design framework (namespaces com.dassault_systemes.dsxdev.codegen.*),
// which no registry serves. Only what src/ uses, written from its callers; see README.md.
using System;
using System.Windows.Forms;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.CodeModel;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces.ComponentModel;

namespace com.dassault_systemes.dsxdev.codegen.Infra.Interfaces
{
    //====================================
    // Engine side: what the host editor implements

    /// <summary> The document being edited, as the engine names it </summary>
    public interface VSDIEngineDocumentInfo
    {
        string FileName { get; }
        string FileTitle { get; }
        event EventHandler FileNameChanged;
    }

    /// <summary> The workspace the engine works in </summary>
    public interface VSDIEngineV5WorkspaceInfo
    {
        String[] Concatenation { get; }
        String FrameworkName { get; }
        String ModuleName { get; }
        String OSExtension { get; }
        String ResourcePath { get; }
        String WorkspaceName { get; }
        String WorkspacePath { get; }
    }

    /// <summary> Environment of the workspace </summary>
    public enum VSDWSEnvironmentStatus
    {
    }

    /// <summary> What the licence allows; anything but full refuses the designer </summary>
    public enum VSDAddinAuthorizationLevel
    {
        VSD_LIC_AUTH_NONE,
        VSD_LIC_AUTH_FULL
    }

    /// <summary> Configuration of a simulation </summary>
    public interface VSDIDDSimulationConfig
    {
    }

    /// <summary> Licence service asked by the factory before it opens a document </summary>
    public interface VSDICustoSwitcherService
    {
        bool SimulatorMode { get; set; }
        VSDWSEnvironmentStatus WSEnvStatus { get; set; }
        void CheckLicenseSwitcher();
        VSDAddinAuthorizationLevel GetAuthorizationLevelSwitcher();
        void SimulateSwitcher(String iDSGenFilePath, VSDIDDSimulationConfig iConfig);
    }

    /// <summary> Receives the selection of the design view </summary>
    public interface VSDIEnginePropertiesController
    {
        void OnSelectionChanged(VSDSelectedObjects iSelectProperties);
        void AddPropertiesContextMenu(ContextMenuStrip iContextMenu);
    }

    /// <summary> Lets the design view act on the toolbox </summary>
    public interface VSDIEngineToolboxChange
    {
        void ClearToolboxSelection();
        void SelectToolboxItem(VSDToolboxItem iItem);
    }

    /// <summary> Gives the design view the engine's services </summary>
    public interface VSDIEngineServiceProvider
    {
        object GetVSDService(Type iServiceType);
    }

    /// <summary> Hears the design view's model changes </summary>
    public interface VSDIEngineEditorController
    {
        void OnModelChanged(VSDIExtensionController iView);
        void ShowDesignView();
        void ShowCodeView(VSDUserCode iUserCodeToShow, String iEditorName);
        void DiscardUndoRedo();
    }

    /// <summary> Reports failures and errors of the design view </summary>
    public interface VSDIMessaging
    {
        void ThrowFailure(Exception ex);
        void ThrowError(String iMessage);
    }

    /// <summary> Undo and redo of the edited document </summary>
    public interface VSDIUndoManager
    {
        void Undo();
        void Redo();
        bool CanUndo();
        bool CanRedo();
        void Discard();
    }

    //====================================
    // Extension side: what the design framework implements

    /// <summary> A view of an extension </summary>
    public interface VSDIExtensionController
    {
    }

    /// <summary> The design view and the users it offers to the engine </summary>
    public interface VSDIExtensionDesignController : VSDIExtensionController
    {
        /// <summary> The design surface </summary>
        Control GetDesignView();
        VSDIExtensionPropertiesUser GetPropertiesUser();
        VSDIExtensionToolboxUser GetToolboxUser();
        VSDIExtensionCommandUser GetCommandUser();
    }

    /// <summary> Works with the properties window </summary>
    public interface VSDIExtensionPropertiesUser
    {
        void SetChangeSelectionRcv(VSDIEnginePropertiesController iController);
        void SelectionChanged(object iSelectedObject);
    }

    /// <summary> Works with the toolbox </summary>
    public interface VSDIExtensionToolboxUser
    {
        void SetToolboxController(VSDIEngineToolboxChange iController);
        VSDToolboxItem[] GetToolboxItems();
        void ToolboxSelectionChanged(VSDDataObject iItem);
    }

    /// <summary> Takes the engine's commands </summary>
    public interface VSDIExtensionCommandUser
    {
        void Cancel();
    }

    /// <summary> An opened document of an extension </summary>
    public interface VSDIExtensionDocument
    {
        VSDIExtensionDesignController GetDesignView();
        void Reload(VSDModelObject iModel, VSDReloadCause iCause);
        /// <summary> A copy of the current model </summary>
        VSDModelObject Save();
        VSDIExtensionFactory GetFactory();
    }

    /// <summary> Creates the documents of an extension </summary>
    public interface VSDIExtensionFactory
    {
        /// <summary> The id under which the extension's documents are saved </summary>
        string GetXMLNodeId();
    }

    /// <summary> Why a document is reloaded </summary>
    public enum VSDReloadCause
    {
        VSD_IMPORT,
        VSD_UNDO,
        VSD_REDO
    }

    //====================================
    // Data handed between engine and extension

    /// <summary> The selected object or objects </summary>
    public class VSDSelectedObjects
    {
        private object[] _objects;

        public VSDSelectedObjects(params object[] iObjects)
        {
            _objects = iObjects;
        }
        /// <summary> The selection, empty when nothing is selected </summary>
        public object[] Objects
        {
            get { return _objects; }
        }
    }

    /// <summary> What a toolbox item carries: the kind of dialog control it creates </summary>
    public class VSDDataObject
    {
        private string _kind;

        public VSDDataObject(string iKind)
        {
            _kind = iKind;
        }
        /// <summary> The kind of control, e.g. PushButton </summary>
        public string Kind
        {
            get { return _kind; }
        }
    }

    /// <summary> A toolbox entry: its name and its data </summary>
    public class VSDToolboxItem
    {
        private string _name;
        private VSDDataObject _data;

        public VSDToolboxItem(string iName, VSDDataObject iData)
        {
            _name = iName;
            _data = iData;
        }
        /// <summary> The name shown in the toolbox </summary>
        public string Name
        {
            get { return _name; }
        }
        /// <summary> What the item creates </summary>
        public VSDDataObject Data
        {
            get { return _data; }
        }
    }
}
