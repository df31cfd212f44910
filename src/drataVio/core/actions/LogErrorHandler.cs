/*
 * Error handler for actions of any Result type that logs every failure to the Unity console. JSON
 * errors also trigger the app's internal-error display, and server errors also show a dialog.
 */
using System;
using drataVio.models;
using drataVio.core.actions;
using UnityEngine;

namespace drataVio.core.actions
{
    public sealed class LogErrorHandler<T> : AbstractErrorHandler<T> where T : Result
    {
        public override void OnHttpError(SocketConnection.HttpSocketResponse response) 
        {
            // A null response is treated as a timeout, so the log reads "timeout" in place of a
            // status code.
            Debug.LogError("http error - status = " + (response == null ? "timeout" : response.statusCode.ToString()));
        }

        public override void OnJsonError(System.Exception exception)
        {
            Debug.LogError("json error - " + exception.Message);
            App.instance.ShowInternalJsonError();
        }

        public override void OnError(Response<T> response)
        {
            Debug.LogError("error - " + response.result.msg);

            // Without loaded translations no dialog text can be built, so only the log entry is
            // made.
            if (Models.i18n == null)
                return;

            // An empty or null server message falls back to the generic errServerGeneral text.
            if (!String.IsNullOrEmpty(response.result.msg))
                Dialog.Show(Models.i18n.Get("error"), response.result.msg);
            else
                Dialog.Show(Models.i18n.Get("error"), Models.i18n.Get("errServerGeneral"));
        }
    }
}
