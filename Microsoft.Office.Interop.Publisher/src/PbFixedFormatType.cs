namespace Microsoft.Office.Interop.Publisher
{
	/// <summary>
	/// The fixed formats Document.ExportAsFixedFormat writes; the values are Publisher's own.
	/// </summary>
	public enum PbFixedFormatType
	{
		pbFixedFormatTypeXPS = 1,
		pbFixedFormatTypePDF = 2
	}
}
