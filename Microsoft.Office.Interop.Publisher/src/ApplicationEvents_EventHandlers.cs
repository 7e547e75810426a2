namespace Microsoft.Office.Interop.Publisher
{
	// One delegate per event of ApplicationEvents, with that event's parameters; a ref parameter
	// lets the handler answer Publisher, for example by setting Cancel.

	public delegate void ApplicationEvents_WindowActivateEventHandler(object Wn);

	public delegate void ApplicationEvents_WindowDeactivateEventHandler(object Wn);

	public delegate void ApplicationEvents_WindowPageChangeEventHandler(object Vw);

	public delegate void ApplicationEvents_QuitEventHandler();

	public delegate void ApplicationEvents_NewDocumentEventHandler(object Doc);

	public delegate void ApplicationEvents_DocumentOpenEventHandler(object Doc);

	/// <summary>
	/// Each parameter list, ref modifiers included, matches the ApplicationEvents method of the
	/// same name.
	/// </summary>
	public delegate void ApplicationEvents_DocumentBeforeCloseEventHandler(object Doc, ref bool Cancel);

	public delegate void ApplicationEvents_MailMergeAfterMergeEventHandler(object Doc);

	public delegate void ApplicationEvents_MailMergeAfterRecordMergeEventHandler(object Doc);

	/// <summary>
	/// StartRecord and EndRecord come in only; Cancel is the value a handler sets to answer.
	/// </summary>
	public delegate void ApplicationEvents_MailMergeBeforeMergeEventHandler(object Doc, int StartRecord, int EndRecord, ref bool Cancel);

	public delegate void ApplicationEvents_MailMergeBeforeRecordMergeEventHandler(object Doc, ref bool Cancel);

	public delegate void ApplicationEvents_MailMergeDataSourceLoadEventHandler(object Doc);

	public delegate void ApplicationEvents_MailMergeWizardSendToCustomEventHandler(object Doc);

	public delegate void ApplicationEvents_MailMergeWizardStateChangeEventHandler(object Doc, int FromState);

	/// <summary>
	/// Handled and OkToInsert work like Cancel: the handler's assignment is what goes back.
	/// </summary>
	public delegate void ApplicationEvents_MailMergeDataSourceValidateEventHandler(object Doc, ref bool Handled);

	public delegate void ApplicationEvents_MailMergeInsertBarcodeEventHandler(object Doc, ref bool OkToInsert);

	public delegate void ApplicationEvents_MailMergeRecipientListCloseEventHandler(object Doc);

	/// <summary>
	/// bstrString is a string passed by reference, so assigning to it hands a new value back.
	/// </summary>
	public delegate void ApplicationEvents_MailMergeGenerateBarcodeEventHandler(object Doc, ref string bstrString);

	public delegate void ApplicationEvents_MailMergeWizardFollowUpCustomEventHandler(object Doc);

	public delegate void ApplicationEvents_BeforePrintEventHandler(object Doc, ref bool Cancel);

	public delegate void ApplicationEvents_AfterPrintEventHandler(object Doc);

	public delegate void ApplicationEvents_ShowCatalogUIEventHandler();

	public delegate void ApplicationEvents_HideCatalogUIEventHandler();
}
