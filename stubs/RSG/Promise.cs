// Stand-in for the RSG promise library: small working replacement written from its callers in src/.
// Single-threaded: handlers run on the thread that resolves or rejects, or at once when the
// promise has already settled. An exception thrown by a Then handler rejects the returned promise.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Func<IPromise> onResolved);
        IPromise Catch(Action<Exception> onRejected);
        void Done(Action onResolved);
        void Done();
    }

    public interface IPendingPromise
    {
        void Resolve();
        void Reject(Exception ex);
    }

    public class Promise : IPromise, IPendingPromise
    {
        private enum State { Pending, Resolved, Rejected }

        private State _state = State.Pending;
        private Exception _error;
        private List<Action> _resolveHandlers = new List<Action>();
        private List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        /// <summary>Resolves when every promise has resolved; rejects with the first rejection.</summary>
        public static IPromise All(params IPromise[] promises)
        {
            var result = new Promise();
            int remaining = promises.Length;
            if (remaining == 0)
            {
                result.Resolve();
                return result;
            }
            foreach (var promise in promises)
            {
                promise.Then(() =>
                {
                    remaining--;
                    if (remaining == 0 && result._state == State.Pending)
                        result.Resolve();
                }).Catch(ex =>
                {
                    if (result._state == State.Pending)
                        result.Reject(ex);
                });
            }
            return result;
        }

        public void Resolve()
        {
            Settle(State.Resolved, null);
        }

        public void Reject(Exception ex)
        {
            Settle(State.Rejected, ex ?? new Exception("The promise was rejected without an exception."));
        }

        private void Settle(State state, Exception error)
        {
            // Settling twice throws InvalidOperationException in this stub, while the RSG library
            // throws its own PromiseStateException.
            if (_state != State.Pending)
                throw new InvalidOperationException("The promise has already been " + _state.ToString().ToLowerInvariant() + ".");
            _state = state;
            _error = error;
            var resolveHandlers = _resolveHandlers;
            var rejectHandlers = _rejectHandlers;
            _resolveHandlers = null;
            _rejectHandlers = null;
            if (state == State.Resolved)
                foreach (var handler in resolveHandlers) handler();
            else
                foreach (var handler in rejectHandlers) handler(error);
        }

        private void Subscribe(Action onResolved, Action<Exception> onRejected)
        {
            switch (_state)
            {
                case State.Pending:
                    _resolveHandlers.Add(onResolved);
                    _rejectHandlers.Add(onRejected);
                    break;
                case State.Resolved:
                    onResolved();
                    break;
                default:
                    onRejected(_error);
                    break;
            }
        }

        public IPromise Then(Action onResolved)
        {
            var result = new Promise();
            Subscribe(() =>
            {
                try
                {
                    onResolved();
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                result.Resolve();
            }, result.Reject);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            Subscribe(() =>
            {
                IPromise next;
                try
                {
                    next = onResolved();
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                next.Then(result.Resolve).Catch(result.Reject);
            }, result.Reject);
            return result;
        }

        /// <summary>The returned promise resolves after the handler has run, or when this one resolves.</summary>
        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            Subscribe(result.Resolve, ex =>
            {
                try
                {
                    onRejected(ex);
                }
                catch (Exception handlerEx)
                {
                    result.Reject(handlerEx);
                    return;
                }
                result.Resolve();
            });
            return result;
        }

        public void Done(Action onResolved)
        {
            Then(onResolved).Catch(Unhandled.Report);
        }

        public void Done()
        {
            Catch(Unhandled.Report);
        }
    }

    internal static class Unhandled
    {
        /// <summary>A rejection that reached Done without a handler is written to standard error.</summary>
        public static void Report(Exception ex)
        {
            // This stub writes unhandled rejections to standard error, while RSG raises its static
            // Promise.UnhandledException event instead.
            Console.Error.WriteLine("Unhandled promise rejection: " + ex);
        }
    }
}
