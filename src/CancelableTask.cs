/*
 * Runs a function on its own task and waits for it by polling every 100 ms, so a Cancel call from
 * elsewhere ends the wait with an OperationCanceledException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WpfApp1
{
    public class CancelableTask
    {
        CancellationTokenSource Cancellation { get; set; }
        public void Cancel()
        {
            this.Cancellation?.Cancel();
        }

        /// <summary>
        /// 毎100minsecにタスクがキャンセルされていないかを
        /// チェックしつつ実行をwaitします
        /// </summary>
        /// <param name="func">実行したい無名関数</param>
        /// <returns>func</returns>
        public async Task<int> Wait(Func<int> func)
        {
            // Each call replaces the token source, so Cancel only reaches the most recent wait.
            this.Cancellation = new CancellationTokenSource();
            var task = new Task<int>(func, Cancellation.Token);

            task.Start();
            do
            {
                await Task.Delay(100);
                // Cancellation only ends the wait; func keeps running because it never receives
                // the token.
                Cancellation.Token.ThrowIfCancellationRequested();

                if(task.Exception != null)
                {
                    // Rethrows the first inner exception so callers see the original type, not an
                    // AggregateException.
                    throw task.Exception.InnerException;
                }
            }while(!task.IsCompleted);

            return await task;
        }
    }
}
