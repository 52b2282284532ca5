/*
 * Runs a delegate on a BackgroundWorker and hands results and progress callbacks back through the
 * worker's completion and progress events. The constructor records the creating thread, and the
 * worker thread copies its cultures before running the start delegate or the delegate given to
 * Run. Notify posts a callback through the progress event; NotifyLock also blocks the worker on a
 * one-slot semaphore until the progress handler has run the callback and released it.
 * RunAndLockForm disables a form and pumps window messages itself until the completion handler
 * clears inModalWait.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo {
    // runs work on a background worker and calls back into the main
    // thread. any UI calls should go in the "finished" handler
    public class MyBackgroundWorker2 {

        private BackgroundWorker backWork;

        public delegate void MyBackStartDelegate(MyBackgroundWorker2 my);
        public delegate void MyBackEndDelegate(MyBackgroundWorker2 my);

        private Thread MySelf;
        private Thread MyParent;

        private MyBackStartDelegate StartRef;
        private MyBackEndDelegate EndRef;

        private Semaphore mylock;

        /// <summary>
        /// Worker-thread body. StartRef takes precedence over delegate_entry, and only the
        /// delegate_entry path is wrapped so that an exception shows its message and ends the
        /// process with exit code 0.
        /// </summary>
        private void Run(Object t, DoWorkEventArgs args) {
            MySelf = Thread.CurrentThread;

            // make background thread for this work process
            // have the same culture settings as the calling thread
            MySelf.CurrentCulture = MyParent.CurrentCulture;
            MySelf.CurrentUICulture = MyParent.CurrentUICulture;

            if (StartRef != null) {
                StartRef(this);
            } else {
                try {
                    delegate_entry.DynamicInvoke(args_entry);
                } catch (Exception e) {
                    MessageBox.Show(e.Message);
                    Environment.Exit(0);
                }
            }
            ignoreMSG = false;
        }

        /// <summary>
        /// While true, the message pump in RunAndLockForm dispatches only paint and timer messages
        /// and stops on quit. Run and every progress report set it back to false.
        /// </summary>
        public bool ignoreMSG;

        private Delegate delegate_finish;
        private Object[] finish_params;

        public void SetCallbackFinish(Delegate delegate_finish) {
            this.delegate_finish = delegate_finish;
        }

        /// <summary>
        /// These are passed unchanged to the finish delegate by DynamicInvoke, so their count and
        /// types must match its parameters.
        /// </summary>
        public void SetReturnParams(params Object[] finish_params) {
            this.finish_params = finish_params;
        }

        private void RunWorkerCompleted_cb(Object t, RunWorkerCompletedEventArgs args) {
            // A run started by RunAndLockForm only ends the modal loop here, so neither EndRef nor
            // the finish delegate is called for it.
            if (inModalWait) {
                inModalWait = false;
                return;
            }
            // EndRef takes precedence, and the finish delegate is then skipped.
            if (EndRef != null)
            { EndRef(this); return; }

            if (delegate_finish != null) {

                delegate_finish.DynamicInvoke(finish_params);
            }
        }

        Delegate delegate_entry;
        private Object[] args_entry;
        private bool inModalWait;

        /// <summary>
        /// BackgroundWorker raises this through the synchronization context captured by
        /// RunWorkerAsync, so a worker started from a UI thread runs the callback on that thread.
        /// </summary>
        private void ReportProgress_cb(Object t, ProgressChangedEventArgs args) {
            ignoreMSG = false;
            inside_notify = true;
            // Each report carries its own callback, parameters and lock flag, so a second
            // report sent before this one is handled changes none of them.
            Object[] report = (Object[])args.UserState;
            ((Delegate)report[0]).DynamicInvoke((Object[])report[1]);

            // The flag is true only for NotifyLock, and this release wakes its WaitOne.
            if ((bool)report[2]) {
                mylock.Release(1);
            }
            inside_notify = false;

            
        }

        public void Run(Delegate delegate_entry, params Object[] args_entry) {
                inModalWait = false;
                this.args_entry = args_entry;
                this.delegate_entry = delegate_entry;
                backWork.RunWorkerAsync();
        }

        /// <summary>
        /// Does nothing when the instance was built without a start delegate.
        /// </summary>
        public void Run() {
            inModalWait = false;
            if (StartRef != null) {

                backWork.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Returns when the work completes, or on a quit message while ignoreMSG is true. The form
        /// is re-enabled only if this call disabled it. GetMessage with IntPtr.Zero retrieves
        /// messages for every window of this thread.
        /// </summary>
        public void RunAndLockForm(Form f) {
            inModalWait = true;
            bool wasEnabled = false;
            WinExports.NativeMessage msg = new WinExports.NativeMessage();

            if (f != null && f.Enabled == true) {
                wasEnabled = true;
                f.Enabled = false;
            }

            backWork.RunWorkerAsync();
           
            
            while (inModalWait) {
                WinExports.GetMessage(out msg, IntPtr.Zero, 0, 0);

                if (ignoreMSG) {
                    if (msg.msg == (uint)WinExports.WM.QUIT) {
                        break;
                    } else if (msg.msg == (uint)WinExports.WM.PAINT ||
                               msg.msg == (uint)WinExports.WM.TIMER) {
                        WinExports.TranslateMessage(ref msg);
                        WinExports.DispatchMessage(ref msg);
                    } 
                } else {
                    WinExports.TranslateMessage(ref msg);
                    WinExports.DispatchMessage(ref msg);
                }
            }
           

            if (f != null) {
                if (wasEnabled) {
                    f.Enabled = true;
                }
            }
            
        }

        private void Setup_MyBackgroundWorker2() {
            // The worker copies this thread's cultures, so the instance should be built on the
            // thread whose culture settings the work must use.
            MyParent = Thread.CurrentThread;

            backWork = new BackgroundWorker();

            backWork.DoWork += new DoWorkEventHandler(Run);
            backWork.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted_cb);
            backWork.ProgressChanged += new ProgressChangedEventHandler(ReportProgress_cb);

            backWork.WorkerSupportsCancellation = true;
            // ReportProgress throws InvalidOperationException unless this is true, so Notify and
            // NotifyLock depend on it.
            backWork.WorkerReportsProgress = true;
            // Starts with no free slot and allows at most one, so each NotifyLock waits for
            // exactly one release.
            mylock = new Semaphore(0, 1);
        }

        public MyBackgroundWorker2(MyBackStartDelegate dowork, MyBackEndDelegate runwork) {
            Setup_MyBackgroundWorker2();
            StartRef = dowork;
            EndRef = runwork;
        }

        public MyBackgroundWorker2(MyBackStartDelegate dowork) {
            Setup_MyBackgroundWorker2();
            StartRef = dowork;
        }


        public MyBackgroundWorker2() {
            Setup_MyBackgroundWorker2();
        }

        public void Notify(Delegate callback_delegate, params Object[] callback_params) {
                backWork.ReportProgress(0, new Object[] { callback_delegate, callback_params, false });
        }

        /// <summary>
        /// Call it only from the worker thread. On the thread that handles progress, the handler
        /// could never run, and WaitOne would block forever.
        /// </summary>
        public void NotifyLock(Delegate callback_delegate, params Object[] callback_params) {
            backWork.ReportProgress(0, new Object[] { callback_delegate, callback_params, true });
            mylock.WaitOne();
        }

        private bool inside_notify;



    }

}
