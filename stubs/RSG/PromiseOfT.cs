// Stand-in for the RSG promise library: small working replacement written from its callers in src/.
// The promise with a value; same rules as Promise.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise<T>
    {
        IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved);
        IPromise Then(Action<T> onResolved);
        void Done(Action<T> onResolved, Action<Exception> onRejected);
        void Done(Action<T> onResolved);
        void Done();
    }

    public interface IPendingPromise<T>
    {
        void Resolve(T value);
        void Reject(Exception ex);
    }

    public class Promise<T> : IPromise<T>, IPendingPromise<T>
    {
        private enum State { Pending, Resolved, Rejected }

        private State _state = State.Pending;
        private T _value;
        private Exception _error;
        private List<Action<T>> _resolveHandlers = new List<Action<T>>();
        private List<Action<Exception>> _rejectHandlers = new List<Action<Exception>>();

        public static IPromise<T> Resolved(T value)
        {
            var promise = new Promise<T>();
            promise.Resolve(value);
            return promise;
        }

        public void Resolve(T value)
        {
            CheckPending();
            _state = State.Resolved;
            _value = value;
            var handlers = _resolveHandlers;
            _resolveHandlers = null;
            _rejectHandlers = null;
            foreach (var handler in handlers) handler(value);
        }

        public void Reject(Exception ex)
        {
            CheckPending();
            _state = State.Rejected;
            _error = ex ?? new Exception("The promise was rejected without an exception.");
            var handlers = _rejectHandlers;
            _resolveHandlers = null;
            _rejectHandlers = null;
            foreach (var handler in handlers) handler(_error);
        }

        private void CheckPending()
        {
            // This stub throws InvalidOperationException here, while RSG throws
            // PromiseStateException when a settled promise is resolved or rejected again.
            if (_state != State.Pending)
                throw new InvalidOperationException("The promise has already been " + _state.ToString().ToLowerInvariant() + ".");
        }

        private void Subscribe(Action<T> onResolved, Action<Exception> onRejected)
        {
            switch (_state)
            {
                case State.Pending:
                    _resolveHandlers.Add(onResolved);
                    _rejectHandlers.Add(onRejected);
                    break;
                case State.Resolved:
                    onResolved(_value);
                    break;
                default:
                    onRejected(_error);
                    break;
            }
        }

        public IPromise<U> Then<U>(Func<T, IPromise<U>> onResolved)
        {
            var result = new Promise<U>();
            Subscribe(value =>
            {
                IPromise<U> next;
                try
                {
                    next = onResolved(value);
                }
                catch (Exception ex)
                {
                    result.Reject(ex);
                    return;
                }
                next.Done(result.Resolve, result.Reject);
            }, result.Reject);
            return result;
        }

        public IPromise Then(Action<T> onResolved)
        {
            var result = new Promise();
            Subscribe(value =>
            {
                try
                {
                    onResolved(value);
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

        /// <summary>An exception thrown by onResolved is reported like an unhandled rejection.</summary>
        public void Done(Action<T> onResolved, Action<Exception> onRejected)
        {
            Subscribe(value =>
            {
                try
                {
                    onResolved(value);
                }
                catch (Exception ex)
                {
                    Unhandled.Report(ex);
                }
            }, onRejected);
        }

        public void Done(Action<T> onResolved)
        {
            Then(onResolved).Done();
        }

        public void Done()
        {
            // Rejections that reach Done go to standard error in this stub, not to RSG's
            // Promise.UnhandledException event.
            Subscribe(value => { }, Unhandled.Report);
        }
    }
}
