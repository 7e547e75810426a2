namespace Microsoft.Office.Interop.Publisher
{
	using System;
	using System.Collections;
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	/// <summary>
	/// Implements ApplicationEvents_Event over one shared connection point, with one
	/// ApplicationEvents_SinkHelper per added handler. Each helper gets its own Advise cookie and
	/// has exactly one of its delegate fields set. Every add and remove method works on the same
	/// list, so helpers for all events are mixed in it.
	/// </summary>
	internal sealed class ApplicationEvents_EventProvider : Microsoft.Office.Interop.Publisher.ApplicationEvents_Event, System.IDisposable
	{
		#region ' Implementation '

		/// <summary>
		/// Set only by the constructor and used only by Init to find the connection point.
		/// </summary>
		private IConnectionPointContainer m_ConnectionPointContainer;

		/// <summary>
		/// One helper per successful add, in the order added. It is null before the first add and
		/// again after the last remove.
		/// </summary>
		private System.Collections.ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Null means no connection is open. The add methods open one lazily, and the remove
		/// methods close it when the list empties.
		/// </summary>
		private IConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// Looks up the connection point for the source interface named by the GUID and starts an
		/// empty helper list. It is only called while m_ConnectionPoint is null, and by then
		/// m_aEventSinkHelpers is null too. Running it while helpers were listed would drop their
		/// cookies, and they could no longer be unadvised.
		/// </summary>
		private void Init()
		{
			IConnectionPoint tmp;
			// The Guid(byte[]) constructor needs exactly 16 bytes. FindConnectionPoint looks up by
			// this value, so it has to name the same source interface that
			// ApplicationEvents_SinkHelper is advised for.
			System.Guid tmpguid = new System.Guid(new byte[] { 0x40, 0x12, 0x2, 0, 0, 0, 0, 0, 0xc0, 0, 0, 0, 0, 0, 0, 0x46 });
			// IConnectionPointContainer from ComTypes turns a failing HRESULT into an exception.
			// In that case neither field is set, and the next add calls Init again.
			m_ConnectionPointContainer.FindConnectionPoint(ref tmpguid, out tmp);
			m_ConnectionPoint = tmp;
			// A fresh list goes with every newly found connection point, so cookies from a
			// released connection are never kept.
			m_aEventSinkHelpers = new ArrayList();
		}
		#endregion

		#region ' Implementation of IEvents '

		/// <summary>Adds an event handler for event WindowActivate</summary>
		public void add_WindowActivate(ApplicationEvents_WindowActivateEventHandler value)
		{
			// One lock on the instance serializes every add and remove, because they all share the
			// list and the connection point.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					// First handler of any event, or first after the connection was released.
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				// If Advise throws, no helper is listed. The connection point stays held with
				// whatever list it had, possibly empty, and remove then finds nothing to match.
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				// The cookie is what remove hands to Unadvise for this exact helper.
				tmpSinkHelper.m_dwCookie = tmpCookie;
				// Only this field is set, so the helper is matched by remove_WindowActivate and
				// skipped by every other remove method.
				tmpSinkHelper.m_WindowActivateDelegate = value;

				// Adding the same delegate twice makes two helpers, each with its own cookie.
				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event WindowActivate</summary>
		public void remove_WindowActivate(ApplicationEvents_WindowActivateEventHandler value)
		{
			// Same lock as the add methods, so a remove never sees a half-registered helper.
			lock (this)
			{
				// Null before any add or after the last removal. Removing then, or removing a
				// delegate never added, does nothing.
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					// This guard keeps the do-while from indexing into an empty list.
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							// The null test skips helpers that belong to other events.
							// Delegate.Equals compares target and method, so a separately created
							// delegate for the same method on the same object matches.
							if ((tmpSinkHelper.m_WindowActivateDelegate != null)
								&& (tmpSinkHelper.m_WindowActivateDelegate.Equals(value)))
							{
								// The entry comes off the list first, then its own cookie is
								// unadvised.
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								// tmpCount is the count before RemoveAt, so a value of 1 means the
								// list is now empty. The list holds helpers for every event, so
								// the connection is released only when the last handler of any
								// event goes. For example, with one WindowActivate and one Quit
								// handler the count is 2, so removing WindowActivate keeps the
								// connection; removing Quit afterwards sees 1 and releases it.
								if (tmpCount <= 1)
								{
									// Both fields are nulled together after the release. This
									// restores the starting state, in which both are null, so the
									// next add runs Init again and gets a fresh connection point
									// and list instead of touching the released one.
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								// Only the first matching helper is removed, so a delegate added
								// twice needs two removes. Stopping here also matters because
								// RemoveAt has shifted the later entries down and tmpCount no
								// longer matches the list.
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event WindowDeactivate</summary>
		public void add_WindowDeactivate(ApplicationEvents_WindowDeactivateEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_WindowDeactivateDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_WindowDeactivateDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event WindowDeactivate</summary>
		public void remove_WindowDeactivate(ApplicationEvents_WindowDeactivateEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_WindowDeactivateDelegate; the
			// connection closes only when no handler of any event remains.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_WindowDeactivateDelegate != null)
								&& (tmpSinkHelper.m_WindowDeactivateDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event WindowPageChange</summary>
		public void add_WindowPageChange(ApplicationEvents_WindowPageChangeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_WindowPageChangeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_WindowPageChangeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event WindowPageChange</summary>
		public void remove_WindowPageChange(ApplicationEvents_WindowPageChangeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_WindowPageChangeDelegate; the
			// first equal delegate in add order is the one removed.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_WindowPageChangeDelegate != null)
								&& (tmpSinkHelper.m_WindowPageChangeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event Quit</summary>
		public void add_Quit(ApplicationEvents_QuitEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only m_QuitDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_QuitDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event Quit</summary>
		public void remove_Quit(ApplicationEvents_QuitEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_QuitDelegate; helpers for other
			// events are skipped by the null test.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_QuitDelegate != null)
								&& (tmpSinkHelper.m_QuitDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event NewDocument</summary>
		public void add_NewDocument(ApplicationEvents_NewDocumentEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only m_NewDocumentDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_NewDocumentDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event NewDocument</summary>
		public void remove_NewDocument(ApplicationEvents_NewDocumentEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_NewDocumentDelegate; a delegate
			// added twice needs two removes.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_NewDocumentDelegate != null)
								&& (tmpSinkHelper.m_NewDocumentDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event DocumentOpen</summary>
		public void add_DocumentOpen(ApplicationEvents_DocumentOpenEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_DocumentOpenDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_DocumentOpenDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event DocumentOpen</summary>
		public void remove_DocumentOpen(ApplicationEvents_DocumentOpenEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_DocumentOpenDelegate; it does
			// nothing when the list is null.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_DocumentOpenDelegate != null)
								&& (tmpSinkHelper.m_DocumentOpenDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event DocumentBeforeClose</summary>
		public void add_DocumentBeforeClose(ApplicationEvents_DocumentBeforeCloseEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_DocumentBeforeCloseDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_DocumentBeforeCloseDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event DocumentBeforeClose</summary>
		public void remove_DocumentBeforeClose(ApplicationEvents_DocumentBeforeCloseEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_DocumentBeforeCloseDelegate; the
			// connection closes only when no handler of any event remains.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_DocumentBeforeCloseDelegate != null)
								&& (tmpSinkHelper.m_DocumentBeforeCloseDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeAfterMerge</summary>
		public void add_MailMergeAfterMerge(ApplicationEvents_MailMergeAfterMergeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeAfterMergeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeAfterMergeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeAfterMerge</summary>
		public void remove_MailMergeAfterMerge(ApplicationEvents_MailMergeAfterMergeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_MailMergeAfterMergeDelegate; the
			// first equal delegate in add order is the one removed.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeAfterMergeDelegate != null)
								&& (tmpSinkHelper.m_MailMergeAfterMergeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeAfterRecordMerge</summary>
		public void add_MailMergeAfterRecordMerge(ApplicationEvents_MailMergeAfterRecordMergeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeAfterRecordMergeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeAfterRecordMergeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeAfterRecordMerge</summary>
		public void remove_MailMergeAfterRecordMerge(ApplicationEvents_MailMergeAfterRecordMergeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_MailMergeAfterRecordMergeDelegate;
			// helpers for other events are skipped by the null test.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeAfterRecordMergeDelegate != null)
								&& (tmpSinkHelper.m_MailMergeAfterRecordMergeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeBeforeMerge</summary>
		public void add_MailMergeBeforeMerge(ApplicationEvents_MailMergeBeforeMergeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeBeforeMergeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeBeforeMergeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeBeforeMerge</summary>
		public void remove_MailMergeBeforeMerge(ApplicationEvents_MailMergeBeforeMergeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_MailMergeBeforeMergeDelegate; a
			// delegate added twice needs two removes.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeBeforeMergeDelegate != null)
								&& (tmpSinkHelper.m_MailMergeBeforeMergeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeBeforeRecordMerge</summary>
		public void add_MailMergeBeforeRecordMerge(ApplicationEvents_MailMergeBeforeRecordMergeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeBeforeRecordMergeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeBeforeRecordMergeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeBeforeRecordMerge</summary>
		public void remove_MailMergeBeforeRecordMerge(ApplicationEvents_MailMergeBeforeRecordMergeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on
			// m_MailMergeBeforeRecordMergeDelegate; it does nothing when the list is null.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeBeforeRecordMergeDelegate != null)
								&& (tmpSinkHelper.m_MailMergeBeforeRecordMergeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeDataSourceLoad</summary>
		public void add_MailMergeDataSourceLoad(ApplicationEvents_MailMergeDataSourceLoadEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeDataSourceLoadDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeDataSourceLoadDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeDataSourceLoad</summary>
		public void remove_MailMergeDataSourceLoad(ApplicationEvents_MailMergeDataSourceLoadEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_MailMergeDataSourceLoadDelegate;
			// the connection closes only when no handler of any event remains.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeDataSourceLoadDelegate != null)
								&& (tmpSinkHelper.m_MailMergeDataSourceLoadDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeWizardSendToCustom</summary>
		public void add_MailMergeWizardSendToCustom(ApplicationEvents_MailMergeWizardSendToCustomEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeWizardSendToCustomDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeWizardSendToCustomDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeWizardSendToCustom</summary>
		public void remove_MailMergeWizardSendToCustom(ApplicationEvents_MailMergeWizardSendToCustomEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on
			// m_MailMergeWizardSendToCustomDelegate; the first equal delegate in add order is the
			// one removed.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeWizardSendToCustomDelegate != null)
								&& (tmpSinkHelper.m_MailMergeWizardSendToCustomDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeWizardStateChange</summary>
		public void add_MailMergeWizardStateChange(ApplicationEvents_MailMergeWizardStateChangeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeWizardStateChangeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeWizardStateChangeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeWizardStateChange</summary>
		public void remove_MailMergeWizardStateChange(ApplicationEvents_MailMergeWizardStateChangeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on
			// m_MailMergeWizardStateChangeDelegate; helpers for other events are skipped by the
			// null test.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeWizardStateChangeDelegate != null)
								&& (tmpSinkHelper.m_MailMergeWizardStateChangeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeDataSourceValidate</summary>
		public void add_MailMergeDataSourceValidate(ApplicationEvents_MailMergeDataSourceValidateEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeDataSourceValidateDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeDataSourceValidateDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeDataSourceValidate</summary>
		public void remove_MailMergeDataSourceValidate(ApplicationEvents_MailMergeDataSourceValidateEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on
			// m_MailMergeDataSourceValidateDelegate; a delegate added twice needs two removes.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeDataSourceValidateDelegate != null)
								&& (tmpSinkHelper.m_MailMergeDataSourceValidateDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeInsertBarcode</summary>
		public void add_MailMergeInsertBarcode(ApplicationEvents_MailMergeInsertBarcodeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeInsertBarcodeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeInsertBarcodeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeInsertBarcode</summary>
		public void remove_MailMergeInsertBarcode(ApplicationEvents_MailMergeInsertBarcodeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_MailMergeInsertBarcodeDelegate; it
			// does nothing when the list is null.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeInsertBarcodeDelegate != null)
								&& (tmpSinkHelper.m_MailMergeInsertBarcodeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeRecipientListClose</summary>
		public void add_MailMergeRecipientListClose(ApplicationEvents_MailMergeRecipientListCloseEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeRecipientListCloseDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeRecipientListCloseDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeRecipientListClose</summary>
		public void remove_MailMergeRecipientListClose(ApplicationEvents_MailMergeRecipientListCloseEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on
			// m_MailMergeRecipientListCloseDelegate; the connection closes only when no handler of
			// any event remains.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeRecipientListCloseDelegate != null)
								&& (tmpSinkHelper.m_MailMergeRecipientListCloseDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeGenerateBarcode</summary>
		public void add_MailMergeGenerateBarcode(ApplicationEvents_MailMergeGenerateBarcodeEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeGenerateBarcodeDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeGenerateBarcodeDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeGenerateBarcode</summary>
		public void remove_MailMergeGenerateBarcode(ApplicationEvents_MailMergeGenerateBarcodeEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_MailMergeGenerateBarcodeDelegate;
			// the first equal delegate in add order is the one removed.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeGenerateBarcodeDelegate != null)
								&& (tmpSinkHelper.m_MailMergeGenerateBarcodeDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event MailMergeWizardFollowUpCustom</summary>
		public void add_MailMergeWizardFollowUpCustom(ApplicationEvents_MailMergeWizardFollowUpCustomEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_MailMergeWizardFollowUpCustomDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_MailMergeWizardFollowUpCustomDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event MailMergeWizardFollowUpCustom</summary>
		public void remove_MailMergeWizardFollowUpCustom(ApplicationEvents_MailMergeWizardFollowUpCustomEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on
			// m_MailMergeWizardFollowUpCustomDelegate; helpers for other events are skipped by the
			// null test.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_MailMergeWizardFollowUpCustomDelegate != null)
								&& (tmpSinkHelper.m_MailMergeWizardFollowUpCustomDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event BeforePrint</summary>
		public void add_BeforePrint(ApplicationEvents_BeforePrintEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only m_BeforePrintDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_BeforePrintDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event BeforePrint</summary>
		public void remove_BeforePrint(ApplicationEvents_BeforePrintEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_BeforePrintDelegate; a delegate
			// added twice needs two removes.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_BeforePrintDelegate != null)
								&& (tmpSinkHelper.m_BeforePrintDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event AfterPrint</summary>
		public void add_AfterPrint(ApplicationEvents_AfterPrintEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only m_AfterPrintDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_AfterPrintDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event AfterPrint</summary>
		public void remove_AfterPrint(ApplicationEvents_AfterPrintEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_AfterPrintDelegate; it does
			// nothing when the list is null.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_AfterPrintDelegate != null)
								&& (tmpSinkHelper.m_AfterPrintDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event ShowCatalogUI</summary>
		public void add_ShowCatalogUI(ApplicationEvents_ShowCatalogUIEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_ShowCatalogUIDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_ShowCatalogUIDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event ShowCatalogUI</summary>
		public void remove_ShowCatalogUI(ApplicationEvents_ShowCatalogUIEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_ShowCatalogUIDelegate; the
			// connection closes only when no handler of any event remains.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_ShowCatalogUIDelegate != null)
								&& (tmpSinkHelper.m_ShowCatalogUIDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}

		/// <summary>Adds an event handler for event HideCatalogUI</summary>
		public void add_HideCatalogUI(ApplicationEvents_HideCatalogUIEventHandler value)
		{
			// Same steps as add_WindowActivate; the new helper carries only
			// m_HideCatalogUIDelegate.
			lock (this)
			{
				Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
				int tmpCookie;

				// If the ConnectionPoint is null,
				// establish a connection between the EventSource and the COM client.
				if (m_ConnectionPoint == null)
				{
					Init();
				}

				// Create a SinkHelper, advise it on the ConnectionPoint and keep its cookie.
				tmpSinkHelper = new Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper();
				tmpCookie = 0;
				m_ConnectionPoint.Advise(tmpSinkHelper, out tmpCookie);

				tmpSinkHelper.m_dwCookie = tmpCookie;
				tmpSinkHelper.m_HideCatalogUIDelegate = value;

				m_aEventSinkHelpers.Add(tmpSinkHelper);
			}
		}

		/// <summary>Removes an event handler for event HideCatalogUI</summary>
		public void remove_HideCatalogUI(ApplicationEvents_HideCatalogUIEventHandler value)
		{
			// Same scan as remove_WindowActivate, matching on m_HideCatalogUIDelegate; the first
			// equal delegate in add order is the one removed.
			lock (this)
			{
				if (m_aEventSinkHelpers != null)
				{
					Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper;
					int tmpIndex, tmpCount;

					// If we have a callback registered for this event
					// remove it from our list.
					tmpCount = m_aEventSinkHelpers.Count;
					tmpIndex = 0;
					if (0 < tmpCount)
					{
						do
						{
							tmpSinkHelper = (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper)m_aEventSinkHelpers[tmpIndex];

							if ((tmpSinkHelper.m_HideCatalogUIDelegate != null)
								&& (tmpSinkHelper.m_HideCatalogUIDelegate.Equals(value)))
							{
								m_aEventSinkHelpers.RemoveAt(tmpIndex);
								m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
								if (tmpCount <= 1)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
									m_ConnectionPoint = null;
									m_aEventSinkHelpers = null;
								}
								break;
							}
							tmpIndex = (tmpIndex + 1);
						}
						while (tmpIndex < tmpCount);
					}
				}
			}
		}
		#endregion

		#region ' Construction and IDisposable '

		/// <summary>
		/// No connection is made here; the first add does that through Init.
		/// </summary>
		public ApplicationEvents_EventProvider(object objToConvert)
		{
			// The cast throws InvalidCastException if objToConvert does not implement
			// IConnectionPointContainer, so a bad source fails at construction rather than at the
			// first add.
			m_ConnectionPointContainer = (IConnectionPointContainer)objToConvert;
		}

		public void Dispose()
		{
			// Handlers still added are unadvised and the connection point is released, as the
			// remove methods do for the last one, so Publisher stops calling their sinks.
			lock (this)
			{
				if (m_ConnectionPoint != null)
				{
					foreach (Microsoft.Office.Interop.Publisher.ApplicationEvents_SinkHelper tmpSinkHelper in m_aEventSinkHelpers)
					{
						m_ConnectionPoint.Unadvise(tmpSinkHelper.m_dwCookie);
					}
					System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
			}
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}
}
