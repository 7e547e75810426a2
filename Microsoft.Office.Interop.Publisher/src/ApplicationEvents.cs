namespace Microsoft.Office.Interop.Publisher
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// Publisher's application event source interface. Publisher calls these methods on every advised
	/// sink through IDispatch, so each DispId must match Publisher's type library. Document, Window
	/// and View arguments are typed object because this library declares no such types.
	/// </summary>
	[ComImport, Guid("00021240-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface ApplicationEvents
	{
		[DispId(1)]
		void WindowActivate(object Wn);

		[DispId(2)]
		void WindowDeactivate(object Wn);

		[DispId(4)]
		void WindowPageChange(object Vw);

		[DispId(5)]
		void Quit();

		[DispId(6)]
		void NewDocument(object Doc);

		[DispId(7)]
		void DocumentOpen(object Doc);

		[DispId(8)]
		void DocumentBeforeClose(object Doc, ref bool Cancel);

		[DispId(9)]
		void MailMergeAfterMerge(object Doc);

		[DispId(10)]
		void MailMergeAfterRecordMerge(object Doc);

		[DispId(11)]
		void MailMergeBeforeMerge(object Doc, int StartRecord, int EndRecord, ref bool Cancel);

		[DispId(12)]
		void MailMergeBeforeRecordMerge(object Doc, ref bool Cancel);

		[DispId(13)]
		void MailMergeDataSourceLoad(object Doc);

		[DispId(16)]
		void MailMergeWizardSendToCustom(object Doc);

		[DispId(17)]
		void MailMergeWizardStateChange(object Doc, int FromState);

		[DispId(18)]
		void MailMergeDataSourceValidate(object Doc, ref bool Handled);

		[DispId(19)]
		void MailMergeInsertBarcode(object Doc, ref bool OkToInsert);

		[DispId(20)]
		void MailMergeRecipientListClose(object Doc);

		[DispId(21)]
		void MailMergeGenerateBarcode(object Doc, ref string bstrString);

		[DispId(22)]
		void MailMergeWizardFollowUpCustom(object Doc);

		[DispId(23)]
		void BeforePrint(object Doc, ref bool Cancel);

		[DispId(24)]
		void AfterPrint(object Doc);

		[DispId(25)]
		void ShowCatalogUI();

		[DispId(26)]
		void HideCatalogUI();
	}
}
