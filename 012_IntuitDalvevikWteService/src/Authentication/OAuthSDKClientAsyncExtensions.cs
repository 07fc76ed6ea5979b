/*
 * Wraps the event-based asynchronous calls of AuthorizationClient in Tasks. Each public method
 * creates a TaskCompletionSource, subscribes a one-shot handler to the matching Completed event,
 * starts the SDK operation and returns the pending task. The handler passes the event arguments to
 * OnTaskCompleted. OnTaskCompleted maps cancellation, error or success onto the task and then
 * detaches the handler. The handlers hang off shared client events, so any Completed event of that
 * kind raised on the client settles whichever tasks of that kind are waiting. Overlapping calls of
 * one kind on one client are therefore not told apart.
 */
using System;
using System.Collections.ObjectModel;
using System.Security;
using System.Threading.Tasks;
using Intuit.Jalrato.Authorization;
using System.ComponentModel;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    public static class OAuthSDKClientAsyncExtensions
    {
        /// <summary>
        /// Check the current OAuth Authentication State and returns it.
        /// </summary>
        /// <param name="oAuthSDKClient"></param>
        /// <returns></returns>
        public static Task<AuthorizationState> CheckAuthorizationAsyncAsTask(this AuthorizationClient oAuthSDKClient)
        {
            // This is the task handed back to the caller. It stays pending until the client raises
            // CheckAuthorizationCompleted with non-null arguments.
            var checkAuthTCS = new TaskCompletionSource<AuthorizationState>();

            // The delegate is declared as null first so the lambda below can refer to it when it
            // unsubscribes itself.
            EventHandler<CheckAuthorizationCompletedEventArgs> handler = null;
            // On success the task result is the state carried by the event. An error or a
            // cancellation ends the task through OnTaskCompleted instead.
            handler = (sender, checkAuthArgs) => OnTaskCompleted(checkAuthTCS, checkAuthArgs,
                                () => checkAuthArgs.Error == null ? checkAuthArgs.AuthorizationState : AuthorizationState.NotAuthorized,
                                () =>
                                {
                                    oAuthSDKClient.CheckAuthorizationCompleted -= handler;
                                });
            // The handler is subscribed before the call starts, so a completion raised quickly,
            // even synchronously inside the call, is not missed.
            oAuthSDKClient.CheckAuthorizationCompleted += handler;

            oAuthSDKClient.CheckAuthorizationAsync(null);

            return checkAuthTCS.Task;
        }

        /// <summary>
        /// Sign in to QB Online using the provided username and password.
        /// </summary>
        /// <param name="oAuthSDKClient"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="scopes"></param>
        /// <returns></returns>
        public static Task<bool> SignInAsyncAsTask(this AuthorizationClient oAuthSDKClient, string username, SecureString password, Collection<string> scopes)
        {
            var signInTCS = new TaskCompletionSource<bool>();

            EventHandler<SignInCompletedEventArgs> handler = null;
            // The task completes with true on success. A failed sign-in faults the task with the
            // event's error rather than returning false, so callers must catch it.
            handler = (sender, signInArgs) => OnTaskCompleted(signInTCS, signInArgs,
                                () => signInArgs.Error == null,
                                () =>
                                {
                                    oAuthSDKClient.SignInCompleted -= handler;
                                });
            // SignInWithWebAuthorizationResponseAsyncAsTask uses the same SignInCompleted event.
            // If the two overlap, a sign-in completing from either method settles both pending
            // tasks.
            oAuthSDKClient.SignInCompleted += handler;

            oAuthSDKClient.SignInAsync(username, password, scopes);

            return signInTCS.Task;
        }

        /// <summary>
        /// Sign in to QB Online using the user's authorization response Uri.
        /// </summary>
        /// <param name="oAuthSDKClient"></param>
        /// <param name="authResponseUri"></param>
        /// <returns></returns>
        public static Task<bool> SignInWithWebAuthorizationResponseAsyncAsTask(this AuthorizationClient oAuthSDKClient, Uri authResponseUri)
        {
            // The response Uri is stored as the task's AsyncState, so continuations can read which
            // response was used.
            var signInTCS = new TaskCompletionSource<bool>(authResponseUri);

            EventHandler<SignInCompletedEventArgs> handler = null;
            handler = (sender, signInArgs) => OnTaskCompleted(signInTCS, signInArgs,
                                () => signInArgs.Error == null,
                                () =>
                                {
                                    oAuthSDKClient.SignInCompleted -= handler;
                                });
            oAuthSDKClient.SignInCompleted += handler;

            oAuthSDKClient.SignInWithWebAuthorizationResponseAsync(authResponseUri);

            return signInTCS.Task;
        }

        /// <summary>
        /// Activate the existing user credentials.
        /// </summary>
        /// <param name="oAuthSDKClient"></param>
        /// <returns></returns>
        public static Task<bool> ActivateAsyncAsTask(this AuthorizationClient oAuthSDKClient)
        {
            var activateTCS = new TaskCompletionSource<bool>();
            
            EventHandler<ActivationCompletedEventArgs> handler = null;
            // This follows the same pattern as the sign-in wrappers: true on success, and a
            // faulted task when activation reports an error.
            handler = (sender, activationArgs) => OnTaskCompleted(activateTCS, activationArgs,
                                () => activationArgs.Error == null,
                                () =>
                                {
                                    oAuthSDKClient.ActivationCompleted -= handler;
                                });
            oAuthSDKClient.ActivationCompleted += handler;

            oAuthSDKClient.ActivateAsync();

            return activateTCS.Task;
        }

        /// <summary>
        /// Handles the Async Completed event of the SDK methods.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="tcs"></param>
        /// <param name="asyncArgs"></param>
        /// <param name="getTaskResultHandler"></param>
        /// <param name="unregisterHandler"></param>
        private static void OnTaskCompleted<T>(TaskCompletionSource<T> tcs, AsyncCompletedEventArgs asyncArgs, Func<T> getTaskResultHandler, Action unregisterHandler)
        {
            // Null arguments give nothing to report. The task stays pending and the handler stays
            // subscribed, so a later completion can still settle it.
            if (asyncArgs == null)
            {
                return;
            }
            else if (asyncArgs.Cancelled)
            {
                // Cancellation is checked before Error, so a cancelled operation yields a
                // cancelled task even if an error is also set. The Try variants make a second
                // event for an already finished task a no-op instead of throwing.
                tcs.TrySetCanceled();
            }
            else if (asyncArgs.Error != null)
            {
                tcs.TrySetException(asyncArgs.Error);
            }
            else if (getTaskResultHandler != null)
            {
                // This branch is reached only when the operation was neither cancelled nor
                // errored. The selector then computes the result from the captured event
                // arguments.
                tcs.TrySetResult(getTaskResultHandler());
            }

            // This runs after the task is settled. A completion with arguments therefore also
            // removes the handler, so it does not fire for later operations.
            if (unregisterHandler != null)
            {
                unregisterHandler();
            }
        }
    }
}
