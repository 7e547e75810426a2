namespace Microsoft.Office.Interop.Publisher
{
	/// <summary>
	/// What Publisher does with unsaved changes when a document is opened over or closed; the values
	/// are Publisher's own.
	/// </summary>
	public enum PbSaveOptions
	{
		pbPromptToSaveChanges = 1,
		pbSaveChanges = 2,
		pbDoNotSaveChanges = 3
	}
}
