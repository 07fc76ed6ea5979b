/*
 * Finds peers on the local network that can serve cached download files or update messages, and
 * fetches file bytes or delivery packages from them, falling back to an HTTP range request for
 * file bytes when no peer has the file. Each discovery sends a broadcast request and registers a
 * response list under the request's transaction id in a shared static dictionary; the static
 * ResponseReceived handler appends matching replies while the discovering thread polls that list
 * under the same lock. The last peer that answered is kept and asked first before broadcasting
 * again. When mock servers have been registered, discovery uses them instead of the network, and
 * BroadcastClient must be set before any real discovery because every broadcast calls Send on it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;

using Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.Broadcast;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Xml;
using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific.SharedDownloads
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets callers in another application domain or process use
	/// an instance through a remoting proxy rather than a copy.
	/// </summary>
	public class CachedFileClientService : MarshalByRefObject
	{
		private static ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

		public static BroadcastClient BroadcastClient
		{
			get { return mBroadcastClient; }
			// Each non-null assignment attaches the static response handler to the new client;
			// assigning null only clears the reference.
			set 
			{
				mBroadcastClient = value;
				if (mBroadcastClient != null)
				{
					mBroadcastClient.ResponseReceived += mBroadcastClient_ResponseReceived;
				}
			}
		}
		private static BroadcastClient mBroadcastClient;

		/// <summary>
		/// Per-instance cache of the peer that last answered a discovery; set on a successful
		/// discovery and set to null when a call to it throws.
		/// </summary>
		private RemoteServerProxy mMostRecentlyUsedServer;

		/// <summary>
		/// Replies are kept only when their transaction id was registered by a discovery method;
		/// replies for unknown ids are dropped. The lock is shared with the polling loops that read
		/// these lists.
		/// </summary>
		private static void mBroadcastClient_ResponseReceived(object sender, ResponseReceivedEventArgs e)
		{
			lock (mReceivedMessages)
			{
				if (mReceivedMessages.ContainsKey(e.ResponseMessage.TransactionId))
				{
					sLog.Info("SHAREDDOWNLOADS: Got response from " + e.ResponseMessage.MachineName + " for " + e.ResponseMessage.TransactionId + " in response to " + e.RequestMessage.MessageId);
					List<BroadcastMessage> list = mReceivedMessages[e.ResponseMessage.TransactionId];
					list.Add(e.ResponseMessage);
				}
			}
		}

		internal CachedFileClientService()
		{}

		#region Helpers

		/// <summary>
		/// Always reports true after logging; the property is virtual, so a derived class can
		/// change the result.
		/// </summary>
		public virtual bool Available
		{
			get
			{
				sLog.Trace("SHAREDDOWNLOADS: CachedFileClientService is Available");
				return true;
			}
		}

		public static event EventHandler<SharedDownloadsSettingsUpdatedEventArgs> SharedDownloadsSettingUpdated;

		public void HandleSharedDownloadSettingChanged(string applicationId)
		{
			// Copying the delegate to a local means the null check and the invocation use the same
			// delegate, even if a subscriber detaches in between. With no subscribers, nothing is
			// raised or logged.
			EventHandler<SharedDownloadsSettingsUpdatedEventArgs> handler = SharedDownloadsSettingUpdated;
			if (handler != null)
			{
				sLog.Debug("SHAREDDOWNLOADS: Shared Downloads setting changed");
				handler(this, new SharedDownloadsSettingsUpdatedEventArgs(applicationId));
			}
		}

		public static event EventHandler<JobUpdatedEventArgs> JobUpdated;

		/// <summary>
		/// Same local-copy pattern as above; here a missing subscriber is logged as a warning
		/// instead of being ignored silently.
		/// </summary>
		private void RaiseJobUpdatedEvent(string esdJobId)
		{
			EventHandler<JobUpdatedEventArgs> handler = JobUpdated;
			if (handler != null)
			{
				sLog.Debug("SHAREDDOWNLOADS: Job Added");
				handler(this, new JobUpdatedEventArgs(esdJobId));
			}
			else
			{
				sLog.Warning("There is no JobUpdated handler");
			}
		}

		/// <summary>
		/// The job is stored first and the event is raised only after the store call returns, so
		/// listeners that react to JobUpdated can already read the job.
		/// </summary>
		public void AddJob(string esdJobId, string applicationId, string applicationPersistenceDirectory, int noProgressTimeoutInSeconds, DownloadMode downloadMode)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), esdJobId, applicationId, applicationPersistenceDirectory, noProgressTimeoutInSeconds, downloadMode);

			CachedFileTransferJobDataAccessor dataAccessor = new CachedFileTransferJobDataAccessor();
			dataAccessor.AddJob(esdJobId, applicationId, applicationPersistenceDirectory,
				noProgressTimeoutInSeconds, downloadMode);

			RaiseJobUpdatedEvent(esdJobId);
		}

		/// <summary>
		/// Three separate updates switch the job to shared downloads, set its timeout and reset it
		/// to Pending. If one of them throws, the earlier updates stay in place and no event is
		/// raised.
		/// </summary>
		public void PromoteExistingJob(string esdJobId, int noProgressTimeoutInSeconds)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), esdJobId, noProgressTimeoutInSeconds);

			CachedFileTransferJobDataAccessor dataAccessor = new CachedFileTransferJobDataAccessor();
			dataAccessor.UpdateDownloadMode(esdJobId, DownloadMode.SharedDownloads);
			dataAccessor.UpdateNoProgressTimeoutInSeconds(esdJobId, noProgressTimeoutInSeconds);
			dataAccessor.UpdateTransferStatus(esdJobId, TransferStatus.Pending);

			RaiseJobUpdatedEvent(esdJobId);
		}

		#endregion

		#region Internal Helpers (Served from within this server methods)

		/// <summary>
		/// Parameter checks run before the try block, so validation failures are not logged here. A
		/// local cache hit returns true without any LAN broadcast.
		/// </summary>
		public virtual bool CanTransfer(string applicationId, string appPersistenceStore, string dataXml)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), applicationId, appPersistenceStore, dataXml);

			ParamValidator.CheckIsNotNullOrEmptyString(applicationId,"applicationId");
			ParamValidator.CheckIsNotNullOrEmptyString(appPersistenceStore,"appPersistenceStore");
			ParamValidator.CheckIsNotNullOrEmptyString(dataXml,"dataXml");

			try
			{
				FileReferenceData data = (FileReferenceData)XmlSerializer.FromXml(new FileReferenceData(), dataXml);

				if (CanTransferLocally(data))
				{
					return true;
				}

				return CanTransferRemotely(applicationId, appPersistenceStore, data);
			} 
			catch (Exception ex)
			{
				sLog.Error("Couldn't determine if we could transfer", ex);

				throw;
			}
		}

		/// <summary>
		/// Determine if we can transfer locally
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public virtual bool CanTransferLocally(FileReferenceData data)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), data);

			ParamValidator.CheckIsNotNull(data,"data");
			
			try
			{
				// The cache reports a hit by returning a non-null path; null means the file is not
				// cached locally.
				GlobalFileCache cache = new GlobalFileCache();
				
				string file = cache.FindFile(data);
				
				bool response = (file != null);
				
				sLog.Debug("SHAREDDOWNLOADS: canTransferLocally = " + response);
				
				return response;
			}
			catch (Exception ex)
			{
				sLog.Error("SHAREDDOWNLOADS: Failed to check if we could transfer locally", ex);
				
				throw;
			}
		}

		/// <summary>
		/// Determine if we can transfer remotely
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public virtual bool CanTransferRemotely(string applicationId, string appPersistenceDirectory, FileReferenceData data)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), applicationId, appPersistenceDirectory, data);

			ParamValidator.CheckIsNotNullOrEmptyString(applicationId,"applicationId");
			ParamValidator.CheckIsNotNullOrEmptyString(appPersistenceDirectory,"appPersistenceDirectory");
			ParamValidator.CheckIsNotNull(data,"data");
			
			try
			{
				// When LAN communication is not allowed for the application, this returns false
				// without broadcasting, whereas GetBytes throws in the same case.
				if (!Utilities.IsClientLanCommunicationAllowed(applicationId))
				{
					return false;
				}

				// Discovery can block for about four seconds while it waits for replies, and a
				// successful result replaces the MRU server.
				RemoteServerProxy server = DiscoverFileServer(applicationId, data);

				if (server != null)
				{
					sLog.Debug("SHAREDDOWNLOADS: " + server.MachineName + " has " + data.LocalPath);
					return true;
				}
				
				sLog.Debug("SHAREDDOWNLOADS: Nobody has " + data.LocalPath);
				return false;
			}
			catch (Exception ex)
			{
				sLog.Error("SHAREDDOWNLOADS: Failed to check if we could transfer across the LAN", ex);
				
				throw;
			}
		}
		
		/// <summary>
		/// Get some bytes from a remote computer
		/// </summary>
		/// <param name="fileResourceXml">The file resource identification</param>
		/// <param name="index">The start position of the data that is requested</param>
		/// <param name="count">How many bytes are requested</param>
		/// <returns>The requested data bytes</returns>
		public virtual byte[] GetBytes(string applicationId, string fileResourceXml, int index, int count)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), applicationId, fileResourceXml, index, count);

			// Only the XML is checked for null here; applicationId goes straight to the LAN
			// permission check.
			ParamValidator.CheckIsNotNull(fileResourceXml,"fileResourceXml");
			
			if (!Utilities.IsClientLanCommunicationAllowed(applicationId))
			{
				sLog.Error("SHAREDDOWNLOADS: Client LAN Communication not allowed");
				throw new InvalidOperationException("The requested operation is not allowed");
			}
			
			sLog.Debug("SHAREDDOWNLOADS: Searching for server");

			FileResource fileResource = (FileResource)XmlSerializer.FromXml(new FileResource(), fileResourceXml);
			
			RemoteServerProxy server = DiscoverFileServer(applicationId, fileResource.FileReference);
			
			if (server != null)
			{
				string machineName = server.MachineName;

				sLog.Info("SHAREDDOWNLOADS: Getting bytes from " + machineName);
				// Only the file reference is serialized and sent to the peer, not the whole
				// resource with its remote path.
				byte[] bytes = server.GetBytes(XmlSerializer.ToXml(fileResource.FileReference), index, count);
				sLog.Info("SHAREDDOWNLOADS: Obtained " + bytes.Length + " bytes from " + machineName);

				return bytes;
			}
			
			sLog.Debug("SHAREDDOWNLOADS: There are no servers available with the file - obtaining directly from Internet");

			// No peer has the file, so the requested range is fetched directly from the file's
			// remote URL.
			System.Net.HttpWebRequest request=
				(System.Net.HttpWebRequest)System.Net.WebRequest.Create(fileResource.RemoteFilePath);
			int startPos=index;
			// The range end is inclusive. For example, index 1000 and count 500 give 1000 to 1499;
			// with a FileSize of 1200 the end is clamped to 1199, so only 200 bytes are requested.
			int endPos=index+count-1;
			if(endPos > fileResource.FileReference.FileSize-1)
			{
				endPos=(int)fileResource.FileReference.FileSize-1;
			}
			request.AddRange(startPos,endPos);

			sLog.Debug("SHAREDDOWNLOADS: Getting response stream");

			using (System.IO.Stream stream=request.GetResponse().GetResponseStream())
			{
				// The buffer starts at count bytes and grows if needed. Reading continues until
				// the stream ends, so the result can be shorter than count when the range was
				// clamped.
				using(System.IO.MemoryStream memory=new System.IO.MemoryStream(count))
				{
					int cnt;
					byte[] b=new byte[count];
				   
					sLog.Debug("SHAREDDOWNLOADS: Reading response stream");
					while((cnt=stream.Read(b,0,b.Length)) > 0)
					{
						memory.Write(b,0, cnt);
					}
					
					sLog.Debug("SHAREDDOWNLOADS: Returning response");
				   
					return memory.ToArray();
				}
			}
		}


		/// <summary>
		/// Get the delivery packages from a peer on the LAN
		/// </summary>
		/// <param name="applicationId"></param>
		/// <param name="uniqueIDs"></param>
		/// <param name="lastServerCheck"></param>
		/// <returns></returns>
		public DeliveryPackageData[] GetDeliveryPackages(string applicationId, string[] uniqueIDs, out DateTime? lastServerCheck)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), applicationId, uniqueIDs);

			try
			{
				if (!Utilities.IsClientLanCommunicationAllowed(applicationId))
				{
					sLog.Error("SHAREDDOWNLOADS: Client LAN Communication not allowed");
					throw new InvalidOperationException("The requested operation is not allowed");
				}
			
				sLog.Debug("SHAREDDOWNLOADS: Searching for server");

				// A null server leads to an empty array with lastServerCheck set to null, which is
				// how callers can tell that no peer was found.
				RemoteServerProxy server = DiscoverMessageServer(applicationId);
				if (server == null)
				{
					sLog.Debug("SHAREDDOWNLOADS: There are no servers available worth getting messages from");
					lastServerCheck = null;
					return new DeliveryPackageData[0];
				}

				string machineName = server.MachineName;

				sLog.Info("SHAREDDOWNLOADS: Obtaining updates from " + machineName);
				string[] deliveryPackagesXml = server.GetDeliveryPackages(applicationId, uniqueIDs, out lastServerCheck);
				sLog.Info("SHAREDDOWNLOADS: Obtained " + deliveryPackagesXml.Length + " updates");
				
				// A single template instance serves as the deserialization target type for every
				// element.
				DeliveryPackageData dummyData = new DeliveryPackageData();
				DeliveryPackageData[] deliveryPackages = new DeliveryPackageData[deliveryPackagesXml.Length];
				for (int i = 0; i < deliveryPackagesXml.Length; i++)
				{
					deliveryPackages[i] = (DeliveryPackageData)XmlSerializer.FromXml(dummyData, deliveryPackagesXml[i]);	
				}

				return deliveryPackages;
			} catch (Exception ex)
			{
				sLog.Error("Failed to GetDeliveryPackages across the LAN", ex);

				throw;
			} 
		}



		/// <summary>
		/// Discover the server whose messages are the most recent
		/// </summary>
		/// <param name="applicationId"></param>
		/// <returns></returns>
		private RemoteServerProxy DiscoverMessageServer(string applicationId)
		{
			// Any registered mock server bypasses the network entirely.
			if (mMockServers.Count > 0)
			{
				sLog.Debug("SHAREDDOWNLOADS: Returning mock server");
				return DiscoverMockMessageServer(applicationId);
			}
			
			// The request carries this client's own last server check, read from the application's
			// local data store.
			DiscoverSharedMessagesRequest request = GetMessage(applicationId);
			
			// See if the MRU server has a later version
			if (mMostRecentlyUsedServer != null)
			{
				try
				{
					sLog.Debug("SHAREDDOWNLOADS: Checking most recently used server");
					
					DateTime? mruServerCheck = mMostRecentlyUsedServer.GetLastServerCheck(applicationId);
					
					// The MRU server is used only if its check time is known and later than ours,
					// or ours is unknown. For example, ours at 10:00 and the MRU's at 11:00
					// selects the MRU; equal times fall through to a broadcast.
					if (mruServerCheck != null && 
						(request.LastServerCheck == null || request.LastServerCheck.Value < mruServerCheck.Value))
					{
						sLog.Debug("SHAREDDOWNLOADS: MRU server has checked more recently than us - just use that one");
						return mMostRecentlyUsedServer;
					}
					
					sLog.Debug("SHAREDDOWNLOADS: MRU server has NOT checked more recently than us - find another one");
				}
				catch (Exception ex)
				{
					// Any failure talking to the MRU server is treated as the server being gone;
					// discovery continues with a broadcast.
					sLog.Warning("SHAREDDOWNLOADS: Hmmm.. MRU server probably went away", ex);
				
					mMostRecentlyUsedServer = null;
				}
			}

			List<BroadcastMessage> responseList = new List<BroadcastMessage>();
			// The list is registered before Send so the handler can keep replies that arrive
			// immediately.
			lock (mReceivedMessages)
			{
				mReceivedMessages.Add(request.TransactionId, responseList);
			}
			
			sLog.Info("SHAREDDOWNLOADS: Sending udp request " + request.TransactionId);

			mBroadcastClient.Send(request);

			sLog.Info("SHAREDDOWNLOADS: Sent udp request " + request.TransactionId);
			
			// Polls at most three times, one second apart, so discovery waits about three seconds
			// in total when no usable reply arrives.
			for (int i = 0; i < 3; i++)
			{
				Thread.Sleep(1000);
				
				lock (mReceivedMessages)
				{
					if (responseList.Count == 0)
					{
						sLog.Debug("SHAREDDOWNLOADS: No messages received after try #" + (i+1));
						continue;
					}
					
					sLog.Debug("SHAREDDOWNLOADS: " + responseList.Count + " messages received.");

					
					DiscoverSharedMessagesResponse chosenResponse = null;
					
					// Keeps the reply with the latest LastServerCheck. A reply replaces the
					// current choice when the choice's time is null or not later than the reply's,
					// so ties go to the later reply, and a reply with a null time cannot displace
					// a choice that has a time. Each reply is cast to the messages-response type.
					foreach (DiscoverSharedMessagesResponse response in responseList)
					{
						if (chosenResponse != null && chosenResponse.LastServerCheck != null)
						{
							if (!(chosenResponse.LastServerCheck <= response.LastServerCheck))
							{
								continue;									// Ignore this item.
							}
						}

						chosenResponse = response;
					}

					try
					{
						RemoteServerProxy service;
						// The "MOCK" URL builds an in-process server whose check time is one hour
						// ahead, so it wins any comparison by check time.
						if (chosenResponse.ObjectUrl != "MOCK")
						{
							service = new RemoteServerProxy(chosenResponse.ObjectUrl);
						}
						else
						{
							RemoteServer mockServer = new RemoteServer();
							mockServer.mMockLastServerCheck = DateTime.Now.AddHours(1);
							service = new RemoteServerProxy(mockServer);
						}

						sLog.Debug("SHAREDDOWNLOADS: Connected to " + service.MachineName + " after " + i + " loops");
					
						mMostRecentlyUsedServer = service;
						return mMostRecentlyUsedServer;
					}
					catch (Exception ex)
					{
						sLog.Error("SHAREDDOWNLOADS: Error connecting to service hosted by " + chosenResponse.MachineName, ex);

						// The failed reply is removed and the next round sleeps again; if no
						// replies remain, that round finds the list empty and keeps waiting.
						responseList.Remove(chosenResponse);
						
						// Try again.
						continue;
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns the mock server with the latest non-null check time, ties going to the later one
		/// in the list, or null if none has a time.
		/// </summary>
		private RemoteServerProxy DiscoverMockMessageServer(string applicationId)
		{
			RemoteServerProxy returnValue = null;
			
			DateTime? bestCheck = null;
			
			foreach (RemoteServerProxy service in mMockServers)
			{
				if (bestCheck != null && !(bestCheck <= service.GetLastServerCheck(applicationId)))
				{
					continue;
				}
				
				if (service.GetLastServerCheck(applicationId) != null)
				{
					returnValue = service;
					bestCheck = service.GetLastServerCheck(applicationId);
				}
			}
					
			return returnValue;
		}


		/// <summary>
		/// Discover the file server with the file
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		private RemoteServerProxy DiscoverFileServer(string applicationId, FileReferenceData data)
		{
			if (mMockServers.Count > 0)
			{
				sLog.Debug("SHAREDDOWNLOADS: Returning mock server");
				return DiscoverMockFileServer(data);
			}
			
			// See if the MRU server has it 
			if (mMostRecentlyUsedServer != null)
			{
				try
				{
					sLog.Debug("SHAREDDOWNLOADS: Checking most recently used server");
					
					// The MRU server is asked with the serialized file reference, the same form
					// that is sent in broadcast requests.
					string xml = XmlSerializer.ToXml(data);
					
					if (mMostRecentlyUsedServer.IsPresent(xml))
					{
						sLog.Debug("SHAREDDOWNLOADS: Yay, MRU server has the file!");
						return mMostRecentlyUsedServer;
					}
					
					sLog.Debug("SHAREDDOWNLOADS: Dang, MRU server doesn't have the file");
				}
				catch (Exception ex)
				{
					sLog.Warning("SHAREDDOWNLOADS: Hmmm.. MRU server probably went away", ex);

					mMostRecentlyUsedServer = null;
				}
			}

			DiscoverSharedFileRequest request = new DiscoverSharedFileRequest(applicationId, data);
			
			List<BroadcastMessage> responseList = new List<BroadcastMessage>();
			lock (mReceivedMessages)
			{
				mReceivedMessages.Add(request.TransactionId, responseList);
			}
			
			sLog.Debug("SHAREDDOWNLOADS: Sending udp request " + request.TransactionId);

			mBroadcastClient.Send(request);

			sLog.Debug("SHAREDDOWNLOADS: Sent udp request " + request.TransactionId);
			
			// After a one-second initial wait, up to 30 polls run 100 ms apart, for roughly four
			// seconds at most.
			Thread.Sleep(1000);
			
			for (int i = 0; i < 30; i++)
			{
				lock (mReceivedMessages)
				{
					if (responseList.Count != 0)
					{
						// Only the most recently added reply is tried. An unavailable reply is not
						// removed, and the continue skips the 100 ms sleep, so the next pass
						// checks it again at once.
						DiscoverSharedFileResponse response = (DiscoverSharedFileResponse)responseList[responseList.Count - 1];
						
						RemoteServerProxy service = new RemoteServerProxy(response.ObjectUrl);
						
						if (!service.Available)
						{
							sLog.Warning(response.ObjectUrl + " isn't available");
							continue;
						}

						sLog.Debug("SHAREDDOWNLOADS: Connected to " + service.MachineName + " after " + i + " loops");
						
						mMostRecentlyUsedServer = service;
						return mMostRecentlyUsedServer;
					}
				}

				Thread.Sleep(100);
			}
			
			return null;
		}

		
		
		/// <summary>
		/// Returns the first mock server in registration order that reports the file present, or
		/// null.
		/// </summary>
		private static RemoteServerProxy DiscoverMockFileServer(FileReferenceData data)
		{
			string xml = XmlSerializer.ToXml(data);

			foreach(RemoteServerProxy mockServer in mMockServers)
			{
				if (mockServer.IsPresent(xml))
				{
					return mockServer;
				}
			}

			return null;
		}

		#endregion


		#region Remote Availability Test Helpers

		public List<string> DiscoverPeers(string applicationId)
		{
			sLog.Method(MethodBase.GetCurrentMethod(), applicationId);

			ParamValidator.CheckIsNotNull(applicationId, "applicationId" );

			List<string> returnValue = new List<string>();
			
			if (mMockServers.Count > 0)
			{
				sLog.Debug("SHAREDDOWNLOADS: Returning mock server");

				foreach (RemoteServerProxy mockServer in mMockServers) 
				{
					returnValue.Add(mockServer.MachineName + ":1.0.0.0");
				}
				
				return returnValue;
			}
			
			DiscoverSharedDownloadsServerRequest request = new DiscoverSharedDownloadsServerRequest(applicationId);
			
			List<BroadcastMessage> responseList = new List<BroadcastMessage>();
			lock (mReceivedMessages)
			{
				mReceivedMessages.Add(request.TransactionId, responseList);
			}
			
			sLog.Debug("SHAREDDOWNLOADS: Sending udp request " + request.TransactionId);

			mBroadcastClient.Send(request);

			sLog.Debug("SHAREDDOWNLOADS: Sent udp request " + request.TransactionId);
			
			// Unlike the other discovery methods, this waits a fixed three seconds and then
			// collects every reply instead of stopping at the first one.
			Thread.Sleep(3000);
			
			lock (mReceivedMessages)
			{
				if (responseList.Count > 0)
				{
					foreach (BroadcastMessage response in responseList)
					{
						returnValue.Add(response.MachineName + ":" + response.AssemblyVersion);
					}
				}
			}
			
			return returnValue;
		}

		#endregion

		#region Setting up

		private static DiscoverSharedMessagesRequest GetMessage(string applicationId)
		{
			// Looks up the application's last server check in its own data directory, and that
			// value becomes the request's LastServerCheck.
			string dataDirectory = ClientDirectoryUtilities.FindApplicationDataDirectory(applicationId);
			DeliveryTargetBaseDataAccessor svc = new DeliveryTargetBaseDataAccessor(dataDirectory );
			
			DateTime? lastServerCheck = svc.GetLastServerCheck(applicationId);

			DiscoverSharedMessagesRequest request = new DiscoverSharedMessagesRequest(
				applicationId,
				lastServerCheck);
			return request;
		}


		/// <summary>
		/// Replaces all mock servers with the given one. Passing null empties the list, which
		/// returns every discovery method to the real network.
		/// </summary>
		internal void BypassServerRemoting(RemoteServer service)
		{
			mMockServers.Clear();

			if (service != null)
			{
				mMockServers.Add(new RemoteServerProxy(service));
			}
		}

		/// <summary>
		/// Appends to the list without clearing it, so several mocks can compete in the mock
		/// discovery methods.
		/// </summary>
		internal void AddMockServer(RemoteServer service)
		{
			mMockServers.Add(new RemoteServerProxy(service));
		}

		/// <summary>
		/// Static and shared by all instances and by the static handler; the dictionary itself
		/// serves as the lock for every read and write of it and its lists.
		/// </summary>
		private static Dictionary<string, List<BroadcastMessage>> mReceivedMessages = new Dictionary<string, List<BroadcastMessage>>();
		
		/// <summary>
		/// Static, so mocks registered through one instance affect discovery on every instance.
		/// </summary>
		private static List<RemoteServerProxy> mMockServers = new List<RemoteServerProxy>();
		#endregion
	}
}
