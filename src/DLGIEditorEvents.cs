namespace DialogDesignerEditor
{
    /// <summary>
    /// Callbacks the editor raises to its host; focus callbacks arrive once per edition session,
    /// not for each child control.
    /// </summary>
    public interface DLGIEditorEvents
	{
        /// <summary> Whenever the dialog changes </summary> 
        void OnModelChanged();
        /// <summary> To be raised in case of nondefault event </summary> 
        void OnFailure(string iErrorMessage);


        /// <summary> To indicate that focus is got (event Enter) </summary> 
        void OnGotFocus();

        /// <summary> To indicate that focus is lost (event Leave) </summary> 
        void OnLostFocus();
    }
}
