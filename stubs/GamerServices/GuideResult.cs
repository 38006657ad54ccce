// Part of the Xbox LIVE and storage stand-ins: the IAsyncResult of their Begin calls.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    class GuideResult : IAsyncResult
    {
        AsyncCallback callback;
        Func<string, object> answer;
        ManualResetEvent done = new ManualResetEvent(false);

        public GuideResult(bool isDialog, AsyncCallback callback, object state, Func<string, object> answer)
        {
            IsDialog = isDialog;
            this.callback = callback;
            AsyncState = state;
            this.answer = answer;
        }

        public bool IsDialog { get; private set; }
        public object Answer { get; private set; }
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return done; } }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// End of input (null) dismisses a dialog whatever it asked.
        /// </summary>
        public void Complete(string line)
        {
            Answer = IsDialog && line == null ? null : answer(line);
            IsCompleted = true;
            done.Set();
            if (callback != null)
                callback(this);
        }
    }
}
