// Stand-in for the instrument framework: the background worker that the sweep controller derives from.
using System;
using System.ComponentModel;
using System.Threading;
using Agilent.Cdf.Api;

namespace Agilent.CYVOTOR.Explorer.Utility
{
    public class IncrementalResultsChangedEventArgs : EventArgs
    {
        public IncrementalResultsChangedEventArgs(int progressPercentage, object incrementalResults)
        {
            IncrementalResults = incrementalResults;
        }
        public object IncrementalResults { get; }
    }

    /// <summary>
    /// Runs DoWork on a worker thread. Incremental results and completion are raised on the thread that
    /// called RunWorkerAsync when it has a UI synchronization context (posted, in order); otherwise on the worker thread.
    /// </summary>
    public class CYVOTORBackgroundWorker<TArg, TResult>
    {
        volatile bool m_busy;
        volatile bool m_cancel;
        SynchronizationContext m_context;

        public event DoWorkEventHandler DoWork;
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;
        public event EventHandler<IncrementalResultsChangedEventArgs> IncrementalResultsChangedEvent;

        public bool WorkerReportsProgress { get; set; }
        public bool WorkerSupportsCancellation { get; set; }
        public bool WorkerSupportsIncrementalResults { get; set; }

        public bool IsBusy { get { return m_busy; } }
        public bool CancellationPending { get { return m_cancel; } }

        /// <summary>The session of the latest run that was started with one.</summary>
        public SessionId Session { get; private set; }
        public object Tag { get; set; }

        public void RunWorkerAsync(TArg argument)
        {
            RunWorkerAsync(argument, null);
        }

        public void RunWorkerAsync(TArg argument, SessionId session)
        {
            if (m_busy) throw new InvalidOperationException("The worker is busy.");
            m_busy = true;
            m_cancel = false;
            if (session != null)
            {
                Session = session;
                Tag = session;
            }
            SynchronizationContext ctx = SynchronizationContext.Current;
            m_context = (ctx != null && ctx.GetType() != typeof(SynchronizationContext)) ? ctx : null;
            var thread = new Thread(() => WorkerMain(argument)) { IsBackground = true, Name = "SA worker" };
            thread.Start();
        }

        void WorkerMain(TArg argument)
        {
            var e = new DoWorkEventArgs(argument);
            Exception error = null;
            try
            {
                DoWork?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                error = ex;
                Console.Error.WriteLine("SA worker: DoWork failed: " + ex);
            }
            var done = new RunWorkerCompletedEventArgs(error == null ? e.Result : null, error, e.Cancel);
            Raise(() =>
            {
                m_busy = false;
                RunWorkerCompleted?.Invoke(this, done);
            });
        }

        public void CancelAsync()
        {
            m_cancel = true;
        }

        public void ReportIncrementalResults(int percentProgress, TResult results)
        {
            var e = new IncrementalResultsChangedEventArgs(percentProgress, results);
            Raise(() => IncrementalResultsChangedEvent?.Invoke(this, e));
        }

        void Raise(Action action)
        {
            SynchronizationContext ctx = m_context;
            if (ctx == null) { Invoke(action); return; }
            ctx.Post(_ => Invoke(action), null);
        }

        static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Background worker event handler failed: " + ex);
            }
        }
    }
}
