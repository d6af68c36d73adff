// STAND-IN for the outside design framework (namespaces com.dassault_systemes.dsxdev.codegen.*),
// which no registry serves. Only what src/ uses, written from its callers; see README.md.
using System;
using System.Windows.Forms;
using com.dassault_systemes.dsxdev.codegen.Infra.Interfaces;

namespace com.dassault_systemes.dsxdev.codegen.EditorUIComponents
{
    /// <summary> Raised with the data of the selected toolbox item, null when none is </summary>
    public delegate void ToolboxSelectionHandler(VSDDataObject item);

    /// <summary> The toolbox: a list of items by name </summary>
    public class VSDToolboxWnd : ListBox
    {
        /// <summary> Occurs when the user selects an item, or the selection is cleared </summary>
        public event ToolboxSelectionHandler ToolboxSelectionChanged;

        public VSDToolboxWnd()
        {
            DisplayMember = "Name";
        }

        /// <summary> Shows the item's name </summary>
        public void AddItem(VSDToolboxItem iItem)
        {
            Items.Add(iItem);
        }

        /// <summary> Deselects and raises ToolboxSelectionChanged with null </summary>
        public void ClearSelection()
        {
            SelectedIndex = -1;
            RaiseToolboxSelectionChanged(null);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedItem != null)
                RaiseToolboxSelectionChanged(((VSDToolboxItem)SelectedItem).Data);
        }

        private void RaiseToolboxSelectionChanged(VSDDataObject iData)
        {
            if (ToolboxSelectionChanged != null)
                ToolboxSelectionChanged(iData);
        }
    }

    /// <summary> The properties window: shows the selected object </summary>
    public class VSDPropertiesWnd : PropertyGrid
    {
        /// <summary> Occurs whenever the shown object changes; the sender is the grid </summary>
        public event EventHandler SelectedObjectChanged;

        /// <summary> Shows the selection </summary>
        public void ChangeSelection(VSDSelectedObjects iSelection)
        {
            SelectedObjects = iSelection.Objects;
        }

        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            base.OnSelectedObjectsChanged(e);
            if (SelectedObjectChanged != null)
                SelectedObjectChanged(this, e);
        }
    }
}
