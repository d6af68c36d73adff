/*
 * Holds the workspace concatenation entries passed to the engine as its workspace info; every
 * other workspace property returns null.
 */
using System;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;

namespace DialogDesignerEditor
{
    class DLGEditorWorkspaceInfo : VSDIEngineV5WorkspaceInfo
    {
        private String[] _concatenation;

        /// <summary>
        /// A null argument returns early and leaves Concatenation null. Otherwise the entries are
        /// copied into a new array, so the controller's split array and this one are independent.
        /// </summary>
        public DLGEditorWorkspaceInfo(String[] iConcatenation)
        {
            // Take a copy
            if (iConcatenation == null) return;
            _concatenation = new String[iConcatenation.Length];
            iConcatenation.CopyTo(_concatenation, 0);
        }
        public String[] Concatenation
        {
            get { return _concatenation; }
        }

        public String FrameworkName
        {
            get { return null; }
        }
        public String ModuleName
        {
            get { return null; }
        }
        public String OSExtension
        {
            get { return null; }
        }
        public String ResourcePath
        {
            get { return null; }
        }
        public String WorkspaceName
        {
            get { return null; }
        }
        public String WorkspacePath
        {
            get { return null; }
        }
    }
}
