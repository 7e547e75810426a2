namespace Microsoft.Office.Interop.Publisher
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// The sink that ApplicationEvents_EventProvider advises once per added handler. The provider
	/// sets m_dwCookie and exactly one delegate field; Publisher calls every event method on every
	/// sink, so each method runs its delegate only when that field is set.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class ApplicationEvents_SinkHelper : Microsoft.Office.Interop.Publisher.ApplicationEvents
	{
		/// <summary>
		/// The provider sets this cookie when it advises the sink; in the COM connection-point
		/// pattern, it is the value that unadvises this sink again.
		/// </summary>
		public int m_dwCookie;
		/// <summary>
		/// Each sink has only one of these fields set and the rest stay null. The null check in
		/// each method below is what stops a sink from raising an event it was not made for.
		/// </summary>
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowActivateEventHandler m_WindowActivateDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowDeactivateEventHandler m_WindowDeactivateDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_WindowPageChangeEventHandler m_WindowPageChangeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_QuitEventHandler m_QuitDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_NewDocumentEventHandler m_NewDocumentDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_DocumentOpenEventHandler m_DocumentOpenDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_DocumentBeforeCloseEventHandler m_DocumentBeforeCloseDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeAfterMergeEventHandler m_MailMergeAfterMergeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeAfterRecordMergeEventHandler m_MailMergeAfterRecordMergeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeBeforeMergeEventHandler m_MailMergeBeforeMergeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeBeforeRecordMergeEventHandler m_MailMergeBeforeRecordMergeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeDataSourceLoadEventHandler m_MailMergeDataSourceLoadDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardSendToCustomEventHandler m_MailMergeWizardSendToCustomDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardStateChangeEventHandler m_MailMergeWizardStateChangeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeDataSourceValidateEventHandler m_MailMergeDataSourceValidateDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeInsertBarcodeEventHandler m_MailMergeInsertBarcodeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeRecipientListCloseEventHandler m_MailMergeRecipientListCloseDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeGenerateBarcodeEventHandler m_MailMergeGenerateBarcodeDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_MailMergeWizardFollowUpCustomEventHandler m_MailMergeWizardFollowUpCustomDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_BeforePrintEventHandler m_BeforePrintDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_AfterPrintEventHandler m_AfterPrintDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_ShowCatalogUIEventHandler m_ShowCatalogUIDelegate;
		public Microsoft.Office.Interop.Publisher.ApplicationEvents_HideCatalogUIEventHandler m_HideCatalogUIDelegate;

		public void WindowActivate(object Wn)
		{
			// Nothing here catches an exception thrown by the handler, so it leaves this method
			// and goes back into Publisher's call.
			if (m_WindowActivateDelegate != null)
			{
				m_WindowActivateDelegate(Wn);
			}
		}

		public void WindowDeactivate(object Wn)
		{
			if (m_WindowDeactivateDelegate != null)
			{
				m_WindowDeactivateDelegate(Wn);
			}
		}

		public void WindowPageChange(object Vw)
		{
			if (m_WindowPageChangeDelegate != null)
			{
				m_WindowPageChangeDelegate(Vw);
			}
		}

		public void Quit()
		{
			if (m_QuitDelegate != null)
			{
				m_QuitDelegate();
			}
		}

		public void NewDocument(object Doc)
		{
			if (m_NewDocumentDelegate != null)
			{
				m_NewDocumentDelegate(Doc);
			}
		}

		public void DocumentOpen(object Doc)
		{
			if (m_DocumentOpenDelegate != null)
			{
				m_DocumentOpenDelegate(Doc);
			}
		}

		/// <summary>
		/// Cancel is passed by reference, so a handler that sets it to true returns that value to
		/// Publisher. With no handler it comes back unchanged.
		/// </summary>
		public void DocumentBeforeClose(object Doc, ref bool Cancel)
		{
			if (m_DocumentBeforeCloseDelegate != null)
			{
				m_DocumentBeforeCloseDelegate(Doc, ref Cancel);
			}
		}

		public void MailMergeAfterMerge(object Doc)
		{
			if (m_MailMergeAfterMergeDelegate != null)
			{
				m_MailMergeAfterMergeDelegate(Doc);
			}
		}

		public void MailMergeAfterRecordMerge(object Doc)
		{
			if (m_MailMergeAfterRecordMergeDelegate != null)
			{
				m_MailMergeAfterRecordMergeDelegate(Doc);
			}
		}

		/// <summary>
		/// StartRecord and EndRecord pass through untouched. Cancel behaves as in
		/// DocumentBeforeClose.
		/// </summary>
		public void MailMergeBeforeMerge(object Doc, int StartRecord, int EndRecord, ref bool Cancel)
		{
			if (m_MailMergeBeforeMergeDelegate != null)
			{
				m_MailMergeBeforeMergeDelegate(Doc, StartRecord, EndRecord, ref Cancel);
			}
		}

		public void MailMergeBeforeRecordMerge(object Doc, ref bool Cancel)
		{
			if (m_MailMergeBeforeRecordMergeDelegate != null)
			{
				m_MailMergeBeforeRecordMergeDelegate(Doc, ref Cancel);
			}
		}

		public void MailMergeDataSourceLoad(object Doc)
		{
			if (m_MailMergeDataSourceLoadDelegate != null)
			{
				m_MailMergeDataSourceLoadDelegate(Doc);
			}
		}

		public void MailMergeWizardSendToCustom(object Doc)
		{
			if (m_MailMergeWizardSendToCustomDelegate != null)
			{
				m_MailMergeWizardSendToCustomDelegate(Doc);
			}
		}

		public void MailMergeWizardStateChange(object Doc, int FromState)
		{
			if (m_MailMergeWizardStateChangeDelegate != null)
			{
				m_MailMergeWizardStateChangeDelegate(Doc, FromState);
			}
		}

		/// <summary>
		/// Handled is returned to Publisher as the handler leaves it, or unchanged when there is no
		/// handler.
		/// </summary>
		public void MailMergeDataSourceValidate(object Doc, ref bool Handled)
		{
			if (m_MailMergeDataSourceValidateDelegate != null)
			{
				m_MailMergeDataSourceValidateDelegate(Doc, ref Handled);
			}
		}

		/// <summary>
		/// OkToInsert is returned to Publisher as the handler leaves it, or unchanged when there is
		/// no handler.
		/// </summary>
		public void MailMergeInsertBarcode(object Doc, ref bool OkToInsert)
		{
			if (m_MailMergeInsertBarcodeDelegate != null)
			{
				m_MailMergeInsertBarcodeDelegate(Doc, ref OkToInsert);
			}
		}

		public void MailMergeRecipientListClose(object Doc)
		{
			if (m_MailMergeRecipientListCloseDelegate != null)
			{
				m_MailMergeRecipientListCloseDelegate(Doc);
			}
		}

		/// <summary>
		/// Publisher receives whatever string the handler assigns to bstrString. Without a handler,
		/// the string it passed in is returned.
		/// </summary>
		public void MailMergeGenerateBarcode(object Doc, ref string bstrString)
		{
			if (m_MailMergeGenerateBarcodeDelegate != null)
			{
				m_MailMergeGenerateBarcodeDelegate(Doc, ref bstrString);
			}
		}

		public void MailMergeWizardFollowUpCustom(object Doc)
		{
			if (m_MailMergeWizardFollowUpCustomDelegate != null)
			{
				m_MailMergeWizardFollowUpCustomDelegate(Doc);
			}
		}

		public void BeforePrint(object Doc, ref bool Cancel)
		{
			if (m_BeforePrintDelegate != null)
			{
				m_BeforePrintDelegate(Doc, ref Cancel);
			}
		}

		public void AfterPrint(object Doc)
		{
			if (m_AfterPrintDelegate != null)
			{
				m_AfterPrintDelegate(Doc);
			}
		}

		public void ShowCatalogUI()
		{
			if (m_ShowCatalogUIDelegate != null)
			{
				m_ShowCatalogUIDelegate();
			}
		}

		public void HideCatalogUI()
		{
			if (m_HideCatalogUIDelegate != null)
			{
				m_HideCatalogUIDelegate();
			}
		}
	}
}
