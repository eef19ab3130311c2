/*
 * Runs a render server for web pages. A named pipe server takes job requests from clients, a
 * polling loop starts each queued job, and the rendering is handed to ThreadManager.OnUi and
 * finally to WebShot.RunAll. Init sets everything up in a fixed order: settings, web core,
 * proxies, logging, then a dispatcher synchronization context for the main thread, the pipe
 * handlers, and finally the server and the health check. Init then pumps the dispatcher until
 * HandleJobs shuts it down. RequestJob messages flow from the pipe handler into Queue, and from
 * there into HandleJobs, ProcessJob and ProcessJobAwe. Each result goes back to the clients as a
 * JobComplete message, while _jobcount and WebCoreManager.Work, guarded by JobLock, track how many
 * jobs are outstanding.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using dalvilio.Extern.Communication;
using dalvilio.IOEx.IP;
using dalvilio.Objects;
using dalvilio.Settings.Configuration;
using dalvilio.webshot.IPC;
using NamedPipeWrapper;
using NLog;
using Size = System.Windows.Size;

namespace dalvilio.webshot {

	/// <summary>
	/// GuidAttribute gives the class a fixed identity for COM interop, so the value must stay the
	/// same as long as anything refers to it.
	/// </summary>
	[Guid("EE11797E-2437-4677-BB78-2F0B3BA76A94")]
	public class Program
	{
		/// <summary>
		/// NLog names this logger after the declaring class, so every entry below can be filtered
		/// by that class name.
		/// </summary>
		static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Cleared only by a Close command. Once false, the job loop exits and does not restart.
		/// </summary>
		static bool _run = true;
		/// <summary>
		/// The server object is created as soon as the class is initialized, but it accepts
		/// connections only after Start is called in Init. The same name is given to the health
		/// check below.
		/// </summary>
		private static NamedPipeServer<WebShotMessage> _server = new NamedPipeServer<WebShotMessage>("dalvilio.webshot");
		/// <summary>
		/// The health check shares the pipe server's name. It is started right after the server in
		/// Init and stopped right after it in the finally block.
		/// </summary>
		private static HealthCheck _hc = new HealthCheck("dalvilio.webshot", 30d);

		/// <summary>
		/// This flag stays false until Init has started the server and the health check. Until
		/// then, ProcessJob hands nothing to ProcessJobAwe.
		/// </summary>
		private static bool _isAwe = false;
		/// <summary>
		/// Filled by pipe handler threads and drained by the HandleJobs loop, which is why it is a
		/// concurrent queue.
		/// </summary>
		private static readonly ConcurrentQueue<WebShotMessage> Queue = new ConcurrentQueue<WebShotMessage>();

		/// <summary>
		/// Changed from both the HandleJobs thread and job continuations, under JobLock together
		/// with WebCoreManager.Work. Read it only as a count of outstanding jobs.
		/// </summary>
		private static int _jobcount;

		/// <summary>
		/// Guards _jobcount and WebCoreManager.Work
		/// </summary>
		private static readonly object JobLock = new object();

		/// <summary>
		/// WPF requires a single-threaded apartment on the thread that owns the dispatcher, and
		/// that thread here is the main thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
        {
		    // Main returns only when Init returns. Init in turn blocks in WaiterNonBlocking.Run
		    // until HandleJobs shuts the dispatcher down, or until a setup step throws.
		    Init();
        }

		/// <summary>
		/// Init does all setup on the calling thread, then starts HandleJobs through ThreadManager
		/// and pumps this thread's dispatcher. The dispatcher must run on this same thread, because
		/// the synchronization context and the scheduler handed to ThreadManager are both bound to
		/// it.
		/// </summary>
		public static void Init(bool selfrun = true)
        {
	        // An exception from any setup step skips the remaining steps and lands in the catch
	        // below. The finally block then still stops the pipe server and the health check.
	        try
	        {
		        // Settings are loaded from the "dalvilio" folder under the user's local
		        // application data, before the web core reads WebUpdateTime and WebCSS from them.
		        Config<PlayerConfig>.Settings.Load(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dalvilio"));
		        // The web core is set up right after the settings load and before the proxies,
		        // logging and the dispatcher context.
		        WebCoreManager.InitCore();
		        // Proxy settings are loaded after the web core. This puts them ahead of every
		        // render, because rendering only starts once HandleJobs runs later in Init.
		        ProxyManager.Instance.Load();
		        // Logging is configured only at this point. Any entry written by the three steps
		        // above goes through whatever NLog configuration was active before this call.
		        NlogUtil.SetNlog();
		        // WPF dispatcher objects need a synchronization context on this thread.
		        // TaskScheduler.FromCurrentSynchronizationContext on the next line throws
		        // InvalidOperationException when none is set, so this line must come first.
		        SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher));
		        // ThreadManager is handed a scheduler bound to this thread's dispatcher. Work it
		        // runs through that scheduler is queued back onto this thread.
		        ThreadManager.Init(TaskScheduler.FromCurrentSynchronizationContext());
		        // The name makes this dispatcher thread recognisable in log output and in the
		        // debugger. In .NET Framework, setting Thread.Name a second time throws
		        // InvalidOperationException.
		        Thread.CurrentThread.Name = "DSB2.Webshot.Main";

		        // All handlers are attached before Start, so no connection or message can arrive
		        // unhandled.
		        _server.ClientConnected += connection => ClassLogger.Info("Client {0} connected", connection.Id);

		        // The connection handlers only write log entries. Keeping per-client state is not
		        // needed, because replies go to every client through PushMessage.
		        _server.ClientDisconnected += connection => ClassLogger.Info("Client {0} disconnected", connection.Id);

		        // Pipe errors are only logged, at Info level. Nothing here stops the server or
		        // rethrows the error.
		        _server.Error += exception => ClassLogger.Info(exception, "Error in IPC");
		        // Pipe messages arrive on threads owned by the pipe library. This handler only
		        // queues the request or flips the flag, and the rendering happens in HandleJobs.
		        _server.ClientMessage += (connection, message) =>
		        {
			        // This entry is written for every incoming message, including JobComplete and
			        // Close. It therefore counts messages, not jobs.
			        ClassLogger.Info("New Message");
			        // Exactly three commands are handled. Each one either queues, ignores, or
			        // clears _run, so the handler returns quickly no matter what the message asks
			        // for.
			        switch (message.Command)
			        {
				        // Requests are queued rather than rendered here, so a slow render never
				        // holds up the pipe connection.
				        case WebShotMessage.Commands.RequestJob:
					        // The whole message is queued, and HandleJobs later passes only its
					        // RenderJob on to ProcessJob.
					        Queue.Enqueue(message);
					        break;
				        // JobComplete is the reply type this process sends itself. Receiving it
				        // has no effect.
				        case WebShotMessage.Commands.JobComplete:
					        // Ignoring JobComplete keeps a client's echo of a reply from being
					        // treated as a new request.
					        break;
				        // Close only stops the HandleJobs loop. Jobs already started still run to
				        // completion and send their replies.
				        case WebShotMessage.Commands.Close:
					        // A Close sent while requests are still in Queue can end the loop
					        // before those requests are dequeued. HandleJobs only drains the queue
					        // on a pass where _run is still true.
					        _run = false;
					        // Close affects only the loop flag. The pipe server keeps accepting
					        // messages until Init's finally block stops it.
					        break;
				        // Any value outside the three known commands reaches this branch.
				        default:
					        // A command outside the known set throws inside the message handler,
					        // and the request is not queued.
					        throw new ArgumentOutOfRangeException();
			        }
		        };

		        // Start is called only after all four handlers are attached. From here on, pipe
		        // threads may call the ClientMessage handler at any time.
		        _server.Start();
		        // The start message is logged at Warn level, so it still appears when the active
		        // log level leaves out Info entries.
		        ClassLogger.Warn("Server gestartet");
		        // The health check starts after the pipe server is already listening.
		        _hc.StartService();
		        // ProcessJob only starts rendering while this flag is true. It must be set before
		        // HandleJobs starts, or requested jobs would never complete.
		        _isAwe = true;

		        // This Warn entry marks the end of setup: server, health check and render flag are
		        // all in place.
		        ClassLogger.Warn("WebShot gestartet");

		        // HandleJobs loops and sleeps, so Execute has to return without running it to its
		        // end on this thread. Otherwise the dispatcher on the next line would never run,
		        // and the render callbacks would never be pumped.
		        ThreadManager.Execute(HandleJobs);
		        // Init stays here until this call returns. Only then does the finally block shut
		        // the pipe server and health check down.
		        WaiterNonBlocking.Run();
	        }
	        catch (Exception e)
	        {
		        // The exception is logged and swallowed, so Main returns normally and the process
		        // exits after the finally block.
		        ClassLogger.Warn(e);
	        }
	        finally
	        {
		        // The finally block runs on a normal return and after a logged exception alike.
		        // The pipe server and health check are stopped in both cases.
		        _server.Stop();
		        // The fields are nulled after stopping, so Init can run only once per process.
		        _server = null;
		        // The health check is stopped after the pipe server, the reverse of the order in
		        // which they were started.
		        _hc.StopService();
		        // After this line, both fields are null. A second Init call would therefore throw
		        // when it touches _server or _hc.
		        _hc = null;
	        }
        }

		/// <summary>
		/// Polls the queue every 500 ms until a Close command clears _run. Each dequeued request is
		/// started without waiting for the previous one, so several jobs can be in flight at once.
		/// </summary>
		private static void HandleJobs()
		{
			// _run is read once per pass. A Close that arrives while the inner loop is draining
			// takes effect only after that drain and the following 500 ms sleep.
			while (_run)
			{
				// The queue is drained completely before the next sleep, so a burst of requests
				// starts without a 500 ms pause between them.
				while (Queue.Count > 0)
				{
					// TryDequeue can still fail after a positive Count check. In that case the
					// loop simply checks the count again.
					if (Queue.TryDequeue(out var request))
					{
						// Work stays true while _jobcount, the number of started but unfinished
						// jobs, is above zero. For example, three jobs started and two finished
						// leaves 1, and Work stays true.
						lock (JobLock)
						{
							// Work is set before the counter is raised, both under JobLock. The
							// job continuation can then never see a count of zero while Work is
							// still being switched on.
							WebCoreManager.Work = true;
							// The count rises here, before ProcessJob is called. The matching
							// decrement happens in the second continuation, which runs after the
							// reply has been pushed.
							_jobcount++;
						}
						// The first continuation sends the reply and the second one does the
						// cleanup. Chaining them this way means the count only drops once the
						// reply is on its way. Both continuations depend on the task from
						// ProcessJob completing.
						ProcessJob(request.RenderJob)
							.ContinueWith((task) =>
							{
								// task.Result rethrows a render failure wrapped in an
								// AggregateException. The catch logs it, so the second
								// continuation still runs and the job count is still decremented.
								try
								{
									// If ProcessJob returned a faulted task, Result throws an
									// AggregateException here. No reply is sent for that job.
									var job = task.Result;
									// If the returned job's PageImages were null, Count would
									// throw here. The catch below would then log it, and no reply
									// would be sent for that job.
									ClassLogger.Info("Send back {0} pages", job.PageImages.Count);
									// The finished job goes back through the same pipe server as a
									// JobComplete message. PushMessage sends it to every connected
									// client, not only to the one that asked.
									_server.PushMessage(new WebShotMessage { Command = WebShotMessage.Commands.JobComplete, RenderJob = job });
								}
								catch (Exception e)
								{
									// A failed reply is logged at Warn level. The client that
									// asked gets no JobComplete for that job.
									ClassLogger.Warn(e);
								}
							})
							.ContinueWith((task) =>
							{
								// A collection is forced after each job, so the memory held by its
								// page images is reclaimed before the next one.
								GC.Collect();
								// The decrement takes the same lock as the increment in the loop
								// above, so Work and the count change together.
								lock (JobLock)
								{
									// Example: with two jobs outstanding, the first to finish
									// leaves 1 and Work stays true. The second leaves 0, which
									// clears Work.
									_jobcount--;
									// The count is clamped to zero so it can never stay negative. Work
									// is only cleared when no job remains outstanding.
									if (_jobcount <= 0)
									{
										// Work is cleared only in this branch and after the loop
										// has ended.
										WebCoreManager.Work = false;
										// Setting zero here turns any value below zero back into
										// zero. The next increment then starts again from 1.
										_jobcount = 0;
									}
								}
							});
					}
				}

				// When the queue is empty, a new request waits at most about 500 ms before it is
				// dequeued.
				Thread.Sleep(500);
			}

			// Once the loop has ended, Work is cleared even if jobs are still finishing.
			WebCoreManager.Work = false;
			// The jobs already started send their replies; then the wait in Init ends.
			while (_jobcount > 0) Thread.Sleep(500);
			// Dispatcher.CurrentDispatcher belongs to whichever thread runs this callback.
			// Shutting it down ends Dispatcher.Run in Init, whose finally block then stops the
			// server. This only happens after the wait above, so every reply has already been
			// pushed while _server was still set.
			ThreadManager.OnUi(() => Dispatcher.CurrentDispatcher.InvokeShutdown());
		}

		/// <summary>
		/// Returns a task that completes with the rendered job. The render itself is started on the
		/// UI thread through ThreadManager.OnUi. If an exception is thrown while scheduling, the
		/// method logs it and returns a faulted task.
		/// </summary>
		public static Task<Job> ProcessJob(Job job)
		{
			// The completion source decouples the caller from the render. Its task is returned
			// immediately and completed later by the continuation on ProcessJobAwe's task.
			var tcs = new TaskCompletionSource<Job>();
			// This try only covers the code that schedules the work. Exceptions thrown inside the
			// OnUi callback are not caught here.
			try
			{
				// A null job throws NullReferenceException on this line. The catch below turns
				// that into a faulted task, and no render is scheduled.
				ClassLogger.Info("New Job {0}", job.ID);

				// ReSharper disable once AsyncConverter.AsyncAwaitMayBeElidedHighlighting
				ThreadManager.OnUi(() =>
				{
					// When this flag is false, nothing sets the result and the returned task never
					// completes.
					if (_isAwe)
					{
						// ProcessJobAwe itself queues the render through OnUi again. The render
						// therefore runs in a second OnUi callback, after the one that is running
						// this line.
						ProcessJobAwe(job).ContinueWith(task =>
						{
							// SetResult is the only way this completion source gets a result on
							// the success path. Each job's render completes it at most once.
							try
							{
								// If the render task faulted, task.Result throws here. The
								// exception is only logged, and the task returned to the caller
								// stays incomplete.
								tcs.SetResult(task.Result);
							}
							catch (Exception e)
							{
								// Whatever this catch logs, the task returned by ProcessJob is not
								// completed by it.
								ClassLogger.Warn(e);
							}
						});
					}
				});

				// The task is returned before the render has run. Callers must wait on it or
				// attach continuations, as HandleJobs does.
				return tcs.Task;
			}
			catch (Exception ex)
			{
				// Only failures while scheduling the work reach this catch, for example a null job
				// or an exception thrown by OnUi itself.
				ClassLogger.Warn(ex);
				// Faulting the task lets HandleJobs' first continuation log the error through
				// task.Result. The second continuation still decrements the job count.
				tcs.SetException(ex);
				// The same task object is returned as on the success path. The caller cannot tell
				// the two paths apart until the task completes.
				return tcs.Task;
			}
		}

		/// <summary>
		/// WebShot.RunAll is called on the UI thread, and its result completes the returned task.
		/// </summary>
		private static Task<Job> ProcessJobAwe(Job job)
		{
			// Every path inside the OnUi callback calls SetResult, either with the render result
			// or with the input job. This task therefore never faults, and it completes whenever
			// the callback runs.
			var tcs = new TaskCompletionSource<Job>();

			// WebShot.RunAll runs inside this callback, so its result is set synchronously as soon
			// as the callback executes.
			ThreadManager.OnUi(() =>
			{
				// The try covers only the RunAll call. A second SetResult on the same source would
				// throw, but each path here calls it exactly once.
				try
				{
					// The job returned by RunAll becomes the task result. ProcessJob then passes
					// it on, and HandleJobs sends it back.
					tcs.SetResult(WebShot.RunAll(job));
				}
				catch (Exception ex)
				{
					// The render error is logged at Warn level, and then the job falls through to
					// the normal completion path.
					ClassLogger.Warn(ex);
					// If rendering throws, the task still completes, with the unchanged input job.
					// The caller therefore still sends a JobComplete reply, carrying whatever page
					// images the job already held.
					tcs.SetResult(job);
				}
			});

			// As in ProcessJob, the task is returned before the render runs.
			return tcs.Task;
		}

		/// <summary>
		/// Test helper. It sends a 1920x1080 job with many pages through Client.Instance to a
		/// running webshot server and logs how many images come back.
		/// </summary>
		private static void TestJob()
		{
			// WebSource uses a collection initializer without new, so the Uris are added to the
			// list that Job already holds. This only works if Job creates that list itself.
			var data = new Job
			{
				StartSize = new Size(1920, 1080),
				HorizontalSizing = SizingSettings.All,
				VerticalSizing = SizingSettings.All,
				IsTransparent = false,
				SavePng = true,
				SavePngPath = @"C:\Temp\WebShot",
				WebSource =
				{
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1C3EFE81-081A-479D-8260-8E3F0698A078/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3FD3346D-75AE-453C-A047-5EFF0FF5D3C2/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/251FF339-BD8A-46D7-8417-7F1A3ABC47C7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/8FB1318C-A309-416E-8EA7-E1AEC19056A7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/300A6A5F-56DB-4523-A54C-F68DEC264092/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5BD9991A-533D-435B-AAD2-3578823B33F1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/7C2CFAA9-10BF-4186-8EF9-B3D78DB52284/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/7C33E435-2413-41E2-9BF8-2C3022043E69/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/439CAE44-1E4C-411B-87D9-4095AF9C8B83/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/733042A8-54FC-4014-A79F-8BC5B5B4DEB1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CD459D04-1519-449F-AA6E-1A221F86FA6E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/39AD4C15-3F48-4DF4-B6E7-229A1597D95C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/05DACB34-F105-4DF0-96F2-1E3B4FAF225E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/2351A4C7-FCB7-4316-B111-99635FBE029E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/EC6D53E0-8065-4605-9347-5E06BECBBED3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1409E3ED-6374-450F-9635-18B517CB9875/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D6CA6FE1-AFE7-4816-ADAF-B677619AFDA3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6A97D550-83EA-460A-AC5E-CD3AE05B3E3E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CF2535B8-46DD-4EBB-8176-662C123C80B4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/9FEC06C5-AA28-4CDF-8006-CC12ABBAEC05/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/DE0BAFFC-504D-488A-B3DF-222C85A38D50/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/599D722A-4BDC-4EAA-BAC4-769A34E4ECFE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F982D1DF-DB8E-4E42-8E92-6D2182BA6F44/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6B9C0AC6-A1CA-410D-AD3D-C6115539D551/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5B905E23-09FE-404B-BDC3-610E29D99B48/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B8BF0AF4-E2CD-4765-8CF6-9E08404DE7D4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4D146126-A028-48FE-B1CF-B0475E2ABAE3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/AA030921-F1E6-491E-81FC-C51270EF391E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B2FE51A4-74B0-4CDB-AD74-AAC3E60A3E42/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F4A4A397-5F08-45C4-BB2F-5B187FA649B3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6471CFD9-2C9F-48D8-8E64-85B1798CC12F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/920AF4B8-2C7A-49DB-B36C-179F54ABE615/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CFDE67BB-86E3-43ED-B0B2-4E17AE223AA4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0BF40EF7-AEE3-42DC-AAEC-C0D65BB847A3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/65F362A1-CFFB-40E5-A318-9A706BE2AD4B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C22CF70B-5B1F-47BA-AC0E-C89ECF2262E9/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/79EEEC6C-CD30-4E49-A1BE-B303E283E12D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/9BC0D1B6-7F15-44CA-A26A-BE5D0F95215C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/88848812-D44C-48E0-A50F-397DFB4691A8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D69BC4DA-66F2-4ECD-AFF2-F384A13CE561/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D68854AA-DB7C-4550-8B16-1C51512A6941/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4FE6D85E-3A85-486A-B075-1E5CCFB1B70E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CAED5B83-B9E5-4EC2-AE7D-8CDA30485F85/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B8D3BC09-5A45-43B9-BC2D-A305A9CD5F07/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/FEC10AE6-A5B0-4851-81CF-A972AC951E28/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1809C036-2AB4-4A71-B544-B4E46ACE213A/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/39B33DA4-32A0-48E2-B41B-FA3163765830/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/7DBD443E-3A6A-40F3-9864-4582CC602CEA/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C2E4EA48-598F-442A-B22B-C3655B27C356/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F16338EB-AC36-4172-A1A6-4608B5DDDF42/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/42BA5B1E-9380-4372-8A5C-2A3FBCF75B7A/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D41C6CEF-F4CF-42E1-AB22-15FA5D8308EC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C769EF56-6134-4E7C-B70E-4201AB070D77/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/02948C70-684D-4398-B896-90D4BBBDAC01/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/66F54999-3EE1-48A8-80D7-BC35E2B34520/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F697C6BD-12C0-4EC3-8749-40596CC8B49D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/38BB4C29-C842-401B-B956-D626A692214F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/680D9993-45B5-4101-A9A9-9DE819F9BBAD/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1BF2250D-F6EC-4494-B958-84408FB2A8B7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6783FED1-D911-4359-801D-2B9595949EA6/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0032C991-4659-40B8-B1D3-646073A2EC33/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C0F7520E-6DCF-4376-AC53-6B2DBE2D4548/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D1986CF9-800F-4696-896A-D996228CF6D4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5D0DBC2F-01E6-45C0-962E-7630D0ED4C36/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/170682EE-138D-4A93-BCA5-5E9E62AA5E25/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1E5FAA43-71CE-4C40-B15B-66E4658842C2/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6C1F6D32-FA66-4FC5-8782-E09C447CB3B8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4A1FB2E3-6233-481C-8E34-247E13325A57/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/7AEB5C20-842D-4C8C-9C34-5B2BB70FD6CE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B6D96E09-316E-4CD3-BD86-AFA24D6E3EC7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/70766627-C61D-49E7-B475-652C48C24184/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/2DC79645-A9DE-4D8A-A3CB-655ADAF462F7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/EB611C67-F369-48DE-A6C4-952EE92E5590/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F6795144-969D-4FD3-BD88-AAA17A7BF7C9/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B4F2E393-E9D0-4880-8D95-A14FB9CD508F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/BC33991F-BE94-4EAC-BEB6-3EB4C06E0FCB/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F98756F3-F3B8-4AD1-8FF7-E5286E8E4BE7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E9D600A1-B50E-4EE9-86B7-E1178D0084C3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/76B9A13D-EDE8-47E7-A8FC-A9767BF08C64/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/94CFC0C6-A3B8-4EF1-A39B-D0AC9452A885/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/2EDF415B-CDCE-4466-83EB-9531B3183C2D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1EB3EEBB-64F6-4D50-A369-B8607CAEC6C6/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/75B288BC-B686-48F3-8E2F-ED1207DF399A/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F6BFF6D2-701D-4776-8D09-C4AB0B21FD4D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E329B88D-607D-4040-8645-359F7F8120C5/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E47E2E05-D660-483E-8116-4A3BFCBB5F34/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D348DC17-10AC-4097-A475-D7BEA490B90C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/2A9E8006-0491-4CC9-ABD2-35A078A90F25/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/974F19BF-FDF4-4D92-9D3F-AD71A156384E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D5EF1143-7B9C-4ED7-836D-545E5A9AFF2E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B9916ADB-B633-4B97-BA78-EB32FB5CE70C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3AC83927-600B-433C-B5AD-7F15F1F69F76/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/A4FFD641-9707-4B8D-8ADC-5CC6D941046B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/582B893A-F400-49AE-82CC-5DF02F282820/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/BD4170B3-6DD1-45C9-BDC3-B220703A2DFD/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3A7D2BCA-F658-4B54-8987-248EB8C58002/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/72167A2A-BA86-4A0C-B551-E82C83EF0F0B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/828A22EC-F1C9-4ABE-81BC-E883B26B1EC5/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4AEFD1A3-E66E-478A-BAE3-18B5A47AD935/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/2CC0DF0C-4F44-42EB-A3A6-8BAA90E42C9F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/69F46C1B-95D8-457E-B12C-60822B8772EC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/9FC6CA5C-A21C-4489-9BFF-9569A74918E1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/A19C2420-4568-4577-9595-6480EE4342EE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E1567297-620B-4F23-97A1-86169744B4B3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/26F3ABA1-1ABA-4801-ACF8-7F77534DC24B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D3F74072-4F1B-4C5B-B9ED-90DB93413810/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C6BE0F8D-E730-4B1D-93DB-5CDA07CB039D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D07E2230-58CB-4F78-9784-05320A50F1EC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6F2BED22-1DD6-4915-8083-7AF92D8B1B02/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CD601304-44D8-4501-8036-A240965BF4F3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/43CEA4CD-1BA2-4DE4-94D4-803A70A79BF5/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D49F0D25-CF08-4357-A098-A9C800FCE958/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/723C130C-6D41-4794-979D-4B941530D8E0/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/DE1DC73F-CF12-4361-A8AD-20811A7992E2/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6A1B8E85-84BE-4FE0-9286-1A09B083D39F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1AA4DE3B-E09C-4DA9-BFD3-4B8D41B72EED/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/243B7956-49EE-4B0A-B00A-BF0624F7157E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F5CD15E8-291F-4801-B1FB-A25E31956125/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/8FD44724-9D8C-48C7-987C-9677B80E2B51/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6FE2C703-41E7-4829-8886-2222E73B206F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C1C15222-ED7C-4478-9E06-891731CB6E34/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/46D81084-E57B-4DE1-8BED-42BDEBF08DCE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B924C219-0C2B-4CF5-BFBC-89EF60ECE577/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D32FAE48-3CCD-47CA-A984-E38C8A02B542/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/8FF405B1-EE7E-45C7-80DD-C34613B5F8B4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B1FF0EB9-2377-4D76-96B7-78DC4B9ABF0F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5ABCF6C2-C4F1-4402-A5E2-ABA94389DC03/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0AAEA7AB-BE4D-45B0-BA09-F51B4F904887/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/783B5A33-3CCD-4FCA-BCE9-AC40C522EFFF/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5774B956-4450-42DB-9D33-96D0F6CE8885/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D06C488E-3A1D-4F15-BA83-C760225FD02B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/FC50ACC9-06DE-413B-9E75-E72CBE2B2340/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/390F2538-81F7-4562-AA09-15E6852D5CED/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/BDB9CF6D-2DAB-4189-A643-5E3C9F0087A4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F8DEDC88-4EA0-495C-BF42-AB3E8B38968B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F136F5CD-216C-4020-BB65-05365E92F2C8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F3818737-FD06-4C06-A4DC-60F33DA4C7FC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/591646F9-AAA7-43CF-9EC4-B5D05F6D869B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/096842B9-5D17-4885-BE09-5753471B47A6/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/425B06EB-BA4B-4E3B-939F-85E32C6B1CE7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/052888A6-B2A2-458E-A4A5-18C27BE30959/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E1182AC3-A1B4-4264-9605-00B3023CD7B1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/97BBB367-0CE8-4306-8628-512F499FEE01/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/A067384B-CB2D-4214-AA22-BF2CB7ACE214/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C4AFD878-2BA5-42EC-86AB-B802A44516B6/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/58224D4A-DF7F-4D43-A64A-CC2F737A77A4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/86075C85-6C83-4A19-91CC-618CA802C109/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CA86FD63-AA85-4550-AC14-F06207AEC05A/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/41AF81A2-575B-449D-BBF1-9E615F979742/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/432C382E-3C52-4FE2-8D25-8B39168CAC35/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5C81D36A-532E-42A4-896F-D9D96AD0F703/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/522A5971-AF9A-446A-9C6A-D818457AA597/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F8604D80-755F-4FE5-94CE-880CE1775F03/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E58F9265-6497-4D06-B3DD-6725184A3FA4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F2597060-A1C0-4876-A23D-135E4670C84F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B43F30B2-771C-4914-923E-539E3A011669/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/59367D2C-7028-4C41-B19A-0AA98CE07355/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5B1A1DCD-F379-411A-B4D7-F3A0B8897B02/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/9E5A8CEA-B1A3-4F35-8C5E-6DDEEC3EB481/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4D82BA68-ECCF-425E-842B-7C4AD28A7D9B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/707E58D7-4CBF-45D8-8B00-DB3A83D8FB49/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/25C22AC8-E9AD-4680-AA34-2D8B31A4947F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/473DC93A-9473-403D-8344-FB4925C9ADB3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0FF1E52D-48C4-490F-A5ED-08E207B0CC02/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/683FBD2C-A8DD-47CF-B2C2-841A7480E043/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/946512C3-4142-4E7B-B6D1-E3DF29FC9F50/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0DB9B40E-7711-45F1-B8BC-7C8E418521CC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/244E5E02-0A9D-4851-A7A9-090DBEFC4076/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0B9E1BFC-B2AA-4129-9937-0D5045EA8797/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E87F54BF-28FE-4A4D-9C22-7D8EC9824072/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5CE4261E-B172-419D-A0D9-FE22F5F859F8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/086FA7F4-1406-4586-9BC0-B17E8FDB6F1D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/59F41E70-0EAF-42D3-83FA-7368E23978BE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/183CE60B-CDB7-47F1-86FF-1EC73C309713/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/09EE2495-4223-4DEF-9F2A-AA9FA6429DC1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6D71506D-FFE3-492E-842C-5D4F8C7CA209/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/73CEFA58-00E4-4219-A669-85A61D297C01/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C1DAF364-A183-4600-9684-D516A971B7F2/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/159EB86D-43D5-462D-8C2D-338E0A5F86E1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3A1A31CE-E9F8-4F04-B145-AF78F6443BA2/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6B5E07E6-5D8D-49D0-98B3-A902E63D6C7C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/BBDB0A1E-E5A6-42A3-AEDD-2EE498FB1D3C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4D8CBAEF-AB20-4CDD-9D4C-C464E0D7B8C5/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C85DD4F8-07B9-4A0A-B3CA-E628F36E8D74/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3AB5DF07-9BF8-49F7-8871-DF28E272C5E8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/62B48A40-09FF-47E4-B6B5-363CF67AAD54/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6CA05851-9D8D-4CD7-B13D-2809755807B4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/A9A22C6A-9624-4B01-A262-1CE8169843D8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/FA4464C8-884C-45E9-B28D-167B8A90DCE1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/98E6B9B7-326C-44E2-A7E8-83C748BD6BD6/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/719B968B-84B6-41C7-96B2-C48657B15944/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/FAF83039-DFD1-469B-A94C-8ABAB567EC91/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/52CBBE71-9FDD-4C57-AC0F-ACF8EBF7BA1C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/10EB9F85-EC22-42B4-9276-3DDFAFDD8EEE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CA2B4544-5466-4781-8622-596AB8F2E38A/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/45EEA48B-9789-4ABF-9C90-C7581696D3AB/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0F8437C6-3639-4AC4-AC78-9BD72C32F204/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B5692B99-9CBA-4BDC-ADB1-38E70FB96761/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6B617696-9DE8-4FBE-8047-8176AFF5B694/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1B60244F-6A3F-4A82-95B7-57A7E603CDF3/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/46F3C746-4FE7-443C-A5A6-674E3BDABD65/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6097FABA-2F05-4B35-A892-1C8EB3EA682D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/85993983-5602-4BD7-8856-9DA9CD85127F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/8D1A0D29-B6FC-479D-9108-7F00167D1D09/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/62128E03-FA58-4DFE-90D2-44CEF2B92DA0/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E5BE38F1-4C5B-4306-AEA8-23D3A8B79616/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/DED974D0-56B9-42F4-B881-FCD14C2DCFA7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/25F57F93-2AA7-416D-A20A-D83DA48B3C70/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/473E5E0A-E2CB-4412-8429-075ADAE6ED0F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CBB5D104-DC39-4BAE-BA41-6E3F9ABF07C7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1354F1AA-8CE2-4359-9448-94E75E8DA452/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/422D497C-8515-4B0E-9340-F1823C065575/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/11E87F50-895A-4649-BBD1-E47B41B03FBE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4502DC57-0659-4911-994D-3E151F7B89B4/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0C923947-49A9-46C6-83A9-9C822256C504/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/B4EED665-2755-483B-851B-61C4480ADCFE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CEE5ABC0-0C0D-4C90-8F32-F971F398EEBE/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/89779032-2A88-44B3-878E-55103322D045/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/8BE474E1-33EA-4483-B4C4-4883733C8427/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/59AF3662-2975-4964-89B9-22CFFC6D2E7A/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/7B0CCB4D-FECE-44D3-9402-1D6456490ACB/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/DCEF4C7B-E316-4A0C-A9FF-42468429FAF9/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/38725B7C-4E53-4BAA-A229-A7BDBD759090/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/DBD10E03-3C4B-4B0F-B7B8-22D9639236DA/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/94A78BBC-4B5B-471C-802D-F449C72CFE10/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/50CEFE4E-88A7-4893-8830-91C7FEBA625C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3B7638D1-115E-4626-BF22-5CB5CAD2D345/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E46FFBB3-4CD1-4AB8-B4A0-D1C9FBCDF8B2/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F14763AE-02D0-4FF4-8212-0D2E68E48172/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/24F75BA6-8472-4B87-BF9C-9AF86DAF75A5/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D63DFE4E-370C-4E62-9A0E-5CBCF862975C/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D2EF7499-302B-414C-83FB-C56D8720607D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/374B3718-98DC-4850-BE1E-343599F804F8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/46FFAA79-48AB-4A2A-BB9B-F939EE3ABE1B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/02D976DD-1D6F-428E-A594-2AD115352D6F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/6D68DE8E-70A1-403E-B418-E1FF7BE2F0C5/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D402E4C9-FBFC-40D5-80FB-18D4E778A7FF/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/7F5A18C1-018B-4067-B3DF-F363B13CD315/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/BAB14493-F630-432B-AAD7-5BAE7557B781/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4505679D-B298-4F8F-BD66-279A65CB515A/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/7206FD85-530D-445B-B059-246422BE1446/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/45F484E0-BCA2-4622-8DBD-8445611E10D9/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/917DD652-EA91-4C3D-B2E7-774C63C9C922/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/011E9E35-8F20-4CD8-802A-AD7A6F85B904/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C378B4B1-770C-44A3-B80F-AFF1F120C044/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C1993809-111D-4FD3-B059-961275AEB912/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/1C7C7BF9-43C6-430C-91D5-74E2F8A06BD9/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3E119A27-D498-4C47-9803-45AA2AA52DDC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/776E0957-FA92-475F-9E1F-26FDE117DA00/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CFD00E69-90F0-4656-8BB9-67F052968E02/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/17BF39F5-9047-4B81-A437-A06B726F1977/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/89193795-F917-4692-92B6-779748896E86/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/25055AD1-55BE-4F69-8D3B-15C297541AB1/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CD14AA54-F77F-4802-8C37-993F369FFDEC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/C13DBF08-95F8-4CE9-913D-C2027D941C94/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/EBA39777-C280-4A4B-9622-00CD3D0A1D26/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D533AFAB-5622-449D-9FCC-63B4E6B94D25/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/A307AF45-3FDB-4982-BFC1-2EC96EA526BC/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/75B07DF7-0F75-4DAC-9808-AA8F7F1146D8/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/387D6E42-0AE1-48E7-961A-2AC862BED342/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/8B01EB76-906A-417A-B836-704272560B13/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/ADE2C896-E2C4-4591-A5AC-EAEC1E7EB96D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/40E0875A-864D-410A-A6D7-8E74D89F372F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/2FAC9EC9-68A8-4559-BD18-A0BEB8B54CD6/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4CF0BBF6-5BBB-43EA-BCF9-0A0B62745163/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/274B86CE-451C-4A8A-ADEC-B9164F872926/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/81D62C7E-36CB-4F0B-BA6D-110DB33B39ED/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/066E89F7-1767-4AB4-B831-B2EC3BB50CEF/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/294D2695-989B-4153-B5C3-8749AC1F57FF/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E0017E90-35AA-418E-994D-675E8DF40244/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E6284625-DC52-4C99-A57A-AC0B6C70A95D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/59567BF7-42DD-4644-8632-0006D1717DC9/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/D58AD36D-5CD6-4CCB-9413-770677FB448E/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0FCCE92B-2EEC-48AC-B07B-9598D6F3D3AA/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/CCB7478F-8168-41F8-BAEB-23393161C716/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/AE62B101-B3D1-4A9A-B1F4-3AAAADE56066/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/2EBBAC10-E773-4B8B-A614-29266BE25730/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/15AF29E9-2AA1-4282-B743-F60626C8435D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/45FBE7AA-55FC-4307-A448-3C4A67CB807B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/9D031988-4BA8-4A85-B7FF-A49627F0B362/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/FB40F9BD-1180-4C57-B341-8DC766190265/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F7D55FD4-5C09-4C81-B64C-BADAEB47EE15/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/43B068FE-EFD0-4A59-988B-C9FA4ED0B224/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/32F851EF-E307-440D-A1AD-571EC9C2AA1D/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/F1662342-A906-4C99-97C5-60BC5D6256A5/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/5DA78A34-5BE3-4448-AF98-14824FE7437B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/3CD268D6-C9DC-4F5C-91EF-32E6379C0B27/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/A6F9F653-7414-44E1-BC51-406CFF317C5F/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/BE2DC267-AA7E-420A-AA28-F349E8D18B1B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/4627820A-034A-4953-A549-95A404EA82F7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/136667E8-C8C3-4345-BCEB-504A93591908/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/E2A81E2F-830D-4DBC-A179-18CA79A0C725/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/480D2910-4586-419B-B508-FDAA4DDF76A7/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0EA85A24-D87C-4D5A-8A0A-88ECA8FB9807/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/53FCF94B-73CC-4425-B8D0-D24379189E0B/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/0F28AE83-48DE-458C-9D8F-95D271D6D284/news.html"),
					new Uri("https://content.signage.example/Files/11111111-1111-1111-1111-111111111111/EDD2A4C6-6878-4F04-9883-2FE163AD0C82/news.html"),
				},
			};

			// The handler is attached before RequestJob, so a fast reply is not missed.
			Client.Instance.WebShotComplete += (sender, args) =>
			{
				// Count is read from the completed job's PageImages. For this large page list, it
				// shows how many rendered images made it back through the pipe.
				ClassLogger.Info("Job Complete with {0} images", args.PageImages.Count);
			};
			// The request goes out only after the completion handler is attached. The method
			// returns right away, and the result arrives later through the event.
			Client.Instance.RequestJob(data);
		}

		/// <summary>
		/// Test helper. It only builds a 300x200 transparent job; SavePng follows the player
		/// setting for saving news images.
		/// </summary>
		private static void RotateTest()
		{
			// The try covers building the Job, which includes the chain of settings reads for
			// SavePng. A null at any level of that chain throws NullReferenceException.
			try
			{
				// Only the vertical size is allowed to change here, because HorizontalSizing is
				// None and VerticalSizing is All. With IsTransparent set, this job asks for a 300
				// wide, transparent image.
				var data = new Job
				{
					StartSize = new Size(300, 200),
					HorizontalSizing = SizingSettings.None,
					VerticalSizing = SizingSettings.All,
					IsTransparent = true,
					SavePng = Config<PlayerConfig>.Settings.PlayerSettings.SpotSettings.SaveNewsImage,
					SavePngPath = @"C:\Temp\WebShot"
				};
			}
			catch (Exception ex)
			{
				// An exception from the settings read or from the initializer is logged at Warn
				// level and not rethrown.
				ClassLogger.Warn(ex);
			}
		}
	}
}
