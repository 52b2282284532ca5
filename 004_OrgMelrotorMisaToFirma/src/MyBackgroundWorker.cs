using System;
using System.ComponentModel;
using System.Threading;

// Shared with 002 (linked without FIRMA defined) and 001 (linked with ACTUALIZADOR defined).
#if FIRMA
namespace Org.Melrotor.MisaTo.Firma
#elif ACTUALIZADOR
namespace Actualizador
#else
namespace Org.Melrotor.MisaTo.NortaRio
#endif
{
	/// <summary>
	/// Wraps BackgroundWorker with delegates for start, progress and end. NotifyLock lets the
	/// worker thread block until the progress handler has run on the thread that raised
	/// ProgressChanged.
	/// </summary>
	public class MyBackgroundWorker : BackgroundWorker
	{
		public delegate void MyBackStartDelegate(MyBackgroundWorker my);
        public delegate void MyBackNotifyDelegate(MyBackgroundWorker my);
        public delegate void MyBackNotifyCallbackDelegate(MyBackgroundWorker my,object o);
        public delegate void MyBackEndDelegate(MyBackgroundWorker my);

		private Thread MySelf, MyParent;
		public object reference;

		private ProgressChangedEventArgs progress_args;
		private DoWorkEventArgs          dowork_args;
		private RunWorkerCompletedEventArgs workcomplete_args;

        private MyBackStartDelegate StartRef;
        private MyBackNotifyDelegate NotifyRef;
        private MyBackEndDelegate EndRef;
        private MyBackNotifyCallbackDelegate NotifyRef_cb;
        private object NotifyRef_obj = null;

        /// <summary>
        /// Starts at 0 with a maximum of 1. NotifyLock waits on it, and ReportProgress_cb releases
        /// it once the handler of that NotifyLock returns.
        /// </summary>
        private Semaphore mylock;

		private void DoWork_cb(Object t, DoWorkEventArgs args)
		{
			// The worker thread copies the cultures of the thread that built this object, so
			// culture-dependent text and formatting match the caller.
			MySelf = Thread.CurrentThread;
			MySelf.CurrentCulture   = MyParent.CurrentCulture;
			MySelf.CurrentUICulture = MyParent.CurrentUICulture;
			dowork_args = args;
			StartRef(this);
		}

		private void RunWorkerCompleted_cb(Object t, RunWorkerCompletedEventArgs args)
		{
			workcomplete_args = args;
			EndRef(this);
		}

		private void ReportProgress_cb(Object t, ProgressChangedEventArgs args)
		{
            progress_args = args;            
			if (NotifyRef == null)
			{
                if (NotifyRef_cb != null)
                {
                    NotifyRef_cb(this, NotifyRef_obj);
                }
			}
			else
			{
				NotifyRef(this);
			}
			// Releases only after the handler has returned, and only for a NotifyLock, so a thread
			// blocked in NotifyLock resumes only after its own notification has been handled.
			if (args.UserState == mylock)
				mylock.Release(1);
		}

		/// <summary>
		/// MyParent is the constructing thread. DoWork_cb later copies its cultures.
		/// </summary>
		private MyBackgroundWorker()
		{
			MyParent = Thread.CurrentThread;
			DoWork                  += new DoWorkEventHandler(this.DoWork_cb);
			RunWorkerCompleted      += new RunWorkerCompletedEventHandler(this.RunWorkerCompleted_cb);
			ProgressChanged         += new ProgressChangedEventHandler(this.ReportProgress_cb);
			WorkerSupportsCancellation = true;
			reference = null;
			mylock = new Semaphore(0,1);
		}

		public MyBackgroundWorker(MyBackStartDelegate dowork,MyBackEndDelegate runwork) : this()
		{
            StartRef = dowork;
            EndRef   = runwork;
            NotifyRef = null;
            // Must be true, or ReportProgress in Notify and NotifyLock throws.
            WorkerReportsProgress = true;
		}

        public MyBackgroundWorker(MyBackStartDelegate dowork, MyBackEndDelegate runwork, MyBackNotifyDelegate progress)
            : this()
        {
            StartRef = dowork;
            EndRef = runwork;
            NotifyRef = progress;
            WorkerReportsProgress = true;
        }
		public void Notify()
		{
            NotifyRef_cb = null;
			ReportProgress(0);
		}

		public void NotifyLock()
		{
            NotifyRef_cb = null;
			ReportProgress(0, mylock);
			mylock.WaitOne();
		}

        /// <summary>
        /// NotifyRef is cleared for the duration of this call, so ReportProgress_cb takes the
        /// callback branch. It is restored only after the wait returns.
        /// </summary>
        public void NotifyLock(MyBackNotifyCallbackDelegate cb, object obj)
        {
            MyBackNotifyDelegate old = NotifyRef;
            NotifyRef = null;
            NotifyRef_cb = cb;
            NotifyRef_obj = obj;
            ReportProgress(0, mylock);
            mylock.WaitOne();
            NotifyRef = old;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mylock.Close();
            base.Dispose(disposing);
        }
	}
}
