namespace Microsoft.Office.Interop.Publisher
{
	/// <summary>
	/// The managed face of Publisher's application events. The attribute names the source interface
	/// and the provider, so on Windows the runtime creates an ApplicationEvents_EventProvider when a
	/// Publisher Application object is cast to this interface. The members are written as the add_
	/// and remove_ methods the provider implements, because C# cannot implement an interface event
	/// with such methods.
	/// </summary>
	[System.Runtime.InteropServices.ComEventInterface(typeof(Microsoft.Office.Interop.Publisher.ApplicationEvents), typeof(Microsoft.Office.Interop.Publisher.ApplicationEvents_EventProvider))]
	public interface ApplicationEvents_Event
	{
		/// <summary>
		/// Each add creates its own sink and Advise cookie in the provider, so a handler added
		/// twice is called twice for each event.
		/// </summary>
		void add_WindowActivate(Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowActivateEventHandler value);

		/// <summary>
		/// Removal compares with Delegate.Equals, and only among handlers added through
		/// add_WindowActivate. Removing a handler that was never added, or null, does nothing.
		/// </summary>
		void remove_WindowActivate(Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowActivateEventHandler value);

		void add_WindowDeactivate(Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowDeactivateEventHandler value);

		void remove_WindowDeactivate(Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowDeactivateEventHandler value);

		void add_WindowPageChange(Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowPageChangeEventHandler value);

		void remove_WindowPageChange(Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowPageChangeEventHandler value);

		/// <summary>
		/// The first add of any event opens the connection to Publisher, and the last remove of any
		/// event closes it. Pairs for different events share that one connection.
		/// </summary>
		void add_Quit(Microsoft.Office.Interop.Publisher.ApplicationEvents_QuitEventHandler value);

		void remove_Quit(Microsoft.Office.Interop.Publisher.ApplicationEvents_QuitEventHandler value);

		void add_NewDocument(Microsoft.Office.Interop.Publisher.ApplicationEvents_NewDocumentEventHandler value);

		void remove_NewDocument(Microsoft.Office.Interop.Publisher.ApplicationEvents_NewDocumentEventHandler value);

		void add_DocumentOpen(Microsoft.Office.Interop.Publisher.ApplicationEvents_DocumentOpenEventHandler value);

		void remove_DocumentOpen(Microsoft.Office.Interop.Publisher.ApplicationEvents_DocumentOpenEventHandler value);

		/// <summary>
		/// A handler that sets Cancel answers Publisher through the ref parameter. It is called as
		/// its own sink, apart from other handlers of the same event.
		/// </summary>
		void add_DocumentBeforeClose(Microsoft.Office.Interop.Publisher.ApplicationEvents_DocumentBeforeCloseEventHandler value);

		void remove_DocumentBeforeClose(Microsoft.Office.Interop.Publisher.ApplicationEvents_DocumentBeforeCloseEventHandler value);

		void add_MailMergeAfterMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeAfterMergeEventHandler value);

		void remove_MailMergeAfterMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeAfterMergeEventHandler value);

		void add_MailMergeAfterRecordMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeAfterRecordMergeEventHandler value);

		void remove_MailMergeAfterRecordMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeAfterRecordMergeEventHandler value);

		/// <summary>
		/// StartRecord and EndRecord reach the handler by value; Cancel is the only argument it can
		/// hand back.
		/// </summary>
		void add_MailMergeBeforeMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeBeforeMergeEventHandler value);

		void remove_MailMergeBeforeMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeBeforeMergeEventHandler value);

		void add_MailMergeBeforeRecordMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeBeforeRecordMergeEventHandler value);

		void remove_MailMergeBeforeRecordMerge(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeBeforeRecordMergeEventHandler value);

		void add_MailMergeDataSourceLoad(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeDataSourceLoadEventHandler value);

		void remove_MailMergeDataSourceLoad(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeDataSourceLoadEventHandler value);

		void add_MailMergeWizardSendToCustom(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardSendToCustomEventHandler value);

		void remove_MailMergeWizardSendToCustom(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardSendToCustomEventHandler value);

		void add_MailMergeWizardStateChange(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardStateChangeEventHandler value);

		void remove_MailMergeWizardStateChange(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardStateChangeEventHandler value);

		/// <summary>
		/// Handled is passed by reference like Cancel, so the handler's value goes back to
		/// Publisher.
		/// </summary>
		void add_MailMergeDataSourceValidate(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeDataSourceValidateEventHandler value);

		void remove_MailMergeDataSourceValidate(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeDataSourceValidateEventHandler value);

		void add_MailMergeInsertBarcode(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeInsertBarcodeEventHandler value);

		void remove_MailMergeInsertBarcode(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeInsertBarcodeEventHandler value);

		void add_MailMergeRecipientListClose(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeRecipientListCloseEventHandler value);

		void remove_MailMergeRecipientListClose(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeRecipientListCloseEventHandler value);

		/// <summary>
		/// The string arrives by reference, so a handler can return a replacement for it.
		/// </summary>
		void add_MailMergeGenerateBarcode(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeGenerateBarcodeEventHandler value);

		void remove_MailMergeGenerateBarcode(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeGenerateBarcodeEventHandler value);

		void add_MailMergeWizardFollowUpCustom(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardFollowUpCustomEventHandler value);

		void remove_MailMergeWizardFollowUpCustom(Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardFollowUpCustomEventHandler value);

		void add_BeforePrint(Microsoft.Office.Interop.Publisher.ApplicationEvents_BeforePrintEventHandler value);

		void remove_BeforePrint(Microsoft.Office.Interop.Publisher.ApplicationEvents_BeforePrintEventHandler value);

		void add_AfterPrint(Microsoft.Office.Interop.Publisher.ApplicationEvents_AfterPrintEventHandler value);

		void remove_AfterPrint(Microsoft.Office.Interop.Publisher.ApplicationEvents_AfterPrintEventHandler value);

		/// <summary>
		/// ShowCatalogUI and HideCatalogUI carry no arguments, so on remove a handler is matched
		/// only by its target and method.
		/// </summary>
		void add_ShowCatalogUI(Microsoft.Office.Interop.Publisher.ApplicationEvents_ShowCatalogUIEventHandler value);

		void remove_ShowCatalogUI(Microsoft.Office.Interop.Publisher.ApplicationEvents_ShowCatalogUIEventHandler value);

		void add_HideCatalogUI(Microsoft.Office.Interop.Publisher.ApplicationEvents_HideCatalogUIEventHandler value);

		void remove_HideCatalogUI(Microsoft.Office.Interop.Publisher.ApplicationEvents_HideCatalogUIEventHandler value);
	}
}
